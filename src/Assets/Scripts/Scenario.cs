/*
 * Builds and scrolls the play field: a list of Level rows stacked vDist apart, sized from the
 * camera's visible area. DoStart runs the game-wide startup in order, then Initialize clears the
 * previous run, picks the character's background and camera rotation, lays seed rows and a start
 * row, and fills rows up to maxCursor. During play, Move shifts rows and marker bars and drops
 * rows that report themselves done, NewLine appends one row, and CheckLines places best, average,
 * last and hundred markers as rows are added. cursor and the static limitX and limitY are shared
 * by all of these.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Scenario : MonoBehaviour
{
	//---------------------------------------------------
	//	Initialize
	//---------------------------------------------------
	
	public static Scenario instance;
	
	/// <summary>
	/// Set by Initialize for character 38; flips the camera 180 degrees.
	/// </summary>
	public static bool inverted = false;
	/// <summary>
	/// Set by Initialize for characters 38 and 77.
	/// </summary>
	public static bool swap = false;
	
	public Control		control;
	public string[]		backs;
	/// <summary>
	/// Index into backs; 0 selects the prefab loaded from Resources as normal.
	/// </summary>
	public int			selectedBackground = -1;
	public Background	normalBackground;
	public GameObject	vignette;
	
	//	Prefabs
	public GameObject platformPrefab, spikeStepPrefab,
	breakStepPrefab, phaseStepPrefab,
	cloudPrefab;
	public Interface iface;
	public Poolice poolice;
	public GameObject	spikeballPrefab, barPrefab;
	public GameObject[] pickupsPrefabs;
	
	/// <summary>
	/// Disabled platforms and clouds that Make reuses before instantiating new ones.
	/// </summary>
	public List<GameObject> disPlatforms, disClouds;
	
	/// <summary>
	/// Marker bars in CheckLines' priority order: best, average, last, then each hundred.
	/// </summary>
	public RecordBar[]	barGO;
	public Text			barGOText;
	public List<GameObject>	bars, barHits;
	
	public Background	background;

	public void DoStart()
	{
		// Set first so code started below can reach this instance.
		instance = this;
		
		// Secure prefs start before SaveCentral and Options, and Options must be initialized
		// before its connect flag is read on the next lines.
		SecPlayerPrefs.SecurePlayerPrefs.Initialize();
		
		SaveCentral.Initialize();
		
		Options.Initialize();
		if(Options.connect.content){ GCenter.Initialize(); }
		AnalyticsUn.Initialize();
		
		poolice.Instantiate();
		
		disPlatforms = new List<GameObject>();
		disClouds = new List<GameObject>();
		
		bars = new List<GameObject>();
		barHits = new List<GameObject>();
		
		// Created before Initialize, which destroys existing levels and then appends to this list.
		levels = new List<Level>();

		QuestControl.Initialize();

		GiftSystem.Initialize();

		ServerConfigs.TryConnect();

		control.DoAwake();
		NotifHH.CheckNotif(true);
		
		// Rows are built after control.DoAwake and before control.Prepare.
		Initialize();
		control.Prepare();
		
		iface.DoStart();
	}
	
	
	//---------------------------------------------------
	//	Constants
	//---------------------------------------------------
	
	public static float camSize = 160f;
	public static float vDist = 2.5f;
	public static float hDist = 2.5f;
	
	public static float playOffset = 5f;
	public float cursorHeight
	{
		get
		{
			// Same value as CursorHeight(cursor): world y of the row at the current cursor.
			return -limitY + playOffset + vDist * cursor;
		}
	}
	public static float probBifur
	{
		get
		{
			return 0.33f;
		}
	}
	public static int destroyOffset
	{
		get
		{
			// Rows kept below the player row: ceil(5 / 2.5) = 2 with the default values.
			return Mathf.CeilToInt(playOffset / vDist);
		}
	}
	public static int maxCursor
	{
		get
		{
			// One row beyond the screen height, so Fill builds rows until the screen is covered.
			return cHeight + 1;
		}
	}
	public static int cWidth
	{
		get
		{
			// Columns fitting the visible width, plus two. Example: limitX 4.74 gives floor(9.48 /
			// 2.5) + 2 = 5.
			return Mathf.FloorToInt((limitX * 2) / hDist) + 2;
		}
	}
	public static int cHeight
	{
		get
		{
			// Rows fitting the visible height. Example: limitY 8.43 gives floor(16.86 / 2.5) = 6.
			return Mathf.FloorToInt(limitY * 2f / vDist);
		}
	}


	public static float playerHeight
	{
		get
		{
			// The player row sits playOffset above the bottom edge.
			return limitY * -1f + playOffset;
		}
	}
	public static float destroyHeight
	{
		get
		{
			// destroyOffset rows below the player row; with the defaults that is 5 below, which is
			// the bottom edge itself.
			return limitY * -1f + playOffset - (vDist * destroyOffset);
		}
	}
	
	
	//---------------------------------------------------
	//	Methods
	//---------------------------------------------------
	
	private void CheckLines()
	{
		// The absolute row number is cursor plus currentScore; from row 10 up, at most one marker
		// is placed, with best winning over average (floored), then last, then multiples of 100.
		// Example: row 200 matching no score gets bar 3 labeled 200.
		if(cursor + control.currentScore >= 10)
		{
			if(cursor + control.currentScore == control.bestScore.content)
			{
				barGO[0].cursor = cursor + control.currentScore;
				// Markers sit at the right edge, raised by the control's start offset.
				barGO[0].transform.position = new Vector3(limitX, cursorHeight + control.startOffset, 0f);
				
				bars.Add(barGO[0].gameObject);
			}
			else if(cursor + control.currentScore == Mathf.FloorToInt(control.averageScore.content))
			{
				barGO[1].cursor = cursor + control.currentScore;
				barGO[1].transform.position = new Vector3(limitX, cursorHeight + control.startOffset, 0f);
				
				bars.Add(barGO[1].gameObject);
			}
			else if(cursor + control.currentScore == control.lastScore.content)
			{
				barGO[2].cursor = cursor + control.currentScore;
				barGO[2].transform.position = new Vector3(limitX, cursorHeight + control.startOffset, 0f);
				
				bars.Add(barGO[2].gameObject);
			}
			else if((cursor + control.currentScore) % 100 == 0)
			{
				barGO[3].cursor = cursor + control.currentScore;
				barGO[3].transform.position = new Vector3(limitX, cursorHeight + control.startOffset, 0f);
				
				barGOText.text = (cursor + control.currentScore).ToString();
				
				bars.Add(barGO[3].gameObject);
			}
		}
	}
	
	
	
	
	//---------------------------------------------------
	//	Level handler
	//---------------------------------------------------
	
	public List<Level> levels;
	
	private void Fill()
	{
		// Needs at least one row already in levels, because DoLine charges each new row from the
		// last one.
		while(cursor < maxCursor)
		{
			DoLine();
		}
	}
	public void NewLine()
	{
		// The decrement cancels DoLine's increment, so cursor stays fixed while one new row is
		// appended.
		cursor --;
		DoLine();
	}
	
	private void DoLine()
	{
		Level level = Level.GetLevel();
		level.ChargeLevel(levels[levels.Count-1], cursor, Level.Special.None);
		DoLine(level);
	}
	private void DoLine(Level _level)
	{
		// Markers are checked before the increment, so they use this row's own cursor.
		CheckLines();
		
		levels.Add(_level);
		
		cursor ++;
	}
	
	
	
	public void Initialize()
	{
		control.currentScore = 0;

		// Existing rows are destroyed back to front, then the list is cleared.
		for(int i = levels.Count - 1; i >= 0; i --)
		{
			levels[i].Destroy();
		}
		levels.Clear();

		for(int i = bars.Count - 1; i >= 0; i --)
		{
			// Reused bars are parked 2 units below the bottom edge with cursor -1 instead of being
			// destroyed.
			bars[i].transform.position = new Vector3(transform.position.x, -limitY-2f, 0f);
			bars[i].GetComponent<RecordBar>().cursor = -1;
		}
		bars.Clear();
		for(int i = barHits.Count - 1; i >= 0; i --)
		{
			Destroy(barHits[i]);
		}
		barHits.Clear();

		disp = false;
		
		// The size comes from camSize and the aspect: a 0.5625 aspect gives sqrt(160 / 2.25),
		// about 8.43.
		Camera.main.orthographicSize = Mathf.Sqrt(camSize / (Camera.main.aspect * 4f));
		Camera.main.transform.rotation = Quaternion.identity;
		// The camera rotation is reset before sampling the corner, so limits come from an
		// unrotated view.
		Vector3 upperCorner = Camera.main.ViewportToWorldPoint(Vector3.one);
		
		limitY = upperCorner.y;
		limitX = upperCorner.x;
		
		// Starting destroyOffset rows below zero makes the seed rows fill the space under the
		// player row.
		cursor = -destroyOffset;
		Debug.DrawLine(new Vector3(-limitX, cursor, 0f), new Vector3(limitX, cursor, 0f), Color.red, 60f);
		
		int lastBackground = selectedBackground;
		
		// A negative character index means none is chosen yet, so a random one is set before it is
		// used as an index.
		if(Control.characterIndex.content < 0)
		{
			Control.SetRandom();
		}
		
		Character selectedCharacter = Control.instance.characterPrefabs[Control.characterIndex.content].GetComponent<Character>();
		// The background is picked at random from the character's allowed scenarios.
		selectedBackground = selectedCharacter.scenarios[Random.Range(0, selectedCharacter.scenarios.Length)];

		if(instance.vignette.activeSelf != (Control.characterIndex.content == 41))
		{
			instance.vignette.SetActive(Control.characterIndex.content == 41);
		}
		
		// The background prefab is reloaded only when the choice changed or none exists; otherwise
		// the existing one is just reactivated.
		if(lastBackground != selectedBackground || background == null)
		{
			if(background != null)
			{
				Destroy(background.gameObject);
			}
			if(selectedBackground != 0)
			{
				GameObject backPref = Resources.Load("scenarios/" + backs[selectedBackground]) as GameObject;
				background = (Instantiate(backPref) as GameObject).GetComponent<Background>();
			}
			else
			{
				background = (Instantiate(Resources.Load("normal") as GameObject) as GameObject).GetComponent<Background>();
				normalBackground = background;
			}
			
			// Called after the old background is destroyed so its assets can be released.
			Resources.UnloadUnusedAssets();
			
			if(!background.gameObject.activeSelf)
			{
				background.gameObject.SetActive(true);
			}
		}
		else
		{
			if(!background.isActiveAndEnabled)
			{
				background.gameObject.SetActive(true);
			}
		}
		
		// A kept normal background is destroyed once another background is chosen; otherwise its
		// floor is reactivated and it is prepared again.
		if(normalBackground != null)
		{
			if(selectedBackground != 0)
			{
				Destroy(normalBackground.gameObject);
			}
			else if(!normalBackground.floor.gameObject.activeSelf)
			{
				normalBackground.floor.gameObject.SetActive(true);
				normalBackground.Prepare(false);
			}
		}
		
		inverted = Control.characterIndex.content == 38;
		swap = Control.characterIndex.content == 38 || Control.characterIndex.content == 77;
		
		
		Camera.main.transform.rotation = inverted ? Quaternion.Euler(0f, 0f, 180f) : Quaternion.identity;
		
		if(background != null)
		{
			background.Prepare(true);
		}

		// Seed rows alternate filled state, and the last one always differs from the cWidth-odd
		// start row. Example: cWidth 5, destroyOffset 2 gives true then false, then the start row
		// true.
		for(int i = 0; i < destroyOffset; i ++)
		{
			bool fill = !(cWidth % 2 == 0);
			fill = i % 2 == 0 ? fill : !fill;
			fill = destroyOffset % 2 == 0 ? fill : !fill;
			
			Level lvl = Level.GetLevel();
			lvl.ChargeLevel(fill, cursor, false);
			DoLine(lvl);
		}
		
		// One filled
		Level level = Level.GetLevel();
		level.ChargeLevel(!(cWidth % 2 == 0), cursor);
		DoLine(level);
		
		// Select start platfom
		Step sp = level.steps[(level.halved ? cWidth-1 : cWidth) / 2];
		sp.onPath = true;
		Control.instance.currentStep = sp;
		
		// Fill the rest
		Fill();
	}
	
	
	//---------------------------------------------------
	//	Public methods
	//---------------------------------------------------
	
	public void Make(Vector3 _position, bool _solid)
	{
		GameObject newOne;
		if(_solid)
		{
			// The first pooled object is reused and reactivated; a new instance is created only
			// when the pool is empty.
			if(disPlatforms.Count > 0)
			{
				newOne = disPlatforms[0];
				newOne.transform.position = _position;
				newOne.gameObject.SetActive(true);
				disPlatforms.RemoveAt(0);
			}
			else
			{
				newOne = Instantiate(platformPrefab, _position, Quaternion.identity) as GameObject;
			}
		}
		else
		{
			if(disClouds.Count > 0)
			{
				newOne = disClouds[0];
				newOne.transform.position = _position;
				newOne.gameObject.SetActive(true);
				disClouds.RemoveAt(0);
			}
			else
			{
				newOne = Instantiate(cloudPrefab, _position, Quaternion.identity) as GameObject;
			}
		}
	}
	
	public bool disp;
	
	public void Jumped(bool _side)
	{
		// Every row is expanded and then notified for the same side.
		for(int i = 0; i < levels.Count; i ++)
		{
			levels[i].Expand(_side);
			levels[i].Jumped(_side);
		}
		
		// disp flips on each jump and is reset to false by Initialize.
		disp = !disp;
	}
	
	
	private void Update()
	{
		for(int i = 0; i < levels.Count; i ++)
		{
			// Rows are advanced with the frame's delta time.
			levels[i].LeUpdate(Time.deltaTime);
		}
	}
	
	
	
	public static float limitY;
	public static float limitX;

	[HideInInspector] public Vector3 lastDeltaMove;
	public int cursor;

	public void Move(float _prop, float _rProp)
	{
		// The shift of one jump fraction: down _prop rows and sideways half a column, opposite to
		// jumpSide. Example: _prop 0.5 with jumpSide false gives (0.625, -1.25, 0).
		lastDeltaMove = Vector3.up * _prop * -vDist + Vector3.right * _prop * hDist / 2f * (Control.instance.jumpSide ? -1 : 1);
		// The loop runs backwards so RemoveAt doesn't skip the next row when a row's Move returns
		// true.
		for(int i = levels.Count - 1; i >= 0; i --)
		{
			if(levels[i].Move(_rProp, _prop))
			{
				levels.RemoveAt(i);
			}
		}
		
		// With a negative start offset, only the rows move this frame.
		if(Control.instance.startOffset < 0f){ return; }
		
		for(int i = bars.Count - 1; i >= 0; i --)
		{
			if(bars[i] != null)
			{
				// Bars move only vertically; destroyed entries compare equal to null in Unity and
				// are pruned.
				bars[i].transform.position += Vector3.up * _prop * -vDist;
			}
			else
			{
				bars.RemoveAt(i);
			}
		}
		for(int i = barHits.Count - 1; i >= 0; i --)
		{
			if(barHits[i] != null)
			{
				// Hit markers follow the full diagonal shift, matching lastDeltaMove.
				barHits[i].transform.position += Vector3.up * _prop * -vDist + Vector3.right * _prop * hDist / 2f * (Control.instance.jumpSide ? -1 : 1);
			}
			else
			{
				barHits.RemoveAt(i);
			}
		}
	}
	
	
	
	public static float CursorHeight(int _cursor)
	{
		// World y of any row: row 0 is at playerHeight, and each row adds vDist.
		return playerHeight + _cursor * vDist;
	}
}
