/*
 * Boolean preference stored as 0 or 1 through SecurePlayerPrefs, loaded lazily on first read and
 * written either at once or deferred until Save. For cloud sync it writes itself as two lines, key
 * then value, and Merge reads that pair back under its MergeType policy.
 */
using UnityEngine;
using SecPlayerPrefs;

public class PrefBool : Pref
{
	public bool defaultContent;

	private	bool m_content;

	//---------------------------------------------------
	//	Contructor
	//---------------------------------------------------

	public PrefBool(string _key, MergeType _merge, bool _default, bool _preload = false)
	{
		key = _key;
		checkedKey = false;
		loaded = false;
		defaultContent = _default;
		merge = _merge;

		if(_preload)
		{
			// Reading content forces the stored value to load now.
			bool test = content;
		}
	}

	//---------------------------------------------------
	//	Methods
	//---------------------------------------------------

	public bool content
	{
		get
		{
			if(!loaded)
			{
				// Stored as an int: zero reads false, any other number true.
				m_content = SecurePlayerPrefs.GetInt(key, defaultContent ? 1 : 0) == 0 ? false : true;
				loaded = true;
			}
			return m_content;
		}
	}

	public override void	Save()
	{
		// Writes only a value left pending by a deferred SetValue.
		if(deferred)
		{
			deferred = false;
			SecurePlayerPrefs.SetInt(key, m_content ? 1 : 0);
		}
	}

	public void SetValue(bool _value, bool _deferred = false)
	{
		// Loading first makes the comparison below use the stored value instead of the field's
		// unset false.
		if(!loaded)
		{
			bool test = content;
		}
		// Also writes when the key was never confirmed, so a value equal to the default still gets
		// stored.
		if(_value != m_content || !checkedKey || !hasKey)
		{
			hasKey = true;
			checkedKey = true;
			m_content = _value;
			deferred = _deferred;
			if(!_deferred){ SecurePlayerPrefs.SetInt(key, m_content ? 1 : 0); }
		}
	}

	//---------------------------------------------------
	//	Cloud bullshit
	//---------------------------------------------------

	public override string	ToSaveString()
	{
		return key + "\n" + (content ? "1" : "0") + "\n";
	}

	public override int		Merge(int _cursor, string[] _save, bool _override = false)
	{
		string sVal = _save[_cursor+1].Trim();
		bool bVal = sVal == "0" ? false : true;
		
		// Override or Server takes the saved value, Maximize lets true win, and Local takes it
		// only when no local key exists; every path defers, so Save must follow for the value to
		// persist.
		if(_override || merge == MergeType.Server)
		{
			SetValue(bVal, true);
		}
		else if(merge == MergeType.Maximize)
		{
			SetValue(content || bVal, true);
		}
		else if(merge == MergeType.Local)
		{
			if(!HasKey()){ SetValue(bVal, true); }
		}
		
		// Two lines consumed: key and value.
		return 2;
	}
	
	public override void Erase()
	{
		m_content = defaultContent;
		base.Erase();
	}
}
