/*
 * Downloads a per-language key/value config over HTTP, caches it by language id and exposes the
 * newest one through current. TryConnect starts the LoadMessage coroutine only when no load is
 * running and the language has no entry or a stale one. LoadMessage passes the text to Process,
 * which parses line pairs into an OnlineConfig, stores it, fills store sprites from local textures
 * and clears processing. GetSprites instead downloads each store image with LoadSprite, and the
 * shared pending counter lets the last finished download clear processing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public static class ServerConfigs
{
	/// <summary>
	/// Cached configs keyed by language id; TryConnect creates this lazily together with eSprite.
	/// </summary>
	private static Dictionary<int, OnlineConfig> configs;
	public static OnlineConfig current;
	public static Dictionary<int, Sprite[]> eSprite;
	
	//---------------------------------------------------------------------------
	//	Load and process config file
	//---------------------------------------------------------------------------

	public static bool processing = false;
	/// <summary>
	/// Set once any config has been parsed; nothing here resets it.
	/// </summary>
	public static bool hadConnection = false;

	public static void TryConnect()
	{
		// Lazy creation makes TryConnect the required first call, since Process and the sprite
		// methods assume both dictionaries exist.
		if(configs == null)
		{
			configs = new Dictionary<int, OnlineConfig>();
			eSprite = new Dictionary<int, Sprite[]>();
		}

		if(!processing)
		{
			// Reload when this language was never loaded or its stored time lags
			// GiftSystem.NowSeconds() by more than 21600.
			if(!configs.ContainsKey(Options.language.content) || (GiftSystem.NowSeconds() - configs[Options.language.content].time) > 21600f)
			{
				Coroutiner.instance.StartCoroutine(LoadMessage());
			}
		}
	}

	/// <summary>
	/// Count of LoadSprite coroutines still running, shared across all languages.
	/// </summary>
	private static int pending;

	static IEnumerator LoadMessage()
	{
		processing = true;
		// The language is captured before any yield, so the result is filed under the language
		// that was requested even if the option changes mid-download; the tick count makes each
		// request URL distinct.
		int lang = Options.language.content;
		WWW www = new WWW("http://fendalor.example/hopConfig/c" + lang + "?p=" + DateTime.Now.Ticks);
		// Polls after one second and again after three more; a download not done by then is
		// dropped and processing is cleared so a later TryConnect can retry.
		yield return new WaitForSeconds(1f);
		if(!www.isDone)
		{
			yield return new WaitForSeconds(3f);
		}
		if(www.isDone)
		{
			string result = System.Text.Encoding.UTF8.GetString(www.bytes);
			// An empty body counts as a failed load.
			if(result.Length > 0)
			{
				Process(result, lang);
			}
			else
			{
				processing = false;
			}
		}
		else
		{
			processing = false;
		}
	}

	static void Process(string _orig, int _language)
	{
		OnlineConfig res = new OnlineConfig();
		res.language = _language;
		res.original = _orig;
		res.time = GiftSystem.NowSeconds();
		// Lines alternate key then value: "a\n1\nb\n0\n" splits into five entries and the loop
		// stores a=1 and b=0; an unpaired trailing line is ignored and a repeated key keeps its
		// last value.
		string[] lines = _orig.Split(new char[]{'\n'});
		res.values = new Dictionary<string, string>();
		for(int i = 0; i < lines.Length - 1; i += 2)
		{
			res.values[lines[i].Trim()] = lines[i+1].Trim();
		}

		if(configs.ContainsKey(_language))
		{
			configs[_language] = res;
		}
		else
		{
			configs.Add(_language, res);
		}
		// current must be assigned before SetSpritesLocal, which reads it.
		current = res;

		hadConnection = true;

		SetSpritesLocal(_language);

		CloudSave.CheckSSFirst();

		processing = false;
	}

	static void SetSpritesLocal(int _language)
	{
		// Nothing is filled when the store flag is off or no Interface instance exists.
		if(!current.GetBool("activestore", false) || Interface.instance == null) return;

		int storeCount = current.GetInt("storecount", 0);
		// The array is replaced only when missing or too short, so a longer earlier array keeps
		// its entries past storeCount.
		if(!eSprite.ContainsKey(_language) || eSprite[_language].Length < storeCount)
		{
			eSprite[_language] = new Sprite[storeCount];
		}

		for(int i = 0; i < storeCount; i ++)
		{
			int index = i;
			// Slot N takes the interface texture chosen by key storeimageindexN, or texture 0 when
			// that key is absent or not a number.
			eSprite[_language][index] = Interface.instance.etsyTextures[current.GetInt("storeimageindex" + index, 0)];
		}
	}

	public static void GetSprites(int _language)
	{
		// With the store off no download starts, so processing must be cleared here.
		if(!current.GetBool("activestore", false))
		{
			processing = false;
			return;
		}

		int storeCount = current.GetInt("storecount", 0);
		if(!eSprite.ContainsKey(_language) || eSprite[_language].Length < storeCount)
		{
			eSprite[_language] = new Sprite[storeCount];
		}

		for(int i = 0; i < storeCount; i ++)
		{
			int index = i;
			Coroutiner.instance.StartCoroutine(LoadSprite(index, _language));
		}
	}

	static IEnumerator LoadSprite(int _id, int _language)
	{
		// Counted before the first yield so concurrently started downloads all register before any
		// of them can finish.
		pending ++;

		string url = current.GetString("storeimage" + _id, string.Empty);
		if(string.IsNullOrEmpty(url))
		{
			yield return null;
		}

		WWW www = new WWW("http://fendalor.example/hopConfig/" + url);
		int tries = 10;
		// Waits at most ten one-second steps for the download.
		while(!www.isDone && tries > 0)
		{
			tries --;
			yield return new WaitForSeconds(1f);
		}

		// Only a finished download with no error gives a texture; otherwise the slot keeps
		// whatever sprite it held.
		Texture2D tex = www.isDone && string.IsNullOrEmpty(www.error) ? www.texture : null;
		if(tex != null)
		{
			// A pivot of (0.5, 0.5) centers the sprite on its texture.
			Sprite ps = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector3.one * 0.5f);
			eSprite[_language][_id] = ps;
		}

		pending --;
		// Only the last outstanding download clears processing; clamping to zero keeps later
		// counts from starting negative.
		if(pending <= 0)
		{
			pending = 0;
			processing = false;
		}
	}
}

// Generic

public class OnlineConfig
{
	public int language;
	public string original;
	public Dictionary<string, string> values;
	public float time;

	/// <summary>
	/// Each getter returns the default when the key is missing.
	/// </summary>
	public string GetString(string _id, string _default = "")
	{
		if(!values.ContainsKey(_id))
		{
			return _default;
		}
		else
		{
			return values[_id];
		}
	}
	
	public int GetInt(string _id, int _default = 0)
	{
		if(!values.ContainsKey(_id))
		{
			return _default;
		}
		else
		{
			try
			{
				// A present but unparsable value also falls back to the default.
				return int.Parse(values[_id]);
			}
			catch
			{
				return _default;
			}
		}
	}
	public bool GetBool(string _id, bool _default = false)
	{
		if(!values.ContainsKey(_id))
		{
			return _default;
		}
		else
		{
			// Any present value other than the exact text 0, such as 1 or yes, reads as true.
			return values[_id] != "0" ? true : false;
		}
	}
}
