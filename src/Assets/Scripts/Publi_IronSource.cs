/*
 * Wraps the IronSource rewarded video SDK. A completed video credits coins, logs a "videos" count,
 * marks the ad strip's last view and re-runs that strip's refresh.
 */
using UnityEngine;

public class Publi_IronSource : MonoBehaviour {
	const string appKey = "IRONSOURCE_APP_KEY";

	public static Publi_IronSource instance;

	/// <summary>
	/// Asks the SDK on every read, so it reflects availability at that moment.
	/// </summary>
	public bool ready { get { return IronSource.Agent.isRewardedVideoAvailable(); } }

	void Awake () {
		instance = this;
		IronSource.Agent.init(appKey);
	}

	/// <summary>
	/// Subscribing only while enabled avoids rewards reaching a disabled object and double
	/// subscriptions.
	/// </summary>
	void OnEnable () {
		IronSourceEvents.onRewardedVideoAdRewardedEvent += Rewarded;
	}

	void OnDisable () {
		IronSourceEvents.onRewardedVideoAdRewardedEvent -= Rewarded;
	}

	public void ShowRewardedAd () {
		IronSource.Agent.showRewardedVideo();
	}

	void Rewarded (IronSourcePlacement _placement) {
		// Coins are saved straight away; index 0 is the ad strip in TirajasControl's order.
		Control.instance.coins.SetValue(Control.instance.coins.content + Tiraja_Publi.videoReward);
		Control.instance.SaveCoins();
		AnalyticsUn.Count("videos");
		Tiraja_Publi.last = true;
		Tiraja_Publi.lastTime = Time.time;
		TirajasControl.instance.Reappear(0);
	}
}
