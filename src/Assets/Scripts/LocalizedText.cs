/*
 * Writes a localized line into the sibling Text component, with optional size markup on capitals,
 * uppercasing and a suffix. Each instance registers itself in a static list in Start so RefreshAll
 * can rewrite every live label at once.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class LocalizedText : MonoBehaviour {
	
	public int id;
	public bool upperCase;

	public bool capitalized;
	public bool capitalizedSP;
	public int capitalizedSize = 130;

	public bool special;
	public string suffix = string.Empty;
	public static List<LocalizedText> all;


	void Start () {
	
		Refresh();

		if (all == null)
			all = new List<LocalizedText>();
		
		all.Add(this);
	}
	
	public void Refresh(){
		
		// An id of zero or less leaves the Text content untouched.
		if (id>0) {
			string text = string.Empty;

			if (capitalized) {
				text = Localization.GetCapitalized(id, capitalizedSize, capitalizedSP);
			}else{
				text = Localization.GetText (id);
			}
			
			if (upperCase)
				text = text.ToUpper();

			text += suffix;
			GetComponent<Text>().text = text;
		}
	}

	public static void RefreshAll(){
		// Iterates backwards so that removing destroyed entries does not skip the next one.
		for (int i=all.Count-1;i>=0;--i) {
			if (all[i]!=null) {
				all[i].Refresh();
			} else {
				all.RemoveAt(i);
			}
		}
	}
}
