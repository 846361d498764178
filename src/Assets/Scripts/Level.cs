/*
 * Represents one horizontal row of steps in the climbing level and keeps static pools of Step and
 * Level objects. Free pool slots are found by a linear scan and marked free again when a row is
 * destroyed. A row is either charged directly with a fixed number of steps, or built from the row
 * below by MakeFrom, which grows outward from the centre. Each new step is linked through
 * InsertStep to its neighbours on its own row and on the rows above and below, with MakeStep
 * deciding whether the step is solid and what special it carries. LeUpdate and Move advance the
 * steps each frame and drive optional spikeballs, and Move releases the row once it scrolls below
 * the destroy offset.
 */
using UnityEngine;
using System.Collections.Generic;

public class Level{

	public List<Step> steps;
	public enum Special{
		None = 0,
		Spike = 1,
		Break = 2,
		Phase = 3,
		Trap = 4
	}
	private Level previous;
	public bool halved;
	private bool sDir;
	public int cursor;
	public int point;
	/// <summary>
	/// These counters track how far the row has grown past its base width on each side. Expand
	/// changes them, and whenever one drops below zero a step is added on that side and the counter
	/// is brought back to zero.
	/// </summary>
	public int leftExtra, rightExtra;

	public Special special;
	/// <summary>
	/// Height grows linearly with cursor, so lowering cursor by one moves the row down by one
	/// vertical spacing.
	/// </summary>
	public float height {get{return Scenario.playerHeight + Scenario.vDist*cursor;}}
	private int lindex;
	public static int maxPaths = 2;

	/// <summary>
	/// The pool lists run in parallel: lesteps_active[i] is true while lesteps[i] is handed out.
	/// The level pool follows the same rule.
	/// </summary>
	private static List<Step> lesteps;
	public static List<bool> lesteps_active;
	private static List<Level> lelevels;
	public static List<bool> lelevels_active;

	public Level(int _index){
		lindex = _index;
		steps = new List<Step> (Scenario.cWidth+2 + Scenario.cHeight+4);
	}

	public void ChargeLevel(bool _large, int _cursor, bool _fill){
		cursor = _cursor;
		point = _cursor+Control.instance.currentScore;
		halved = !_large;
		sDir = Random.value<0.5f;
		special = Special.None;

		// A large row holds cWidth steps and a halved row one fewer; consecutive rows alternate
		// between the two widths.
		int count = Scenario.cWidth-(_large ? 0 : 1);
		
		for (int i=0; i<count;i++) {
			Step step = GetStep();
			step.ChargeStep(_fill, this, i, height, Special.None);
			steps.Add(step);
		}
	}

	/// <summary>
	/// In this overload only the middle step is solid; for example, count 7 makes index 3 solid.
	/// The second loop then links each step to its horizontal neighbours, which the _fill overload
	/// does not do.
	/// </summary>
	public void ChargeLevel(bool _large, int _cursor){
		cursor = _cursor;
		point = _cursor+Control.instance.currentScore;
		halved = !_large;
		sDir = Random.value<0.5f;

		special = Special.None;
		
		int count = Scenario.cWidth-(_large ? 0 : 1);

		for (int i=0; i<count;i++) {
			Step step = GetStep();
			step.ChargeStep(i==count/2, this, i, height, Special.None);
			steps.Add(step);
		}

		for (int i=0;i<count;i++) {
			if (i>0)
				steps[i].left = steps[i-1];
			if (i<count-1)
				steps[i].right = steps[i+1];
		}
	}

	/// <summary>
	/// halved is the inverse of the previous row's, so the widths alternate before MakeFrom builds
	/// the steps.
	/// </summary>
	public void ChargeLevel(Level _previous, int _cursor, Special _special = Special.None){
		previous = _previous;
		halved = !_previous.halved;
		cursor = _cursor;
		point = _cursor+Control.instance.currentScore;
		special = _special;
		sDir = Random.value<0.5f;
		MakeFrom(_previous, height);
	}
	/// <summary>
	/// Example: a halved row with rightExtra 0 and _side true sets rightExtra to -1. One step is
	/// then appended at the right and rightExtra returns to 0. A full row only increments a counter
	/// and never gains a step here. halved flips in either case.
	/// </summary>
	public void Expand(bool _side){
		int count = !halved ? Scenario.cWidth - 1 : Scenario.cWidth;
		
		if (halved)
		{
			if (_side) { rightExtra--; }
			else { leftExtra--; }
		}
		else
		{
			if (_side) { leftExtra++; }
			else { rightExtra++; }
		}
		
		if (leftExtra < 0)
		{
			MakeStep(false, -1, height);
			leftExtra++;
		}
		
		if (rightExtra < 0)
		{
			MakeStep(true, (count-1), height);
			rightExtra++;
		}
		
		halved = !halved;
	}

