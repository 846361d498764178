/*
 * Runs the rate prompt. Check decides whether to show it and prepares the scene, Back returns to
 * whichever place asked for it, and GoRate opens appUrl and records the rated pref.
 */
using UnityEngine;
using UnityEngine.UI;

public class Rate : MonoBehaviour
{
	public const string appUrl = "https://play.google.com/store/apps/details?id=com.example.hop";

	static PrefBool m_rated;
	public static PrefBool rated
	{
		get
		{
			// Loaded from SaveCentral on first access and reused afterwards.
			if(m_rated==null)
			{
				m_rated = SaveCentral.GetPref("rated") as PrefBool;
			}
			return m_rated;
		}
	}

	public static bool lastRate;
	public static bool gameOver = false;

	static System.Action endAction;
	public static bool Check(System.Action _endAction=null)
	{
		// Overwritten on every call, even when nothing is shown, so an action left from an earlier
		// call is dropped.
		endAction = _endAction;
		bool prepare = lastRate && !rated.content;
		if(prepare)
		{
			// A background other than the normal one is hidden, and a fresh normal one is loaded
			// from Resources to replace normalBackground.
			if(Scenario.instance.background!=Scenario.instance.normalBackground)
			{
				Scenario.instance.background.gameObject.SetActive(false);
				Scenario.instance.normalBackground = Instantiate(Resources.Load("normal") as GameObject).GetComponent<Background>();
			}
			Scenario.instance.normalBackground.colorize.Colorize(0);
			Scenario.instance.normalBackground.floor.gameObject.SetActive(false);
			Scenario.instance.normalBackground.Prepare(false);
			Camera.main.transform.rotation = Quaternion.identity;
			Control.instance.gameObject.SetActive(false);
			Interface.instance.SoftAppear2(false,Interface.instance.currentAppear2,false,false);
			Interface.instance.SoftAppear2(false,Interface.instance.bestAppear2,false,false);
			Interface.instance.SoftAppear2(false,Interface.instance.moneyAppear2,true,false);
			Interface.instance.ShowRate();
		}

		return prepare;
	}
	
	public void Back()
	{
		// An endAction runs once and is cleared. Without one, gameOver decides between going back
		// to the game or to the options.
		if(endAction!=null)
		{
			endAction.Invoke();
			endAction = null;
		}
		else if(gameOver)Interface.instance.RateBackToGame();
		else Interface.instance.RateBackToOptions();
	}

	public void GoRate()
	{
		MelvovexAudio.WEvent("button_positive");
		// With no network, nothing happens and rated stays unchanged.
		if(Application.internetReachability!=NetworkReachability.NotReachable)
		{
			Application.OpenURL(appUrl);
			rated.SetValue(true);
		}
	}

	public void TwitterNova()
	{
		MelvovexAudio.WEvent("button_positive");
		Application.OpenURL("https://twitter.com/sample_dev_one");
	}

	public void TwitterVallezo()
	{
		MelvovexAudio.WEvent("button_positive");
		Application.OpenURL("https://twitter.com/sample_dev_two");
	}
}
