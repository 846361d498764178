/*
 * Keeps preference values in SecPlayerPrefs.SecurePlayerPrefs behind an in-memory layer that loads
 * lazily and can defer writes, and reconciles them with a cloud save. The int, long and float
 * subclasses read storage on the first access of content. SetValue writes at once or leaves the
 * write for Save. ToSaveString emits a key/value line pair, and Merge folds the parsed cloud value
 * back in according to the pref's MergeType. Incremental prefs keep a stored base plus a local
 * delta, so a merge can add the cloud total to progress not yet synced.
 */
using UnityEngine;

public class Pref {
	public string key;
	/// <summary>
	/// checkedKey and hasKey cache the storage lookup done by HasKey; SetValue sets both, and Erase
	/// clears checkedKey so storage is queried again.
	/// </summary>
	protected bool checkedKey = false;
	public bool hasKey = false;
	public bool modified = false;
	/// <summary>
	/// Stays false until content has read storage; Erase resets it so the next read reloads.
	/// </summary>
	protected bool loaded = false;
	public MergeType merge;
    /// <summary>
    /// True while m_content has changed in memory but is not yet written; Save writes it and clears
    /// the flag.
    /// </summary>
    protected bool deferred = false;

    /// <summary>
    /// Selects the rule Merge applies to a cloud value; Maximize has the same value as Greater, so
    /// the two compare equal.
    /// </summary>
    public enum MergeType {
        Greater,
        Incremental,
        Local,
        Lower,
		SpecialUnlock,
		Server, Maximize = Greater
    }

	public virtual void Save() {

	}

	public bool HasKey() {
		if (!checkedKey) {
			hasKey = SecPlayerPrefs.SecurePlayerPrefs.HasKey(key);
			checkedKey = true;
		}
		return hasKey;
	}

	public virtual string ToSaveString() {
		return "";
	}

	/// <summary>
	/// Every Merge returns how many _save entries it consumed; 2 covers the key line and its value
	/// line.
	/// </summary>
	public virtual int Merge(int _cursor, string[] _save, bool _override = false) {
		return 2;
	}

	/// <summary>
	/// Clears the cache flags and marks a pending write, so the subclass's zeroed m_content is
	/// written on the next Save.
	/// </summary>
	public virtual void Erase() {
		checkedKey = false;
		loaded = false;
		modified = false;
        deferred = true;
	}
}


public class PrefInt : Pref {
	public int defaultContent = 0;
	/// <summary>
	/// For Incremental prefs m_content is only the delta on top of m_base, which is stored under
	/// "base_" + key.
	/// </summary>
	private int m_content;
	private int m_base;

	public PrefInt(string _key, Pref.MergeType _merge, int _default, bool _preload = false) {
		key = _key;
		checkedKey = false;
		loaded = false;
		defaultContent = _default;
		merge = _merge;
		// Reading content here moves the storage read into the constructor.
		if (_preload) {
			int c = content;
		}
	}

	public int content {
		get {
			// Storage is read once; later reads return the cached fields.
			if (!loaded) {
				m_content = SecPlayerPrefs.SecurePlayerPrefs.GetInt(key, defaultContent);
				if (merge == MergeType.Incremental)
					m_base = SecPlayerPrefs.SecurePlayerPrefs.GetInt("base_" + key, 0);
				loaded = true;
			}
			// Incremental example: base 10 and stored delta 3 read as 13.
			return merge == MergeType.Incremental ? m_content + m_base : m_content;
		}
	}

	public override void Save() {
		// Writes only m_content; Merge writes the base itself.
		if (deferred) {
			deferred = false;
			SecPlayerPrefs.SecurePlayerPrefs.SetInt(key, m_content);
		}
	}

	public void SetValue(int _value, bool _deferred = false) {
        // Loads the fields first, otherwise the comparison below would use zeroed values.
        if (!loaded) {
            int c = content;
        }
		// Skips only when the value is unchanged and the key is known to exist, so the first
		// SetValue always creates the key, even at the default value.
		if (_value != (merge == MergeType.Incremental ? m_content + m_base : m_content) || !checkedKey || !hasKey) {
            hasKey = true;
            checkedKey = true;
			// With base 10, SetValue(15) stores a delta of 5.
			m_content = merge == MergeType.Incremental ? _value - m_base : _value;
            deferred = _deferred;
            if (!_deferred)
                SecPlayerPrefs.SecurePlayerPrefs.SetInt(key, m_content);
		}
	}

	public override string ToSaveString() {
		// Incremental prefs send the total (base plus delta) to the cloud.
		return key + "\n" + content.ToString() + "\n";
	}

