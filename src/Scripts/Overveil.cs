/*
 * Plays a full-screen transition in which clouds, rainbow strips and a logo sweep in, hold, then
 * sweep out, while flash blocks input. On the first run, a 1.5-second countdown fades in the
 * logoPl splash; it then starts the scenario and enables game and iface. Show resets the timeline
 * and picks a palette. Update then runs 1 s in, a 0.5 s hold and 1 s out, then deactivates the
 * object and lifts the block. Static allowed is set true in the hold and false once the out phase
 * starts.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Overveil : MonoBehaviour
{
	const float inTime = 1;
	const float interTime = 0.5f;
	const float outTime = 1;

	public static int lastClouds = -1;
	public static Overveil instance;

	public Color[] colors;
	public Renderer[] colorRends;
	public Transform adjust;
	public FlashFX flash;
	public SpriteRenderer background;
	public Transform[] clouds;
	public Transform logo;
	public MeshRenderer[] rainbow;
	public AnimationCurve cloudIn;
	public AnimationCurve cloudOut;
	public AnimationCurve logoOut;
	public GameObject iface;
	public GameObject game;
	public Scenario scenario;
	public GameObject logoPl;
	public MeshRenderer logoPlR;
	public GameObject logoPlBack;
	
	[HideInInspector] public float time;
	[HideInInspector] public float rtime;
	public bool fake;
	public GameObject bFake;

	float plTime = 1.5f;

	public float totalTime{get{return 2.5f;}}

	public static bool allowed = true;

	bool setupResolution;

	void Rescale()
	{
		// Scales the root with the camera's orthographic size against a fixed reference. It then
		// scales adjust by the world x of the viewport's right edge relative to 4.13 times that
		// size; Abs keeps the factor positive.
		float size = Camera.main.orthographicSize/7.302968f;
		transform.localScale = Vector3.one*size;
		Vector3 endPix = Camera.main.ViewportToWorldPoint(Vector3.one);
		float proportion = endPix.x/(4.13f*size);
		proportion = Mathf.Abs(proportion);
		adjust.localScale = new Vector3(proportion,proportion,proportion);
	}

	public void Show()
	{
		if(!setupResolution)
		{
			setupResolution = true;
		}
		instance = this;
		Rescale();
		// Picks one of four palettes, stepping to the next when the draw repeats the last one, so
		// 3 after 3 becomes 0.
		int clouds = Random.Range(0,4);
		if(clouds==lastClouds)clouds = (clouds+1)%4;
		Colorize(clouds);
		lastClouds = clouds;
		flash.Blocker(true);
		time = 0;
		rtime = 0;
		InAnim(0);
		gameObject.SetActive(true);
	}

	public void Colorize(int _selected)
	{
		for(int i=0;i<colorRends.Length;i++)
		{
			// colors holds one block of colorRends.Length entries per palette. With 5 renderers,
			// palette 2 uses colors[10] to colors[14]. Renderers that are not MeshRenderer are
			// cast to SpriteRenderer.
			if(colorRends[i] is MeshRenderer)(colorRends[i] as MeshRenderer).material.color = colors[colorRends.Length*_selected+i];
			else (colorRends[i] as SpriteRenderer).color = colors[colorRends.Length*_selected+i];
		}
	}

	void Update()
	{
		if(fake)
		{
			CloudSave.newGame = false;
			Show();
			fake = false;
		}
		// plTime stays negative after the splash, so later Show calls go straight into the
		// timeline.
		if(plTime<0)
		{
			float oldtime = time;
			time += Time.deltaTime;
			rtime += Time.deltaTime;
			if(time<inTime)
			{
				InAnim(time/inTime);
			}
			else if(time<inTime+interTime)
			{
				allowed = true;
				// This is true only on the frame that crosses inTime. It snaps the in animation to
				// its end and sends the fake touch. logoPl is destroyed on its first pass, so the
				// CloudSave check runs once and later runs call FullVeil.
				if(oldtime<=inTime)
				{
					InAnim(1);
					FakeTouch();
					if(logoPl!=null)
					{
						Destroy(logoPl);
						Destroy(logoPlBack);
						CloudSave.Check(false);
					}
					else
					{
						Interface.instance.FullVeil();
					}
				}
				else if(!GCenter.ready || CloudSave.processing)
				{
					// Undoing this frame's step freezes the hold while GCenter is not ready or a
					// cloud save is processing. rtime keeps counting, so the wait ends once rtime
					// reaches 6 seconds.
					if(rtime<6)
					{
						time -= Time.deltaTime;
					}
				}
			}
			else if(time<totalTime)
			{
				allowed = false;
				OutAnim((time-inTime-interTime)/outTime);
			}
			else
			{
				if(oldtime<=totalTime)
				{
					OutAnim(1);
				}
				gameObject.SetActive(false);
				flash.Blocker(false);
				Control.failblocked = false;
			}
		}
		else
		{
			plTime -= Time.deltaTime;
			logoPlR.material.color = new Color(1,1,1,(1.5f-plTime)/(0.75f));
			if(plTime < 0)
			{
				MelvovexAudio.WEvent("app_start");
				Rescale();
				scenario.DoStart();
				game.SetActive(true);
				iface.SetActive(true);
			}
		}
	}

	void FakeTouch()
	{
		// Sends enter, submit, down and up to bFake with one shared event, as a tap would, without
		// real input.
		PointerEventData ped = new PointerEventData(EventSystem.current);
		ExecuteEvents.Execute(bFake,ped,ExecuteEvents.pointerEnterHandler);
		ExecuteEvents.Execute(bFake,ped,ExecuteEvents.submitHandler);
		ExecuteEvents.Execute(bFake,ped,ExecuteEvents.pointerDownHandler);
		ExecuteEvents.Execute(bFake,ped,ExecuteEvents.pointerUpHandler);
	}

	public void ReceiveFake()
	{
	}

    void InAnim(float prog)
    {
    	float alpha = Mathf.InverseLerp(0.5f,0.75f,prog);
    	background.color = new Color(background.color.r,background.color.g,background.color.b,alpha);
    	for(int i=0;i<rainbow.Length;i++)
    	{
    		// With inTime 1, strip i reveals over prog 0.6+0.05i to 0.8+0.05i, growing _Max from
    		// -limitX to limitX.
    		float localProg = Mathf.InverseLerp(inTime*0.6f+i*0.05f,i*0.05f+inTime*0.8f,prog);
    		rainbow[i].material.SetFloat("_Min",-Scenario.limitX);
    		rainbow[i].material.SetFloat("_Max",Mathf.Lerp(-Scenario.limitX,Scenario.limitX,localProg));
    	}
    	float[] posY = new float[]{-7.017033f,-5.040544f,-5.118609f,-4.55941f};
    	float[] negY = new float[]{-10.92f,-10.44f,-10.79f,-10.8f};
    	// The loop runs one step past the clouds to handle the logo. posY and negY hold four
    	// heights, so at most four clouds fit. Cloud i moves over prog 0.1i to 0.1i+0.4, and
    	// LerpUnclamped lets the cloudIn curve overshoot.
    	for(int i=0;i<clouds.Length+1;i++)
    	{
			float localProg = Mathf.InverseLerp(i*0.1f,i*0.1f+0.4f,prog);
			localProg = cloudIn.Evaluate(localProg);
			if(i<clouds.Length)
			{
				clouds[i].localPosition = new Vector3(0,Mathf.LerpUnclamped(negY[i],posY[i],localProg),0);
			}
			else
			{
				logo.localPosition = new Vector3(logo.localPosition.x,Mathf.LerpUnclamped(-6.85f-4,0,localProg),0);
				logo.localScale = Vector3.one;
			}
	    }
    }
    void OutAnim(float prog)
    {
    	float alpha = Mathf.InverseLerp(0,0.25f,prog);
    	background.color = new Color(background.color.r,background.color.g,background.color.b,1-alpha);
    	for(int i=0;i<rainbow.Length;i++)
    	{
    		// Strips leave in reverse, last one first, each sweeping _Min toward limitX so its
    		// span closes.
    		int order = (rainbow.Length-1-i);
    		float localProg = Mathf.InverseLerp(i*0.05f,i*0.05f+outTime*0.2f,prog);
    		rainbow[order].material.SetFloat("_Min",Mathf.Lerp(-Scenario.limitX,Scenario.limitX,localProg));
    		rainbow[order].material.SetFloat("_Max",Scenario.limitX);
    	}
    	float[] posY = new float[]{-7.017033f,-5.040544f,-5.118609f,-4.55941f};
    	float[] negY = new float[]{-10.92f,-10.44f,-10.79f,-10.8f};
    	for(int i=0;i<clouds.Length+1;i++)
    	{
			// Clouds leave in reverse over prog 0.2+0.1i to 0.6+0.1i. With four clouds, the logo
			// scales over 0.6 to 1.0.
			float localProg = Mathf.InverseLerp(0.2f+i*0.1f,i*0.1f+0.6f,prog);
			if(i<clouds.Length)
			{
				int order = clouds.Length-1-i;
				localProg = cloudOut.Evaluate(localProg);
				clouds[order].localPosition = new Vector3(0,Mathf.LerpUnclamped(negY[order],posY[order],localProg),0);
			}
			else
			{
				logo.localScale = Vector3.one*logoOut.Evaluate(localProg);
			}
	    }
    }
}
