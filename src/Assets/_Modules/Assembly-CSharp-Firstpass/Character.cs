/*
 * Drives a sprite character's face and idle motion. OnEnable loads the body sprite from a resource
 * set when none is assigned. ExternSet arms countdown timers for the eyes and mouth, and
 * LateUpdate ticks them down, showing sprite frame 1 while a timer is positive and frame 0
 * otherwise. In store focus or fake-anim mode, Update loops a height curve and randomly re-arms
 * those timers; the full fake-anim mode instead plays breathe and jump clips taken from
 * Control.instance. RandomFace sets sharePet, which stops LateUpdate from overwriting the randomly
 * chosen face.
 */
using UnityEngine;

public class Character : MonoBehaviour {
	public SpriteRenderer eye1;
	public SpriteRenderer eye2;
	public SpriteRenderer mouth;
	public Sprite[] eyes;
	public Sprite[] mouths;
	
	public int achievement = -1;
	
	public string product;
	public int set;
	public int setID;
	public int[] scenarios;

	public int[] colorize;
	public bool secret;
	
	public bool avRandom = true;

	[HideInInspector] public Vector3 posOffset = Vector3.zero;
	
	public bool tryenabled = true;

	public int group = -1;
	
	[HideInInspector] public bool share;
	[HideInInspector] public bool miimoland;
	[HideInInspector] public bool store;
	bool sharePet;

	[HideInInspector] public bool fakeAnim;
	[HideInInspector] public bool fakeAnimFull;
	AnimateFX fakeAnimStub;
	bool fakeAnimMode;
	float storeTime = -1f;
	float storeEyesTime = -1f;
	float storeMouthTime = -1f;
	public AnimationCurve storeAnim;
	[HideInInspector] public float heightMult = 1f;
	
	float hEyes;
	float hMouth;
	
	[HideInInspector] public MiimoSet setAsset;
	[System.NonSerialized] public bool loadedSprite;
	
	void OnEnable () {
		if (GetComponent<SpriteRenderer>().sprite == null) {
			// Loads the set prefab from "miimos/<set>" in Resources, and setID indexes its tex
			// array; this runs only when no sprite is assigned yet.
			setAsset = Resources.Load<GameObject>("miimos/" + set.ToString()).GetComponent<MiimoSet>();
			GetComponent<SpriteRenderer>().sprite = setAsset.tex[setID];
			loadedSprite = true;
		}
		
	}
	
	/// <summary>
	/// A negative argument leaves that timer unchanged, so ExternSet(-1, x) touches only the mouth;
	/// values are seconds that LateUpdate counts down.
	/// </summary>
	public void ExternSet(float _eyes = 0, float _mouth = 0) {		
		if (_eyes >= 0){
			hEyes = _eyes;
		}
		if (_mouth >= 0){
			hMouth = _mouth;
		}
		
	}
	
	public void RandomFace () {
		sharePet = true;
		float rand = Random.value;
		if(eye1 != null){
			// Both eyes use the same random draw, so they always match.
			eye1.sprite = eyes[rand > 0.5f ? 1 : 0];
		}
		if(eye2 != null){
			eye2.sprite = eyes[rand > 0.5f ? 1 : 0];
		}
		if(mouth != null){
			mouth.sprite = mouths[Random.value < 0.5f ? 1 : 0];
		}
	}
	
