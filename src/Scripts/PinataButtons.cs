/*
 * Each frame, sets the pinata screen's buttons and star counter from the Pinata state. With no
 * current pinata the counter shows, along with collect before collecting, back after collecting,
 * and buy after collecting with at least 100 coins.
 */
using UnityEngine;
using UnityEngine.UI;

public class PinataButtons : MonoBehaviour 
{
	public Pinata pinata;
	public GameObject back;
	public GameObject buyJackpot;
	public GameObject collect;
	public Text current;
	float timeShowMoney;

	public AnimationCurve appear;

	void Update()
	{
		bool showCoins = !pinata.currentPinata;

		if(showCoins)
		{
			string money = pinata.currentStars.ToString();
			if(current.text!=money)
			{
				current.text = money;
			}
			// Counts only while the counter is shown and resets when it is hidden, so the appear
			// curve replays on each showing.
			timeShowMoney += Time.deltaTime;
			current.transform.parent.localScale = Vector3.one*appear.Evaluate(timeShowMoney);
		}
		else
		{
			timeShowMoney = 0;
		}
		if(current.transform.parent.gameObject.activeSelf != showCoins)current.transform.parent.gameObject.SetActive(showCoins);

		bool showBack = !pinata.currentPinata&&pinata.collected;
		// SetActive runs only on a change, and a button that just appeared becomes Interface.vibr.
		if(back.activeSelf!=showBack)
		{
			back.SetActive(showBack);
			if(showBack)Interface.instance.vibr = back.transform;
		}
		bool showBuy = !pinata.currentPinata&&pinata.collected&&Control.instance.coins.content>=100;
		if(buyJackpot.activeSelf!=showBuy)
		{
			buyJackpot.SetActive(showBuy);
			if(showBuy)Interface.instance.vibr = buyJackpot.transform;
		}
		bool showCollect = !pinata.currentPinata&&!pinata.collected;
		if(collect.activeSelf!=showCollect)
		{
			collect.SetActive(showCollect);
			if(showCollect)Interface.instance.vibr = collect.transform;
		}
	}

	public void Collect()
	{
		pinata.CollectButton();
	}

	public void Back()
	{
		Interface.instance.BackPinata();
	}

	public void Buy()
	{
		Interface.instance.PinataToDreamland();
	}
}
