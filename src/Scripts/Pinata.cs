/*
 * A piñata that is armed by Set, breaks on the third click, and scatters its reward as physics
 * coins; the reward depends on whether a quest, a gift or a plain piñata is pending. Coins are
 * counted in the static PinataItem.activeItems. Picking the last coin, or pressing collect, pays
 * out any coins left and saves.
 */
using UnityEngine;

public class Pinata : MonoBehaviour
{
	const int hitsToBreak = 3;
	const int pinataReward = 50;
	const int questReward = 100;
	const int giftReward = 30;

	enum Source { Pinata, Quest, Gift }

	public static PrefBool hasPinata;

	public GameObject[] items;

	[HideInInspector] public bool currentPinata;
	[HideInInspector] public int currentStars;
	[HideInInspector] public bool collected;

	Source source;
	int hits;

	public void Set()
	{
		// The source is chosen by priority: an unclaimed quest reward first, then a gift, then a
		// plain piñata.
		if(QuestControl.recover.content && !QuestControl.collected.content) source = Source.Quest;
		else if(GiftSystem.hasReward) source = Source.Gift;
		else source = Source.Pinata;
		currentPinata = true;
		// collected stays true until ThrowCoins puts coins out.
		collected = true;
		currentStars = 0;
		hits = 0;
	}

	void OnMouseDown()
	{
		// Clicks are ignored before Set and after Break.
		if(!currentPinata) return;
		hits++;
		Shake.instance.DoShake(0.25f);
		// The first two hits play "egg_before"; the third plays "egg_open".
		MelvovexAudio.WEvent(hits < hitsToBreak ? "egg_before" : "egg_open", 0, 1, 1);
		if(hits >= hitsToBreak) Break();
	}

	void Break()
	{
		int reward = pinataReward;
		if(source == Source.Quest)
		{
			QuestControl.Collect();
			reward = questReward;
		}
		else if(source == Source.Gift)
		{
			GiftSystem.Collect();
			reward = giftReward;
		}
		else
		{
			// Only a plain piñata clears hasPinata and increments the totalPinatas count.
			hasPinata.SetValue(false);
			SaveCentral.SetInt("totalPinatas", SaveCentral.GetInt("totalPinatas") + 1);
			GCenter.PinataOpened();
		}
		currentPinata = false;
		ThrowCoins(reward);
		gameObject.SetActive(false);
	}

	void ThrowCoins(int _coins)
	{
		collected = false;
		int rest = _coins;
		while(rest > 0)
		{
			// Takes the 100 coin only while more than 100 remains; otherwise it takes the 10 coin.
			// For example, a reward of 50 becomes five 10-coins.
			GameObject item = items[rest > 100 ? 1 : 0];
			rest -= item.GetComponent<PinataItem>().value;
			GameObject coin = Instantiate(item, Random.insideUnitCircle * 2f, Quaternion.Euler(0f, 0f, Random.Range(0f, 360f))) as GameObject;
			// Parents each coin to the piñata's parent, so the coins stay live after the piñata is
			// deactivated.
			coin.transform.SetParent(transform.parent, true);
			coin.GetComponent<Rigidbody2D>().velocity = Quaternion.Euler(0f, 0f, Random.Range(0f, 360f)) * Vector3.up * Random.Range(10f, 15f);
			coin.GetComponent<SpriteRenderer>().sortingOrder = 31;
			PinataItem.activeItems++;
		}
	}

	public void Pick(PinataItem _item)
	{
		Give(_item.value);
		Destroy(_item.gameObject);
		PinataItem.activeItems--;
		// Picking the last live coin triggers the same payout and save as the collect button.
		if(PinataItem.activeItems == 0) CollectButton();
	}

	void Give(int _value)
	{
		currentStars += _value;
		Control.instance.coins.SetValue(Control.instance.coins.content + _value, true);
		AnalyticsUn.GetMoney(_value);
	}

	public void CollectButton()
	{
		// Pays out every coin still active in PinataItem.items, then resets both the list and the
		// counter.
		foreach(PinataItem item in PinataItem.items)
		{
			if(item != null && item.isActiveAndEnabled)
			{
				Give(item.value);
				Destroy(item.gameObject);
			}
		}
		PinataItem.items.Clear();
		PinataItem.activeItems = 0;
		collected = true;
		Control.instance.SaveCoins();
		SaveCentral.Save();
	}
}
