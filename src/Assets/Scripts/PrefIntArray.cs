/*
 * Groups a fixed number of PrefInt entries keyed name_0, name_1 and so on, forwarding Save and
 * Erase to each. The save text is the key, the element count, then each element's own lines, and
 * Merge walks that layout, returning the lines it consumed so the caller can move its cursor.
 */
using UnityEngine;

public class PrefIntArray : Pref
{
	public PrefInt[] prefs;

	//---------------------------------------------------
	//	Contructor
	//---------------------------------------------------

	public PrefIntArray(string _key, MergeType _merge, int _default, int _length, bool _preload = false)
	{
		key = _key;

		prefs = new PrefInt[_length];

		for(int i = 0; i < _length; i ++)
		{
			prefs[i] = new PrefInt(_key + "_" + i, _merge, _default, _preload);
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
		// The count line is written, but Merge never reads it back.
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
			// Read
			SaveCentral.keyTrim key = SaveCentral.TrimKey(_save[_cursor+size]);
			
			// Do merge
			if(key.key.StartsWith(this.key))
			{
				// An override flag from TrimKey or from the caller forces the saved value for this
				// element.
				bool over = key.over || _override;

				size += prefs[i].Merge(_cursor+size, _save, over);
			}
			else
			{
				// An absent element gets its default, written with ToString, merged from a
				// synthetic two-entry array at cursor 0, and consumes no lines.
				prefs[i].Merge(0, new string[]{string.Empty, prefs[i].defaultContent.ToString()}, _override);
			}
		}

		// Two header lines plus whatever each present element reported.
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
