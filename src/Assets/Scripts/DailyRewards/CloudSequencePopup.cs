/*
 * Walks the player through cloud save sync with a popup. PrepareShow stores the caller's flags,
 * registers SyncResult with CloudSave once, instantiates the popup and acts on GetState. States
 * that need a server check hide the popup and start CloudSave.Check. SyncResult then turns the
 * outcome into a final state that shows text and buttons. Proceed clears popupActive, runs any
 * pending unlock sequence or the dismiss callback, and destroys the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CloudSequencePopup : MonoBehaviour
{
	public enum CloudState
	{
		No_Gamecenter,
		No_GameSave,
		Server_Problem,
		Ok_Enough,
		Ok_NoSS,
		Ok_NoSS_Confirmed,
		Ok_Full_Check,
		Ok_Full
	}

	/// <summary>
	/// Static, so SyncResult is added to CloudSave only once per run, however many times the popup
	/// is shown.
	/// </summary>
	private static bool registered;

	private static bool onResults;

	private static Action onDismiss;

	/// <summary>
	/// Gates SyncResult, so results that arrive after Proceed are ignored.
	/// </summary>
	public static bool popupActive;

	private static bool[] prePets;

	private static GameObject ifcStub;

	private static CloudSequencePopup instance;

	public Text description;

	public GameObject loginButton;

	public GameObject openButton;

	public GameObject backButton;

	public GameObject retryButton;

	public GameObject okButton;

	public GameObject okSadButton;

	private CloudSequencePopup.CloudState currentState;

	public static void PrepareShow(bool _onResults, int _currentPet, Action _onDismiss = null)
	{
		CloudSequencePopup.onResults = _onResults;
		CloudSequencePopup.onDismiss = _onDismiss;
		CloudSequencePopup.prePets = new bool[7];
		int slot = 0;
		for (int i = 61; i < 68; i++)
		{
			CloudSequencePopup.prePets[slot] = (Purchases.unlocked.prefs[i].content >= 0);
			slot++;
		}
		if (!CloudSequencePopup.registered)
		{
			CloudSequencePopup.registered = true;
			CloudSave.RegisterActionEnd(CloudSequencePopup.SyncResult);
		}
		CloudSequencePopup.popupActive = true;
		CloudSequencePopup.Show();
		CloudSequencePopup.instance.TakeAction(CloudSequencePopup.GetState());
	}

	private static void Show()
	{
		if (CloudSequencePopup.ifcStub == null)
		{
			// The prefab is loaded from Resources on first use and cached. Each Show still makes a
			// fresh instance.
			CloudSequencePopup.ifcStub = (Resources.Load("cloudSequence") as GameObject);
		}
		CloudSequencePopup.instance = UnityEngine.Object.Instantiate<GameObject>(CloudSequencePopup.ifcStub).GetComponent<CloudSequencePopup>();
		CloudSequencePopup.instance.GetComponent<Canvas>().worldCamera = Camera.main;
		if (!CloudSequencePopup.instance.gameObject.activeSelf)
		{
			CloudSequencePopup.instance.gameObject.SetActive(true);
		}
	}

	public static CloudSequencePopup.CloudState GetState()
	{
		// Checks run in order and the first match wins. Having neither id gives No_Gamecenter, and
		// an empty hopSave gives No_GameSave. A results-screen call stops at Ok_Enough, so ssSave
		// is looked at only without onResults.
		CloudSequencePopup.CloudState result;
		if (string.IsNullOrEmpty(GCenter.id) && string.IsNullOrEmpty(SaveCentral.currentID))
		{
			result = CloudSequencePopup.CloudState.No_Gamecenter;
		}
		else if (CloudSave.hopSave == null || string.IsNullOrEmpty(CloudSave.hopSave.stringValue))
		{
			result = CloudSequencePopup.CloudState.No_GameSave;
		}
		else if (CloudSequencePopup.onResults)
		{
			result = CloudSequencePopup.CloudState.Ok_Enough;
		}
		else if (CloudSave.ssSave == null || string.IsNullOrEmpty(CloudSave.ssSave.stringValue))
		{
			result = CloudSequencePopup.CloudState.Ok_NoSS;
		}
		else
		{
			result = CloudSequencePopup.CloudState.Ok_Full_Check;
		}
		return result;
	}

	public static void GCLoginResult(bool _success)
	{
		if (CloudSequencePopup.instance != null)
		{
			CloudSequencePopup.instance.TakeAction(CloudSequencePopup.GetState());
		}
	}

	public static void SyncResult(bool _success)
	{
		if (CloudSequencePopup.popupActive)
		{
			if (_success)
			{
				// Check states are mapped to follow-up states so that TakeAction does not start
				// another Check. A save still missing after a successful sync is shown as
				// Server_Problem.
				CloudSequencePopup.CloudState state = CloudSequencePopup.GetState();
				if (state == CloudSequencePopup.CloudState.Ok_NoSS)
				{
					CloudSequencePopup.instance.TakeAction(CloudSequencePopup.CloudState.Ok_NoSS_Confirmed);
				}
				else if (state == CloudSequencePopup.CloudState.Ok_Full_Check)
				{
					CloudSequencePopup.instance.TakeAction(CloudSequencePopup.CloudState.Ok_Full);
				}
				else if (state == CloudSequencePopup.CloudState.No_GameSave)
				{
					CloudSequencePopup.instance.TakeAction(CloudSequencePopup.CloudState.Server_Problem);
				}
				else
				{
					CloudSequencePopup.instance.TakeAction(state);
				}
			}
			else
			{
				CloudSequencePopup.instance.TakeAction(CloudSequencePopup.CloudState.Server_Problem);
			}
		}
	}

	public void TakeAction(CloudSequencePopup.CloudState _state)
	{
		this.Setup(_state);
		// These three states hide the popup and start a check. The next state is picked when
		// SyncResult is called.
		if (_state == CloudSequencePopup.CloudState.No_GameSave)
		{
			CloudSave.Check(true, null);
		}
		if (_state == CloudSequencePopup.CloudState.Ok_NoSS)
		{
			CloudSave.Check(true, null);
		}
		if (_state == CloudSequencePopup.CloudState.Ok_Full_Check)
		{
			CloudSave.Check(true, null);
		}
	}

	private void Setup(CloudSequencePopup.CloudState _state)
	{
		this.currentState = _state;
		int textId = -1;
		bool showPopup = true;
		bool showOpen = false;
		bool showLogin = false;
		bool showRetry = false;
		bool showBack = true;
		bool showOk = false;
		bool showOkSad = false;
		switch (_state)
		{
		case CloudSequencePopup.CloudState.No_Gamecenter:
			textId = 67;
			showLogin = true;
			break;
		case CloudSequencePopup.CloudState.No_GameSave:
			showPopup = false;
			break;
		case CloudSequencePopup.CloudState.Server_Problem:
			textId = 71;
			showRetry = true;
			break;
		case CloudSequencePopup.CloudState.Ok_NoSS:
		case CloudSequencePopup.CloudState.Ok_Full_Check:
			showPopup = false;
			break;
		case CloudSequencePopup.CloudState.Ok_NoSS_Confirmed:
			textId = 69;
			showOpen = true;
			break;
		case CloudSequencePopup.CloudState.Ok_Full:
		{
			// Example: two pending unlocks with onResults false give text 75 and the Ok button.
			// None pending gives text 81 and the OkSad button.
			bool unlockPending = Unlocks.pendingSS.Length > 0 && !CloudSequencePopup.onResults;
			textId = ((!unlockPending) ? 81 : 75);
			showBack = false;
			showOkSad = (!unlockPending && !CloudSequencePopup.onResults);
			showOk = (unlockPending || CloudSequencePopup.onResults);
			break;
		}
		case CloudSequencePopup.CloudState.Ok_Enough:
			textId = 75;
			showBack = false;
			showOk = true;
			break;
		}
		// States without a text id keep the previous text. {0} is filled with a platform-specific
		// string: 72 on Android, 73 elsewhere.
		if (textId > 0)
		{
			string message = Localization.GetText(textId, false);
			message = message.Replace("{0}", Localization.GetText((Application.platform != RuntimePlatform.Android) ? 73 : 72, false));
			this.description.text = message;
		}
		// Each object is toggled only when its current state differs from the wanted one.
		if (this.openButton.activeSelf != showOpen)
		{
			this.openButton.SetActive(showOpen);
		}
		if (this.backButton.activeSelf != showBack)
		{
			this.backButton.SetActive(showBack);
		}
		if (this.okButton.activeSelf != showOk)
		{
			this.okButton.SetActive(showOk);
		}
		if (this.okSadButton.activeSelf != showOkSad)
		{
			this.okSadButton.SetActive(showOkSad);
		}
		if (this.loginButton.activeSelf != showLogin)
		{
			this.loginButton.SetActive(showLogin);
		}
		if (this.retryButton.activeSelf != showRetry)
		{
			this.retryButton.SetActive(showRetry);
		}
		if (base.gameObject.activeSelf != showPopup)
		{
			base.gameObject.SetActive(showPopup);
		}
	}

	public void Proceed()
	{
		CloudSequencePopup.popupActive = false;
		// With pending unlocks, onDismiss runs only if the unlock sequence reports that it was not
		// applied.
		if (!CloudSequencePopup.onResults && Unlocks.pendingSS.Length > 0)
		{
			Interface.instance.UnlockSequence(Unlocks.pendingSS, false, Unlock.Sequence.Origin.CloudSequence, delegate(bool apply)
			{
				if (!apply && CloudSequencePopup.onDismiss != null)
				{
					CloudSequencePopup.onDismiss();
				}
			});
		}
		else if (CloudSequencePopup.onDismiss != null)
		{
			CloudSequencePopup.onDismiss();
		}
		if (Store.instance)
		{
			Store.instance.Refresh(true);
			Store.instance.RefreshMaterials();
		}
		this.Hide();
	}

	private void Hide()
	{
		// Clearing instance makes GCLoginResult do nothing once the popup is gone.
		CloudSequencePopup.instance = null;
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void Login()
	{
		// The state is not re-read here but when GCLoginResult is called.
		Options.connect.SetValue(true, false);
		GCenter.Initialize();
	}

	public void Retry()
	{
		CloudSave.Check(true, null);
	}

	private void OnApplicationFocus(bool status)
	{
		// Each time the app regains focus the cloud save is checked again, even while the popup is
		// hidden.
		if (status)
		{
			CloudSave.Check(true, null);
		}
	}

	public void Open()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.fendalor.sweetsins");
	}
}
