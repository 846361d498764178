/*
 * String preference read lazily from SecurePlayerPrefs and written either immediately or deferred
 * until Save. For cloud sync it writes its key and a URL-escaped value as two lines, and Merge
 * unescapes the saved value and applies it unless the policy is Local.
 */
using UnityEngine;
using SecPlayerPrefs;

public class PrefString : Pref
{
	string defaultContent;
	
	string m_content;

	//---------------------------------------------------
	//	Contructor
	//---------------------------------------------------

	public PrefString(string _key, MergeType _merge, string _default, bool _preload = false)
	{
		key = _key;
		checkedKey = false;
		loaded = false;
		defaultContent = _default;
		merge = _merge;

		if(_preload)
		{
			// Reading content forces the stored value to load now.
			string test = content;
		}
	}

	//---------------------------------------------------
	//	Methods
	//---------------------------------------------------

	public string content
	{
		get
		{
			if(!loaded)
			{
				m_content = SecurePlayerPrefs.GetString(key, defaultContent);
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
			SecurePlayerPrefs.SetString(key, m_content);
		}
	}

	public void SetValue(string _value, bool _deferred = false)
	{
		// Loading first makes the comparison below use the stored value.
		if(!loaded)
		{
			string test = content;
		}
		// Also writes when the key was never confirmed, so a value equal to the default still gets
		// stored.
		if(_value != m_content || !checkedKey || !hasKey)
		{
			hasKey = true;
			checkedKey = true;
			m_content = _value;
			deferred = _deferred;
			if(!_deferred){ SecurePlayerPrefs.SetString(key, m_content); }
		}
	}

	//---------------------------------------------------
	//	Cloud bullshit
	//---------------------------------------------------

	public override string	ToSaveString()
	{
		// EscapeURL encodes newlines, so a multi-line value can't break the key/value line pairs;
		// Merge reverses it with UnEscapeURL.
		return key + "\n" + WWW.EscapeURL(content) + "\n";
	}

	public override int		Merge(int _cursor, string[] _save, bool _override = false)
	{
		// Unlike PrefBool, the value line is not trimmed before unescaping.
		string sVal = _save[_cursor+1];
		string saveVal = WWW.UnEscapeURL(sVal);
		
		// Override or Server takes the saved value and Local keeps the local one; any other
		// policy, Maximize included, also takes the saved value, deferred until Save.
		if(_override || merge == MergeType.Server)
		{
			SetValue(saveVal, true);
		}
		else if(merge == MergeType.Local)
		{
			
		}
		else
		{
			SetValue(saveVal, true);
		}
		
		return 2;
	}
	
	public override void Erase()
	{
		// The field returns to its default before the base Erase runs.
		m_content = defaultContent;
		base.Erase();
	}
}
