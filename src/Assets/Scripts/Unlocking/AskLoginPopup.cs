using System;

public static class AskLoginPopup {
	const int ask = 3;

	static PrefInt miimos { get { return SaveCentral.GetPref("cloudSeq_miimos") as PrefInt; } }

	public static void StackMiimo () {
		miimos.SetValue(miimos.content + 1, false);
	}

	// after every few new pets, a player not signed in is asked to sign in (the cloud popup); true when shown
	public static bool Check (Action _onClose) {
		// The counter keeps growing while the player is signed in, and it resets only when the
		// popup is actually shown.
		if (miimos.content < ask || CloudSequencePopup.GetState() != CloudSequencePopup.CloudState.No_Gamecenter) return false;
		miimos.SetValue(0, false);
		CloudSequencePopup.PrepareShow(true, Control.characterIndex.content, _onClose);
		return true;
	}
}
