/*
 * Connects the promo code panel with PromoCodeServer. Initialize subscribes once to the server's
 * success and failure events. A success reply is parsed as underscore-separated type/value pairs
 * that grant coins, characters or prefs; the characters are then shown through an unlock sequence
 * or granted quietly in the store.
 */
using UnityEngine;
using System.Collections.Generic;

public static class CodeStats {
	public static bool parafernalia;
	public static bool force_parafernalia = false;
	static Dictionary<string, int> la;

	static bool initialized = false;

	public static void Initialize () {
		if(!initialized){
			PromoCodeServer.instance.OnCodeRedeemSuccess += Success;
			PromoCodeServer.instance.OnCodeRedeemFailure += Failure;
			initialized = true;
		}
	}
	public static void Redeem (string _code) {
		Debug.Log("SEND CODE: " + _code);
		PromoCodeServer.instance.RedeemPromoCode(_code);
	}
	public static void Success (string _id) {
		Debug.Log("CODE SUCCESS: " + _id);
		ProcessCode(_id);
		Code.instance.Success();
	}
	public static void Failure (string _message) {
		int error = 0;
		// Maps the server's message to an error index: 1, 2, or 0 for anything else.
		if(_message.Contains("this device"))error = 1;
		else if(_message.Contains("longer available"))error = 2;
		
		Debug.Log("CODE FAILURE: " + _message);
		Code.instance.Failure(error);
	}
	
	static List<int> ProcessCode (string _code) {
		List<int> chars = new List<int>();
		parafernalia = false;
		force_parafernalia = false;
		string[] lines = _code.Split('_');
		// Reads pairs, so "coins_50_char_7_char_7" adds 50 coins and yields chars [7] with the
		// duplicate dropped; a trailing unpaired element is ignored.
		for(int i = 0; i < lines.Length/2;i++){
			int ex = ProcessLine(lines[i*2], lines[i*2 + 1]);
			if(ex >= 0 && !chars.Contains(ex))chars.Add(ex);
		}
		// Without a parafernalia entry, the unlock sequence runs only for 1 to 3 characters; with
		// one, only when its value was nonzero. Four characters and no entry are granted silently.
		bool push = !force_parafernalia && chars.Count <= 3 || force_parafernalia && parafernalia;
		if(chars.Count > 0){
			if(push){
				Interface.instance.UnlockSequence(chars.ToArray(), false, Unlock.Sequence.Origin.Code);
			}else{
				for(int i = 0; i < chars.Count;i++){
					// Sets each pref to the negated content when content is below -1 (-5 becomes
					// 5), otherwise to 0.
					Purchases.unlocked.prefs[chars[i]].SetValue(Purchases.unlocked.prefs[chars[i]].content < -1 ? Purchases.unlocked.prefs[chars[i]].content*-1 : 0);
				}
				
				Store.instance.Refresh(true);
				Store.instance.RefreshMaterials();
			}
		}
		return chars;
	}
	
	static int ProcessLine (string _type, string _num) {
		int ch = -1;
		int num = 0;
		// An unparseable value leaves num at 0.
		int.TryParse(_num, out num);
		switch(_type){
			case "coins":
				SaveCentral.SetInt("coins", SaveCentral.GetInt("coins") + num);
				break;
			case "char":
				ch = num;
				break;
			case "pref":
				ProcessPref(_num);
				break;
			case "parafernalia":
				force_parafernalia = true;
				parafernalia = num != 0;
				break;
		}
		return ch;
	}
	
	static void ProcessPref (string _entry) {
				// The first '|' element is the key, trimmed by SaveCentral.TrimKey; all elements
				// go to Merge, then the save is written.
				string[] elements = _entry.Split('|');
				SaveCentral.keyTrim keytrim = SaveCentral.TrimKey(elements[0]);
				Pref _p = SaveCentral.GetPref(keytrim.key);

					_p.Merge(0, elements, keytrim.over);

				SaveCentral.Save();

	}
	
}
