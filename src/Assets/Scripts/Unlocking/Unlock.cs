/*
 * Plays the egg-opening reveal that grants pets, and handles the coin shower that can follow it. A
 * caller starts it with NewSequence, which builds a Sequence of pet indices (the given ones, plus
 * any pending ones from Unlocks if asked) and calls Trigger. Trigger grants the current pet and
 * arms the openSequence countdown, which Update plays in three timed phases that end in ShowPet.
 * Continue/Check then advance the Sequence and replay Trigger for each remaining pet. After the
 * last pet, Exit fires the end callback once and routes by origin; thrown coins are credited
 * through Pick or Collect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Unlock : MonoBehaviour {
	/// <summary>
	/// Assigned in Prepare, so it refers to whichever instance most recently started a reveal.
	/// </summary>
	public static Unlock instance;

	public Color[] eggColors, backColors;

	Color startColor, endColor;
	public ColorizeFX thisColorize;

	public AnimationCurve openPositionAnim;

	public AnimationCurve openScaleAnimX;

	public AnimationCurve openScaleAnimY;

	public SpriteRenderer openBackground;

	public GameObject confetti;

	public GameObject chargeFX;

	public GameObject openFX;

	public Transform shine;

	public GameObject coins;
	public Text coinsText;
	public Canvas canvas;

	/// <summary>
	/// Countdown in seconds that drives Update's phases: 3 for Miimoland, 2.1 otherwise; zero or
	/// below means no animation is running.
	/// </summary>
	float openSequence;

	public Transform openEgg;

	GameObject chargeFXtemp;

	Vector3 startPosition;

	public BoxCollider2D[] walls;

	/// <summary>
	/// Starts at -1 so the first Update always writes the coin label.
	/// </summary>
	int lastCoins = -1;

	/// <summary>
	/// Stays -1 until ShowPet runs; Check writes this into Control.characterIndex when the result
	/// is applied.
	/// </summary>
	public int shownPet = -1;

	public void OnEnable () {
		canvas.worldCamera = Camera.main;

		// Builds four 4-unit-thick colliders just outside the play area's edges. For example, with
		// limitX 3 the left wall is centred at -3 - 2 = -5, so its inner face sits on x = -3. The
		// side walls also get an extra thickness at each end so they close the corners.
		float width = 4;
		walls[0].size = new Vector2(width, Scenario.limitY * 2 + width * 2);
		walls[0].offset = new Vector2(-Scenario.limitX - 0.5f * width, 0);

		walls[1].size = new Vector2(width, Scenario.limitY * 2 + width * 2);
		walls[1].offset = new Vector2(Scenario.limitX + 0.5f * width, 0);

		walls[2].size = new Vector2(Scenario.limitX * 2 + width * 2, width);
		walls[2].offset = new Vector2(0, Scenario.limitY + 0.5f * width);

		walls[3].size = new Vector2(Scenario.limitX * 2 + width * 2, width);
		walls[3].offset = new Vector2(0, -Scenario.limitY + -0.5f * width);
	}

	Transform tempPet;

	public bool readyForNew;

	public GameObject[] items;
	public GameObject cursor;

	/// <summary>
	/// False only while thrown coins are waiting to be picked; Prepare and Collect set it back to
	/// true.
	/// </summary>
	[HideInInspector]
	public bool collected = false;

	int givenCoins;

	public void Prepare () {
		instance = this;
		// Removes the pet shown by the previous reveal before a new one starts.
		if (tempPet != null) Destroy(tempPet.gameObject);
		collected = true;
		coins.SetActive(false);
		openEgg.gameObject.SetActive(false);
		shine.gameObject.SetActive(false);
		openBackground.gameObject.SetActive(false);
		confetti.SetActive(false);
		readyForNew = false;
		shownPet = -1;
		openSequence = 0f;
	}

	void Update () {
		shine.Rotate(0, 0, -10 * Time.deltaTime);

		if (Control.instance.coins.content != lastCoins) {
			coinsText.text = Control.instance.coins.content.ToString();
			lastCoins = Control.instance.coins.content;
		}

		// The countdown only runs once the Overveil transition has used its full time.
		if (openSequence > 0 && Overveil.instance.time >= Overveil.instance.totalTime) {
			float lastOpen = openSequence;
			openSequence -= Time.deltaTime;

			// First phase, which lasts a full second only for Miimoland (start at 3): the egg
			// eases from its start point to the centre, grows from 1 to 3, and the background
			// fades in. When the countdown starts at 2.1, track begins at 0.9.
			if (openSequence > 2) {
				float track = 1 - (openSequence - 2);
				float cEase = Easing.Cubic.Out(track);
				openEgg.position = Vector3.Lerp(startPosition, Vector3.zero, cEase);
				openEgg.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 3, cEase);
				openBackground.color = new Color(openBackground.color.r, openBackground.color.g, openBackground.color.b, track);
				thisColorize.ColorizeEggs(track);
			} else if (openSequence > 1) {
				// lastOpen still above the boundary marks the first frame of this phase, so the
				// one-shot effects fire exactly once.
				if (lastOpen > 2) {
					chargeFXtemp = Instantiate(chargeFX, Vector3.zero, Quaternion.identity) as GameObject;
					openBackground.color = new Color(openBackground.color.r, openBackground.color.g, openBackground.color.b, 1);
					thisColorize.ColorizeEggs(1);
					MelvovexAudio.WEvent("egg_before", 0, 1, 1);
				}

				float track = 1 - (openSequence - 1);
				// Second phase: the egg wobbles around the centre, with curves driving both its x
				// offset and its scale.
				openEgg.position = Vector3.zero + Vector3.right * openPositionAnim.Evaluate(track);
				openEgg.localScale = new Vector3(3 * openScaleAnimX.Evaluate(track), 3 * openScaleAnimY.Evaluate(track), 3);
			} else if (openSequence > 0) {
				if (lastOpen > 1) {
					MelvovexAudio.WEvent("egg_open", 0, 1, 1);
					MelvovexAudio.WEvent(sequence.newpet ? "egg_open_new" : "egg_open_repeat", 0, 1, 1);
					Interface.instance.flash.Flash(0.35f);
					Instantiate(openFX, Vector3.zero, Quaternion.identity);
					// The pet is shown and saved only if the charge effect from the previous phase
					// exists, which also keeps this from running twice.
					if (chargeFXtemp != null) {
						Destroy(chargeFXtemp);

						openEgg.gameObject.SetActive(false);
						confetti.SetActive(sequence.newpet);
						shine.gameObject.SetActive(true);

						ShowPet();
						Purchases.unlocked.prefs[sequence.petGiven].Save();
					}
				}

				// Maps the countdown from 1 down to 0.75 onto 0..1. For example, 0.875 gives 0.5;
				// past 0.75 the value exceeds 1, and Lerp clamps it.
				float track = 1 - (openSequence - 0.75f) / 0.25f;
				if (openEgg != null) {
					openEgg.position = Vector3.Lerp(openEgg.position, Vector3.zero, track);
					openEgg.localScale = Vector3.Lerp(openEgg.localScale, new Vector3(2.5f, 3.5f, 3), track);
				}
			} else if (!readyForNew) {
				coins.SetActive(true);
				readyForNew = true;
			}
		}

		if (tempPet != null) {
			// Reapplied every frame so that changes to heightMult keep stretching the displayed
			// pet vertically.
			tempPet.localScale = new Vector3(3, tempPet.GetComponent<Character>().heightMult * 3, 3);
		}
	}

	void ShowPet () {
		// Spawns the granted pet's prefab just below centre as a child of this reveal, so
		// destroying the reveal also removes it.
		tempPet = (Instantiate(Control.instance.characterPrefabs[sequence.petGiven], Vector3.up * -0.75f, Quaternion.identity) as GameObject).transform;
		tempPet.SetParent(transform, true);
		tempPet.localScale = Vector3.one * 3;

		Character character = tempPet.GetComponent<Character>();


		var petRenderer = tempPet.GetComponent<SpriteRenderer>();
		// Raises the sorting order by 39 on the pet and on its direct children only, so the pet
		// layers above the egg background.
		petRenderer.sortingOrder = petRenderer.sortingOrder + 39;

		for (int i = 0; i < tempPet.childCount; i++) {

			if (tempPet.GetChild(i).GetComponent<SpriteRenderer>() != null) {
				var childRenderer = tempPet.GetChild(i).GetComponent<SpriteRenderer>();
				childRenderer.sortingOrder = childRenderer.sortingOrder + 39;
			}
		}

		character.store = true;
		character.storeFocus = true;

		shownPet = sequence.petGiven;
		HShare.selected = sequence.petGiven;

		givenCoins = 0;

		// Pets 9 and 74 each award 1000 coins once, and a saved flag records the payout. The bonus
		// reward is added only when the pet is new and matches the currently selected character
		// index.
		if ((sequence.petGiven == 9 && !SaveCentral.GetBool("deer_prize")) || (sequence.petGiven == 74 && !SaveCentral.GetBool("treasure_prize"))) {
			givenCoins += 1000;
			SaveCentral.SetBool(sequence.petGiven == 9 ? "deer_prize" : "treasure_prize", true, false);
		}
		if (sequence.petGiven == Control.characterIndex.content && sequence.newpet)
		{
			givenCoins += Tiraja_Bonus.reward;
		}

		if (givenCoins > 0) ThrowCoins();

		if (TirajasControl.instance != null) TirajasControl.instance.Reappear(2);
	}

	void ThrowCoins () {
		collected = false;

		List<GameObject> coinItems = new List<GameObject>();
		int rest = givenCoins;
		// Breaks givenCoins into items: items[1] is used while more than 100 remain, otherwise
		// items[0], and an item is counted only if its value fits in what remains.
		while (rest > 0) {
			int current = rest > 100 ? 1 : 0;
			if (items[current].GetComponent<PinataItem>().value <= rest) {
				coinItems.Add(items[current]);
				rest -= items[current].GetComponent<PinataItem>().value;
			}
		}

		for(int i = 0; i < coinItems.Count; i++) {
			// Each coin spawns within 2 units of the centre and is launched at 10–15 units/s in a
			// random direction. It is counted in PinataItem.activeItems so that Pick can tell when
			// the last one is taken.
			GameObject coin = Instantiate(coinItems[i], UnityEngine.Random.insideUnitCircle * 2f, Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0f, 360f))) as GameObject;
			coin.GetComponent<Rigidbody2D>().velocity = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0f, 360f)) * Vector3.up * UnityEngine.Random.Range(10f, 15f);
			coin.GetComponent<SpriteRenderer>().sortingOrder = 31;

			PinataItem.activeItems++;
		}
	}

	int cdCursor;

	void LateUpdate () {
		// Tilt gravity and the cursor are active only after a reveal that paid coins.
		if (givenCoins == 0) return;

		// Hides the cursor three LateUpdates after the button is released.
		if (cdCursor > 0) {
			cdCursor--;
			if (cdCursor == 0) cursor.gameObject.SetActive(false);
		}

		// Gravity follows the device tilt at a fixed strength of 9.8.
		Physics2D.gravity = Input.acceleration.normalized * 9.8f;

		Ray mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		Plane floor = new Plane(Vector3.forward, Vector3.zero);
		float dist = 0;
		// Projects the pointer onto the z = 0 plane, where the coins lie.
		floor.Raycast(mouseRay, out dist);
		Vector3 interaction = mouseRay.GetPoint(dist);

		if (Input.GetMouseButton(0)) {
			cursor.transform.position = interaction;
			cursor.SetActive(true);
			cdCursor = 3;
		}
	}

	public void Pick (PinataItem _item) {
		// Collect runs only if this pick actually changed the active count and brought it to zero.
		int prevActive = PinataItem.activeItems;
		int itemValue = _item.value;
		Destroy(_item.gameObject);
		PinataItem.activeItems--;

		Control.instance.coins.SetValue(Control.instance.coins.content + itemValue, true);
		AnalyticsUn.GetMoney(itemValue);
		
		if (PinataItem.activeItems != prevActive && PinataItem.activeItems == 0) Collect();
	}

	public void Collect () {
		// Credits every coin still active, so leaving early loses nothing. It then resets the
		// counters and saves the coins and the save data.
		foreach (PinataItem item in PinataItem.items) {
			if (item != null && item.isActiveAndEnabled) {
				Control.instance.coins.SetValue(Control.instance.coins.content + item.value, true);
				AnalyticsUn.GetMoney(item.value);
				Destroy(item.gameObject);
			}
		}
		PinataItem.items.Clear();
		PinataItem.activeItems = 0;
		collected = true;
		Control.instance.SaveCoins();
		SaveCentral.Save();
	}


	public void Continue (bool _apply) {
		Check(_apply);
	}

	Action<bool> onEndAction;

	public void NewSequence (int[] _pets, bool _include, Sequence.Origin _origin, Action<bool> _onEnd = null) {
		NewSequence(_pets, _include, _origin, Vector3.zero, -1, _onEnd);
	}

	public void NewSequence (int[] _pets, bool _include, Sequence.Origin _origin, Vector3 _position, int _color, Action<bool> _onEnd = null) {
		// Callbacks accumulate. If the new sequence has no pets, nothing plays, and the callback
		// waits for a later Exit.
		onEndAction += _onEnd;
		Sequence _sequence = new Sequence(_pets, _include, _origin);
		if (!_sequence.finished) {
			sequence = _sequence;
			Trigger(_position, _color);
		}
	}

	/// <summary>
	/// Ordered list of pet indices to reveal, walked one index at a time. It reports whether the
	/// current entry is new, whether it is the last, and whether the list is exhausted.
	/// </summary>
	public class Sequence {
		public enum Origin {
			Miimoland,
			Store,
			StoreSS,
			Code,
			GameOverIAP,
			GameOver,
			SplashSS,
			CloudSequence, DailyRewards
		}

		public Origin origin;

		public int index;
		public int[] unlockeds;
		public bool finished;
		public bool last;
		public bool newpet;
		int[] given;
		bool[] newMiimos;
		bool includeUnlockables;

		/// <summary>
		/// Every pending pet seen so far, without duplicates. Earlier entries keep their positions
		/// while pets that newly qualify are appended.
		/// </summary>
		List<int> allPendings;

		public Sequence (int[] _given, bool _includeUnlockables, Origin _origin) {
			given = _given;
			origin = _origin;
			includeUnlockables = _includeUnlockables;
			index = 0;
			allPendings = new List<int>();
			RechargeUnlockeds();
		}

		public int petGiven {
			get {
				return unlockeds[index];
			}
		}

		void RechargeUnlockeds () {
			// Re-reads pending unlocks at every step, so a pet granted earlier in the sequence can
			// make another qualify.
			List<int> pendings = Unlocks.pending;
			for (int i = 0; i < pendings.Count; i++) {
				if (!allPendings.Contains(pendings[i])) allPendings.Add(pendings[i]);
			}
			// For example, given {5} with include and pendings {61, 69} produces {5, 61, 69}.
			unlockeds = new int[given.Length + (includeUnlockables ? allPendings.Count : 0)];
			for (int i = 0; i < given.Length; i++) unlockeds[i] = given[i];
			if (includeUnlockables) for (int i = 0; i < allPendings.Count; i++) unlockeds[i + given.Length] = allPendings[i];
			// finished is true once the index passes the end; newpet is read only while an entry
			// remains.
			finished = index > unlockeds.Length - 1;
			last = index == unlockeds.Length - 1;
			if (!finished) newpet = Purchases.unlocked.prefs[unlockeds[index]].content < 0;
		}

		public void Give () {
			if (Purchases.unlocked.prefs[unlockeds[index]].content < 0) {
				// A negative value marks the pet as locked. Granting flips it: -3 becomes 3, while
				// -1 becomes 0.
				Purchases.unlocked.prefs[unlockeds[index]].SetValue(Purchases.unlocked.prefs[unlockeds[index]].content < -1 ? Purchases.unlocked.prefs[unlockeds[index]].content * -1 : 0, false);
				AskLoginPopup.StackMiimo();
			}
			// Miimoland reveals cost 100 coins each.
			if (origin == Origin.Miimoland) Control.instance.coins.SetValue(Control.instance.coins.content - 100, false);
		}

		public void Next () {
			index++;
			RechargeUnlockeds();
		}
	}

	public Sequence sequence;

	public void Check (bool _apply) {
		// Called once the player dismisses a reveal: either plays the next pet or, after the last
		// one, applies the choice and leaves.
		sequence.Next();
		if (!sequence.finished) {
			Trigger();
		} else {
			if (_apply) {
				// Selects the last pet shown and turns off random character choice.
				Control.characterIndex.SetValue(shownPet, false);
				Control.randomCharacter.SetValue(false, false);
			}
			Exit(_apply);
		}
	}

	void Exit (bool _apply) {
		// The callback is invoked once and then cleared, so later sequences start with none.
		if (onEndAction != null) {
			onEndAction(_apply);
			onEndAction = null;
		}
		// Routes by origin. Most origins destroy this object or return to the store, while
		// GameOver origins go through CheckCloud.
		switch (sequence.origin) {
			case Sequence.Origin.Store:
				if (_apply) {
					Interface.instance.GoStore();
				}
				else if (Store.instance)
				{
					Store.instance.Refresh(true);
					Store.instance.RefreshMaterials();
				}
				Destroy(this.gameObject);
				break;
			case Sequence.Origin.GameOverIAP:
			case Sequence.Origin.GameOver:
				CheckCloud();
				break;
			case Sequence.Origin.SplashSS:
				Interface.instance.NewGame();
				break;
			case Sequence.Origin.Miimoland:
				if (!_apply) {
					Destroy(instance.gameObject);
					Interface.instance.BackDreamland();
				} else {
					CheckCloud();
				}
				break;
			case Sequence.Origin.Code:
				if (_apply) {
					Interface.instance.GoStore();
				}
				Destroy(gameObject);
				break;
			case Sequence.Origin.StoreSS:
			case Sequence.Origin.CloudSequence:
				if (_apply) {
					Interface.instance.GoStore();
				} else if (Store.instance) {
					Store.instance.Refresh(true);
					Store.instance.RefreshMaterials();
				}
				Destroy(gameObject);
				break;
		}
	}

	public void CheckCloud () {
		if (Interface.instance.dreamland != null) Destroy(Interface.instance.dreamland.gameObject);
		// A login prompt is tried first, then a rating prompt; a shown prompt starts the new game
		// through its callback. If neither is shown, the new game starts at once.
		if (AskLoginPopup.Check(() => { Interface.instance.NewGame(); })) {
			Destroy(gameObject);
		} else if (Rate.Check(() => { Interface.instance.NewGame(); })) {
			Destroy(gameObject);
		} else {
			Interface.instance.NewGame();
		}
	}

	public void Trigger () {
		Trigger(Vector3.zero, -1);
	}

	public void Trigger (Vector3 _position, int _color) {
		Prepare();

		sequence.Give();

		AnalyticsUn.OpenEgg(sequence.petGiven, sequence.newpet, false);

		int color = _color;
		// Only Miimoland may supply the colour. Otherwise one of 0–3 is picked, stepping to the
		// next value if it repeats the last one: for example, a roll of 3 after 3 gives 0.
		if (sequence.origin != Sequence.Origin.Miimoland || color < 0) {
			color = UnityEngine.Random.Range(0, 4);
			if (color == Overveil.lastClouds) color = (color + 1) % 4;
		}
		Overveil.lastClouds = color;
		thisColorize.ColorizeEggs(color);
		openEgg.GetChild(0).GetComponent<SpriteRenderer>().color = eggColors[color];
		openEgg.gameObject.SetActive(true);
		// Miimoland gets the extra second of the fly-in phase; the other origins start nearly at
		// the wobble.
		openSequence = (sequence.origin == Sequence.Origin.Miimoland) ? 3f : 2.1f;

		// Only Miimoland starts the egg at the given position with scale 1 and a transparent
		// background; the others start centred, at scale 3 and fully opaque.
		openEgg.position = (sequence.origin == Sequence.Origin.Miimoland) ? _position : Vector3.zero;
		startPosition = openEgg.position;
		openEgg.localScale = Vector3.one * ((sequence.origin == Sequence.Origin.Miimoland) ? 1 : 3);

		endColor = backColors[color];

		startColor = new Color(backColors[color].r, backColors[color].g, backColors[color].b, (sequence.origin == Sequence.Origin.Miimoland) ? 0 : 1);
		openBackground.color = startColor;
		openBackground.gameObject.SetActive(true);
		thisColorize.ColorizeEggs(startColor.a);
	}
}

/// <summary>
/// Works out which pets are currently eligible but still locked (pref content below zero). The
/// result is rebuilt on every read, with the CheckSS results first.
/// </summary>
public static class Unlocks {
	public static List<int> pending {
		get {
			List<int> pending = new List<int>();
			pending.AddRange(CheckSS());
			pending.AddRange(Check());
			return pending;
		}
	}

	public static int[] pendingSS {
		get {
			return CheckSS().ToArray();
		}
	}

	public static List<int> CheckSS () {
		List<int> pending = new List<int>();

		// Pet 78 qualifies once the hop cloud save holds any text.
		if (Purchases.unlocked.prefs[78].content < 0) {
			if (CloudSave.hopSave != null && !string.IsNullOrEmpty(CloudSave.hopSave.stringValue)) {
				pending.Add(78);
			}
		}

		// The outer test only avoids parsing when pets 61–67 are all already unlocked.
		if (Purchases.unlocked.prefs[61].content < 0 || Purchases.unlocked.prefs[62].content < 0 || Purchases.unlocked.prefs[63].content < 0 || Purchases.unlocked.prefs[64].content < 0 || Purchases.unlocked.prefs[65].content < 0 || Purchases.unlocked.prefs[66].content < 0 || Purchases.unlocked.prefs[67].content < 0) {
			if (CloudSave.ssSave != null && !string.IsNullOrEmpty(CloudSave.ssSave.stringValue)) {
				// Pet 61 is pending whenever the save is non-empty, whatever lines it contains.
				if (Purchases.unlocked.prefs[61].content < 0) pending.Add(61);
				string[] milestones = CloudSave.ssSave.stringValue.Split(new char[] { '\n' });
				for (int i = 0; i < milestones.Length; i++) {
					// TrimEnd with an empty array strips trailing whitespace.
					string accomplished = milestones[i].TrimEnd(new char[] { });
					if (accomplished.StartsWith("char")) {

						int value = -1;
						// A "char" line counts only if the next line parses as a non-negative
						// integer. For example, the lines "char2" and "5" add pet 63.
						if (i < (milestones.Length - 1)) {
							if (!int.TryParse(milestones[i + 1], out value)) value = -1;
						}

						if (accomplished == "char1" && value >= 0 && Purchases.unlocked.prefs[62].content < 0) pending.Add(62);
						if (accomplished == "char2" && value >= 0 && Purchases.unlocked.prefs[63].content < 0) pending.Add(63);
						if (accomplished == "char3" && value >= 0 && Purchases.unlocked.prefs[64].content < 0) pending.Add(64);
						if (accomplished == "char4" && value >= 0 && Purchases.unlocked.prefs[65].content < 0) pending.Add(65);
						if (accomplished == "char5" && value >= 0 && Purchases.unlocked.prefs[66].content < 0) pending.Add(66);
						if (accomplished == "char6" && value >= 0 && Purchases.unlocked.prefs[67].content < 0) pending.Add(67);
					}
				}
			}
		}
		return pending;
	}

	static List<int> Check () {
		List<int> pending = new List<int>();

		// Pets 69 and 70 are chained: 69 needs pref 68 at 250 or more, and 70 needs pref 69 at 250
		// or more. Pets 71–73 follow the best score at 250, 500 and 1000.
		if (Purchases.unlocked.prefs[69].content < 0) {
			if (Purchases.unlocked.prefs[68].content >= 250) pending.Add(69);
		}

		if (Purchases.unlocked.prefs[70].content < 0) {
			if (Purchases.unlocked.prefs[69].content >= 250) pending.Add(70);
		}

		if (Purchases.unlocked.prefs[71].content < 0) {
			if (Control.instance.general_bestScore.content >= 250) pending.Add(71);
		}

		if (Purchases.unlocked.prefs[72].content < 0) {
			if (Control.instance.general_bestScore.content >= 500) pending.Add(72);
		}

		if (Purchases.unlocked.prefs[73].content < 0) {
			if (Control.instance.general_bestScore.content >= 1000) pending.Add(73);
		}

		// Pet 41 needs every one of pets 42–54 unlocked.
		if (Purchases.unlocked.prefs[41].content < 0) {
			if (Purchases.unlocked.prefs[42].content >= 0 && Purchases.unlocked.prefs[43].content >= 0 && Purchases.unlocked.prefs[44].content >= 0
			 && Purchases.unlocked.prefs[45].content >= 0 && Purchases.unlocked.prefs[46].content >= 0 && Purchases.unlocked.prefs[47].content >= 0
			 && Purchases.unlocked.prefs[48].content >= 0 && Purchases.unlocked.prefs[49].content >= 0 && Purchases.unlocked.prefs[50].content >= 0
			 && Purchases.unlocked.prefs[51].content >= 0 && Purchases.unlocked.prefs[52].content >= 0 && Purchases.unlocked.prefs[53].content >= 0
			 && Purchases.unlocked.prefs[54].content >= 0) pending.Add(41);
		}

		if (Purchases.unlocked.prefs[17].content < 0) {
			if (Purchases.unlocked.prefs[8].content >= 0 && Purchases.unlocked.prefs[59].content >= 0) pending.Add(17);
		}

		if (Purchases.unlocked.prefs[27].content < 0) {
			if (Purchases.unlocked.prefs[4].content >= 0 && Purchases.unlocked.prefs[76].content >= 0) pending.Add(27);
		}

		// Pet 1 needs pet 0 and at least one of pets 42–54 unlocked.
		if (Purchases.unlocked.prefs[1].content < 0) {
			if (Purchases.unlocked.prefs[0].content >= 0) {
				int bosses = 0;
				for (int i = 42; i < 55; i++) {
					if (Purchases.unlocked.prefs[i].content >= 0) bosses++;
				}
				if (bosses >= 1) pending.Add(1);
			}
		}

		return pending;
	}
}
