// The prefabs of Hop, built under PR and registered for Resources.Load.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
	/// <summary>
	/// Scenario names, one prefab pair each: a "scenarios/&lt;name&gt;" background and a
	/// "share/&lt;name&gt;" share card, both keyed by this order.
	/// </summary>
	static readonly string[] backs = {
		"meadow", "desert", "forest", "snow", "beach", "volcano", "candy", "night", "sky", "lava", "ice", "sea", "jungle",
		"cave", "city", "space", "moon", "autumn", "swamp", "garden", "castle", "ruins", "clouds", "halloween", "retro", "rainbow" };
	static GameObject store, options, credits, rate, fireball, spikeball, trail, barHit;
	/// <summary>
	/// pool holds the step and pickup prefabs in a fixed index order that BuildPoolice passes on;
	/// coinItems holds the two piñata coin items that BuildOpen creates and BuildPinata reuses.
	/// </summary>
	static GameObject[] pool, coinItems;

	static Transform PR { get { return EngineHost.PrefabRoot.transform; } }
	static Transform Prefab(string name) { return Go(name, PR).transform; }
	/// <summary>
	/// Registers g under path with EngineHost and returns the same object, so a build call can be
	/// wrapped in place.
	/// </summary>
	static GameObject Reg(string path, GameObject g) { EngineHost.RegisterPrefab(path, g); return g; }
	/// <summary>
	/// Builds a 540x960 UI object under PR with a canvas at the given sort order; t returns its
	/// transform as the parent for the overlay's contents.
	/// </summary>
	static GameObject Overlay(string name, int order, out Transform t)
	{
		GameObject g = Ui(name, PR, true, 540, 960);
		Cnv(g, order);
		t = g.transform;
		return g;
	}

	/// <summary>
	/// The order of steps matters: pool must be filled before any BuildPoolice call reads it, and
	/// BuildOpen must set coinItems before BuildPinata copies it, or Pinata.items would be null.
	/// </summary>
	static void BuildPrefabs()
	{
		BuildPets();
		// "normal" is the only background built with a ColorizeFX.
		Reg("normal", Back("normal", true));
		for (int i = 0; i < backs.Length; i++)
		{
			Reg("scenarios/" + backs[i], Back(backs[i], false));
			ShareScenario s = Add<ShareScenario>(Go(backs[i], PR));
			// Each share card's back and banner colour is entry i of Colors(backs.Length), which
			// is computed again on each pass.
			s.backColor = s.bannerColor = Colors(backs.Length)[i];
			Reg("share/" + backs[i], s.gameObject);
		}
		// Index order: 0 solid, 1 cloud, 2 spike, 3 break, 4 phase, 5 trap, 6 heart, 7 coin, 8
		// coin5, 9 pinata. The lines below reach in by index 3, 5, 7 and 8, so reordering this
		// list breaks them. global::Step is needed because the method Step declared in Scene hides
		// the type of that name.
		pool = new GameObject[] { Step<StepInstance>("solid"), Step<StepInstance>("cloud"), Step<StepInstance>("spike"), Step<StepInstance_Broken>("break"),
			Step<StepInstance_Phase>("phase"), Step<StepInstance_Trap>("trap"), Pickup("heart", global::Step.Pickup.Life), Pickup("coin", global::Step.Pickup.Coin),
			Pickup("coin5", global::Step.Pickup.Coin5), Pickup("pinata", global::Step.Pickup.Pinata) };
		// The breakable step gets four "break" children.
		for (int i = 0; i < 4; i++) World("break", pool[3].transform);
		// The jaw is a child of the trap step, so it moves with it.
		pool[5].GetComponent<StepInstance_Trap>().jaw = World("jaw", pool[5].transform).transform;
		World("coin5", pool[8].transform);
		RetroPickup rp = Add<RetroPickup>(pool[7]);
		rp.rend = pool[7].GetComponent<SpriteRenderer>();
		// The retro coin cycles three sprites: the renderer's current sprite, then "coin" twice.
		rp.sprite = new Sprite[] { rp.rend.sprite, Spr("coin"), Spr("coin") };
		Fireball fb = Add<Fireball>(World("fireball", PR));
		fb.instance = World("flame", fb.transform).transform;
		fb.jumpAnim = Curve(0, 0, 0.5f, 1, 1, 0);
		fireball = fb.gameObject;
		spikeball = World("spikeball", PR);
		Add<Spikeball>(spikeball);
		trail = Go("trail", PR);
		Add<MeshRenderer>(trail);
		barHit = Go("barhit", PR);
		Add<ParticleSystem>(Go("particles", barHit.transform));
		store = BuildStore();
		options = BuildOptions();
		credits = BuildCredits();
		rate = BuildRate();
		BuildDreamland();
		BuildOpen();
		BuildPinata();
		BuildCloudSequence();
	}

	/// <summary>
	/// Builds a Background that uses the shared step sprites and has a "floor" child; all of its
	/// list fields start empty.
	/// </summary>
	static GameObject Back(string name, bool colorize)
	{
		Background b = Add<Background>(Go(name, PR));
		b.backColor = Color.cyan;
		b.solid = Spr("solid");
		b.cloud = Spr("cloud");
		b.spike = Spr("spike");
		b.wink = Spr("phase");
		b.breakable = new Sprite[] { Spr("break"), Spr("break"), Spr("break"), Spr("break") };
		b.floor = World("floor", b.transform).transform;
		// ground, stickUp and groundStickers point to one shared empty array.
		b.ground = b.stickUp = b.groundStickers = new Transform[0];
		b.parallaxes = new ParallaxFX[0];
		b.atmos = new GameObject[0];
		b.atmosFreq = new float[0];
		// When colorize is set, the ColorizeFX recolours only the floor's renderer.
		if (colorize) b.colorize = Colorizer(b.gameObject, b.floor.GetComponent<SpriteRenderer>());
		return b.gameObject;
	}
	/// <summary>
	/// colors and backColors receive the same array from Colors(4), so a write through one field is
	/// seen through the other.
	/// </summary>
	static ColorizeFX Colorizer(GameObject g, Renderer r)
	{
		ColorizeFX c = Add<ColorizeFX>(g);
		c.rends = new Renderer[] { r };
		c.colors = c.backColors = Colors(4);
		return c;
	}
	static GameObject Step<T>(string name) where T : StepInstance
	{
		GameObject g = World(name, PR);
		Add<T>(g);
		return g;
	}
	static GameObject Pickup(string name, global::Step.Pickup p)
	{
		GameObject g = World(name, PR);
		Add<PickupIns>(g).pickup = p;
		return g;
	}
	/// <summary>
	/// A physics coin worth value, named by that value, for example "coin10".
	/// </summary>
	static GameObject CoinItem(int value)
	{
		GameObject g = World("coin" + value, PR);
		Add<Rigidbody2D>(g);
		Add<CircleCollider2D>(g);
		Add<PinataItem>(g).value = value;
		return g;
	}

	/// <summary>
	/// The store overlay sits at sort order 10 and is what this method returns. The store miimo
	/// controller is built separately under PR. The code-entry overlay, at order 15, is not
	/// returned; it is kept only in s.codePrefab.
	/// </summary>
	static GameObject BuildStore()
	{
		Transform root;
		GameObject g = Overlay("store", 10, out root);
		GameObject sg = Ui("Store", root, true, 540, 960);
		Add<BoxCollider2D>(sg);
		Store s = Add<Store>(sg);
		Transform t = sg.transform;
		s.anims = new AnimationCurve[0];
		s.SmoothTime = 0.3f;
		s.meemoText = Txt("meemoText", t);
		s.petName = Txt("petName", t);
		s.petCount = Txt("petCount", t);
		s.desc1 = Txt("desc1", t);
		s.desc2 = Txt("desc2", t);
		s.buy = Btn("Purchase", t, s.Purchase).gameObject;
		// The price text is a child of the purchase button.
		s.price = Txt("price", s.buy.transform);
		s.play = Btn("Play", t, s.Play).gameObject;
		s.share = Btn("Share", t, s.Share).gameObject;
		s.url = Btn("UrlClick", t, s.UrlClick).gameObject;
		s.urlText = Txt("urlText", s.url.transform);
		s.shine = World("shine", t);
		s.banner = Ui("banner", t);
		s.bannerSmaug = Ui("bannerSmaug", s.banner.transform);
		s.bannerBonus = Ui("bannerBonus", s.banner.transform);
		s.facebookButton = Btn("Facebook", t, s.Facebook).gameObject;
		s.twitterButton = Btn("Twitter", t, s.Twitter).gameObject;
		s.codeButton = Btn("Code", t, s.Code).gameObject;
		s.infoButton = Btn("CloudSequence", t, s.CloudSequence).gameObject;
		Btn("Back", t, s.Back);
		Btn("Restore", t, s.Restore);
		StoreMiimoControl c = Add<StoreMiimoControl>(Go("storeMiimo", PR));
		c.randomPrefab = World("random", PR);
		c.shadow = World("shadow", c.transform).transform;
		s.storeController = c.gameObject;
		Transform cr;
		Overlay("code", 15, out cr);
		GameObject cg = Ui("Code", cr);
		Code code = Add<Code>(cg);
		code.field = Add<InputField>(Ui("InputField", cg.transform));
		code.message = Txt("message", cg.transform);
		code.text1 = Color.black;
		code.text2 = Color.red;
		Btn("Continue", cg.transform, code.Continue);
		Btn("BackButton", cg.transform, code.BackButton);
		s.codePrefab = cr.gameObject;
		return g;
	}

	/// <summary>
	/// Gives a button toggle visuals: main is the button's own Image, shadow and label are new
	/// children, white is used when active and gray when off.
	/// </summary>
	static OptionsTiraja OTiraja(Button b)
	{
		OptionsTiraja o = Add<OptionsTiraja>(b.gameObject);
		o.main = b.GetComponent<Image>();
		o.shadow = Img("shadow", b.transform);
		o.label = Txt("label", b.transform);
		o.activeMain = o.activeShadow = Color.white;
		o.offMain = o.offShadow = Color.gray;
		return o;
	}
	static GameObject BuildOptions()
	{
		Transform t;
		GameObject g = Overlay("options", 11, out t);
		Options o = Add<Options>(g);
		Local(Txt("title", t), 3);
		// The language lambdas read Options.instance when clicked; they do not capture o.
		o.languagesT = new OptionsTiraja[] { OTiraja(Btn("Language0", t, () => Options.instance.Language(0))), OTiraja(Btn("Language1", t, () => Options.instance.Language(1))) };
		o.soundT = OTiraja(Btn("Sound", t, o.Sound));
		o.musicT = OTiraja(Btn("Music", t, o.Music));
		// The connect and restore buttons are each nested inside their own holder object.
		o.connectedT = OTiraja(Btn("GCenterButton", Ui("connect", t).transform, o.GCenterButton));
		o.restoresT = OTiraja(Btn("Restoress", Ui("restores", t).transform, o.Restoress));
		o.creditsT = OTiraja(Btn("Credits", t, o.Credits));
		o.buttons = new GameObject[] { Btn("Rate", t, o.Rate).gameObject, Btn("MoreGames", t, o.MoreGames).gameObject, Btn("Store", t, o.Store).gameObject };
		Btn("Back", t, o.Back);
		return g;
	}

	/// <summary>
	/// Credits sits at order 12. Its 540x1280 scroll view holds 2000-unit-tall content, so the
	/// content is taller than the view and can scroll.
	/// </summary>
	static GameObject BuildCredits()
	{
		Transform t;
		GameObject g = Overlay("credits", 12, out t);
		Credits c = Add<Credits>(g);
		c.cgroup = Add<CanvasGroup>(g);
		c.sRect = Add<ScrollRect>(Ui("scroll", t, true, 540, 1280));
		GameObject content = Ui("content", c.sRect.transform, true, 540, 2000);
		c.sRect.content = Rt(content);
		c.rt = Rt(c.sRect.gameObject);
		c.hideSpace = Add<LayoutElement>(Ui("hideSpace", content.transform));
		// The only header is a single "HOP" text.
		c.header = new RectTransform[] { Rt(Txt("header", content.transform, "HOP").gameObject) };
		c.logoRenderer = Add<MeshRenderer>(Go("logo", t));
		c.skipButton = Btn("Skip", t, c.Skip).gameObject;
		Btn("Back", t, c.Back);
		Btn("Web", t, c.Web);
		Btn("NormalTwitter", t, c.NormalTwitter);
		Btn("NormalFacebook", t, c.NormalFacebook);
		return g;
	}

	/// <summary>
	/// The rate overlay sits at sort order 13.
	/// </summary>
	static GameObject BuildRate()
	{
		Transform t;
		GameObject g = Overlay("rate", 13, out t);
		Rate r = Add<Rate>(g);
		Btn("Back", t, r.Back);
		Btn("GoRate", t, r.GoRate);
		Btn("TwitterNova", t, r.TwitterNova);
		Btn("TwitterVallezo", t, r.TwitterVallezo);
		return g;
	}

	// Three hops down a triangle of platforms; leaf k is reached with k right hops.
	static void BuildDreamland()
	{
		Dreamland d = Add<Dreamland>(Go("dreamland", PR));
		DreamlandPlatform[][] p = new DreamlandPlatform[4][];
		// Rows are built from row 3 down to row 0, so row l+1 already exists when row l links its
		// left and right to it.
		for (int l = 3; l >= 0; l--)
		{
			p[l] = new DreamlandPlatform[l + 1];
			for (int k = 0; k <= l; k++)
			{
				p[l][k] = Add<DreamlandPlatform>(World("cloud", d.transform));
				// Row l holds l+1 platforms centred on x = 0. For example, p[0][0] sits at (0,
				// -4), and p[3][0] sits at (-3.75, 3.5).
				p[l][k].transform.localPosition = new Vector3((k - l * 0.5f) * 2.5f, -4 + l * 2.5f, 0);
				// left keeps index k and right goes to k+1. So the hops right, left, right from
				// p[0][0] end at p[3][2].
				if (l < 3) { p[l][k].left = p[l + 1][k]; p[l][k].right = p[l + 1][k + 1]; }
			}
		}
		d.startPoint = p[0][0];
		// The eggs are the four platforms of the last row.
		d.eggs = p[3];
		d.eggGraphics = new SpriteRenderer[4];
		d.shines = new GameObject[4];
		for (int k = 0; k < 4; k++)
		{
			GameObject egg = Go("egg", p[3][k].transform);
			d.eggGraphics[k] = Rend(Go("eggGraphic", egg.transform), "egg");
			d.shines[k] = World("shine", p[3][k].transform);
		}
		d.eggColors = d.backColors = Colors(4);
		// All three open animations share the one curve returned by Up().
		d.openPositionAnim = d.openScaleAnimX = d.openScaleAnimY = Up();
		d.openBackground = Rend(Go("openBackground", d.transform), "openBackground");
		// confetti, chargeFX and openFX are one "fx" object, created under PR rather than under
		// the dreamland.
		d.confetti = d.chargeFX = d.openFX = Go("fx", PR);
		d.shine = World("shine", d.transform).transform;
		Reg("dreamland", d.gameObject);
	}

	static void BuildOpen()
	{
		Unlock u = Add<Unlock>(Go("open", PR));
		Transform t = u.transform;
		u.eggColors = u.backColors = Colors(4);
		u.openBackground = Rend(Go("openBackground", t), "openBackground");
		u.thisColorize = Colorizer(u.gameObject, u.openBackground);
		u.openPositionAnim = u.openScaleAnimX = u.openScaleAnimY = Up();
		// Unlock's confetti, unlike Dreamland's, is its own child object.
		u.confetti = World("confetti", t, false);
		u.chargeFX = u.openFX = Go("fx", PR);
		u.shine = World("shine", t).transform;
		u.openEgg = Go("openEgg", t).transform;
		World("egg", u.openEgg);
		u.walls = new BoxCollider2D[4];
		for (int i = 0; i < 4; i++) u.walls[i] = Add<BoxCollider2D>(Go("wall" + i, t));
		// Sets coinItems to values 10 and 100 at indices 0 and 1; the same array becomes
		// Unlock.items here and Pinata.items later.
		u.items = coinItems = new GameObject[] { CoinItem(10), CoinItem(100) };
		u.cursor = Go("cursor", t);
		Add<CircleCollider2D>(u.cursor);
		GameObject cg = Ui("openCanvas", t, true, 540, 960);
		// The unlock canvas draws at order 30.
		u.canvas = Cnv(cg, 30);
		Transform c = cg.transform;
		DreamlandButtons db = Add<DreamlandButtons>(cg);
		u.coins = Ui("coins", c);
		u.coinsText = Txt("coinsText", u.coins.transform);
		db.namet = Txt("namet", c);
		db.namet2 = Txt("namet2", c);
		db.name2 = Txt("name2", c);
		db.play = Btn("Play", c, db.Play).gameObject;
		db.playText = Txt("playText", db.play.transform);
		db.continueIcon = Ui("continueIcon", db.play.transform);
		db.backButton = Btn("Back", c, db.Back).gameObject;
		db.buy = Btn("Buy", c, db.Buy).gameObject;
		db.share = Btn("Share", c, db.Share).gameObject;
		// Collect calls Unlock.Collect on u, not a method of db.
		db.collect = Btn("Collect", c, u.Collect).gameObject;
		Reg("open", u.gameObject);
	}

	static void BuildPinata()
	{
		Transform root = Prefab("pinataScene");
		GameObject pg = World("Pinata", root);
		// The collider gives Pinata's OnMouseDown something to hit.
		Add<BoxCollider2D>(pg);
		Pinata p = Add<Pinata>(pg);
		// This is the same array as Unlock.items, so index 1 is the 100 coin that
		// Pinata.ThrowCoins picks when more than 100 remains.
		p.items = coinItems;
		GameObject cg = Ui("pinataCanvas", root, true, 540, 960);
		Cnv(cg, 5);
		Transform c = cg.transform;
		PinataButtons b = Add<PinataButtons>(cg);
		b.pinata = p;
		b.back = Btn("Back", c, b.Back).gameObject;
		b.buyJackpot = Btn("Buy", c, b.Buy).gameObject;
		b.collect = Btn("Collect", c, b.Collect).gameObject;
		b.current = Txt("current", Ui("currentBox", c).transform);
		b.appear = Curve(0, 0, 0.3f, 1.1f, 0.5f, 1);
		// Registers the root, so the canvas comes along with the piñata.
		Reg("pinata", root.gameObject);
	}

	/// <summary>
	/// The cloud popup overlay sits at order 25. Its back, ok and okSad buttons are three separate
	/// "Proceed" buttons that all call p.Proceed.
	/// </summary>
	static void BuildCloudSequence()
	{
		Transform t;
		GameObject g = Overlay("cloudSequence", 25, out t);
		CloudSequencePopup p = Add<CloudSequencePopup>(g);
		p.description = Txt("description", t);
		p.loginButton = Btn("Login", t, p.Login).gameObject;
		p.openButton = Btn("Open", t, p.Open).gameObject;
		p.retryButton = Btn("Retry", t, p.Retry).gameObject;
		p.backButton = Btn("Proceed", t, p.Proceed).gameObject;
		p.okButton = Btn("Proceed", t, p.Proceed).gameObject;
		p.okSadButton = Btn("Proceed", t, p.Proceed).gameObject;
		Reg("cloudSequence", g);
	}

	/// <summary>
	/// Gives the new Poolice the shared pool array itself, so BuildPrefabs must have run first.
	/// </summary>
	static Poolice BuildPoolice(Transform parent)
	{
		Poolice p = Add<Poolice>(Go("Poolice", parent));
		p.prefabs = pool;
		return p;
	}
}
