// The share card's scenario, coloured for the pet on the card.
public class ShareColorize : ColorizeFX {
	public void Prepare () {
		Colorize(PetPalette(HShare.selected >= 0 ? HShare.selected : Control.characterIndex.content));
	}
}