	[HideInInspector] public bool storeFocus;
	

	
	void Update () {
		if(store && storeFocus || fakeAnim){
			AnimationCurve c = storeAnim;
			// The loop length is the time of the curve's last key; storeTime starts at a random
			// phase within it and then wraps with the modulo below.
			float overTime = c.keys[c.length-1].time;
			if(storeTime < 0f){
				storeTime = Random.Range(0f, overTime);
			}
			storeTime = (Time.deltaTime+storeTime)%overTime;
			heightMult = c.Evaluate(storeTime);
			
			
			storeEyesTime -= Time.deltaTime;
			if(storeEyesTime <= 0f){
				// Every 1 to 3 seconds, half the time the eyes get frame 1 for the whole interval
				// plus 0.15 s (a draw of 2 gives 2.15 s), otherwise the timer is zeroed.
				storeEyesTime = Random.Range(1f, 3f);
				ExternSet(Random.value < 0.5f ? storeEyesTime+0.15f : 0f, -1);
			}
			
			storeMouthTime -= Time.deltaTime;
			if(storeMouthTime <= 0f){
				storeMouthTime = Random.Range(2f, 4f);
				ExternSet(-1, Random.value < 0.5f ? storeMouthTime+0.15f : 0f);
			}

		}else if(store){
			// Leaving focus resets the height and zeroes both countdowns and face timers, so the
			// next focus re-arms them on its first frame.
			heightMult = 1f;
			storeMouthTime = 0f;
			storeEyesTime = 0f;
			ExternSet(0f, 0f);
		}

		if(fakeAnimFull){
			FakeAnimFull();
		}else if(fakeAnim){
			// Keeps x and z at the current x scale and multiplies only y by heightMult; because it
			// reads localScale.x, the height does not compound frame to frame.
			transform.localScale = new Vector3(1f, heightMult, 1f) * transform.localScale.x;
		}

	}
	
	void FakeAnimFull () {
		// The jump sound is only played when no Code panel is active.
		bool isApp = Code.instance == null || !Code.instance.isActiveAndEnabled;
		if (fakeAnimStub == null){
			if(!store){
				// Mode false picks breathe; mode true picks a random jump clip, or storeJump in
				// the store; the clip is reset before its first Delta.
				fakeAnimStub = !fakeAnimMode ? Control.instance.breathe : Control.instance.jumpys[Random.Range(0,Control.instance.jumpys.Length)];
			}else{
				fakeAnimStub = !fakeAnimMode ? Control.instance.breathe : Control.instance.storeJump;
			}
			fakeAnimStub.Reset();
			if(fakeAnimMode && isApp)MelvovexAudio.WEvent("jump_alternate", 0f,1f, 1f);
		}
		
		bool _end = fakeAnimStub.Delta(Time.deltaTime);
		
		transform.localScale = fakeAnimStub.scale;
		
		posOffset = fakeAnimStub.position;
		transform.localRotation = Quaternion.Euler(0f, 0f, fakeAnimStub.angle);
		
		// Breathe must reach 1 or 2 loops (Random.Range(1,3) on ints, redrawn each check) and a
		// jump 1 loop; then breathe always switches to jump mode, jump stays with 25% chance, and
		// clearing the stub makes the next frame pick a new clip.
		if(_end && fakeAnimStub.loops >= (!fakeAnimMode ? Random.Range(1,3) : 1)){
			fakeAnimStub.Reset();
			fakeAnimStub = null;
			if(fakeAnimMode)fakeAnimMode = Random.value < 0.25f;
			else fakeAnimMode = !fakeAnimMode;
		}else{
			if(_end && fakeAnimMode && isApp) MelvovexAudio.WEvent("jump_alternate", 0f,1f, 1f);
		}
	}

	void LateUpdate () {
		// Set by RandomFace, so the randomized face is kept as is.
		if(sharePet)return;
		
		if(hEyes > 0f){
			hEyes -= Time.deltaTime;
		}
		if(hMouth > 0f){
			hMouth -= Time.deltaTime;
		}
		
			
		#region SET MOUTH
		if(mouth != null){
			// Frame 1 while the timer is positive, else frame 0; the sprite is only assigned when
			// it changes.
			int frame = hMouth > 0f ? 1 : 0;
			if(mouth.sprite != mouths[frame])mouth.sprite = mouths[frame];
		}
		if(eye1 != null){
			int frame = hEyes > 0f ? 1 : 0;
			if(eye1.sprite != eyes[frame])eye1.sprite = eyes[frame];
		}
		if(eye2 != null){
			int frame = hEyes > 0f ? 1 : 0;
			if(eye2.sprite != eyes[frame])eye2.sprite = eyes[frame];
		}
		#endregion
	}
}