	private void MakeStep(bool _side, int _index, float _height){
		
		bool forbidden = false;
		bool forceDestroyable = false;

		bool forceSpike = false;
		
		Special _special = special;

		// When the row already has steps, the constraints come from the outermost step on the
		// growing side and from the step diagonally below it.
		if (steps.Count>0) {
			if (_side) {
				Step last = steps[steps.Count - 1];
				if (last.dright!=null) {
					// A new step must be solid when the step below-diagonal is solid under a
					// non-safe outer step, or when the non-safe outer step has a solid step
					// diagonally above it.
					forceDestroyable = forceDestroyable || (last.dright.solid && !last.safe);
					forceDestroyable = forceDestroyable || !last.safe && last.uright!=null && last.uright.solid;
					
					// The new step may not be solid when both the step diagonally below and that
					// step's outer neighbour are holes. A solid outer neighbour instead raises the
					// solid chance to 0.5.
					forbidden = forbidden || (last.dright.right!=null && !last.dright.solid && !last.dright.right.solid);
					forceSpike = forceSpike || (last.dright.right!=null && last.dright.right.solid);
				}
			} else {
				Step last = steps[0];
				if (last.dleft!=null) {
					forceDestroyable = forceDestroyable || (last.dleft.solid && !last.safe);
					forceDestroyable = forceDestroyable || !last.safe && last.uleft!=null && last.uleft.solid;
					
					forbidden = forbidden || (last.dleft.left!=null && !last.dleft.solid && !last.dleft.left.solid);
					forceSpike = forceSpike || (last.dleft.left!=null && last.dleft.left.solid);
				}
			}
		} else {
			// The first step of a row looks at the two previous-row steps under the centre and is
			// forbidden only if both are holes. forceSpike is always set here, so its solid chance
			// is 0.5.
			if (previous != null) {
				Step left;
				Step right;

				int steepsLevelI = Scenario.cWidth/2 + previous.leftExtra;

				if (!halved)
				{
					left = previous.steps[steepsLevelI - 1];
					right = previous.steps[steepsLevelI];
				}
				else
				{
					left = previous.steps[steepsLevelI];
					right = previous.steps[steepsLevelI + 1];
				}

				forbidden = forbidden || (!left.solid && !right.solid);
			}
			forceSpike = true;
		}
		
		float r = Random.value;
		// forceDestroyable overrides forbidden. Otherwise, for example, r = 0.3 with forceSpike
		// set gives a solid step, while with forceSpike clear the chance is Scenario.probBifur.
		bool isSolid = forceDestroyable || (!forbidden && r<(forceSpike?0.5f:Scenario.probBifur));

		//CALCULATE SPECIAL CRACK
		float propScore = Mathf.Clamp01( (point-1)/10f );



		// propScore ramps from 0 at point 1 to 1 at point 11 and scales every special chance.
		// pScore rises from 0.025 to 0.05 over points 0 to 500, then to 0.1 at 1000, where Lerp
		// clamps; for example, point 250 gives 0.0375.
		float pScore = 0.025f;

		if (point > 500) {
			pScore = Mathf.Lerp(0.05f, 0.1f, (point-500)/500f);
		} else {
			pScore = Mathf.Lerp(0.025f, 0.05f, point/500f);
		}

		// bScore goes from 0.05 to 0.1 over the first 500 points, then to 0.15 at 1000, and stays
		// at 0.15 after that.
		float bScore = 0.05f;

		if (point > 1000) {
			bScore = 0.15f;
		} else if (point > 500) {
			bScore = Mathf.Lerp(0.1f, 0.15f, (point-500)/500f);
		} else {
			bScore = Mathf.Lerp(0.05f, 0.1f, point/500f);
		}


		// The three rolls are independent and each later one overwrites the earlier, so when
		// several succeed Spike beats Phase and Phase beats Break.
		if (isSolid && Random.value<bScore*propScore)
			_special = Special.Break;
		if (isSolid && Random.value<pScore*propScore)
			_special = Special.Phase;
		
		// A Spike is never placed on a step that was forced solid or marked forbidden.
		if (isSolid && !forceDestroyable && !forbidden && Random.value<0.125*propScore)
			_special = Special.Spike;

				
		//FORCE WATCHER AS THE FIRST STEP
		if (point == 1) {
			// On the first row the two centre indices are forced solid and plain; for example,
			// cWidth 7 forces indices 3 and 2.
			if (_index == Scenario.cWidth/2 || _index == (Scenario.cWidth-2)/2) {
				isSolid = true;
				_special = Special.None;
			}
		}

		// The current character index overrides plain solid steps: index 27 makes every one of
		// them Break, and index 17 turns ten percent into Trap.
		if (isSolid && _special == Special.None && Control.characterIndex.content == 27) {
			_special = Special.Break; //DRAGON
		}

		if (isSolid && _special == Special.None && Control.characterIndex.content == 17 && Random.value<0.1f) {
			_special = Special.Trap; //GREENORC
		}

		//Create new step
		Step step = GetStep();
		step.ChargeStep(isSolid, this, _index, _height, _special);

		InsertStep(step, _side);
	}

