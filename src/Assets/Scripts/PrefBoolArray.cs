/*
 * Groups a fixed number of PrefBool entries keyed name_0, name_1 and so on, forwarding Save and
 * Erase to each. Its save text is the key, the element count, then each element's key/value pair,
 * and Merge walks that layout, reporting how many lines it consumed.
 */
using UnityEngine;

public class PrefBoolArray : Pref
{
	public PrefBool[] prefs;

	//---------------------------------------------------
	//	Contructor
	//---------------------------------------------------

	public PrefBoolArray(string _key, MergeType _merge, bool _default, int _length, bool _preload = false)
	{
		key = _key;

		prefs = new PrefBool[_length];

		for(int i = 0; i < _length; i ++)
		{
			prefs[i] = new PrefBool(_key + "_" + i, _merge, _default, _preload);
		}
	}

	//---------------------------------------------------
	//	Methods
	//---------------------------------------------------

	public override void	Save()
	{
		for(int i = 0; i < prefs.Length; i ++)
		{
			prefs[i].Save();
		}
	}

	//---------------------------------------------------
	//	Cloud bullshit
	//---------------------------------------------------

	public override string	ToSaveString()
	{
		// Layout: key line, count line, then two lines per element.
		string save = key + "\n" + prefs.Length + "\n";
		
		for(int i = 0; i < prefs.Length; i ++)
		{
			save += prefs[i].ToSaveString();
		}

		return save;
	}

	public override int		Merge(int _cursor, string[] _save, bool _override = false)
	{
		int size = 2;

		for(int i = 0; i < prefs.Length; i ++)
		{
			// TrimEnd with an empty array strips trailing whitespace.
			string kp = _save[_cursor+size].TrimEnd(new char[]{});

			// The saved count is not read; the local length drives the loop, and a line whose key
			// doesn't start with this key marks the element as absent.
			SaveCentral.keyTrim key = SaveCentral.TrimKey(kp);
			
			// Do merge
			if(key.key.StartsWith(this.key))
			{
				size += prefs[i].Merge(_cursor+size, _save, _override || key.over);
			}
			else
			{
				// An absent element is reset to its default by merging a two-entry array with the
				// value at index 1, using the same policy and consuming no lines.
				prefs[i].Merge(0, new string[]{string.Empty, prefs[i].defaultContent ? "1" : "0"}, _override);
			}
		}

		// Example: key skins with both elements present gives 2 header lines + 2 + 2 = 6.
		return size;
	}
	
	public override void Erase()
	{
		for(int i = 0; i < prefs.Length; i ++)
		{
			prefs[i].Erase();
		}
	}
}
