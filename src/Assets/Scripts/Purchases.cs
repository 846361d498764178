/*
 * Links pet unlocks to Unity IAP. Recheck starts the store connection once and reapplies every
 * product the store has reported as owned. ProcessPurchase records each reported id. If the id
 * matches the purchase this object started, Bought shows an unlock sequence on the current screen;
 * otherwise Give unlocks the pet quietly. Unlock state lives in the "petUnl" pref array, where a
 * value of 0 or more counts as unlocked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class Purchases : MonoBehaviour, IStoreListener {
	public static Purchases instance;
	public static Dictionary<string, Product> products { get; private set; }

	IStoreController controller;
	bool connecting;
	string pending;
	List<string> owned = new List<string>();

	/// <summary>
	/// Looked up on each access rather than cached.
	/// </summary>
	public static PrefIntArray unlocked {
		get { return SaveCentral.GetPref("petUnl") as PrefIntArray; }
	}

	public static int unlockedCount {
		get {
			int count = 0;
			for (int i = 0; i < unlocked.prefs.Length; i++)
				if (unlocked.prefs[i].content >= 0) count++;
			return count;
		}
	}

	public static int pinataUnlockedCount {
		get {
			int count = 0;
			for (int i = 0; i < unlocked.prefs.Length; i++)
				if (unlocked.prefs[i].content >= 0 && pets[i].GetComponent<Character>().avRandom) count++;
			return count;
		}
	}

	static GameObject[] pets { get { return Scenario.instance.control.characterPrefabs; } }

	void Awake () {
		instance = this;
	}

	// first call connects to the store; every call re-applies what the store says is owned
	public void Recheck () {
		// The flag blocks a second Initialize while one is pending; a failed attempt clears it so
		// the next call retries.
		if (!connecting) {
			connecting = true;
			List<string> ids = new List<string>();
			for (int i = 0; i < pets.Length; i++) {
				string product = pets[i].GetComponent<Character>().product;
				if (!string.IsNullOrEmpty(product)) ids.Add(product);
			}
			// Only pets with a non-empty product id are registered with the store.
			UnityPurchasing.Initialize(this, ids.ToArray());
		}
		// Runs on every call, so owned products are reapplied even if the local prefs lost them.
		for (int i = 0; i < owned.Count; i++) Give(PetFor(owned[i]));
	}

	public void TryPurchase (string _id) {
		if (controller == null) return;
		pending = _id;
		controller.InitiatePurchase(_id);
	}

	public void RestorePurchases () {
		// When the restore finishes, success or not, Recheck reapplies whatever ProcessPurchase
		// collected.
		if (controller != null) controller.RestoreTransactions((success) => { Recheck(); });
	}

	static int PetFor (string _id) {
		for (int i = 0; i < pets.Length; i++)
			if (pets[i].GetComponent<Character>().product == _id) return i;
		return -1;
	}

	static void Give (int _pet) {
		PrefInt pref = unlocked.prefs[_pet];
		// Only locked pets change; for example -3 becomes 3, and -1 or -2 become 0.
		// Already-unlocked values are untouched.
		if (pref.content < 0) pref.SetValue(pref.content < -1 ? pref.content * -1 : 0, false);
	}

	void Bought (int _pet) {
		AnalyticsUn.Count("purchases");
		// The unlock is shown on whichever purchase screen is active; with neither active the pet
		// is just unlocked.
		if (Store.instance != null && Store.instance.isActiveAndEnabled) {
			Interface.instance.UnlockSequence(new int[] { _pet }, false, Unlock.Sequence.Origin.Store);
		} else if (Tiraja_IAP.instance != null && Tiraja_IAP.instance.isActiveAndEnabled) {
			Tiraja_IAP.instance.Bought();
			Interface.instance.GoUnlockTirajas();
			Interface.instance.UnlockSequence(new int[] { _pet }, false, Unlock.Sequence.Origin.GameOverIAP);
		} else {
			Give(_pet);
		}
	}

	public void OnInitialized (IStoreController _controller) {
		controller = _controller;
		products = new Dictionary<string, Product>();
		foreach (Product product in controller.products.all) products[product.definition.id] = product;
		Recheck();
	}

	public void OnInitializeFailed (InitializationFailureReason _error) {
		// Clearing the flag lets a later Recheck try to connect again.
		connecting = false;
	}

	public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs _e) {
		string id = _e.purchasedProduct.definition.id;
		if (!owned.Contains(id)) owned.Add(id);
		// Only the purchase this object started gets the visible sequence; restored or deferred
		// ones unlock silently.
		if (id == pending) {
			pending = null;
			Bought(PetFor(id));
		} else {
			Give(PetFor(id));
		}
		// Reporting Complete tells the store the purchase is finished, and ownership is kept in
		// owned and the prefs.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed (Product _product, PurchaseFailureReason _reason) {
		// Clearing pending means a later delivery of that product unlocks silently.
		pending = null;
	}
}
