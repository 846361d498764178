/*
 * Loads a newline-separated text resource chosen by language and serves its lines by 1-based id.
 * Filter trims each line, turns literal backslash-n into line breaks and indexes lines starting
 * with ## as named sections; GetText by name then adds an offset to a section. Segments written as
 * #singular|plural# are resolved on every lookup. GetCapitalized wraps characters that are already
 * uppercase in size tags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Localization{
	
	public static string[] texts;

	public static Dictionary<string, int> indexes;

	public static void Initialize(){
		string filename = FileName(Options.language.content);

		TextAsset resource = Resources.Load(filename) as TextAsset;
		texts = resource.text.Split('\n');
		Filter();
	}

	/// <summary>
	/// Language codes not listed here fall back to L_EN.
	/// </summary>
	public static string FileName(int _lang){
		string fileName = "L_EN";

		switch (_lang) {
		case 0:
			fileName = "L_EN";
			break;
		case 1:
			fileName = "L_ES";
			break;
		case 3:
			fileName = "L_FR";
			break;
		case 7:
			fileName = "L_CT";
			break;
		case 4:
			fileName = "L_BR";
			break;
		}

		return fileName;
	}

	private static void Filter(){
		indexes = new Dictionary<string, int>();

		for (int i=0; i<texts.Length; ++i) {
			texts[i] = texts[i].TrimEnd().Replace("\\n", "\n");

			if (texts[i].StartsWith("##"))
				indexes.Add(texts[i].Substring(3).TrimEnd(), i+2);
		}
	}

	public static string GetText(string _index, int _id = 0, bool _plural = false){
		if (texts == null)
			Initialize();

		// The Dictionary indexer throws when the section name is missing. An _id of 0 yields the
		// first line after the marker.
		int index = indexes[_index];

		return GetText(index+_id, _plural);
	}

	public static string GetText(int _id, bool _plural = false){
		
		// Ids are 1-based: 0 returns ERR, and ids past the end of the text return NOT FOUND.
		if (_id == 0)
		{
			Debug.LogError("!!!");
			return "ERR";
		}
		
		if (texts == null)
			Initialize();
		
		string s = "NOT FOUND";
		if (texts.Length > _id-1)
		{
			s = texts[_id-1];
			s = FilterPlural(s, _plural);
		}
		
		return s;
	}

	public static string GetCapitalized(int _id, int _size, bool _special){
		List<char> exceptions = new List<char> ();
		List<char> exceptionsWall = new List<char> ();

		exceptions.AddRange (new char[]{'A', 'B', 'C', 'D', 'F', 'G', 'H', 'I', 'J', 'K', 'L', 'M', 'N', 'O', 'P', 'Q', 'R', 'S', 'T',
			'U', 'V', 'X', 'Y', 'Z', 'Ñ', 'Ç', '¡', '!', 'É'});
		exceptionsWall.AddRange(new char[]{'\n', ' '});

		string s = Localization.GetText (_id);

		string res = string.Empty;

		// With _special set, the size is scaled by Screen.height / 747 before rounding, so on a
		// 747-pixel-high screen it is unchanged.
		float resize = _size;
		if (_special) {
			resize = _size * (Screen.height/747f);
		}
		string sizeBack = "<size="+Mathf.RoundToInt(resize)+">";

		for (int i=0;i<s.Length;i++) {
			string letter = string.Empty;
			// A character is wrapped when ToUpper leaves it unchanged. That holds for capitals but
			// also for digits and punctuation; spaces and newlines are excluded.
			if (s[i].ToString().ToUpper()==s[i].ToString() && !exceptionsWall.Contains(s[i])) {
				letter = sizeBack+s[i].ToString()+"</size>";
			} else {
				letter = s[i].ToString();
			}

			res += letter;
		}

		return res;

	}

	/// <summary>
	/// Each pair of # characters delimits one segment, which is replaced by its PickPlural result.
	/// A trailing unpaired # is left as it is.
	/// </summary>
	private static string FilterPlural(string _s, bool _plural){
		if (!_s.Contains ("#"))
			return _s;

		List<string> matches = new List<string> ();
		List<string> replaces = new List<string> ();

		int startSeek = -1;
		bool found = false;

		for (int i=0; i<_s.Length;i++) {
			if (_s[i]=='#') {
				if (!found) {
					startSeek = i;
					found = true;
				}else{
					string match = _s.Substring(startSeek, i+1-startSeek);
					matches.Add(match);
					replaces.Add(PickPlural(match, _plural));
					found = false;
				}
			}
		}

		for (int i=0;i<matches.Count;++i) {
			_s = _s.Replace(matches[i], replaces[i]);
		}

		return _s;

	}

	/// <summary>
	/// The last | in the segment is the split point. For #apple|apples#, the singular is apple and
	/// the plural is apples with the closing # dropped; a segment without | is returned with its #
	/// marks.
	/// </summary>
	private static string PickPlural(string _morce, bool _plural){
		int barra = -1;

		for (int i=1; i<_morce.Length; ++i) {
			if (_morce[i]=='|') {
				barra = i;
			}
		}

		if (barra<0)
			return _morce;

		string res = string.Empty;

		if (_plural) {
			res = _morce.Substring(barra+1, _morce.Length-(2+barra));
		}else{
			res = _morce.Substring(1, barra-1);
		}

		return res;
	}
}
