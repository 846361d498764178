// The scene of Hop, built in plain C# as the Unity editor would hold it: only the objects,
// components and fields the code touches; art is blank (named sprites, no pixels).
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public static partial class Scene
{
	/// <summary>
	/// The object is made inactive before parenting, so Awake on components added later waits until
	/// it is activated.
	/// </summary>
	static GameObject Go(string name, Transform parent, bool active = true)
	{
		GameObject g = new GameObject(name);
		if (!active) g.SetActive(false);
		// Passing false keeps the local transform, so the child sits at its parent's origin.
		if (parent != null) g.transform.SetParent(parent, false);
		return g;
	}
	static GameObject Ui(string name, Transform parent, bool active = true, float w = 100, float h = 40)
	{
		// UI objects get a RectTransform, sized 100 by 40 unless given.
		GameObject g = new GameObject(name, typeof(RectTransform));
		if (!active) g.SetActive(false);
		if (parent != null) g.transform.SetParent(parent, false);
		g.GetComponent<RectTransform>().sizeDelta = new Vector2(w, h);
		return g;
	}
	static T Add<T>(GameObject g) where T : Component { return g.AddComponent<T>(); }
	static RectTransform Rt(GameObject g) { return g.GetComponent<RectTransform>(); }
	static Sprite Spr(string name)
	{
		// A blank 1×1 texture with a centred pivot; the sprite name carries all its identity.
		Sprite s = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.one * 0.5f);
		s.name = name;
		return s;
	}
	static Sprite[] Sprs(string name, int n)
	{
		Sprite[] s = new Sprite[n];
		// Names run from name0 up, so Sprs("etsy", 8) gives etsy0 to etsy7.
		for (int i = 0; i < n; i++) s[i] = Spr(name + i);
		return s;
	}
	static SpriteRenderer Rend(GameObject g, string sprite)
	{
		SpriteRenderer r = g.AddComponent<SpriteRenderer>();
		// A null name leaves the renderer with no sprite, as for the tutorial text.
		if (sprite != null) r.sprite = Spr(sprite);
		return r;
	}
	/// <summary>
	/// A world object with a sprite of its own name.
	/// </summary>
	static GameObject World(string name, Transform parent, bool active = true) { GameObject g = Go(name, parent, active); Rend(g, name); return g; }
	static Text Txt(string name, Transform parent, string text = "", bool active = true)
	{
		Text t = Add<Text>(Ui(name, parent, active));
		t.text = text;
		return t;
	}
	static void Local(Text t, int id) { Add<LocalizedText>(t.gameObject).id = id; }
	static Image Img(string name, Transform parent, bool active = true) { return Add<Image>(Ui(name, parent, active)); }
	static Button Btn(string name, Transform parent, UnityAction action, bool active = true)
	{
		GameObject g = Ui(name, parent, active);
		Add<Image>(g);
		Button b = Add<Button>(g);
		// A null action leaves the button with no listener.
		if (action != null) b.onClick.AddListener(action);
		return b;
	}
	static Canvas Cnv(GameObject g, int order)
	{
		Canvas c = Add<Canvas>(g);
		c.sortingOrder = order;
		return c;
	}
	// Pairs of time, value.
	static AnimationCurve Curve(params float[] tv)
	{
		// Consecutive pairs become keys, and an odd trailing value is dropped; Curve(0, 1, 1, 0)
		// gives keys (0, 1) and (1, 0).
		Keyframe[] k = new Keyframe[tv.Length / 2];
		for (int i = 0; i < k.Length; i++) k[i] = new Keyframe(tv[2 * i], tv[2 * i + 1]);
		return new AnimationCurve(k);
	}
	/// <summary>
	/// Linear ramp from 0 at time 0 to 1 at time 1.
	/// </summary>
	static AnimationCurve Up() { return Curve(0, 0, 1, 1); }
	static AnimateFX Anim(GameObject g)
	{
		AnimateFX a = Add<AnimateFX>(g);
		// A one-second loop peaking at 1.05, since AnimateFX takes its loop length from the last
		// scaleY key.
		a.scaleY = Curve(0, 1, 0.5f, 1.05f, 1, 1);
		return a;
	}
	static Color[] Colors(int n)
	{
		Color[] c = new Color[n];
		// Hues step by 0.618 and wrap, so index 1 is at 0.618 and index 2 at 0.236, keeping
		// neighbours far apart.
		for (int i = 0; i < n; i++) c[i] = Color.HSVToRGB((i * 0.618f) % 1f, 0.5f, 1f);
		return c;
	}

	public static void Build()
	{
		// Runs first; the steps below read static fields such as pets, backs, store and options.
		BuildPrefabs();
		GameObject cam = Go("Main Camera", null);
		// The tag lets Camera.main find this camera for background colours and store dragging.
		cam.tag = "MainCamera";
		Camera camera = Add<Camera>(cam);
		camera.orthographic = true;
		// Shake on the camera records the camera's local position as its rest point in Awake.
		Add<Shake>(cam);
		Add<EventSystem>(Go("EventSystem", null));
		Add<MelvovexAudio>(Go("MelvovexAudio", null));
		Add<PromoCodeServer>(Go("PromoCodeServer", null));
		Add<Purchases>(Go("Purchases", null));
		Add<Publi_IronSource>(Go("Publi_IronSource", null));
		Add<NativeShare>(Go("NativeShare", null));

		// Game and Interface start inactive so their components wait until they are wired and
		// turned on.
		GameObject game = Go("Game", null, false);
		GameObject ifaceGO = Ui("Interface", null, false, 540, 960);
		FlashFX flash = BuildFlash();

		// Overveil: the splash (camera child 0); the processing indicator is camera child 1.
		Overveil ov = Add<Overveil>(Go("Overveil", cam.transform, false));
		// The processing indicator holds a spinner sprite as its graphic.
		GameObject loading = Go("Loading", cam.transform, false);
		Add<Loading>(loading).graphic = World("spinner", loading.transform).transform;
		Transform ot = ov.transform;
		ov.adjust = Go("adjust", ot).transform;
		ov.flash = flash;
		ov.background = Rend(Go("veil", ov.adjust), "veil");
		ov.clouds = new Transform[4];
		ov.colorRends = new Renderer[4];
		// Cloud i and renderer i come from the same object, so colorRends follows the clouds'
		// order.
		for (int i = 0; i < 4; i++)
		{
			GameObject c = World("cloud" + i, ov.adjust);
			ov.clouds[i] = c.transform;
			ov.colorRends[i] = c.GetComponent<SpriteRenderer>();
		}
		ov.colors = Colors(16);
		ov.logo = World("logo", ov.adjust).transform;
		// No rainbow renderers; the array is empty, not null.
		ov.rainbow = new MeshRenderer[0];
		ov.cloudIn = Up();
		ov.cloudOut = Up();
		ov.logoOut = Curve(0, 1, 1, 0);
		ov.iface = ifaceGO;
		ov.game = game;
		ov.logoPl = Go("logoPl", ot);
		ov.logoPlR = Add<MeshRenderer>(ov.logoPl);
		ov.logoPlBack = World("logoPlBack", ot);
		// A button on its own canvas under the overveil; clicking it calls ReceiveFake.
		ov.bFake = Btn("ReceiveFake", Go("FakeCanvas", ot).transform, ov.ReceiveFake).gameObject;

		// The game is built before the interface, so the scenario can be handed the interface
		// afterwards.
		Scenario sc = BuildGame(game);
		ov.scenario = sc;
		sc.iface = BuildInterface(ifaceGO, flash, ov);

		// Entry is created inactive, given its overveil, and only then activated, so its Awake and
		// OnEnable see the field set.
		Entry entry = Add<Entry>(Go("Entry", null, false));
		entry.overveil = ov;
		entry.gameObject.SetActive(true);
	}

	static FlashFX BuildFlash()
	{
		GameObject g = Ui("Flash", null, true, 540, 960);
		// Sort order 50 draws the flash above the interface canvas at order 0.
		Cnv(g, 50);
		FlashFX f = Add<FlashFX>(g);
		f.flash = Add<Image>(g);
		// The share veil and blocker start hidden; FlashFX toggles them.
		f.shareVeil = Ui("shareVeil", g.transform, false);
		f.blocker = Ui("blocker", g.transform, false);
		return f;
	}

	static Scenario BuildGame(GameObject game)
	{
		Transform gt = game.transform;
		Scenario sc = Add<Scenario>(Go("Scenario", gt));
		sc.backs = backs;
		sc.vignette = World("vignette", gt, false);
		// The pool for level pieces hangs under the game object.
		sc.poolice = BuildPoolice(gt);
		sc.spikeballPrefab = spikeball;
		sc.disPlatforms = new System.Collections.Generic.List<GameObject>();
		sc.disClouds = new System.Collections.Generic.List<GameObject>();
		sc.pickupsPrefabs = new GameObject[0];
		// Four record bars, each with two label images on its own canvas; only the last also gets
		// the text field.
		sc.barGO = new RecordBar[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject b = Go("RecordBar" + i, gt);
			Go("mark", b.transform);
			RecordBar r = Add<RecordBar>(b);
			GameObject canvas = Ui("barCanvas", b.transform);
			Add<Canvas>(canvas);
			r.label = Img("label", canvas.transform);
			r.label2 = Img("label2", canvas.transform);
			r.barhit = barHit;
			r.colorMark1 = Color.white;
			r.colorMark2 = Color.black;
			if (i == 3) sc.barGOText = Txt("barGOText", canvas.transform);
			sc.barGO[i] = r;
		}
		Control ct = Add<Control>(Go("Control", sc.transform));
		sc.control = ct;
		// The pets array from Pets.cs, so prefab indices match the unlock prefs and store
		// products.
		ct.characterPrefabs = pets;
		ct.fireball = fireball;
		ct.particles = Go("particles", PR);
		Add<ParticleSystem>(ct.particles);
		// Jump height rises from 0 to 1 at half time and falls back to 0 at 1 s.
		ct.jumpCurve = Curve(0, 0, 0.5f, 1, 1, 0);
		ct.animCurve = Curve(0, 0.8f, 0.2f, 1.1f, 0.4f, 1);
		ct.breathe = Anim(Go("breathe", ct.transform));
		ct.storeJump = Anim(Go("storeJump", ct.transform));
		ct.jumpys = new AnimateFX[] { Anim(Go("jumpy", ct.transform)) };
		TrailCentral tc = Add<TrailCentral>(Go("TrailCentral", gt));
		tc.trailObject = trail;
		tc.sprites = new Texture[13];
		// Thirteen blank textures named trail0 to trail12.
		for (int i = 0; i < 13; i++) { tc.sprites[i] = new Texture2D(1, 1); tc.sprites[i].name = "trail" + i; }
		return sc;
	}

	static Interface BuildInterface(GameObject g, FlashFX flash, Overveil ov)
	{
		Cnv(g, 0);
		Transform t = g.transform;
		Interface f = Add<Interface>(g);
		f.flash = flash;
		f.overveil = ov;
		// The buttons that the left and right commands press; the lambdas look up
		// Interface.instance at click time.
		Btn("TouchLeft", t, () => Interface.instance.DoAction(false));
		Btn("TouchRight", t, () => Interface.instance.DoAction(true));
		GameObject barBack = Ui("barBack", t, true, 400, 20);
		f.barAppear2 = Rt(barBack);
		f.barGraphic = Img("bar", barBack.transform);
		f.bar = Rt(f.barGraphic.gameObject);
		f.barcolors = new Sprite[] { Spr("barNormal"), Spr("barHalf"), Spr("barQuarter") };
		f.best = Txt("best", t);
		f.current = Txt("current", t);
		f.money = Txt("money", t);
		// Chained assignment: one RectTransform serves as both fields.
		f.topTransform = f.bestAppear2 = Rt(f.best.gameObject);
		f.currentTransform = f.currentAppear2 = Rt(f.current.gameObject);
		f.moneyTransform = f.moneyAppear2 = Rt(f.money.gameObject);
		f.pauseTransform = f.pauseAppear2 = Rt(Btn("Pause", t, f.Pause).gameObject);
		GameObject menu = Ui("menu", t);
		f.menuAppear = Rt(menu);
		f.storeButton = Btn("GoStore", menu.transform, f.GoStore).transform;
		Btn("EnterOptions", menu.transform, f.EnterOptions);
		f.heartAlarm = Img("heartAlarm", t);
		f.heartAlarmAnim = Curve(0, 1, 0.5f, 1.2f, 1, 1);
		f.coinSpinAnim = Up();
		f.daily = Txt("daily", t);
		f.dailyTransform = Rt(f.daily.gameObject);
		f.heartzone = Ui("heartzone", t).transform;
		f.gameVeil = Img("gameVeil", t);
		// All five appear lists share one empty array.
		f.barAppear = f.currentAppear = f.bestAppear = f.moneyAppear = f.pauseAppear = new AppearTool[0];
		GameObject end = Ui("endGameButtons", t);
		f.endGameButtons = end;
		Btn("CheckUnlock", end.transform, f.CheckUnlock);
		// The end-game share button always passes 3.
		f.endGameShare = Btn("Share3", end.transform, () => f.Share(3)).gameObject;
		f.endGameRanking = Btn("ShowRanking", end.transform, f.ShowRanking).gameObject;
		f.endGameRate = Btn("EnterRateFromGame", end.transform, f.EnterRateFromGame).gameObject;
		f.tirajas = BuildTirajas(t);
		f.pauseScreen = BuildPause(t);
		// Both fields point at the same HShare, so NativeShare.Ended hides this panel.
		f.hshare = f.share = BuildHShare(t);
		f.tuto = BuildTutorial(t);
		f.store = store;
		f.options = options;
		f.credits = credits;
		f.rate = rate;
		f.etsyTextures = Sprs("etsy", 8);
		return f;
	}

	static GameObject BuildPause(Transform t)
	{
		GameObject g = Ui("PauseScreen", t, false);
		Pause p = Add<Pause>(g);
		p.label = Txt("label", g.transform).gameObject;
		Local(p.label.GetComponent<Text>(), 6);
		p.count = new GameObject[3];
		// Countdown texts count1 to count3 hold their digits and start hidden.
		for (int i = 0; i < 3; i++) p.count[i] = Txt("count" + (i + 1), g.transform, (i + 1).ToString(), false).gameObject;
		Btn("Continue", g.transform, p.Continue);
		return g;
	}

	static HShare BuildHShare(Transform t)
	{
		GameObject g = Ui("HShare", t, false);
		HShare h = Add<HShare>(g);
		h.cam = Add<Camera>(Go("shareCamera", g.transform));
		h.cam.orthographic = true;
		h.miimoAnchor = Go("miimoAnchor", g.transform).transform;
		h.lename = Txt("lename", g.transform);
		h.pointsGO = Ui("pointsGO", g.transform);
		h.points = Txt("points", h.pointsGO.transform);
		h.topGO = Ui("topGO", g.transform);
		h.top = Txt("top", h.topGO.transform);
		h.banner = Img("banner", g.transform);
		h.logo = Img("logo", g.transform);
		h.logoNormal = Spr("logoNormal");
		h.logoHalloween = Spr("logoHalloween");
		return h;
	}

	static GameObject BuildTutorial(Transform t)
	{
		GameObject g = Go("Tutorial", t, false);
		for (int i = 0; i < 2; i++)
		{
			TutorialFX fx = Add<TutorialFX>(Go(i == 0 ? "TutorialLeft" : "TutorialRight", g.transform));
			fx.right = i == 1;
			fx.scale2 = Curve(0, 1, 0.5f, 1.2f, 1, 1);
			fx.hand = World("hand", fx.transform).transform;
			fx.sparks = new Transform[] { World("spark", fx.transform).transform };
			fx.textRend = Rend(Go("tutoText", fx.transform), null);
			// Eight sprites, with "toca" at index 1 and "tap" elsewhere.
			fx.langs = new Sprite[] { Spr("tap"), Spr("toca"), Spr("tap"), Spr("tap"), Spr("tap"), Spr("tap"), Spr("tap"), Spr("tap") };
		}
		return g;
	}

	// tirajas[0..7] = Publi, Pinata, Dreamland, Try, Store, IAP, Bonus, Bonus2; each under a panel that shows or hides it.
	static T Strip<T>(Transform parent, int index) where T : Tiraja
	{
		// Each strip sits inside its own "<Type>Panel", because TirajasControl shows, hides and
		// scales the strip's parent, not the strip.
		GameObject g = Ui(typeof(T).Name, Ui(typeof(T).Name + "Panel", parent).transform);
		T tira = Add<T>(g);
		TirajaGraphic gr = Add<TirajaGraphic>(g);
		gr.main = Add<Image>(g);
		gr.shadow = Img("shadow", g.transform);
		gr.index = index;
		gr.normal = Color.white;
		gr.dark = Color.gray;
		gr.content = new RectTransform[0];
		// Clicking anywhere on the strip calls its DoClick.
		Add<Button>(g).onClick.AddListener(tira.DoClick);
		return tira;
	}
	static GameObject Child(Tiraja t, string name) { return Ui(name, t.transform); }
	/// <summary>
	/// The text sits inside an extra "&lt;name&gt;Box" object.
	/// </summary>
	static Text Parented(GameObject g, string name) { return Txt(name, Ui(name + "Box", g.transform).transform); }

	static TirajasControl BuildTirajas(Transform t)
	{
		GameObject g = Ui("TirajasControl", t);
		TirajasControl tc = Add<TirajasControl>(g);
		Transform p = g.transform;
		Tiraja_Publi pu = Strip<Tiraja_Publi>(p, 0);
		pu.propose = Child(pu, "propose");
		pu.earned = Child(pu, "earned");
		Local(Txt("watch", pu.propose.transform), 44);
		Local(Txt("thanks", pu.earned.transform), 46);
		pu.coins1 = Txt("coins1", pu.transform);
		Tiraja_Pinata pi = Strip<Tiraja_Pinata>(p, 1);
		pi.pinata = Child(pi, "pinata");
		pi.daily = Child(pi, "daily");
		pi.gift = Child(pi, "gift");
		pi.questOngoing = Txt("questOngoing", pi.daily.transform);
		pi.questReward = Parented(pi.daily, "questReward");
		pi.questRewardStrike = Txt("questRewardStrike", pi.daily.transform);
		pi.questAnnounceTime = Parented(pi.daily, "questAnnounceTime");
		pi.giftTime = Parented(pi.gift, "giftTime");
		pi.giftReward = Parented(pi.gift, "giftReward");
		Local(pi.giftReward, 35);
		Local(Txt("hit", pi.pinata.transform), 43);
		Tiraja_Dreamland dr = Strip<Tiraja_Dreamland>(p, 2);
		dr.goes = Child(dr, "goes");
		dr.countdown = Child(dr, "countdown");
		dr.left = Txt("left", dr.countdown.transform);
		Local(Txt("goesText", dr.goes.transform), 48);
		Local(Txt("toGo", dr.countdown.transform), 49);
		Tiraja_Try tr = Strip<Tiraja_Try>(p, 3);
		tr.tname = Txt("tname", tr.transform);
		Tiraja_Store st = Strip<Tiraja_Store>(p, 4);
		st.img = Img("img", st.transform);
		st.desc = Txt("desc", st.transform);
		st.button = Btn("StoreButton", st.transform, st.StoreButton).gameObject;
		Tiraja_IAP iap = Strip<Tiraja_IAP>(p, 5);
		iap.shine = Child(iap, "shine").transform;
		iap.anchor = Child(iap, "anchor").transform;
		iap.tname = Txt("tname", iap.transform);
		iap.price = Txt("price", iap.transform);
		iap.buyButton = Btn("buyButton", iap.transform, iap.DoClick).gameObject;
		iap.playButton = Btn("PressPlay", iap.transform, iap.PressPlay).gameObject;
		Tiraja_Bonus bo = Strip<Tiraja_Bonus>(p, 6);
		bo.tex = Txt("tex", bo.transform);
		bo.earned = Child(bo, "earned");
		bo.propose = Child(bo, "propose");
		// The bonus strip reuses the TirajaGraphic that Strip added.
		bo.graphic = bo.GetComponent<TirajaGraphic>();
		bo.iap = iap;
		bo.lastColor = Color.yellow;
		bo.preColor = Color.white;
		Tiraja_Bonus2 b2 = Strip<Tiraja_Bonus2>(p, 7);
		b2.faster = Child(b2, "faster");
		b2.bonus = Child(b2, "bonus");
		b2.earned = Child(b2, "earned");
		b2.iap = iap;
		// The IAP strip gets its bonus links only after both bonus strips exist, which closes the
		// mutual references.
		iap.bonus = bo;
		iap.bonus2 = b2;
		// Order must match the indices passed to Strip; Publi_IronSource refreshes index 0 as the
		// ad strip.
		tc.tirajas = new Tiraja[] { pu, pi, dr, tr, st, iap, bo, b2 };
		return tc;
	}
}