	/// <summary>
	/// A Local pref takes the cloud value only when HasKey finds nothing stored locally; Greater
	/// and Lower compare with content and write deferred.
	/// </summary>
	public override int Merge(int _cursor, string[] _save, bool _override = false) {
		// _save[_cursor] is the key line. If the value does not parse, TryParse leaves v at 0.
		string value = _save[_cursor + 1];
		int v = 0;
		int.TryParse(value, out v);
		// A "!" key or the Server type takes the cloud value as is; an Incremental pref makes it
		// the new base, resets the delta and writes both immediately.
		if (_override || merge == MergeType.Server) {
			if (merge == MergeType.Incremental) {
				m_base = v;
				m_content = 0;
				SecPlayerPrefs.SecurePlayerPrefs.SetInt("base_" + key, m_base);
				SecPlayerPrefs.SecurePlayerPrefs.SetInt(key, m_content);
			} else
				SetValue(v, true);
		} else if (merge == MergeType.Greater)
			SetValue(Mathf.Max(content, v), true);
		else if (merge == MergeType.Lower)
			SetValue(Mathf.Min(content, v), true);
		else if (merge == MergeType.SpecialUnlock) {
			// Both values negative keeps the smaller, both positive keeps the larger; a positive
			// local value beats a negative cloud value, and a negative local value gives way to a
			// positive cloud value. If either is zero, nothing changes. For example, local -3 and
			// cloud -5 give -5. These writes are immediate.
			if (content < 0 && v < 0)
				SetValue(content < v ? content : v);
			else if (content > 0 && v > 0)
				SetValue(content > v ? content : v);
			else if (content > 0 && v < 0)
				SetValue(content);
			else if (content < 0 && v > 0)
				SetValue(v);
		} else if (merge == MergeType.Incremental) {
			if (!loaded) {
				int con = content;
			}
            // If the local save counter is ahead, the cloud value is ignored and the local delta
            // is folded into the base. Otherwise the base becomes the cloud total plus the
            // unsynced delta. Example: cloud 20, base 10, delta 3, equal counters: base becomes
            // 23, delta 0, content still reads 23.
            if (SaveCentral.saveCount.content > SaveCentral.saveCountServer.content)
                m_base = m_base + m_content;
            else if (SaveCentral.saveCount.content <= SaveCentral.saveCountServer.content)
                m_base = v + m_content;
			
			// The base is clamped at zero before both parts are persisted.
			if (m_base < 0)
				m_base = 0;
			m_content = 0;
			SecPlayerPrefs.SecurePlayerPrefs.SetInt("base_" + key, m_base);
			SecPlayerPrefs.SecurePlayerPrefs.SetInt(key, m_content);
		} else if (merge == MergeType.Local && !HasKey())
			SetValue(v, true);
		return 2;
	}

	public override void Erase() {
		// Zeroes the value, and the base for Incremental prefs, before base.Erase marks the write.
		if (merge == MergeType.Incremental)
			m_base = 0;
		m_content = 0;
		base.Erase();
	}
}


/// <summary>
/// Follows the same load, write and merge rules as PrefInt, using long storage calls.
/// </summary>
public class PrefLong : Pref {
	public long defaultContent = 0;
	private long m_content;
	private long m_base;

	public PrefLong(string _key, Pref.MergeType _merge, long _default, bool _preload = false) {
		key = _key;
		checkedKey = false;
		loaded = false;
		defaultContent = _default;
		merge = _merge;
		if (_preload) {
			long c = content;
		}
	}

	public long content {
		get {
			if (!loaded) {
				m_content = SecPlayerPrefs.SecurePlayerPrefs.GetLong(key, defaultContent);
				if (merge == MergeType.Incremental)
					m_base = SecPlayerPrefs.SecurePlayerPrefs.GetLong("base_" + key, 0);
				loaded = true;
			}
			return merge == MergeType.Incremental ? m_content + m_base : m_content;
		}
	}

	public override void Save() {
		if (deferred) {
			deferred = false;
			SecPlayerPrefs.SecurePlayerPrefs.SetLong(key, m_content);
		}
	}

	public void SetValue(long _value, bool _deferred = false) {
        if (!loaded) {
            long c = content;
        }
		if (_value != (merge == MergeType.Incremental ? m_content + m_base : m_content) || !checkedKey || !hasKey) {
			hasKey = true;
			checkedKey = true;
			m_content = merge == MergeType.Incremental ? _value - m_base : _value;
            deferred = _deferred;
            if (!_deferred)
                SecPlayerPrefs.SecurePlayerPrefs.SetLong(key, m_content);
		}
	}
	
	public override string ToSaveString() {
		return key + "\n" + content.ToString() + "\n";
	}

