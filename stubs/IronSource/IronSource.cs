// Stand-in for the IronSource ads SDK (rewarded video): a video is always ready; showing one reports it watched,
// then on the next frame raises the rewarded and closed events.
using System;
using UnityEngine;

public class IronSourcePlacement
{
	string rewardName;
	int rewardAmount;
	public IronSourcePlacement(string name, int amount) { rewardName = name; rewardAmount = amount; }
	public string getRewardName() { return rewardName; }
	public int getRewardAmount() { return rewardAmount; }
}

public static class IronSourceEvents
{
	public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
	public static event Action onRewardedVideoAdClosedEvent;

	internal static void Watched(IronSourcePlacement placement)
	{
		onRewardedVideoAdRewardedEvent?.Invoke(placement);
		onRewardedVideoAdClosedEvent?.Invoke();
	}
}

public class IronSource
{
	public static IronSource Agent { get; } = new IronSource();

	public void init(string appKey) { }
	public bool isRewardedVideoAvailable() { return true; }

	public void showRewardedVideo()
	{
		EngineHost.Report("ad: rewarded video watched");
		EngineHost.Later(() => IronSourceEvents.Watched(new IronSourcePlacement("Virtual Item", 1)));
	}
}