	/// <summary>
	/// Returns the first free pooled Step. If every pooled step is taken, it appends a new one and
	/// logs a warning, so the pool only grows.
	/// </summary>
	private static Step GetStep(){
		if (lesteps == null) {
			// Pool size is (cWidth + cHeight + 6) times (cHeight + 4); for example, cWidth 7 and
			// cHeight 10 give 23 × 14 = 322 steps.
			int count = (Scenario.cWidth+2 + (Scenario.cHeight+4)) * (Scenario.cHeight+4);
			lesteps = new List<Step>(count+10);
			lesteps_active = new List<bool>(count+10);
			for (int i=0; i<count; i++) {
				lesteps.Add(new Step(i));
				lesteps_active.Add(false);
			}
		}

		Step s = null;
		for (int i=0; i<lesteps_active.Count; i++) {
			if (!lesteps_active[i]) {
				s = lesteps[i];
				lesteps_active[i] = true;
				break;
			}
		}

		if (s == null) {
			int index = lesteps.Count;
			lesteps_active.Add(true);
			s = new Step(index);
			lesteps.Add(s);
			Debug.LogWarning("MOAR STEPS");
		}

		return s;
	}

	/// <summary>
	/// Works like GetStep but for rows, starting with cHeight + 10 pooled levels.
	/// </summary>
	public static Level GetLevel(){
		if (lelevels == null) {
			int count = Scenario.cHeight+10;
			lelevels = new List<Level>(count);
			lelevels_active = new List<bool>(count);
			for (int i=0; i<count; i++) {
				lelevels.Add(new Level(i));
				lelevels_active.Add(false);
			}
		}

		Level level = null;
		for (int i=0; i<lelevels_active.Count; i++) {
			if (!lelevels_active[i]) {
				level = lelevels[i];
				lelevels_active[i] = true;
				break;
			}
		}

		if (level == null) {
			int index = lelevels.Count;
			lelevels_active.Add(true);
			level = new Level(index);
			lelevels.Add(level);
			Debug.LogWarning("MOAR LEVELS");
		}

		return level;
	}

