/*
 * Runs the egg-choosing hop scene. Prepare spawns the current character on startPoint and gives
 * each egg a distinct random colour, then Move hops left or right along the platform links, with a
 * press late in a hop buffered. Each left hop lowers finalPos from 3, so after three hops it is 0
 * to 3 and names the egg reached; landing the third hop opens that egg with a pet from
 * GetRandomPet. GetRandomPet also serves Control and keeps a history of recent picks plus a repeat
 * counter in saved prefs.
 */
using UnityEngine;
using System.Collections.Generic;
public class Dreamland : MonoBehaviour
{
	public DreamlandPlatform startPoint;
	public DreamlandPlatform[] eggs;
	DreamlandPlatform current;
	DreamlandPlatform previous;
	
	Transform graphic;
	
	public SpriteRenderer[] eggGraphics;
	public Color[] eggColors;
	public Color[] backColors;
	
	public AnimationCurve openPositionAnim;
	public AnimationCurve openScaleAnimX;
	public AnimationCurve openScaleAnimY;
	
	public SpriteRenderer openBackground;
	
	public GameObject confetti;
	public GameObject chargeFX;
	public GameObject openFX;
	public Transform shine;
	public GameObject[] shines;
	
	int[] selectedColors;
	
	public static bool onHalloween
	{
		get
		{
			return System.DateTime.Now.Month == 10;
		}
	}
	
	/// <summary>
	/// Shows again any egg and shine hidden by the last opening, then resets the hop count and
	/// finalPos before placing a fresh character at startPoint.
	/// </summary>
	public void Prepare()
	{
		if(graphic != null)
		{
			Destroy(graphic.gameObject);
		}
		for(int i = 0;i<eggGraphics.Length;i++)
		{
			if(!shines[i].activeSelf)
			{
				shines[i].gameObject.SetActive(true);
				eggGraphics[i].transform.parent.gameObject.SetActive(true);
			}
		}
		level = 0;
		finalPos = 3;
		graphic = (Instantiate(Control.instance.characterPrefabs[Control.characterIndex.content]) as GameObject).transform;
		graphic.GetComponent<Character>().miimoland = true;
		graphic.parent = this.transform;
		graphic.position = startPoint.transform.position;
		current = startPoint;
		timeAfterStepped = 0;
		jumpSequence = 0;
		SetEggColors();
		GCenter.Miimoland();
	}
	
	/// <summary>
	/// These three indexes are offered by GetRandomPet only when onHalloween is true, that is in
	/// month 10.
	/// </summary>
	public static bool IsHalloween(int _index)
	{
		return _index == 79 || _index == 80 || _index == 81;
	}
	
	float jumpSequence;
	bool jumpSide;
	int level;
	static PrefIntArray lastPets;
	int buff;
	/// <summary>
	/// Hops are allowed until three have landed. A press in the second half of a hop is buffered
	/// only before the second landing, so nothing is queued past the third hop. For example, right,
	/// left, left gives finalPos 3 - 0 - 1 - 1 = 1.
	/// </summary>
	public void Move(bool _side)
	{
		if(jumpSequence <= 0 && level < 3)
		{
			MelvovexAudio.WEvent("jump_alternate");
			previous = current;
			current = _side ? previous.right : previous.left;
			jumpSequence = 1;
			jumpSide = _side;
			finalPos -= _side ? 0 : 1;
			TrailCentral.instance.Trail(previous.transform.position,!_side);
		}
		else if(jumpSequence < 0.5f && level < 2)
		{
			buff = _side ? 1 : -1;
		}
	}
	float timeAfterStepped;
	void Update()
	{
		// Interpolates between the two platforms over jumpTime, adding the jump arc height. The
		// third landing starts the opening.
		if(jumpSequence > 0)
		{
			float prog = Mathf.Clamp(Time.deltaTime * (1f / Control.jumpTime),0,jumpSequence);
			jumpSequence -= prog;
			Vector3 interVector = Vector3.Lerp(previous.transform.position,current.transform.position,1f - jumpSequence);
			float x = interVector.x;
			float y = interVector.y + Control.instance.jumpCurve.Evaluate(1f - jumpSequence);
			float heightScale = Control.instance.animCurve.Evaluate(timeAfterStepped);
			
			graphic.position = new Vector3(x,y,0);
			graphic.localScale = new Vector3(jumpSide ? 1 : -1,heightScale,1) * Control.characterSize;
			if(jumpSequence <= 0)
			{
				level ++;
				if(level == 3)
					StartOpenSequence();
				if(buff != 0)
				{
					Move(buff == 1);
					buff = 0;
				}
			}
		}
		else
		{
			timeAfterStepped += Time.deltaTime;
		}
	}
	
	int finalPos = 3;
	
