/*
 * Polls the current Unlock each frame to keep the unlock screen's buttons in step with it, and
 * forwards button presses to it. Play and Back continue the unlock sequence, and Share records
 * that sharing happened. Buy replaces the unlock view with a freshly prepared dreamland. The
 * shared flag is reset on enable, Play and Back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DreamlandButtons : MonoBehaviour
{
	public Text namet;

	public Text namet2;

	public Text name2;

	public Text playText;

	public GameObject backButton;

	public GameObject buy;

	public GameObject play;

	public GameObject share;

	public GameObject collect;

	public GameObject continueIcon;

	public static Dreamland dreamland;

	private bool shared;

	private void OnEnable()
	{
		this.shared = false;
	}

	private void Update()
	{
		bool showName = Unlock.instance != null && Unlock.instance.shownPet >= 0;
		if (this.namet.gameObject.activeSelf != showName)
		{
			this.namet.gameObject.SetActive(showName);
			this.namet2.gameObject.SetActive(showName);
			this.name2.gameObject.SetActive(showName);
			// Labels are filled only when their visibility changes, so a pet change while they
			// stay shown does not update them.
			if (showName)
			{
				this.namet.text = Localization.GetText(4, false);
				this.namet2.text = Store.GetPetName(Unlock.instance.shownPet);
				this.name2.text = Localization.GetText((!Unlock.instance.sequence.newpet) ? 28 : 27, false);
			}
		}
		bool showPlay = Unlock.instance != null && Unlock.instance.readyForNew && Unlock.instance.collected;
		// On the last step of a sequence, the back button and play text replace the continue icon.
		bool showBack = showPlay && Unlock.instance.sequence.last;
		if (this.play.activeSelf != showPlay)
		{
			this.play.SetActive(showPlay);
			this.playText.gameObject.SetActive(showBack);
			this.continueIcon.gameObject.SetActive(!showBack);
		}
		if (this.backButton.activeSelf != showBack)
		{
			this.backButton.SetActive(showBack);
		}
		// Share stays visible after sharing while coins are under 100. Example: having shared with
		// 150 coins hides it, which lets Buy appear on daily-reward unlocks.
		bool showShare = (!this.shared || Control.instance.coins.content < 100) && (Unlock.instance != null && Unlock.instance.readyForNew && Unlock.instance.sequence.newpet) && Unlock.instance.collected;
		if (this.share.activeSelf != showShare)
		{
			this.share.SetActive(showShare);
		}
		if (Unlock.instance != null && Unlock.instance.sequence.origin == Unlock.Sequence.Origin.DailyRewards)
		{
			bool showBuy = showPlay && Control.instance.coins.content >= 100 && !showShare && Unlock.instance.collected;
			if (this.buy.activeSelf != showBuy)
			{
				this.buy.SetActive(showBuy);
				if (showBuy)
				{
					// The newly shown buy button becomes the interface's vibr target.
					Interface.instance.vibr = this.buy.transform;
				}
			}
		}
		else if (this.buy.activeSelf)
		{
			this.buy.SetActive(false);
		}
		bool showCollect = Unlock.instance != null && !Unlock.instance.collected;
		if (this.collect.activeSelf != showCollect)
		{
			this.collect.SetActive(showCollect);
		}
	}

	public void Share()
	{
		MelvovexAudio.WEvent("button_positive", 0f, 1f, 1f);
		HShare.selected = Unlock.instance.shownPet;
		Interface.instance.Share((Unlock.instance.sequence.origin != Unlock.Sequence.Origin.DailyRewards) ? Interface.ShareLocation.DREAMLAND : Interface.ShareLocation.DREAMLANDDAILY, Unlock.instance.sequence.newpet);
		this.shared = true;
	}

	public void Buy()
	{
		MelvovexAudio.WEvent("button_positive", 0f, 1f, 1f);
		UnityEngine.Object.Destroy(Unlock.instance.gameObject);
		// The dreamland is loaded and created only when Interface holds none. The new one is
		// stored in both Interface and the static field.
		if (Interface.instance.dreamland == null)
		{
			Interface.instance.dreamland = UnityEngine.Object.Instantiate<GameObject>(Resources.Load("dreamland") as GameObject).GetComponent<Dreamland>();
			DreamlandButtons.dreamland = Interface.instance.dreamland;
		}
		DreamlandButtons.dreamland.Prepare();
	}

	public void Play()
	{
		this.shared = false;
		MelvovexAudio.WEvent("button_positive", 0f, 1f, 1f);
		Unlock.instance.Continue(true);
	}

	public void Back()
	{
		this.shared = false;
		MelvovexAudio.WEvent("button_positive", 0f, 1f, 1f);
		Unlock.instance.Continue(false);
	}
}