	/// <summary>
	/// Appending on the right links the new step to the last step in both directions and takes over
	/// that step's right diagonals. It then closes the diamond through the diagonals' right
	/// neighbours, and every link is set on both ends so neighbours point back.
	/// </summary>
	private void InsertStep(Step s, bool _side){
		if (_side) {
			if (steps.Count > 0) {
				Step last = steps[steps.Count-1];
				
				s.left = last;
				last.right = s;
				
				s.uleft = last.uright;
				if (s.uleft!=null)
					s.uleft.dright = s;
				s.dleft = last.dright;
				if (s.dleft!=null)
					s.dleft.uright = s;
				
				if (s.uleft!=null && s.uleft.right!=null) {
					s.uright = s.uleft.right;
					s.uleft.right.dleft = s;
				}
				
				if (s.dleft!=null && s.dleft.right!=null) {
					s.dright = s.dleft.right;
					s.dleft.right.uleft = s;
				}
			}
			
			steps.Add(s);
		}
		else
		{
			if (steps.Count>0) {
				Step dfirst = steps[0];
				
				s.right = dfirst;
				dfirst.left = s;

				s.uright = dfirst.uleft;
				if (s.uright!=null)
					s.uright.dleft = s;
				s.dright = dfirst.dleft;
				if (s.dright!=null)
					s.dright.uleft = s;
				
				if (s.uright!=null && s.uright.left!=null) {
					s.uleft = s.uright.left;
					s.uright.left.dright = s;
				}
				
				if (s.dright!=null && s.dright.left!=null) {
					s.dleft = s.dright.left;
					s.dright.left.uright = s;
				}


			}
			else if (previous != null)
			{
				// The first step of a row hangs over the previous row's centre pair. The index is
				// half the previous row's base width plus its leftExtra; for example, cWidth 7
				// with a halved previous row gives 6/2 = 3.
				int steepsLevelI = ((previous.halved)
					? Scenario.cWidth - 1
					: Scenario.cWidth)/2 + previous.leftExtra;

				// previousWider decides whether the pair below sits at [i, i+1] or at [i-1, i],
				// depending on this row's width parity.
				bool previousWider = (!halved && Scenario.cWidth% 2 == 0) || (halved && Scenario.cWidth%2 != 0);

				if (previousWider == true)
				{
					//left and right are still empty;
					s.dleft = previous.steps[steepsLevelI];
					s.dright = previous.steps[steepsLevelI + 1];
					previous.steps[steepsLevelI].uright = s;
					previous.steps[steepsLevelI + 1].uleft = s;
				}
				
				if (previousWider == false)
				{
					s.dleft = previous.steps[steepsLevelI - 1];
					s.dright = previous.steps[steepsLevelI];
					previous.steps[steepsLevelI - 1].uright = s;
					previous.steps[steepsLevelI].uleft = s;
				}
			}

			steps.Insert(0, s);
		}

		// A step counts as on the path when it is solid, is not a Spike, and has a below-diagonal
		// neighbour already on the path. Rows at point 0 or 1 count as reachable from below, and
		// any candidate is then confirmed by CheckReallyOnPath.
		bool left = point == 0 || (s.dleft!=null && s.dleft.onPath);
		bool right = point == 1 || (s.dright!=null && s.dright.onPath);
		s.onPath = (left || right) && s.solid && s.special != Special.Spike;
		if (s.onPath) {
			s.onPath = CheckReallyOnPath(s);
		}

		s.CheckPinata ();
	}

	//Check if it's really on path or it's a false-positive
	private bool CheckReallyOnPath(Step _s){
		if (!_s.solid || _s.special == Special.Spike)
			return false;

		if (_s == Control.instance.currentStep)
			return true;

		if (_s.dright != null && _s.dright.solid && _s.dright.instance == null)
			return _s.dright == Control.instance.currentStep;
		else if (_s.dleft != null && _s.dleft.solid && _s.dleft.instance == null)
			return _s.dleft == Control.instance.currentStep;
		else {
			bool check = false;
			
			if (_s.dleft != null)
				check = check || CheckReallyOnPath(_s.dleft);
			if (_s.dright != null)
				check = check || CheckReallyOnPath(_s.dright);
			
			return check;
		}
	}

	/// <summary>
	/// Steps are made centre first, then alternately left and right. For count 5 and centre 2 the
	/// order is 2, 1, 3, 0, 4; left inserts go to index 0 and right ones are appended, so the list
	/// ends up sorted.
	/// </summary>
	private void MakeFrom(Level _level, float _height){
		int count = !_level.halved ? Scenario.cWidth-1 : Scenario.cWidth;
		int center = count/2;
		
		bool dir = false;
		int add = 0;
		
		for (int i=0; i<count; i++) {
			
			if (dir)
				MakeStep(dir, center+add, _height);
			else
				MakeStep(dir, center-add, _height);
			
			if (add == 0) {
				++add;
			}else{
				if (dir)
					++add;
					
				dir = !dir;
			}
		}
	}

	/// <summary>
	/// Returns every step and this row's pool slot, and resets the extras and spike state so that
	/// the next reuse of this pooled Level starts fresh. MoveSpikes with _destroy true also sets
	/// spikes to null.
	/// </summary>
	public void Destroy(){
		for (int i=steps.Count-1;i>=0;i--) {
			steps[i].Destroy();
		}
		MoveSpikes(0, 0, true);
		steps.Clear();
		lelevels_active[lindex] = false;
		leftExtra = rightExtra = 0;
		previous = null;
		special = Special.None;
		if (spikes != null)
			spikes.Clear();

		spikeTime = 0;
		doSpikes = true;
	}

	/// <summary>
	/// Each jump lowers cursor by one, which shifts the row down one height step.
	/// </summary>
	public void Jumped(bool _side){
		cursor--;
		for (int i=0;i<steps.Count;i++) {
			steps[i].Jumped(_side);
		}
	}

