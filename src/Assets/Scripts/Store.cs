/*
 * Runs a horizontally scrolling character store. Make lays out one StoreMiimoControl per entry of
 * a fixed slot list under a holder object. Pointer drags move a shared float position, lePos, and
 * releasing it leaves inertia running. Update decays that inertia, eases the position back inside
 * the row and calls Refresh every frame. Refresh scales the centred entry up and the rest down,
 * and rebuilds names, descriptions and buttons when the centred slot changes. Link buttons use
 * application focus changes to detect whether the user left the app. Update and Refresh read order
 * and pets, which Make creates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Store : MonoBehaviour
{
	/// <summary>
	/// While an Unlock instance is active, Update and the drag handlers return at once, so the
	/// carousel stays still.
	/// </summary>
	bool openScene { get { return Unlock.instance != null && Unlock.instance.isActiveAndEnabled; } }
	/// <summary>
	/// sep is the world spacing between entries, and lePos / sep is the fractional slot index.
	/// height is the y of every entry.
	/// </summary>
	const float sep = 2f, height = -0.4f;
	/// <summary>
	/// Each native link is opened first. The matching web address is opened two seconds later only
	/// if focus was not lost in the meantime.
	/// </summary>
	public const string fbNative = "fb://page/1000000000000001", fbWeb = "https://www.facebook.com/ExamplePage/",
	twNative = "twitter:///user?screen_name=ExamplePage", twWeb = "https://www.twitter.com/ExamplePage/";

	public static Store instance;
	public AnimationCurve[] anims;
	public GameObject storeController;
	public Text meemoText, petName, petCount, desc1, desc2;
	public GameObject buy, play, share, url, codePrefab;
	public Text urlText;
	string urlURL;
	public GameObject shine;
	public Text price;
	public GameObject banner, bannerSmaug, bannerBonus, facebookButton, twitterButton, codeButton, infoButton;
	public Material greyscaleMaterial, normalMaterial;
	void Update()
	{
		if (openScene) return;
		// waitingUrl counts down after a locked follow link is opened. Reaching zero calls
		// GiveUrl.
		if (waitingUrl > 0)
		{
			waitingUrl -= Time.deltaTime;
			if (waitingUrl <= 0) GiveUrl();
		}
		shine.transform.Rotate(0f, 0f, 15f * Time.deltaTime);
		// After release, lePos keeps moving by the last drag delta for up to SmoothTime seconds.
		// Velocity is lerped toward zero by the growing _time, so it decays faster the longer it
		// runs; with _time at 0.5 it halves that frame.
		if (_underInertia && _time <= SmoothTime)
		{

			lePos += _velocity.x;

			_velocity = Vector3.Lerp(_velocity, Vector3.zero, _time);
			_time += Time.smoothDeltaTime;
			// Once past either end and not moving further out by at least 1 per frame, inertia
			// stops. Pushing _time past SmoothTime lets the spring-back branch take over.
			if ((lePos < minPos && _velocity.x > -1f) || (lePos > maxPos && _velocity.x < 1f))
			{
				_time = SmoothTime + 1;
				_velocity = Vector3.zero;
			}
		}
		else
		{
			_underInertia = false;
			_time = 0f;
			// The spring-back covers deltaTime*10 of the remaining distance each frame, about 0.17
			// at 60 fps.
			if (!dragging)
			{
				if (lePos < minPos) lePos = Mathf.Lerp(lePos, minPos, Time.deltaTime * 10f);
				if (lePos > maxPos) lePos = Mathf.Lerp(lePos, maxPos, Time.deltaTime * 10f);
			}
		}
		// Runs every frame, but the text and button pass inside Refresh only runs when the centred
		// slot changes.
		Refresh(false);
	}
	Vector3 _offset, _curScreenPoint, _curPosition, _velocity;
	bool _underInertia;
	float _time;
	public float SmoothTime;
	float lePos;
	public void OnMouseDown()
	{
		if (openScene) return;
		dragging = true;
		// x is mirrored so the entries follow the pointer: moving right lowers lePos, and every
		// entry shifts right.
		Vector3 temp = new Vector3(Screen.width - Input.mousePosition.x, Input.mousePosition.y, 0);
		temp = Camera.main.ScreenToWorldPoint(temp);
		// Keeps the grab point, so lePos does not jump on the first drag frame.
		_offset = new Vector3(lePos, 0, 0) - temp;

		_underInertia = false;
	}
	public void OnMouseDrag()
	{
		if (openScene) return;
		Vector3 lastPos = _curPosition;

		_curScreenPoint = new Vector3(Screen.width - Input.mousePosition.x, Input.mousePosition.y, 0);
		_curPosition = Camera.main.ScreenToWorldPoint(_curScreenPoint) + _offset;
		// The per-frame world delta is kept as velocity for the inertia in Update.
		_velocity = _curPosition - lastPos;
		lePos = _curPosition.x;
	}
	public void OnMouseUp()
	{
		// Release starts inertia with whatever delta the last drag frame left.
		_underInertia = true;
		dragging = false;
	}
	public void Share() { Interface.instance.Share(Interface.ShareLocation.Store); }
	public void Code()
	{
		// The store panel and the carousel holder are hidden while the code prefab is up.
		Instantiate(codePrefab);
		transform.parent.gameObject.SetActive(false);
		holder.SetActive(false);
	}
	public void CloudSequence()
	{
		Scenario.instance.normalBackground.colorize.Colorize(0);
		// The callback shows the panel and holder again once the popup closes. They are hidden
		// right after it is registered.
		CloudSequencePopup.PrepareShow(false, realIndex,() =>
		{
			transform.parent.gameObject.SetActive(true);
			holder.SetActive(true);
		});
		transform.parent.gameObject.SetActive(false);
		holder.SetActive(false);
	}
	/// <summary>
	/// Converts between world position and slot: lePos 5 with sep 2 gives slot 2.5.
	/// </summary>
	float currentPos { get { return lePos / sep; } set { lePos = value * sep; } }
	/// <summary>
	/// minPos keeps its default of 0, the first slot, and maxPos is the last slot.
	/// </summary>
	float maxPos { get { return (order.Count - 1) * sep; } }
	/// <summary>
	/// Rounds and clamps the slot, then maps it to a character index. lePos 5 gives 2.5, which
	/// Mathf.RoundToInt takes to 2, and order[2] is 74. The random entry yields -1.
	/// </summary>
	int realIndex { get { return order[Mathf.Clamp(Mathf.RoundToInt(currentPos), 0, order.Count - 1)]; } }
	float size = 1f;
	public Sprite keeper;
	public MiimoSet keeper2;
	public void Initiate()
	{
		instance = this;
		// Make replaces this with the slot of the same character when it builds the list.
		lePos = sep * Control.characterIndex.content;
		Make(false);
	}

	float waitingUrl = 0;
	public void GiveUrl()
	{
		// -1 stops the countdown in Update.
		waitingUrl = -1;
		// Acts only if the centred entry is still 19 or 20 and its unlock value is still negative.
		if ((realIndex == 19 && Purchases.unlocked.prefs[19].content < 0) || (realIndex == 20 && Purchases.unlocked.prefs[20].content < 0))
		{
			Interface.instance.flash.ShareVeil(false);
			Interface.instance.UnlockSequence(realIndex == 19 ? new[] { 19 } : new[] { 20 }, false, Unlock.Sequence.Origin.Store);
		}
	}
	public void Back() { Interface.instance.GoStore(); }
	bool waitingSS;
	public void UrlClick()
	{
		MelvovexAudio.WEvent("button_positive");
		// Entries 19 and 20 open a page and, while locked, arm a five-second timer. Any other
		// entry opens the store listing and flags waitingSS for the next focus return.
		if (realIndex == 19 || realIndex == 20)
		{
			Interface.instance.flash.ShareVeil(true);
			Coroutiner.instance.StartCoroutine(realIndex == 19 ? OpenFacebookPage() : OpenTwitterPage());
			if (Purchases.unlocked.prefs[realIndex].content < 0)
				waitingUrl = 5f;
		}
		else
		{
			waitingSS = true;
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.companiongame");
		}
	}
	bool leftApp;
	/// <summary>
	/// Losing focus sets leftApp for the link coroutines. On return, a pending timer is cut so
	/// GiveUrl fires next frame, and a pending store visit runs CloudSave.Check, which starts the
	/// pending unlocks when it reports true. Nothing happens while CloudSequencePopup is active.
	/// </summary>
	void OnApplicationFocus(bool status)
	{
		if (CloudSequencePopup.popupActive) return;
		if (!status)
			leftApp = true;
		else
		{
			if (waitingUrl > 0)
				waitingUrl = 0.01f;
			if (waitingSS)
			{
				waitingSS = false;
				CloudSave.Check(true, (value) =>
				{
					if (value)
						Interface.instance.UnlockSequence(Unlocks.pendingSS, false, Unlock.Sequence.Origin.StoreSS);
				});
			}
		}
	}
	/// <summary>
	/// Clears leftApp, opens the native link and waits two seconds. If focus was never lost, it
	/// falls back to the web link.
	/// </summary>
	IEnumerator OpenFacebookPage()
	{
		leftApp = false;
		Application.OpenURL(fbNative);
		yield return new WaitForSeconds(2f);
		if (!leftApp)
			Application.OpenURL(fbWeb);
		leftApp = false;
		yield break;
	}
	IEnumerator OpenTwitterPage()
	{
		leftApp = false;
		Application.OpenURL(twNative);
		yield return new WaitForSeconds(2f);
		if (!leftApp)
			Application.OpenURL(twWeb);
		leftApp = false;
		yield break;
	}

	public void Twitter() { Coroutiner.instance.StartCoroutine(OpenTwitterPage()); }
	public void Facebook() { Coroutiner.instance.StartCoroutine(OpenFacebookPage()); }

	[HideInInspector]
	public GameObject holder;
	bool dragging;
	List<int> order;
	List<StoreMiimoControl> pets;
	float minPos;
	/// <summary>
	/// Clears shared StoreMiimoControl state and resets lastCurrentIndex, so the next store's first
	/// Refresh runs the full text pass. It then destroys the entries and holder and unloads unused
	/// assets.
	/// </summary>
	void OnDestroy()
	{
		StoreMiimoControl.Clean();
		lastCurrentIndex = -10;
		for (int i = pets.Count - 1; i >= 0; i--)
		{
			Destroy(pets[i].gameObject);
		}
		pets = null;
		Destroy(holder);
		Resources.UnloadUnusedAssets();
	}
	public void Make(bool force = false)
	{
		// The code button is shown only after a server connection and with the activec flag set.
		codeButton.SetActive(ServerConfigs.hadConnection && ServerConfigs.current.GetBool("activec", false));
		holder = new GameObject("storeHolder");
		// The list is rebuilt only on the first call or when forced. Old entries are removed from
		// the end so the remaining indices stay valid.
		if (pets == null || force)
		{
			if (pets != null)
				for (int i = pets.Count - 1; i >= 0; i--)
				{
					var p = pets[i];
					pets.RemoveAt(i);
					Destroy(p.gameObject);
				}
			// Maps slot to character index. -1 is the random entry at slot 0.
			order = new List<int>
			{
				-1,
				24,
				74, 9, 78, 19, 20, 79, 80, 81,
				75, 76, 56,
				0, 4, 5, 6, 7, 30, 40, 29, 8, 57, 10,
				14, 15, 16, 55, 25, 11, 13, 12,
				21, 22, 31, 77, 23, 60, 58, 26, 36, 37, 59, 68, 28,
				32, 33, 34, 3, 35, 2,
				18, 38, 39, 47, 42, 48, 50, 46, 51, 53, 52, 49, 43, 44, 45, 54, 41,
				69, 70,
				1, 27, 17,
				71, 72, 73,
				61, 62, 63, 64, 65, 66, 67
			};
			// A character missing from order gives -1, one slot before the first. The random flag
			// forces slot 0 instead.
			int currentIndex = order.IndexOf(Control.characterIndex.content);
			if (Control.randomCharacter.content) currentIndex = 0;
			currentPos = currentIndex;
			pets = new List<StoreMiimoControl>();
			for (int i = 0; i < order.Count; i++)
			{
				StoreMiimoControl p = Instantiate(storeController).GetComponent<StoreMiimoControl>();
				p.transform.SetParent(holder.transform, true);
				if (order[i] >= 0)
					p.prefab = Control.instance.characterPrefabs[order[i]];
				else
					p.random = true;
				p.storeIndex = i;
				p.realIndex = order[i];
				pets.Add(p);
				if (pets[i].spriteRenderer != null)
				{
					pets[i].spriteRenderer.transform.localScale = Vector3.one * size * 0.975f;
				}
				// Entry i sits at (i - currentPos) * sep, so the current slot is at x 0.
				pets[i].transform.position = new Vector3((i - currentPos) * sep, height, transform.position.z);
			}
			// Lists entries outward from the current slot, alternating right then left, and
			// continues on one side once the other runs out. With slot 3 of 6 the result is 4, 3,
			// 5, 2, 1, 0.
			StoreMiimoControl.order = new List<StoreMiimoControl>();
			int min = currentIndex, max = currentIndex + 1;
			for (int i = 0; i < order.Count; i++)
			{
				bool isMax = i % 2 == 0;
				bool check = isMax ? max < order.Count : min < 0;
				StoreMiimoControl.order.Add(pets[check ? max : min]);
				if (check) max++;
				else min--;
			}
			Refresh();
		}
	}

	int lastCurrentIndex = -10;
	public void Refresh(bool force = false)
	{
		// Clamping to -1..Count lets overscroll produce an index that matches no entry, so the
		// empty state is shown.
		int currentIndex = Mathf.Clamp(Mathf.RoundToInt(currentPos), -1, order.Count);
		int unlocked = 0;
		for (int i = 0; i < pets.Count; i++)
		{
			bool check = pets[i].unlocked >= 0;
			// The random entry is excluded from the unlocked count.
			unlocked += check && !pets[i].random ? 1 : 0;
			Vector3 p = new Vector3((i - currentPos) * sep, height, 0f) + pets[i].offset;
			Vector3 off = new Vector3(0f, height, height) + pets[i].offset;
			// l is how far the x scale has moved from its old size toward its target, and adding
			// deltaTime*10 advances it each frame. For the centred entry, scale 1.6125 gives l
			// 0.5, and at 60 fps the new scale is about 1.81.
			float l = Mathf.InverseLerp(
				currentIndex == i ? 0.975f * size : 2.25f * size,
				currentIndex == i ? 2.25f * size : 0.975f * size,
				pets[i].transform.localScale.x);
			Vector3 s = Vector3.Lerp(Vector3.one * (currentIndex == i ? 0.975f : 2.25f) * size,
				Vector3.one * (currentIndex == i ? 2.25f : 0.975f) * size, l + Time.deltaTime * 10f);
			if (pets[i].character && pets[i].unlocked >= 0)
				s.y *= pets[i].character.heightMult;
			pets[i].transform.localScale = s;
			// The same l moves the centred entry toward off, at x 0, and the others toward their
			// row slot.
			pets[i].transform.position = Vector3.Lerp(
				currentIndex == i ? p : off,
				currentIndex == i ? off : p,
				l + Time.deltaTime * 10f
			);
			pets[i].Refresh(currentIndex == i);
		}
		petCount.text = unlocked.ToString("00") + "/" + Scenario.instance.control.characterPrefabs.Length.ToString();
		// The text pass runs only on a slot change or when forced.
		if (currentIndex != lastCurrentIndex || force)
		{
			MelvovexAudio.WEvent("store_tick");
			string name = string.Empty, description = string.Empty, desc2 = string.Empty;
			bool isHero = currentIndex >= 0 && currentIndex < order.Count && order[currentIndex] < 0;
			bool isCharacter = currentIndex >= 0 && currentIndex < order.Count && order[currentIndex] >= 0;
			Character c = null;
			bool unl = false;
			if (isCharacter)
			{
				c = Control.instance.characterPrefabs[order[currentIndex]].GetComponent<Character>();
				unl = pets[currentIndex].unlocked >= 0;
				name = GetPetName(order[currentIndex]);
			}
			// Locked secret characters show question marks instead of their name.
			if (isCharacter && c.secret && pets[currentIndex].unlocked < 0)
				name = "???????";
			if (isHero) name = Localization.GetText("herostutxt");

			Color n = isCharacter && !unl ? new Color(.9f, .9f, .9f) : Color.white;
			meemoText.color = isCharacter || isHero ? n : Color.clear;
			petName.color = isCharacter || isHero ? n : Color.clear;
			petName.text = name;

			if (isCharacter)
			{
				bool isHalloween = Dreamland.IsHalloween(pets[currentIndex].realIndex);
				bool showInfo = pets[currentIndex].realIndex >= 61 && pets[currentIndex].realIndex <= 67;
				showInfo = showInfo || pets[currentIndex].realIndex == 78;
				showInfo = showInfo && !unl;
				if (infoButton.activeSelf != showInfo) infoButton.SetActive(showInfo);
				// Buy appears only for a locked character whose product id is among the loaded
				// products.
				bool showBuy = !string.IsNullOrEmpty(c.product) && !unl &&
				               Purchases.products != null && Purchases.products.ContainsKey(c.product);
				if (showBuy)
					price.text = Purchases.products[c.product].metadata.localizedPriceString;
				if (buy.gameObject.activeSelf != showBuy) buy.SetActive(showBuy);
				if (c.achievement > 0 && !unl)
				{
					description = Localization.GetText("unlocks", pets[currentIndex].character.achievement);
					// Entries 71 to 73 fill {0} with fixed numbers.
					if (pets[currentIndex].realIndex == 71)
						description = description.Replace("{0}", "250");
					else if (pets[currentIndex].realIndex == 72)
						description = description.Replace("{0}", "500");
					else if (pets[currentIndex].realIndex == 73)
						description = description.Replace("{0}", "1000");
					if (pets[currentIndex].realIndex >= 61 && pets[currentIndex].realIndex <= 67)
						desc2 = Localization.GetText(Purchases.unlocked.prefs[61].content >=
						                             0
							? "halloveninfoend"
							: "halloveninfoextra");
				}
				// The banner shows for 9 while locked and always for 74. The bonus part shows only
				// while locked.
				bool isBanner = pets[currentIndex].realIndex == 9 && !unl;
				isBanner = isBanner || pets[currentIndex].realIndex == 74;
				if (banner.activeSelf != isBanner) banner.SetActive(isBanner);
				if (isBanner)
				{
					bool isBonus = !unl;
					if (bannerBonus.activeSelf != isBonus) bannerBonus.SetActive(isBonus);
					bool isSmaug = pets[currentIndex].realIndex == 74;
					if (bannerSmaug.activeSelf != isSmaug) bannerSmaug.SetActive(isSmaug);
				}

				facebookButton.SetActive(unl && this.realIndex == 19);
				twitterButton.SetActive(unl && this.realIndex == 20);
				if (!unl && (this.realIndex == 19 || this.realIndex == 20))
				{
					url.SetActive(true);
					urlText.text = Localization.GetText(this.realIndex == 19 ? "followfb" : "followtw");
					description = Localization.GetText(this.realIndex == 19 ? "forfb" : "fortw");
				}
				else if (url.activeSelf) url.SetActive(false);
				// Later assignments override description, so the last matching rule wins.
				if (this.realIndex == 9)
					description = Localization.GetText(unl ? "smaugeffect" : "somuchpower");
				if (!unl && this.realIndex == 78)
					description = Localization.GetText("miimo78unlockdesc");
				if (!unl && pets[currentIndex].realIndex >= 61 && pets[currentIndex].realIndex <= 67)
				{
					url.SetActive(true);
					urlText.text = Localization.GetText(Purchases.unlocked.prefs[61].content < 0
						? "halloweentarget"
						: "halloweeninfo");
				}
				if (isHalloween && !unl)
					description = Localization.GetText(Dreamland.onHalloween
						? "halloweenoff"
						: "halloweenon");


				if (play.activeSelf != unl) play.SetActive(unl);
				if (share.activeSelf != unl) share.SetActive(unl);
				// Shine shows only for unlocked entries whose unlock value is below 1.
				if (shine.activeSelf != (unl && pets[currentIndex].unlocked < 1)) shine.SetActive(unl && pets[currentIndex].unlocked < 1);
				Interface.instance.vibr = play.transform;
				if (showInfo) Interface.instance.vibr = infoButton.transform;
				HShare.selected = order[currentIndex];
				// This prefix goes on top of whichever description was chosen above.
				if (!c.avRandom && !unl)
					description = Localization.GetText("storeavhero") + "\n" + description;
			}
			else
			{
				if (isHero)
				{
					Interface.instance.vibr = play.transform;
					if (!play.activeSelf)
						play.SetActive(true);
				}
				else
				{
					if (play.activeSelf) play.SetActive(false);
				}
				if (banner.activeSelf) banner.SetActive(false);
				if (buy.activeSelf) buy.SetActive(false);
				if (share) share.SetActive(false);
				if (shine.activeSelf) shine.SetActive(false);
				if (url.activeSelf) url.SetActive(false);
				if (facebookButton.activeSelf) facebookButton.SetActive(false);
				if (infoButton.activeSelf) infoButton.SetActive(false);
				if (twitterButton) twitterButton.SetActive(false);
			}
			desc1.text = description;
			// The second description line is shown only when it has text.
			if (this.desc2.gameObject.activeSelf != !string.IsNullOrEmpty(desc2))
				this.desc2.gameObject.SetActive(!string.IsNullOrEmpty(desc2));
			this.desc2.text = desc2;
		}
		lastCurrentIndex = currentIndex;
	}
	public void Play()
	{
		// The random entry sets the random flag and picks a random character. Any other entry
		// stores its index.
		Control.randomCharacter.SetValue(realIndex < 0 ? true : false);
		if (realIndex < 0) Control.SetRandom();
		else Control.characterIndex.SetValue(realIndex);
		Interface.instance.GoStore();
	}
	public void Restore() { Purchases.instance.RestorePurchases(); }
	public void RefreshMaterials()
	{
		for (int i = 0; i < pets.Count; i++) pets[i].RefreshMaterial();
	}
	public static string GetPetName(int _index)
	{
		return Localization.GetText("miimos", _index);
	}
	public void Purchase()
	{
		// Buys the product of the character at the centred slot.
		Purchases.instance.TryPurchase(Control.instance.characterPrefabs[this.realIndex].GetComponent<Character>().product);
	}
}
