/*
 * Drives the options screen from static saved preferences for language, sound, music and a connect
 * flag. Initialize must run before the first OnEnable or any handler, because they all read these
 * statics. Each handler plays a click sound or hands off to Interface, changes a pref where
 * needed, and then calls Refresh. Refresh repaints the toggles from the prefs and rotates which
 * one of the buttons objects is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class Options : MonoBehaviour
{
	public OptionsTiraja[] languagesT;
	public OptionsTiraja soundT;
	public OptionsTiraja musicT;
	public OptionsTiraja connectedT;
	public OptionsTiraja restoresT;
	public OptionsTiraja creditsT;
	public static PrefInt language;
	public static PrefBool sound;
	public static PrefBool music;
	public static PrefBool connect;
	public static Options instance;
	public GameObject[] buttons;
	static int buttonRot = -1;

	void OnEnable()
	{
		instance = this;
		Refresh();
	}

	public void Back()
	{
		Interface.instance.ExitOptions();
	}

	public static void Initialize()
	{
		// A negative stored language means none was chosen yet. It then defaults to 1 for a French
		// system language and 0 otherwise, the same index the languagesT toggles use.
		language = SaveCentral.GetPref("options_language") as PrefInt;
		if(language.content < 0)
		{
			language.SetValue(Application.systemLanguage==SystemLanguage.French?1:0);
		}
		sound = SaveCentral.GetPref("options_sound") as PrefBool;
		music = SaveCentral.GetPref("options_music") as PrefBool;
		connect = SaveCentral.GetPref("options_connect") as PrefBool;
		// Volumes are all-or-nothing: 1 when the pref is on, 0 when it is off.
		MelvovexAudio.sfxVolume = sound.content?1:0;
		MelvovexAudio.musicVolume = music.content?1:0;
	}

	public void Language(int _language)
	{
		MelvovexAudio.WEvent("button_positive");
		language.SetValue(_language);
		Localization.Initialize();
		LocalizedText.RefreshAll();
		Refresh();
	}

	public void Sound()
	{
		sound.SetValue(!sound.content);
		MelvovexAudio.sfxVolume = sound.content?1:0;
		MelvovexAudio.WEvent("button_positive");
		Refresh();
	}

	public void Music()
	{
		music.SetValue(!music.content);
		MelvovexAudio.musicVolume = music.content?1:0;
		MelvovexAudio.WEvent("button_positive");
		Refresh();
	}

	public void Rate()
	{
		MelvovexAudio.WEvent("button_positive");
		Interface.instance.EnterRateFromOptions();
	}

	public void MoreGames()
	{
		MelvovexAudio.WEvent("button_positive");
		Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
	}

	public void Store()
	{
		MelvovexAudio.WEvent("button_positive");
		int storecount = ServerConfigs.current.GetInt("storecount");
		// Random.Range with ints excludes the maximum, so with storecount 3 the key is storeurl0,
		// storeurl1 or storeurl2.
		int index = Random.Range(0,storecount);
		string url = ServerConfigs.current.GetString("storeurl"+index);
		Application.OpenURL(url);
	}

	public void GCenterButton()
	{
		MelvovexAudio.WEvent("button_positive");
		// This is written before GCenter.Toggle runs, so it stores the inverse of the login flag
		// as it stood before the toggle.
		connect.SetValue(!GCenter.logged);
		if(!GCenter.logged)
		{
			Interface.instance.flash.ShareVeil(true);
		}
		GCenter.Toggle();
		Refresh();
	}

	public void Restoress()
	{
		MelvovexAudio.WEvent("button_positive");
		Purchases.instance.RestorePurchases();
	}

	public void Credits()
	{
		Interface.instance.CreditsFromOptions();
	}

	public void Refresh()
	{
		if(restoresT.transform.parent.gameObject.activeSelf!=false)restoresT.transform.parent.gameObject.SetActive(false);

		if(language.content<0)
		{
			language.SetValue(Application.systemLanguage==SystemLanguage.French?1:0);
		}
		for(int i=0;i<languagesT.Length;i++)
		{
			languagesT[i].SetMode(language.content==i);
		}
		soundT.SetMode(sound.content);
		musicT.SetMode(music.content);
		if(connectedT.transform.parent.gameObject.activeSelf)
		{
			connectedT.SetMode(GCenter.ready && GCenter.logged);
			string label = Localization.GetText(GCenter.ready && GCenter.logged ? 16 : 15)+" ";
			label += Localization.GetText(17);
			connectedT.label.text = label;
		}

		// buttonRot is static, so the rotation carries across openings of the screen. Starting
		// from -1, the shown index goes 0, 1, 2, 0. With no connection or with activestore off, 2
		// is pushed on to 0, so buttons[2] never shows.
		buttonRot = (buttonRot+1)%3;
		if(!ServerConfigs.hadConnection || !ServerConfigs.current.GetBool("activestore"))
		{
			if(buttonRot==2)
			{
				buttonRot = (buttonRot+1)%3;
			}
		}
		for(int i=0;i<buttons.Length;i++)
		{
			buttons[i].SetActive(i==buttonRot);
		}
	}
}
