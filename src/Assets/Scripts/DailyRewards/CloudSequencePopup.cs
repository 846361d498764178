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

	private static bool registered;

	private static bool onResults;

	private static Action onDismiss;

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
		int num = 0;
		for (int i = 61; i < 68; i++)
		{
			CloudSequencePopup.prePets[num] = (Purchases.unlocked.prefs[i].content >= 0);
			num++;
		}
		if (!CloudSequencePopup.registered)
		{
			CloudSequencePopup.registered = true;
			CloudSave.RegisterActionEnd(new Action<bool>(CloudSequencePopup.SyncResult));
		}
		CloudSequencePopup.popupActive = true;
		CloudSequencePopup.Show();
		CloudSequencePopup.instance.TakeAction(CloudSequencePopup.GetState());
	}

	private static void Show()
	{
		if (CloudSequencePopup.ifcStub == null)
		{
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
		int num = -1;
		bool active = true;
		bool active2 = false;
		bool active3 = false;
		bool active4 = false;
		bool active5 = true;
		bool active6 = false;
		bool active7 = false;
		switch (_state)
		{
		case CloudSequencePopup.CloudState.No_Gamecenter:
			num = 67;
			active3 = true;
			break;
		case CloudSequencePopup.CloudState.No_GameSave:
			active = false;
			break;
		case CloudSequencePopup.CloudState.Server_Problem:
			num = 71;
			active4 = true;
			break;
		case CloudSequencePopup.CloudState.Ok_NoSS:
		case CloudSequencePopup.CloudState.Ok_Full_Check:
			active = false;
			break;
		case CloudSequencePopup.CloudState.Ok_NoSS_Confirmed:
			num = 69;
			active2 = true;
			break;
		case CloudSequencePopup.CloudState.Ok_Full:
		{
			bool flag = Unlocks.pendingSS.Length > 0 && !CloudSequencePopup.onResults;
			num = ((!flag) ? 81 : 75);
			active5 = false;
			active7 = (!flag && !CloudSequencePopup.onResults);
			active6 = (flag || CloudSequencePopup.onResults);
			break;
		}
		case CloudSequencePopup.CloudState.Ok_Enough:
			num = 75;
			active5 = false;
			active6 = true;
			break;
		}
		if (num > 0)
		{
			string text = Localization.GetText(num, false);
			text = text.Replace("{0}", Localization.GetText((Application.platform != RuntimePlatform.Android) ? 73 : 72, false));
			this.description.text = text;
		}
		if (this.openButton.activeSelf != active2)
		{
			this.openButton.SetActive(active2);
		}
		if (this.backButton.activeSelf != active5)
		{
			this.backButton.SetActive(active5);
		}
		if (this.okButton.activeSelf != active6)
		{
			this.okButton.SetActive(active6);
		}
		if (this.okSadButton.activeSelf != active7)
		{
			this.okSadButton.SetActive(active7);
		}
		if (this.loginButton.activeSelf != active3)
		{
			this.loginButton.SetActive(active3);
		}
		if (this.retryButton.activeSelf != active4)
		{
			this.retryButton.SetActive(active4);
		}
		if (base.gameObject.activeSelf != active)
		{
			base.gameObject.SetActive(active);
		}
	}

	public void Proceed()
	{
		CloudSequencePopup.popupActive = false;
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
		CloudSequencePopup.instance = null;
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void Login()
	{
		Options.connect.SetValue(true, false);
		GCenter.Initialize();
	}

	public void Retry()
	{
		CloudSave.Check(true, null);
	}

	private void OnApplicationFocus(bool status)
	{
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
