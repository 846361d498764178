/*
 * A Step is one tile of the level grid, linked to up to six neighbours. ChargeStep gives it
 * solidity, a special type, random timer offsets and possibly a pickup, and Show spawns a pooled
 * visual plus a child pickup object. LeUpdate advances the break, phase and trap timers each
 * frame; broken and safe read those timers, and the StepInstance subclasses read the same timers
 * to animate. Stepped pays out the pickup and fires quest events, while Jumped and GetPos slide
 * the tile between its previous and current column. Destroy despawns its objects, unlinks its
 * neighbours, resets state and clears its flag in Level.lesteps_active.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class Step
{
	public enum Pickup
	{
		None,
		Life,
		Coin,
		Coin5,
		Pinata,
	}
	/// <summary>
	/// Seconds after stepping before a Break step counts as broken; UnStepped sets timeSinceStepped
	/// straight to this value.
	/// </summary>
	private const float breakTime = 0.25f;
	public Step uright;
	public Step uleft;
	public Step right;
	public Step left;
	public Step dright;
	public Step dleft;
	public bool onPath;
	public float timeSinceStepped;
	public float timePhase;
	public float timeTrap;
	public bool stepped;
	public bool solid;
	/// <summary>
	/// Column before the last Jumped call; GetPos lerps from here.
	/// </summary>
	private int pindex;
    public int index;
	public Level.Special special;
	public Level level;
	public StepInstance pinstance;
	public GameObject instance;
	public GameObject pickupInstance;
	private Pickup pickup;
	private bool ftPinata;
    private float startHeight;

    /// <summary>
    /// Slot in Level.lesteps_active, fixed by the constructor and cleared by Uncharge.
    /// </summary>
    public int lindex;
	public Step(int _index) {
		lindex = _index;
	}
	public bool broken
	{
		get
		{
			return special == Level.Special.Break && timeSinceStepped > breakTime;
		}
	}

	/// <summary>
	/// Phase steps are safe only in the middle of their one-second cycle (0.125 to 0.875). Trap
	/// steps are unsafe only while 0.9 &lt; timeTrap &lt; 1, just before the jaw closes at 1; for
	/// example, 0.95 is unsafe and 1.2 is safe.
	/// </summary>
	public bool safe
	{
		get
		{
			bool v = solid;
			v = v && special != Level.Special.Spike;
			v = v && (special != Level.Special.Phase || (timePhase > 0.125f && timePhase < 0.875f));
			v = v && (special != Level.Special.Trap || timeTrap <= 0.9f || timeTrap >= 1f);
			return v;
		}
	}

    /// <summary>
    /// A pinata chosen in ChargeStep only becomes the pickup if the step ended up on the path; the
    /// step is then shown with the height and column stored when it was charged.
    /// </summary>
    public void CheckPinata()
    {
        if (onPath && ftPinata)
        {
            Control.secondPinata = true;
            pickup = Pickup.Pinata;
        }
        Show(startHeight, index);
    }

    public void Uncharge()
    {
        Level.lesteps_active[lindex] = false;
    }

	public void ChargeStep(bool _solid, Level _level, int _index, float _height, Level.Special _special = Level.Special.None) {
		solid = _solid;
		level = _level;
		index = _index;
		special = _special;
        startHeight = _height;
        // Random starting offsets keep neighbouring phase and trap steps out of sync.
        timePhase = Random.value;
		timeTrap = Random.value;
        if (level.point > 0 && solid)
        {
            // A single roll chooses at most one pickup. Up to point 350, a value below 0.2 gives a
            // heart and 0.2 to 0.225 gives a coin; after that the cutoffs are 0.125 and 0.15. The
            // pinata test runs first and only sets ftPinata, so pickup stays None until
            // CheckPinata.
            float value = Random.value;
            if (level.point > 10 && !Pinata.hasPinata.content && value < 0.0005f)
            {
                ftPinata = true;
            }
            else if (value < heartFrequency)
            {
                pickup = Pickup.Life;
            }
            else if (value < heartFrequency + 0.025f)
            {
                // With doubleCoins, 75% of coins are single and 25% are Coin5.
                pickup = Control.doubleCoins ? (Random.value < 0.75 ? Pickup.Coin : Pickup.Coin5) : Pickup.Coin;
            }
        }
	}
    /// <summary>
    /// Seconds a heart adds to Control.instance.time; this drops after point 350.
    /// </summary>
    public float heartTime
    {
        get
        {
            return level.point <= 350 ? 2.5f : 2f;
        }
    }
    public float heartFrequency
    {
        get
        {
            return level.point <= 350 ? 0.2f : 0.125f;
        }
    }

	/// <summary>
	/// Setting the timer to exactly breakTime leaves broken false, since it needs a value strictly
	/// greater. It also stops LeUpdate from replaying the break sound, because rBef is no longer
	/// below breakTime. Character 27 passes one of four random values as the third argument.
	/// </summary>
	public void UnStepped() {
		if (special == Level.Special.Break) {
			timeSinceStepped = breakTime;
            if (Control.characterIndex.content == 27)
            {
                float[] values = new float[] { 0.1f, 0.2f, 0.4f, 0.7f };
                MelvovexAudio.WEvent("break_wall", 0f, values[Random.Range(0, values.Length)], 1f);
            }
            else
            {
				MelvovexAudio.WEvent("break_wall", 0f, 1f, 1f);
            }
		}
	}

	public void Stepped() {
		if (pickup != Pickup.None) {
			if (pickup == Pickup.Life)
			{
				Control.instance.character.ExternSet(1f, -1f);
				// The timer is clamped to [0, maxTime], so a heart near the cap adds less than
				// heartTime.
				Control.instance.time = Mathf.Clamp(Control.instance.time + heartTime, 0, Control.maxTime);
				MelvovexAudio.WEvent("pick_heart", 0f, 1f, 1f);
				QuestControl.Event(QuestControl.QuestType.Hearts, 1);
			}
			else if (pickup == Pickup.Coin)
			{
				Control.instance.GetCoin(1);
				Control.instance.character.ExternSet(1f, 1f);
				MelvovexAudio.WEvent("pick_coin", 0f, 1f, 1f);
				QuestControl.Event(QuestControl.QuestType.Stars, 1);
                Control.instance.coins.SetValue(Control.instance.coins.content + 1);
			}
			else if (pickup == Pickup.Coin5)
			{
				Control.instance.GetCoin(5);
				Control.instance.character.ExternSet(1f, 1f);
				MelvovexAudio.WEvent("pick_coin5", 0f, 1f, 1f);
				QuestControl.Event(QuestControl.QuestType.Stars, 5);
                Control.instance.coins.SetValue(Control.instance.coins.content + 5);
			}
            else if (pickup == Pickup.Pinata)
            {
                Pinata.hasPinata.SetValue(true);
                MelvovexAudio.WEvent("pick_pinata", 0f, 1f, 1f);
            }
            Poolice.instance.Despawn(pickupInstance);
			pickupInstance = null;
		}
		if (special == Level.Special.Phase) {
			QuestControl.Event(QuestControl.QuestType.Wink, 1);
		}
		if (special == Level.Special.Break) {
			QuestControl.Event(QuestControl.QuestType.Broken, 1);
		}
		// From now on, LeUpdate counts timeSinceStepped.
		stepped = true;
	}
	/// <summary>
	/// Centres the row on zero. For example, with cWidth 5 and hDist 1, index 0 is at -2 in a full
	/// row and at -1.5 in a halved row, so halved rows sit half a spacing inward.
	/// </summary>
	public static float PositionIndex(int _index, bool _halved) {
		return ((Scenario.cWidth + (!_halved? 0 : - 1) - 1f) / 2f * -1 * Scenario.hDist) + (_index * Scenario.hDist);
	}
	public void Show(float _height, int _index) {
		// No object is spawned when level.point < 1, and non-solid steps show a cloud only about
		// two thirds of the time. Returning here also skips the pickup and leaves instance null.
		if ((!solid && Random.value < 0.33f)||level.point < 1) {
			return;
		}
		// A special type overrides the solid or cloud choice.
		Poolice.Item item = solid ? Poolice.Item.Solid : Poolice.Item.Cloud;
		if (special == Level.Special.Spike) {
			item = Poolice.Item.Spike;
		}
		if (special == Level.Special.Break) {
			item = Poolice.Item.Break;
		}
		if (special == Level.Special.Phase) {
			item = Poolice.Item.Phase;
		}
		if (special == Level.Special.Trap) {
			item = Poolice.Item.Solid_Trap;
		}
		Poolice_Instance pii = Poolice.instance.SpawnFull(item, GetPos(false));
		instance = pii.instance;
		pinstance = pii.stepInstance;
		GetPos(false);
		instance.transform.SetParent(Scenario.instance.transform, true);
		// Assigning orig runs StepInstance.Setup, which picks the sprites for this step.
		pinstance.orig = this;
		if (pickup != Pickup.None) {
			Poolice.Item pickupItem = Poolice.Item.Life;
			if (pickup == Pickup.Coin) {
				pickupItem = Poolice.Item.Coin;
			}
			if (pickup == Pickup.Coin5) {
				pickupItem = Poolice.Item.Coin5;
			}
			if (pickup == Pickup.Pinata) {
				pickupItem = Poolice.Item.Pinata;
			}
			pickupInstance = Poolice.instance.Spawn(pickupItem);
			pickupInstance.transform.SetParent(instance.transform, true);
			// The pickup sits 0.5 units above the step centre, in local space.
			pickupInstance.transform.localPosition = new Vector3(0f, 0.5f, 0f);
			pickupInstance.transform.localRotation = Quaternion.identity;
		}
	}
	public Vector3 GetPos(bool _cart = false) {
		// The previous column is placed using the opposite halved flag. jumpSequence 0 gives the
		// current column and 1 gives the previous one.
		float posIndexBeg = PositionIndex(pindex, !level.halved);
		float posIndex = Mathf.Lerp(PositionIndex(index, level.halved), posIndexBeg, Control.instance.jumpSequence);
		Vector3 pos = new Vector3(posIndex, level.GetHeight(), 0);
		if (instance != null) {
			instance.transform.rotation = Quaternion.identity;
		}
		return pos;
	}
	public void Move(float _prop, float _rProp) {
		if (instance != null) {
			instance.transform.position = GetPos(false);
		}
	}
	/// <summary>
	/// timeSinceStepped advances by _delta, but the phase and trap timers use Time.deltaTime. Phase
	/// wraps every second and trap every two seconds, and the break sound plays on the frame the
	/// timer crosses breakTime.
	/// </summary>
	public void LeUpdate(float _delta) {
		if (stepped) {
			float rBef = timeSinceStepped;
			timeSinceStepped += _delta;
			if (special == Level.Special.Break && rBef < breakTime && timeSinceStepped >= breakTime) {
				MelvovexAudio.WEvent("break_wall", 0f, 1f, 1f);
			}
		}
		timePhase = (timePhase + Time.deltaTime) % 1f;
		timeTrap = (timeTrap + Time.deltaTime) % 2f;
	}

	/// <summary>
	/// Only two cases move the column: halved with _side true (for example, 3 becomes 2) and not
	/// halved with _side false (3 becomes 4). Every other case keeps the index.
	/// </summary>
	public void Jumped(bool _side) {
		pindex = index;
		if (level.halved && _side) {
			index--;
		}
		if (!level.halved && !_side) {
			index++;
		}
	}
	public void Destroy() {
		if (pickupInstance != null) {
			Poolice.instance.Despawn(pickupInstance);
			pickupInstance = null;
		}
		if (instance != null) {
			Poolice.instance.Despawn(instance);
		}
		instance = null;
		// Only upward neighbours have their back-links cleared; side and downward references are
		// dropped on this side only.
		if (uleft != null) {
			uleft.dright = null;
			uleft = null;
		}
		if (uright != null) {
			uright.dleft = null;
			uright = null;
		}
		dright = null;
		dleft = null;
		left = null;
		right = null;
		pickup = Pickup.None;
		onPath = false;
		timeSinceStepped = 0f;
		timePhase = 0f;
		timeTrap = 0f;
		stepped = false;
		solid = false;
		ftPinata = false;
		Uncharge();
	}
}
