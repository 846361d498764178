/*
 * Runs one round of the hop game. DoAwake loads the saved stats and sets the static instance, so
 * it must run before any other call. Prepare (or NewGame) resets the round and spawns the chosen
 * character on the middle step, and DoAction turns left or right input into a jump. Update
 * animates each jump over jumpTime seconds, judges the landing step and counts down the round
 * timer; every losing path goes through Fail, which writes the last, average, best and game-count
 * stats and reports the round. Pose places the character each frame, either on its jump arc or
 * falling after a loss.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class Control : MonoBehaviour
{
	public static Control instance;
	public static PrefInt characterIndex;
	public static PrefBool randomCharacter;
	public Character character;
	
	public GameObject[] characterPrefabs;
	public bool paused;
	public bool blocked;
	public bool gameStarted;
	public int currentScore;
	
	/// <summary>
	/// While true, DoAction ignores all input. Fail sets it back to true, so other code has to
	/// clear it before the next round can be played.
	/// </summary>
	public static bool failblocked = true;
	
	private PrefInt general_last;
	private PrefInt nova_last;
	private PrefInt rug_last;
	private PrefInt hypno_last;
	public PrefInt general_bestScore;
	private PrefFloat general_average;
	private PrefFloat nova_average;
	private PrefFloat rug_average;
	private PrefFloat hypno_average;
	public PrefInt allGames;
	private PrefInt general_games;
	private PrefInt nova_games;
	private PrefInt rug_games;
	private PrefInt hypno_games;
	
	public GameObject fireball;
	
	public static float characterSize = 1f;
	
	public static bool secondPinata;
	
	public PrefInt coins;
	private static PrefInt m_doubleCoins;
	/// <summary>
	/// True when purchase pref 74 holds zero or more. A negative value reads as not owned, the same
	/// sign rule Fail uses for character prefs.
	/// </summary>
	public static bool doubleCoins
	{
		get{return m_doubleCoins.content >= 0;}
	}
	
	private GameObject graphic;
	
	private Level currentLevel;
	
	[HideInInspector]
	public Step currentStep;
	
	public bool lockRotation;
	
	public GameObject particles;
	private List<GameObject> particleInstances;
	
	public AnimationCurve jumpCurve;
	public AnimationCurve animCurve;
	
	Level prevLevel;
	int prevIndex;
	
	public static float maxTime = 15f;
	public static float jumpTime = 0.2f;
	
	public bool jumpSide;
	public float time;
	float timeAfterStepped;
	
	public bool fail;
	
	bool timeRunning;
	
	public AnimateFX breathe;
	public AnimateFX storeJump;
	public AnimateFX[] jumpys;
	
	public float jumpSequence;
	
	long gameStartTime;
	/// <summary>
	/// Character indexes 17, 27 and 77 each keep their own last-score pref, and every other index
	/// shares the general one. The stat properties below follow the same split, so switching
	/// character between rounds changes which stats Fail writes.
	/// </summary>
	public PrefInt lastScore
	{
		get
		{
			PrefInt result = general_last;
			switch(characterIndex.content)
			{
			case 17:
				result = rug_last;
				break;
			case 27:
				result = nova_last;
				break;
			case 77:
				result = hypno_last;
				break;
			}
			return result;
		}
	}
	/// <summary>
	/// For 17, 27 and 77 the best score is read straight from that character's purchase pref. Every
	/// other character reads general_bestScore, even though Fail also writes their purchase pref.
	/// </summary>
	public PrefInt bestScore
	{
		get
		{
			PrefInt result = general_bestScore;
			switch(characterIndex.content)
			{
			case 17:
			case 27:
			case 77:
				result = Purchases.unlocked.prefs[characterIndex.content];
				break;
			}
			return result;
		}
	}
	public PrefFloat averageScore
	{
		get
		{
			PrefFloat result = general_average;
			switch(characterIndex.content)
			{
			case 17:
				result = rug_average;
				break;
			case 27:
				result = nova_average;
				break;
			case 77:
				result = hypno_average;
				break;
			}
			return result;
		}
	}
	public PrefInt games
	{
		get
		{
			PrefInt result = general_games;
			switch(characterIndex.content)
			{
			case 17:
				result = rug_games;
				break;
			case 27:
				result = nova_games;
				break;
			case 77:
				result = hypno_games;
				break;
			}
			return result;
		}
	}
	
	int gameCoins;
	public void SaveCoins()
	{
		SaveCentral.Save();
	}
	public void GetCoin(int _qty = 1)
	{
		gameCoins += _qty;
	}
	public PrefInt orderHits;
	/// <summary>
	/// Holds the side of a jump pressed late in the previous jump: 1 means right, -1 means left and
	/// 0 means none. It is replayed when the character lands and is cleared by Fail.
	/// </summary>
	int buff;
	/// <summary>
	/// Must run before Prepare, Fail or SetRandom. It fills every stat pref, sets the static
	/// instance and creates particleInstances, and those members are used without null checks
	/// later.
	/// </summary>
	public void DoAwake()
	{
		allGames = SaveCentral.GetPref("games") as PrefInt;
		general_games = SaveCentral.GetPref("gamesGeneral") as PrefInt;
		
		general_bestScore = SaveCentral.GetPref("record") as PrefInt;
		
		general_last = SaveCentral.GetPref("last") as PrefInt;
		
		general_average = SaveCentral.GetPref("average") as PrefFloat;
		
		rug_games = SaveCentral.GetPref("gamesRug") as PrefInt;
		rug_last = SaveCentral.GetPref("lastRug") as PrefInt;
		rug_average = SaveCentral.GetPref("averageRug") as PrefFloat;
		
		nova_games = SaveCentral.GetPref("gamesNova") as PrefInt;
		nova_last = SaveCentral.GetPref("lastNova") as PrefInt;
		nova_average = SaveCentral.GetPref("averageNova") as PrefFloat;
		
		hypno_games = SaveCentral.GetPref("gamesHypno") as PrefInt;
		hypno_last = SaveCentral.GetPref("lastHypno") as PrefInt;
		hypno_average = SaveCentral.GetPref("averageHypno") as PrefFloat;
		
		coins = SaveCentral.GetPref("coins") as PrefInt;
		
		characterIndex = SaveCentral.GetPref("character") as PrefInt;
		randomCharacter = SaveCentral.GetPref("randomCharacter") as PrefBool;
		Pinata.hasPinata = SaveCentral.GetPref("hasPinata") as PrefBool;
		
		m_doubleCoins = Purchases.unlocked.prefs[74];
		instance = this;
		particleInstances = new List<GameObject>();
	}
	
	/// <summary>
	/// Reactivates the object and replaces the previous character graphic with a fresh copy of the
	/// selected prefab. It also clears old break particles and resets the timer, score and jump
	/// state.
	/// </summary>
	public void Prepare()
	{
		if(!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		if(character != null)
		{
			Destroy(graphic);
		}
		jumpSequence = 0;
		gameStarted = false;
		gameCoins = 0;
		secondPinata = false;
		timeAfterStepped = 3;
		
		graphic = Instantiate(characterPrefabs[characterIndex.content]) as GameObject;
		character = graphic.GetComponent<Character>();
		character.fakeAnimFull = true;
		character.fakeAnim = true;
		graphic.transform.parent = transform;
		for(int i = particleInstances.Count - 1;i>=0;i--)
		{
			Destroy(particleInstances[i]);
		}
		particleInstances.Clear();
		fail = false;
		
		// The start step is the middle of the first live level. For example, with cWidth 6 it is
		// step 3, but on a halved level it is (6 - 1) / 2 = 2, because integer division drops the
		// half.
		currentLevel = Scenario.instance.levels[Scenario.destroyOffset];
		if(currentLevel.steps != null)
			currentStep = currentLevel.steps[(currentLevel.halved ? Scenario.cWidth - 1 : Scenario.cWidth) / 2];
		time = maxTime;
		
		timeRunning = false;
		currentScore = 0;
		
		Pose();
	}
	/// <summary>
	/// Ends the round. Callers must not call it twice for one loss, because each call increments
	/// the game counters again; Update guards most of its calls with !fail.
	/// </summary>
	void Fail()
	{
		MelvovexAudio.WEvent("game_end",0);
		Control.failblocked = true;
		
		buff = 0;
		
		jumpSequence = 0;
		character.ExternSet();
		fail = true;

		int qlog = 100;
			// The counters are incremented before the average is recomputed, so games.content
			// below is already the new count n.
			lastScore.SetValue(currentScore,true);
			allGames.SetValue(allGames.content + 1,true);
			games.SetValue(games.content + 1,true);
			// Running mean: new = (n - 1) / n * old + score / n. For example, going from 3 to 4
			// games with an old average of 10 and a score of 14 gives 3/4 * 10 + 14/4 = 7.5 + 3.5
			// = 11.
			averageScore.SetValue(((float)games.content - 1) / ((float)games.content) * averageScore.content + (float)currentScore / (float)games.content,true);
		// The sign of a character's purchase pref encodes ownership: zero or more means owned and
		// holds the best score, while a negative value means not owned and holds the best score
		// negated. For example, a pref of -1 and a score of 5 gives 5 > 1, so -5 is stored.
		if(Purchases.unlocked.prefs[characterIndex.content].content >= 0)
		{
			if(currentScore > Purchases.unlocked.prefs[characterIndex.content].content)
				Purchases.unlocked.prefs[characterIndex.content].SetValue(currentScore,false);
		}
		else
		{
			if(currentScore > Purchases.unlocked.prefs[characterIndex.content].content * - 1)
				Purchases.unlocked.prefs[characterIndex.content].SetValue(currentScore * -1,false);
			
			// Only rounds played with a character that is not owned add to tryPoints, and they add
			// the score plus 100.
			Tiraja_Try.tryPoints.SetValue(Tiraja_Try.tryPoints.content + currentScore + qlog,false);
		}
		if(currentScore > general_bestScore.content)
		{
			general_bestScore.SetValue(currentScore,false);
		}
		
		GCenter.ReportScore(currentScore,characterIndex.content);
		// Sends the run of same-direction jumps counted in Jump, then resets that count for the
		// next round.
		GCenter.ChainJumps(achJump);
		GCenter.CalcPercents(-1);
		achJump = 0;
		
		SaveCoins();
		QuestControl.EndGame();
		AnalyticsUn.EndGame(currentScore, gameCoins,(int)(GiftSystem.NowSeconds() - gameStartTime));
		timeRunning = false;
		
		if(Interface.instance != null)
			Interface.instance.GameEnd();
		
		// Resets the fall to a gentle drop. The spike branch in Update calls Fail first and then
		// overwrites these values with an upward bounce.
		fallForce = 0;
		fallForceLimit = -5;
		lateralForce = 0;
	}
	
	/// <summary>
	/// Marks every character as not owned and character 24 as owned, counts the prefabs flagged
	/// avRandom, then draws pets with GetRandomPet, one per frame. It stops once
	/// pinataUnlockedCount reaches that count, logs each draw with "###" marking a new one, and
	/// finally logs the whole list.
	/// </summary>
	IEnumerator Simulate()
	{
		for(int i = 0;i<characterPrefabs.Length;i++)
		{
			Purchases.unlocked.prefs[i].SetValue(-1,false);
		}
		Purchases.unlocked.prefs[24].SetValue(0,false);
		int t = 0;
		for(int i = 0;i<characterPrefabs.Length;i++)
		{
			if(characterPrefabs[i].GetComponent<Character>().avRandom)
				t++;
		}
		int tries = 0;
		int combo = 0;
		string rest = string.Empty;
		while(Purchases.pinataUnlockedCount < t)
		{
			tries ++;
			int res = Dreamland.GetRandomPet();
			bool newpet = Purchases.unlocked.prefs[res].content < 0;
			if(newpet)
				combo = 0;
			else
				combo ++;
			Purchases.unlocked.prefs[res].SetValue(0,false);
			string tt = newpet? ("### " + (characterPrefabs[res].GetComponent<Character>().group == 1 ? "CAT ":"NEW ") + tries.ToString() + "  " + characterPrefabs[res].name) : (tries.ToString() + "  " + characterPrefabs[res].name);
			Debug.Log(tt);
			rest += tt + "\n";
			yield return 0;
		}
		Debug.Log(rest);
		yield return null;
	}
	
	/// <summary>
	/// Picks a random owned character other than the current one. If there is no such character,
	/// the index stays unchanged.
	/// </summary>
	public static void SetRandom()
	{
		List<int> available = new List<int>();
		for(int i = 0 ; i < instance.characterPrefabs.Length; i ++)
		{
			if(i != Control.characterIndex.content && Purchases.unlocked.prefs[i].content >= 0)
				available.Add(i);
		}
		if(available.Count > 0)
		{
			characterIndex.SetValue(available[Random.Range(0,available.Count)],false);
		}
	}
	
	public bool jumping{get{return jumpSequence > 0;}}
	
	// Update is called once per frame
	float fireballTime;
	float cumul;
	float hurtTime;
	
	void Update () 
	{
		Application.targetFrameRate = 60;
		// K appears in both key sets. The left call jumps and sets jumpSequence to 1, so the right
		// call in the same frame is dropped, because 1 is not below 0.5.
		if(Input.GetKeyDown(KeyCode.A)
			||Input.GetKeyDown(KeyCode.T)
			||Input.GetKeyDown(KeyCode.L)
			||Input.GetKeyDown(KeyCode.J)
			||Input.GetKeyDown(KeyCode.K)
			||Input.GetKeyDown(KeyCode.LeftArrow)
		)
		{
			DoAction(false);
		}
		if(Input.GetKeyDown(KeyCode.D)
			||Input.GetKeyDown(KeyCode.Y)
			||Input.GetKeyDown(KeyCode.K)
			||Input.GetKeyDown(KeyCode.RightArrow)
		)
		{
			DoAction(true);
		}
		if(
			Input.GetKeyDown(KeyCode.T)
			|| Input.GetKeyDown(KeyCode.L)
			|| Input.GetKeyDown(KeyCode.Y)
			|| Input.GetKeyDown(KeyCode.J)
			|| Input.GetKeyDown(KeyCode.K)
			|| Input.GetKeyDown(KeyCode.F)
		)
		{
			if(TirajasControl.instance != null && TirajasControl.instance.gameObject.activeSelf && Overveil.instance != null && !Overveil.instance.gameObject.activeSelf)
				Interface.instance.CheckUnlock();
		}
		
		// The round timer runs only after the first jump has set timeRunning. Reaching zero fails
		// the round once, since time then stays at or below 0.
		if(timeRunning && time > 0)
		{
			time -= Time.deltaTime;
			if(time <= 0)
			{
				Fail();
				MelvovexAudio.WEvent("fail");
			}
		}
		
		
		if(timeRunning)
		{
			// Fireballs appear with background 9 or character 17 once the score passes 5. Each one
			// starts on a random step of the furthest level, and a new one is due every 1 to 3
			// seconds.
			if(Scenario.instance.selectedBackground == 9 || characterIndex.content == 17)
			{
				if(instance.currentScore > 5)
				{
					fireballTime -= Time.deltaTime;
					if(fireballTime < 0)
					{
						if(Scenario.instance.levels != null)
						{
							Step v = Scenario.instance.levels[Scenario.instance.levels.Count - 1].steps[Random.Range(0,Scenario.instance.levels[Scenario.instance.levels.Count - 1].steps.Count)];
							if(v.instance != null)
							{
								GameObject newball = Instantiate(fireball,v.instance.transform.position,Quaternion.identity) as GameObject;
								newball.transform.parent = transform;
								newball.GetComponent<Fireball>().currentStep = v;
							}
						}
						fireballTime = Random.Range(1f,3f);
					}
				}
			}
		}
		
		// The tint fades from red back to white. Green and blue rise from 0 to 1 as hurtTime falls
		// from hurtTimeMax to 0.
		if(hurtTime > 0)
		{
			hurtTime -= Time.deltaTime;
			CharColor(new Color(1,1 - hurtTime / hurtTimeMax,1 - hurtTime / hurtTimeMax,1));
		}
		
		if(jumpSequence > 0 && !fail)
		{
			// prog is the share of the jump done this frame, capped at what remains. With jumpTime
			// 0.2 at 60 frames per second it is about 0.083, so a jump takes about 12 frames. The
			// background shifts by prog * jumpTime, which adds up to jumpTime over a whole jump.
			float prog = Mathf.Clamp(Time.deltaTime * (1f / jumpTime),0,jumpSequence);
			float mShift = prog * jumpTime;
			jumpSequence -= prog;
			Scenario.instance.background.Move(jumpSide ? mShift : -mShift, -mShift);
			TrailCentral.instance.Move(Scenario.hDist * prog * (instance.jumpSide ? -1 : 1) * 0.5f, -Scenario.vDist * prog);
						
			// Landing: a spike fails with an upward bounce, any other unsafe step fails, and a
			// safe step scores a point. A new line is generated after each landing, and a buffered
			// press is then replayed.
			if(jumpSequence <= 0)
			{
				jumpSequence = 0;
				timeAfterStepped = 0;
				currentStep.Stepped();
				if(currentStep.special == Level.Special.Spike)
				{
					Fail();
					fallForce = 9;
					fallForceLimit = -30;
					lateralForce = 3 * (graphic.transform.localScale.x > 0 ? 1 : -1);
					Shake.instance.DoShake(0.5f);
					MelvovexAudio.WEvent("spiked");
					MelvovexAudio.WEvent("fail");
				}
				else if(!currentStep.safe)
				{
					Fail();
					if(currentStep.special == Level.Special.Trap)
					{
						Shake.instance.DoShake(0.5f);
						MelvovexAudio.WEvent("spiked");
					}
					MelvovexAudio.WEvent("fail");
					// A non-solid step that breaks loses its sprite once, and dust particles are
					// spawned 0.25 below it. The sprite check stops a second spawn.
					if(!currentStep.solid && currentStep.instance != null && currentStep.instance.GetComponent<SpriteRenderer>().sprite != null)
					{
						currentStep.instance.GetComponent<SpriteRenderer>().sprite = null;
	                    particleInstances.Add(Instantiate(particles,currentStep.instance.transform.position + Vector3.up * -0.25F,Quaternion.Euler(-90,0,0)) as GameObject);
	                }
                }
				else
				{
					currentScore ++;
				}
				
				Scenario.instance.NewLine();	
				
				if(buff != 0)
				{
					DoAction(buff == 1);
					buff = 0;
				}			
			}
			Pose();

			Scenario.instance.Move(prog,jumpSequence);
			Fireball.movement = new Vector3(Scenario.hDist * prog * (instance.jumpSide ? -1 : 1) * 0.5f, -Scenario.vDist * prog,0);
			cumul += prog;
		}
		else
		{
			if(!fail)
				timeAfterStepped += Time.deltaTime;
			Fireball.movement = Vector3.zero;
		}
		
		Scenario.instance.background.LeUpdate();
		// A step can break while the character stands on it, and that ends the round.
		if(currentStep.broken && !fail)
		{
			Fail();
			Shake.instance.DoShake(0.25f);
			MelvovexAudio.WEvent("fail");
		}
		// While standing, a Phase or Trap step that turns unsafe ends the round. The !fail check
		// stops a repeat every frame.
		if(jumpSequence <= 0)
		{
			if(currentStep.special == Level.Special.Phase || currentStep.special == Level.Special.Trap)
			{
				if(!currentStep.safe && !fail)
				{
					Fail();
					if(currentStep.special == Level.Special.Trap)
					{
						MelvovexAudio.WEvent("spiked");
						Shake.instance.DoShake(0.5f);
					}
					else
						Shake.instance.DoShake(0.25f);	
					MelvovexAudio.WEvent("fail");
				}
			}
		}
		Pose();
	}
	
	/// <summary>
	/// Takes 1 second off the timer, or 3 for character index 17, and tints the character red for 1
	/// second. The round fails if the timer runs out.
	/// </summary>
	public void Hurt()
	{
		if(characterIndex.content != 17)
			time -= 1;
		else
			time -= 3;
		hurtTime = 1;
		hurtTimeMax = hurtTime;
		CharColor(Color.red);
		if(time <= 0)
		{
			Fail();
		}
		Shake.instance.DoShake(0.5f);
		MelvovexAudio.WEvent("hurt");
	}
	/// <summary>
	/// Takes a fixed 1.5 seconds off the timer with a shorter 0.5 second tint.
	/// </summary>
	public void Hurt2()
	{
		time -= 1.5f;
		hurtTime = 0.5f;
		hurtTimeMax = hurtTime;
		CharColor(Color.red);
		if(time <= 0)
		{
			Fail();
		}
		Shake.instance.DoShake(0.5f);
		MelvovexAudio.WEvent("hurt");
	}
	
	float hurtTimeMax = 1f;
	
	/// <summary>
	/// Colours the character's own sprite and its direct children only. Grandchildren keep their
	/// colour.
	/// </summary>
	void CharColor(Color _color)
	{
		character.GetComponent<SpriteRenderer>().color = _color;
		for(int i = 0;i<character.transform.childCount;i++)
		{
			SpriteRenderer s = character.transform.GetChild(i).GetComponent<SpriteRenderer>();
			if(s != null)
				s.color = _color;
		}
	}
	
	/// <summary>
	/// Starts a jump when standing. A press in the second half of a jump, while jumpSequence is
	/// below 0.5, is stored in buff instead, and a later press overwrites an earlier one.
	/// </summary>
	public void DoAction(bool _side)
	{
		if(blocked || failblocked)
		{
			return;
		}
		if(jumpSequence <= 0)
		{
			// While the score is still 0, a press also starts the game: it stamps the start time
			// used by analytics and turns off the idle animation.
			if(currentScore == 0 && Interface.instance != null)
			{
				CloudSave.firstSSCheck = false;
				gameStartTime = GiftSystem.NowSeconds();
				gameStarted = true;
				Interface.instance.GameStart();
				character.fakeAnimFull = false;
				character.fakeAnim = false;
				MelvovexAudio.WEvent("game_start");
			}
			if(!fail)
			{
				Jump(_side);
				timeRunning = true;
			}
		}
		else if(jumpSequence < 0.5f)
		{
			buff = _side ? 1 : -1;
		}
	}
	public void NewGame()
	{
		currentScore = 0;
		Scenario.instance.Initialize();
		Prepare();
	}
	
	/// <summary>
	/// Before the first point, the character sits one vDist lower and rises to the step during the
	/// first jump. For example, halfway through that jump jumpSequence is 0.5, giving -0.5 * vDist,
	/// and the offset is 0 once the score is 1.
	/// </summary>
	public float startOffset
	{
		get
		{
			float result = 0;
			if(currentScore < 1)
			{
				float jy = jumpSequence;
				if(jumpSequence <= 0)
					jy = 1;
				result -= jy * Scenario.vDist;
			}
			else
			{
				result = 0;
			}
			return result;
		}
	}
	
	float fallForce;
	float lateralForce;
	float fallForceLimit;
	
	/// <summary>
	/// After a loss, fallForce drops by 30 per second down to fallForceLimit, and the character
	/// stops moving once it is below y = -14. Otherwise it stands at x 0 on its jump arc and
	/// squashes by animCurve over the time since it landed.
	/// </summary>
	void Pose()
	{
		if(fail)
		{
			fallForce = Mathf.Clamp(fallForce - Time.deltaTime * 30f,fallForceLimit,float.MaxValue);
			
			if(graphic.transform.position.y > - 14)
				graphic.transform.position += Vector3.up * Time.deltaTime * fallForce + Vector3.right * Time.deltaTime * lateralForce;
		}
		else
		{
			float x = 0,y = 0;//relative to the step
			y = Scenario.playerHeight + jumpCurve.Evaluate(1 - jumpSequence);
			y += startOffset;
			
			float heightScale = animCurve.Evaluate(timeAfterStepped);
			
			graphic.transform.position = new Vector3(x,y,0);
			if(character.fakeAnimFull)
				graphic.transform.position += character.posOffset;
			else
				graphic.transform.localScale = new Vector3(jumpSide ? 1 : -1,heightScale,1) * characterSize;
		}
		// A falling character turns toward 180 degrees, in the direction of its facing. Otherwise
		// it is held upright.
		graphic.transform.rotation = fail ? Quaternion.Lerp(graphic.transform.rotation,Quaternion.Euler(0,0,(graphic.transform.localScale.x < 0 ? - 1 : 1) * 180f),Time.deltaTime * 5.00f) : Quaternion.identity;
	}
	
	int achJump;
	bool achLastJump;
	/// <summary>
	/// Scenario.swap mirrors the input. achJump counts jumps in a row in one direction: L, L, L
	/// gives 1, 2, 3, then R resets it to 0, and the next jump sets it to 1 whatever its side.
	/// </summary>
	void Jump(bool _direction)
	{
		if(Scenario.swap)
			_direction =!_direction;
		if(achJump == 0)
			achJump = 1;
		else
		{
			if(_direction == achLastJump)
			{
				achJump ++;
			}
			else
			{
				achJump = 0;
			}
		}
		achLastJump = _direction;
		
		character.ExternSet();
		MelvovexAudio.WEvent(Random.value < 0.2f ? "jump_alternate":"jump");
		timeAfterStepped = 0;
		jumpSide = _direction;
		Scenario.instance.Jumped(_direction);
		if(currentStep != null)		
			currentStep.UnStepped();
		// Moves to the linked step on the chosen side and to the next level in Scenario's list.
		// Both must exist there when Jump runs.
		currentStep = _direction ? currentStep.uright : currentStep.uleft;	
		
		TrailCentral.instance.Trail(currentStep,!jumpSide);
		
		QuestControl.Event(QuestControl.QuestType.Hops,1);
		currentLevel = Scenario.instance.levels[Scenario.instance.levels.IndexOf(currentLevel) + 1];
		jumpSequence = 1;
	}
}
