/*
 * Builds a share card for the chosen character and opens the native share sheet with a screenshot
 * attached. Prepare fills the score labels and a localized share message. It replaces the
 * displayed character only when the pet index changes, picks a random scenario from that
 * character's list, and rebuilds the backdrop only when the scenario differs from the last one. It
 * then activates this object and opens the share sheet, and FinishedSharing reports the end to
 * NativeShare.instance. lastMiimo and lastScenario keep the spawned instances alive across calls
 * so that repeated shares reuse them.
 */
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

public class HShare : MonoBehaviour {

	public static HShare instance;
	const int resWidth = 756;
	const int resHeight = 378;

	public Camera cam;
	public Transform miimoAnchor;
	public Text lename;
	public Text points;
	public GameObject pointsGO;
	public Text top;
	public GameObject topGO;
	public Image banner;
	public Image logo;
	public Sprite logoNormal;
	public Sprite logoHalloween;

	const string storeLink = "https://play.google.com/store/apps/details?id=com.example.hop";

	private ShareScenario scenario;
	private Character miimo;
	private int lastMiimo = -1;
	private int lastScenario = -1;

	/// <summary>
	/// A negative value means no override, so selected falls back to
	/// Control.characterIndex.content; setting any non-negative value pins the pet shown on the
	/// card.
	/// </summary>
	private static int m_selected = -1;
	public static int selected{
		get{
			if (m_selected<0)
				return Control.characterIndex.content;
			else
				return m_selected;
		}
		set{
			m_selected = value;
		}
	}

	public void Prepare(int _points = 0, bool _record = false){

		string shareText = string.Empty;
		int petId = selected>=0? selected : Control.characterIndex.content;
		logo.sprite = Dreamland.IsHalloween(petId)==true? logoHalloween : logoNormal;
		// Only a positive score shows the points and TOP panels. For example, _points 120 with
		// _record false writes text 59 with {0} replaced by 120, and TOP plus the best score. With
		// _points 0 the message names the pet instead.
		bool considerPoints = _points > 0;
		if (considerPoints) {
			points.text = _points.ToString ();
			top.text = _record? Localization.GetText(51) : "TOP: "+Control.instance.bestScore.content;
		
			shareText += Localization.GetText (59).Replace( "{0}" , _points.ToString() );
			if (_record) {
				shareText += " "+Localization.GetText (60).TrimEnd ();
			}

		}else{
			if (_record) {
				shareText += Localization.GetText (58) + " ";
			}
			shareText += Localization.GetText (4)+" "+Store.GetPetName(selected) + Localization.GetText(57);
		}
		shareText += " "+storeLink+" | hopgame.example";

		Debug.Log (shareText);

		// Both panels follow pointsGO's state and are toggled together, and only when that state
		// actually changes.
		if (pointsGO.activeSelf != considerPoints) {
			pointsGO.SetActive (considerPoints);
			topGO.SetActive (considerPoints);
		}

		// The spawned character is reused while the pet index is unchanged. On a change, the old
		// one is destroyed before the new prefab is spawned at the anchor, parented here and given
		// the anchor's scale. The name label is also rewritten only at that point.
		if (petId != lastMiimo) {
			if (miimo!=null)
				Destroy(miimo.gameObject);
			
			lastMiimo = petId;
			miimo = (Instantiate(Control.instance.characterPrefabs[petId],
				miimoAnchor.position, miimoAnchor.rotation) as GameObject).GetComponent<Character>();
			
			miimo.share = true;

			miimo.transform.SetParent(transform);
			miimo.transform.localScale = miimoAnchor.transform.localScale;

			lename.text = Localization.GetText(4)+" "+Store.GetPetName(lastMiimo);
		}

		miimo.RandomFace ();

		// A scenario id is drawn on every call, but its prefab is loaded from Resources under
		// share/ and swapped in only when the id differs from the last one. The banner colour
		// comes from the scenario, so it is set only at that point.
		int scenarioId = miimo.scenarios [Random.Range (0, miimo.scenarios.Length)];

		if (scenarioId != lastScenario) {
			if (scenario!=null)
				Destroy(scenario.gameObject);
			
			lastScenario = scenarioId;

			GameObject scenarioPrefab = Resources.Load ("share/"+Scenario.instance.backs[scenarioId]) as GameObject;
			scenario = (Instantiate (scenarioPrefab, transform.position, Quaternion.identity) as GameObject).GetComponent<ShareScenario>();

			scenario.transform.SetParent (transform);

			banner.color = scenario.bannerColor;
		}

		// Unlike the backdrop itself, the optional colorize component is re-prepared on every
		// share.
		if (scenario.colorize != null)
			scenario.colorize.Prepare ();

		cam.backgroundColor = scenario.backColor;

		//Share

		gameObject.SetActive (true);
		// The card is activated just before the share sheet is built with a screenshot attachment.
		ShareScreenShotUsingShareSheet2 (shareText);

	}

	private void ShareScreenShotUsingShareSheet2(string _text)
	{
		//Init share sheet
		ShareSheet _shareSheet	= new ShareSheet();
		_shareSheet.Text		= _text;
		// An empty exclusion array leaves every share option available.
		_shareSheet.ExcludedShareOptions = new eShareOptions[0];
		//Attach image to share. In this case it is screenshot.
		_shareSheet.AttachScreenShot();		
		NPBinding.UI.SetPopoverPointAtLastTouchPosition();
		//Show native share view.
		NPBinding.Sharing.ShowView(_shareSheet, FinishedSharing);
	}

	/// <summary>
	/// The share result is ignored; every outcome ends the share the same way.
	/// </summary>
	private void FinishedSharing(eShareResult _result)
	{
		NativeShare.instance.Ended ();
	}

}
