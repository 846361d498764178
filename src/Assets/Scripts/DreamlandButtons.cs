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
		bool flag = Unlock.instance != null && Unlock.instance.shownPet >= 0;
		if (this.namet.gameObject.activeSelf != flag)
		{
			this.namet.gameObject.SetActive(flag);
			this.namet2.gameObject.SetActive(flag);
			this.name2.gameObject.SetActive(flag);
			if (flag)
			{
				this.namet.text = Localization.GetText(4, false);
				this.namet2.text = Store.GetPetName(Unlock.instance.shownPet);
				this.name2.text = Localization.GetText((!Unlock.instance.sequence.newpet) ? 28 : 27, false);
			}
		}
		bool flag2 = Unlock.instance != null && Unlock.instance.readyForNew && Unlock.instance.collected;
		bool flag3 = flag2 && Unlock.instance.sequence.last;
		if (this.play.activeSelf != flag2)
		{
			this.play.SetActive(flag2);
			this.playText.gameObject.SetActive(flag3);
			this.continueIcon.gameObject.SetActive(!flag3);
		}
		if (this.backButton.activeSelf != flag3)
		{
			this.backButton.SetActive(flag3);
		}
		bool flag4 = (!this.shared || Control.instance.coins.content < 100) && (Unlock.instance != null && Unlock.instance.readyForNew && Unlock.instance.sequence.newpet) && Unlock.instance.collected;
		if (this.share.activeSelf != flag4)
		{
			this.share.SetActive(flag4);
		}
		if (Unlock.instance != null && Unlock.instance.sequence.origin == Unlock.Sequence.Origin.DailyRewards)
		{
			bool flag5 = flag2 && Control.instance.coins.content >= 100 && !flag4 && Unlock.instance.collected;
			if (this.buy.activeSelf != flag5)
			{
				this.buy.SetActive(flag5);
				if (flag5)
				{
					Interface.instance.vibr = this.buy.transform;
				}
			}
		}
		else if (this.buy.activeSelf)
		{
			this.buy.SetActive(false);
		}
		bool flag6 = Unlock.instance != null && !Unlock.instance.collected;
		if (this.collect.activeSelf != flag6)
		{
			this.collect.SetActive(flag6);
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