	public void LeUpdate(float _delta){
		if (steps != null) {
			for (int i=steps.Count-1;i>=0;i--) {
				steps[i].LeUpdate(_delta);
			}
			UpdateSpikes(_delta);
		}
	}

	private List<Spikeball> spikes;
	private float spikeTime;
	private bool doSpikes = true;
	/// <summary>
	/// Runs only for character index 17, after point 10, and while the run has not failed. The
	/// first eligible frame rolls a 25 percent chance, and a miss disables spikes for this row
	/// until Destroy resets doSpikes.
	/// </summary>
	private void UpdateSpikes(float _delta){
		if (!doSpikes || Control.characterIndex.content!=17) //WRONG PET
			return;
		
		if (Control.instance.fail || point<=10) //DEAD || START
			return;
		
		float speed = 2;

		if (spikes == null) {
			doSpikes = Random.value<0.25f;

			if (!doSpikes)
				return;

			spikes = new List<Spikeball>();
			spikeTime = Random.Range(0.5f, 3f);
			GameObject ss = GameObject.Instantiate (Scenario.instance.spikeballPrefab, new Vector3(Random.Range(-Scenario.limitX, Scenario.limitX), steps[0].GetPos(false).y + 0.6f, 0), Quaternion.identity) as GameObject;
			ss.transform.SetParent(Scenario.instance.transform);
			spikes.Add(ss.GetComponent<Spikeball>());
		}

		spikeTime-=_delta;
		if (spikeTime<0) {
			// Balls enter one unit beyond the edge opposite their direction of travel; sDir true
			// spawns at -(limitX+1) and moves right.
			GameObject s = GameObject.Instantiate (Scenario.instance.spikeballPrefab, new Vector3((!sDir ? 1 : -1) * (Scenario.limitX+1), steps[0].GetPos(false).y + 0.6f, 0), Quaternion.identity) as GameObject;
			s.transform.SetParent(Scenario.instance.transform);
			spikes.Add(s.GetComponent<Spikeball> ());
			spikeTime = Random.Range(2f, 5f);
		}

		for (int i=spikes.Count-1;i>=0;i--) {

			spikes[i].Check();

			// Balls move at 2 units per second and are destroyed once they pass limitX on the far
			// side.
			spikes[i].transform.position += Vector3.right * (sDir ? _delta : -_delta) * speed;
			if ((sDir && spikes[i].transform.position.x> Scenario.limitX) || (!sDir && spikes[i].transform.position.x< -Scenario.limitX)) {
				GameObject.Destroy(spikes[i].gameObject);
				spikes.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// Unless _destroy is set, the balls are held at height _pos and shifted sideways by half of
	/// hDist times _prop, signed by jumpSide.
	/// </summary>
	private void MoveSpikes(float _pos, float _prop, bool _destroy){
		if (spikes != null)
		{
			if (_destroy)
			{
				for (int i=0; i<spikes.Count; ++i) {
					GameObject.Destroy(spikes[i].gameObject);
				}
				spikes.Clear ();
				spikes = null;
			}
			else
			{
				float offDist = _prop * Scenario.hDist * (Control.instance.jumpSide?-1f:1f) * 0.5f;

				for (int i=0; i<spikes.Count; ++i) {
					spikes[i].transform.position = new Vector3 (spikes[i].transform.position.x + offDist, _pos, 0);
				}
			}
		}
	}

	public float GetHeight(){
		
		// Interpolates between this row's cursor height and the next by jumpSequence, then adds
		// startOffset.
		return Mathf.Lerp(Scenario.CursorHeight(cursor), Scenario.CursorHeight(cursor+1), Control.instance.jumpSequence) + Control.instance.startOffset;
	}

	public bool Move(float _rProp, float _prop){
		// The row is released once cursor + 2 <= -destroyOffset; for example, destroyOffset 3
		// releases it at cursor -5. The return value tells the caller this happened.
		bool destroy = cursor + 2 <= -Scenario.destroyOffset;
		if (steps != null) {
			float yoff = Mathf.Lerp(Scenario.CursorHeight(cursor), Scenario.CursorHeight(cursor + 1), _rProp);
			
			for (int i=steps.Count-1;i>=0;i--) {
				if (destroy) {
					steps[i].Destroy();
				}else{
					steps[i].Move(yoff, _rProp);
				}
			}
			MoveSpikes(yoff+1, _prop, destroy);

			if (destroy)
				Destroy();
		}
		return destroy;
	}
}