	/// <summary>
	/// Builds the candidates from all prefabs flagged avRandom, leaving out the current character,
	/// the indexes reserved for month 10 outside that month, and anything in the recent-picks
	/// history. While 5 or fewer are unlocked, it also drops candidates that share any scenarios
	/// value with a recent pick.
	/// </summary>
	public static int GetRandomPet()
	{
		if(lastPets == null)
		{
			lastPets = SaveCentral.GetPref("last_unlocks") as PrefIntArray;
			f_unlocks =  SaveCentral.GetPref("f_unlocks") as PrefInt;
		}
		List<int> options = new List<int>();
		List<int> unlockedOptions = new List<int>();
		
		// Repeats add 1 or 2 to f_unlocks. Once it reaches 30, already owned pets are moved to a
		// fallback list, so the next pick is a new pet if any is left, and the counter is then
		// reset to 0.
		bool balanceFree = f_unlocks.content >= 30;
		
		int balance = Purchases.pinataUnlockedCount;
		
		
		for(int i = 0;i<Control.instance.characterPrefabs.Length;i++)
		{
			Character t = Control.instance.characterPrefabs[i].GetComponent<Character>();
			bool rightPet = true;
			//current character
			if(rightPet && i == Control.characterIndex.content)
				rightPet = false;
			//avrandom?
			if(rightPet && !t.avRandom)
				rightPet = false;
			
			//halloween day?
			if(rightPet && IsHalloween(i) && !onHalloween)
				rightPet = false;
			
			//last pet check
			if(rightPet)
			{
				for(int j = 0; j < lastPets.prefs.Length; j ++)
				{
					if(i == lastPets.prefs[j].content)
						rightPet = false;
				}
			}
			
			//same water I
			if(rightPet)
			{
				for(int j = 0; j < lastPets.prefs.Length; j ++)
				{
					if(i == lastPets.prefs[j].content)
						rightPet = false;
				}
			}
			//same water II
			if(rightPet && balance <= 5)
			{
				for(int j = 0; j < lastPets.prefs.Length; j ++)
				{
					Character wp = Control.instance.characterPrefabs[lastPets.prefs[j].content].GetComponent<Character>();
					for(int k = 0;k<wp.scenarios.Length;k++)
					{
						for(int l = 0;l<t.scenarios.Length;l++)
						{
							if(rightPet && wp.scenarios[k] == t.scenarios[l])
								rightPet = false;
						}
					}
				}
			}
			//already unlocked
			if(rightPet && balanceFree && (Purchases.unlocked.prefs[i].content >= 0))
			{
				rightPet = false;
				unlockedOptions.Add(i);
			}
			
			
			//check
			if(rightPet)
				options.Add(i);
		}
		int chosenPet = options.Count > 0? options[Random.Range(0,options.Count)] : unlockedOptions[Random.Range(0,unlockedOptions.Count)];
		//shift register
		for(int i = lastPets.prefs.Length - 1;i>=1;i--)
		{
			lastPets.prefs[i].SetValue(lastPets.prefs[i - 1].content,false);
		}
		lastPets.prefs[0].SetValue(chosenPet,false);
		
		//floating bar
		if(f_unlocks.content >= 30)
		{
			f_unlocks.SetValue(0,false);
		}
		if(Purchases.unlocked.prefs[chosenPet].content >= 0)
			f_unlocks.SetValue(f_unlocks.content + (Random.value < 0.5f ? 1 : 2),false);
		
		return chosenPet;
	}	
	
	static PrefInt f_unlocks;
	
	/// <summary>
	/// Opens the egg at finalPos with one random pet, coloured with that egg's chosen colour, then
	/// hides the egg and its shine until the next Prepare.
	/// </summary>
	void StartOpenSequence()
	{
		Unlock unlock = (Instantiate((GameObject)Resources.Load("open"))as GameObject).GetComponent<Unlock>();		
		unlock.NewSequence(new int[1]{GetRandomPet()},false,Unlock.Sequence.Origin.Miimoland,eggGraphics[finalPos].transform.parent.position,selectedColors[finalPos]);
		
		shines[finalPos].gameObject.SetActive(false);
		eggGraphics[finalPos].transform.parent.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Draws colours without replacement, so eggs never share one. This needs at least as many
	/// colours as eggs.
	/// </summary>
	void SetEggColors()
	{
		selectedColors = new int[eggColors.Length];
		List<int> options = new List<int>();
		for(int i = 0;i<eggColors.Length;i++)
		{
			options.Add(i);
		}
		for(int i = 0;i<eggGraphics.Length;i++)
		{
			int optionIndex = Random.Range(0,options.Count);
			selectedColors[i] = options[optionIndex];
			eggGraphics[i].color = eggColors[options[optionIndex]];
			options.RemoveAt(optionIndex);
		}
	}
}