	public override int Merge(int _cursor, string[] _save, bool _override = false) {
		string value = _save[_cursor + 1];
		// Convert.ToInt64 throws FormatException or OverflowException for text that is not an
		// in-range whole number; a null entry converts to 0.
		long v = System.Convert.ToInt64(value);
		if (_override || merge == MergeType.Server) {
			if (merge == MergeType.Incremental) {
				m_base = v;
				m_content = 0;
				SecPlayerPrefs.SecurePlayerPrefs.SetLong("base_" + key, m_base);
				SecPlayerPrefs.SecurePlayerPrefs.SetLong(key, m_content);
			} else
				SetValue(v, true);
		} else if (merge == MergeType.Greater) {
			// Greater keeps the larger of local and cloud, Lower the smaller, both as deferred
			// writes.
			long n = content < v ? v : content;
			SetValue(n, true);
		} else if (merge == MergeType.Lower) {
			long n = content > v ? v : content;
			SetValue(n, true);
		} else if (merge == Pref.MergeType.Incremental) {
			if (!loaded) {
				long con = content;
			}
            // Uses the same counter rule as PrefInt.Merge; clearing the delta before the clamp
            // gives the same result.
            if (SaveCentral.saveCount.content > SaveCentral.saveCountServer.content)
                m_base = m_base + m_content;
            else if (SaveCentral.saveCount.content <= SaveCentral.saveCountServer.content)
                m_base = v + m_content;
            m_content = 0;
			if (m_base < 0)
				m_base = 0;
			SecPlayerPrefs.SecurePlayerPrefs.SetLong("base_" + key, m_base);
			SecPlayerPrefs.SecurePlayerPrefs.SetLong(key, m_content);
		} else if (merge == Pref.MergeType.Local && !HasKey())
			SetValue(v, true);
		return 2;
	}

	public override void Erase() {
		if (merge == MergeType.Incremental)
			m_base = 0;
		m_content = 0;
		base.Erase();
	}
}


/// <summary>
/// Float variant of PrefInt. Its Merge acts only for override/Server, Greater, Incremental and
/// Local, so any other type keeps its value.
/// </summary>
public class PrefFloat : Pref {
	public float defaultContent = 0;
	private float m_content;
	private float m_base;

	public PrefFloat(string _key, Pref.MergeType _merge, float _default, bool _preload = false) {
		key = _key;
		checkedKey = false;
		loaded = false;
		defaultContent = _default;
		merge = _merge;
		if (_preload) {
			float c = content;
		}
	}

	public float content {
		get {
			if (!loaded) {
				m_content = SecPlayerPrefs.SecurePlayerPrefs.GetFloat(key, defaultContent);
				if (merge == MergeType.Incremental)
					m_base = SecPlayerPrefs.SecurePlayerPrefs.GetFloat("base_" + key, 0);
				loaded = true;
			}
			return merge == MergeType.Incremental ? m_content + m_base : m_content;
		}
	}

	public override void Save() {
		if (deferred) {
			deferred = false;
			SecPlayerPrefs.SecurePlayerPrefs.SetFloat(key, m_content);
		}
	}

	public void SetValue(float _value, bool _deferred = false) {
        if (!loaded) {
            float c = content;
        }
		// Compares floats exactly, so any difference in the sum triggers a write.
		if (_value != (merge == MergeType.Incremental ? m_content + m_base : m_content) || !checkedKey || !hasKey) {
			hasKey = true;
			checkedKey = true;
			m_content = merge == MergeType.Incremental ? _value - m_base : _value;
            deferred = _deferred;
            if (!_deferred)
                SecPlayerPrefs.SecurePlayerPrefs.SetFloat(key, m_content);
		}
	}

	public override string ToSaveString() {
		// Writes five decimals, e.g. 2.5 becomes "2.50000". This formatting and float.Parse in
		// Merge both follow the current culture's decimal separator.
		return key + "\n" + content.ToString("0.00000") + "\n";
	}

	public override int Merge(int _cursor, string[] _save, bool _override = false) {
		string value = _save[_cursor + 1];
		float v = float.Parse(value);
		if (_override || merge == Pref.MergeType.Server) {
			if (merge == MergeType.Incremental) {
				m_base = v;
				m_content = 0;
				SecPlayerPrefs.SecurePlayerPrefs.SetFloat("base_" + key, m_base);
				SecPlayerPrefs.SecurePlayerPrefs.SetFloat(key, m_content);
			} else
				SetValue(v, true);
		} else if (merge == Pref.MergeType.Greater)
			SetValue(Mathf.Max(content, v), true);
		else if (merge == Pref.MergeType.Incremental) {
			if (!loaded) {
				float con = content;
			}
            if (SaveCentral.saveCount.content > SaveCentral.saveCountServer.content)
                m_base = m_base + m_content;
            else if (SaveCentral.saveCount.content <= SaveCentral.saveCountServer.content)
                m_base = v + m_content;
			m_content = 0;
			if (m_base < 0)
				m_base = 0;
			SecPlayerPrefs.SecurePlayerPrefs.SetFloat("base_" + key, m_base);
			SecPlayerPrefs.SecurePlayerPrefs.SetFloat(key, m_content);
		} else if (merge == Pref.MergeType.Local && !HasKey())
			SetValue(v, true);
		return 2;
	}

	public override void Erase() {
		if (merge == MergeType.Incremental)
			m_base = 0;
		m_content = 0;
		base.Erase();
	}
}
