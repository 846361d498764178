/*
 * Runs the in-game HUD and the screen changes around a run: each frame it updates the time bar,
 * the score, best and coin labels, the alarm heartbeat and the pulse on one highlighted button. It
 * also plays the end-of-run sequence and swaps the game scene for the store, options, credits,
 * rate, dreamland, unlock and pinata screens and back again. DoStart must run first: it sets the
 * static instance, reads the tutorial flag and lays out the menu through DoMain. Panels slide with
 * SoftAppear2, which moves a RectTransform by 200 units only when it is not already on the
 * requested side. NewGame and GoStore set newGameVeil before overveil.Show, and FullVeil then
 * reads newGameVeil and onStore to pick a new game, a return from the store, or entering the
 * store.
 */
using UnityEngine;
using UnityEngine.UI;

public class Interface : MonoBehaviour
{
    /// <summary>
    /// Assigned in DoStart and stays null until then.
    /// </summary>
    public static Interface instance;
    public RectTransform bar;
    public Image barGraphic;
    public Text best;
    public Text current;
    public Text money;
    public RectTransform moneyTransform;
    public RectTransform pauseTransform;
    public RectTransform currentTransform;
    public RectTransform topTransform;
    public HShare hshare;
    public Transform storeButton;
    public Sprite[] barcolors;
    public Image heartAlarm;
    /// <summary>
    /// A value of -1 means not read yet. HeartBeat fills it on first use with the time of the last
    /// key of heartAlarmAnim. Because it is static, every instance shares it.
    /// </summary>
    public static float heartbeatTimeMax = -1;
    /// <summary>
    /// Point in the heartbeat loop at which the sound plays, once per loop.
    /// </summary>
    const float heartbeatTimeSound = 0.1f;
    public AnimationCurve heartAlarmAnim;
    public AnimationCurve coinSpinAnim;
    public Text daily;
    public RectTransform dailyTransform;
    public Transform heartzone;
    public HShare share;
    public GameObject tuto;
    public GameObject endGameButtons;
    public GameObject endGameRate;
    public GameObject endGameShare;
    public GameObject endGameRanking;
    public FlashFX flash;
    /// <summary>
    /// Setter-only pulse target that Update scales. Assigning a different transform puts the old
    /// one back at scale one and restarts vibrTime at 0.25. Assigning the same transform does
    /// nothing, so the pulse is not restarted. Null stops the pulse. Worked example: vibrTime 0.25
    /// gives PingPong(0.5, 1) = 0.5, so the scale is Lerp(0.9, 1.1, 0.5) = 1.0 and the pulse starts
    /// at normal size.
    /// </summary>
    public Transform vibr
    {
        set
        {
            if (m_vibr != value)
            {
                if (m_vibr != null)
                {
                    m_vibr.localScale = Vector3.one;
                }
                vibrTime = 0.25f;
                m_vibr = value;
            }
        }
    }
    /// <summary>
    /// Set at the end of DoStart. OnApplicationFocus ignores focus events until it is true.
    /// </summary>
    private bool initiated = false;
    private float vibrTime;
    private Transform m_vibr;
    [HideInInspector]
    public Dreamland dreamland;
    [HideInInspector]
    public Pinata pinata;
    public TirajasControl tirajas;
    public Image gameVeil;
    /// <summary>
    /// Full veil colour after a run. Other code keeps its RGB and only changes alpha, from 0 up to
    /// this 0.4.
    /// </summary>
    private Color gameVeilColor = new Color(0f, 0f, 0f, 0.4f);
    public Overveil overveil;
    public AppearTool[] barAppear;
    public AppearTool[] currentAppear;
    public AppearTool[] bestAppear;
    public AppearTool[] moneyAppear;
    public AppearTool[] pauseAppear;
    public RectTransform barAppear2;
    public RectTransform currentAppear2;
    public RectTransform bestAppear2;
    public RectTransform moneyAppear2;
    public RectTransform pauseAppear2;
    public RectTransform menuAppear;
    public Material normalMaterial;
    public Material greyscaleMaterial;
    public GameObject store;
    [HideInInspector]
    public GameObject storeGO;
    public GameObject options;
    [HideInInspector]
    public GameObject optionsGO;
    public GameObject credits;
    [HideInInspector]
    public GameObject creditsGO;
    public GameObject pauseScreen;
    public GameObject rate;
[HideInInspector]
    public GameObject rateGO;
    /// <summary>
    /// Progress of the end-game button panel, from 0 to 1, which Update eases between buttonsDown
    /// (0) and buttonsUp (1). It starts at 1, so outside the end sequence the panel sits at
    /// buttonsUp.
    /// </summary>
    private float buttonPosition = 1;
    public Sprite[] etsyTextures;
    /// <summary>
    /// Read from the save in DoStart and cleared by GameEnd when the tutorial run ends.
    /// </summary>
    private bool doTuto;
    /// <summary>
    /// Set by GameEnd when the tutorial run finishes, so that the next DoMain pulses the store
    /// button once.
    /// </summary>
    private bool firstGame;
    private bool onStore = false;
    /// <summary>
    /// Unlock value of the selected character, captured at GameStart. CheckEndGameVibr tests it
    /// against 0.
    /// </summary>
    private int preCharValue;
public ParticleSystem moneyParticles;
    /// <summary>
    /// Seconds since GameEnd. While gameEnded is true, Update uses it to time each step of the end
    /// sequence.
    /// </summary>
    private float gameEndTime;
    private bool gameEnded;
    /// <summary>
    /// Set once the end-game share has been done, so CheckEndGameVibr stops pulsing the share
    /// button.
    /// </summary>
    private bool doneEndGameShare;

    /// <summary>
    /// A value of -1 means the layout has not been captured. The first HandleCoins or HandleHops
    /// call stores the label height and the dependent element's y here.
    /// </summary>
    private float sizeAnimCoins = -1;
    private float pauseAnimCoins = -1;
    /// <summary>
    /// Countdown in seconds for the coin label pop. Setting it to 1.25 starts the pop.
    /// </summary>
    private float animCoins = 0;
    private float animHops = 0;
    private float sizeAnimHops = -1;
    private float topAnimHops = -1;
    /// <summary>
    /// Starting at -1 makes the first Update always write each label. For coins, it also keeps the
    /// first reading from counting as a crossing of 100.
    /// </summary>
    private int lastBest = -1;
    private int lastCurrent = -1;
    private int lastMoney = -1;
    private float heartbeatTime = 0;

    /// <summary>
    /// Tells FullVeil whether the veil was raised for a new game (true) or for the store (false).
    /// </summary>
    public bool newGameVeil = false;

    /// <summary>
    /// The first DoAction is stored in delayedSide and replayed by the next Update; later actions
    /// run at once. delayedSide is 1 for a true side, 2 for false and 0 for none.
    /// </summary>
    private bool first = true;
    private int delayedSide = 0;

    /// <summary>
    /// Share(int) casts its argument to this enum. DREAMLAND is an alias with the same value as
    /// DreamLand (0); Store is 4 and DREAMLANDDAILY is 5.
    /// </summary>
    public enum ShareLocation
    {
        DreamLand,
        Unlock,
        Purchased,
        EndGame,
		Store, DREAMLANDDAILY, DREAMLAND = DreamLand
    }

    /// <summary>
    /// Used instead of Start. The tutorial flag is read before DoMain because DoMain lays out the
    /// menu and tutorial from doTuto. Notifications are cleared before initiated is set.
    /// </summary>
    public void DoStart()
    {
        instance = this;

        doTuto = SaveCentral.GetBool("doTutorial");
        HShare.instance = hshare;

        DoMain();
NotifHH.ClearNotifs(true);
        initiated = true;
    }

    /// <summary>
    /// Puts the HUD into menu layout. It hides the end-game buttons and tirajas, shows or destroys
    /// the tutorial, hides the veil at alpha 0, drops the bar, sets the daily banner, slides the
    /// score labels and pause out and slides money in. DoStart, PrepareNewGame, ExitOptions and
    /// FromStoreToGame call it.
    /// </summary>
    void DoMain()
    {
        if (endGameButtons.activeSelf)
        {
            endGameButtons.SetActive(false);
        }
        // While the tutorial runs, the menu sits below by its own height; otherwise it sits at 0.
        menuAppear.anchoredPosition = new Vector2(0f, doTuto? -menuAppear.sizeDelta.y : 0);

        if (tirajas.gameObject.activeSelf)
        {
            tirajas.gameObject.SetActive(false);
        }

        if (tuto != null)
        {
            if (doTuto)
            {
                tuto.gameObject.SetActive(true);
            }
            else
            {
                // After Destroy, Unity's overloaded null check reports tuto as null, so the later
                // tuto != null checks skip it.
                Destroy(tuto);
            }
        }
        if (gameVeil.gameObject.activeSelf)
        {
            gameVeil.gameObject.SetActive(false);
            // Resetting alpha to 0 makes the next end-of-run fade start from transparent.
            gameVeil.color = new Color(gameVeilColor.r, gameVeilColor.g, gameVeilColor.b, 0f);
        }
        // With down set, this moves the bar 200 down if it is at y >= 0; the side flag is ignored
        // when down is true.
        SoftAppear2(false, barAppear2, true, true);

        bool _mode = QuestControl.ShowDailyBannerNewGame();
        if (_mode)
        { 
            daily.text = QuestControl.QuestText();
        }
        SetDaily(_mode);

        SoftAppear2(false, currentAppear2, false, false);
        SoftAppear2(false, bestAppear2, false, false);
        SoftAppear2(true, moneyAppear2, true, false);
        SoftAppear2(false, pauseAppear2, true, false);

        // Only the first menu after the tutorial run points the player at the store button.
        if (firstGame)
        {
            vibr = storeButton;
            firstGame = false;
        }
    }

    /// <summary>
    /// Takes an int and forwards it with _newMiimo false. For example, 3 maps to EndGame.
    /// </summary>
    public void Share(int _location)
    {
        Share((ShareLocation)_location, false);
    }

    /// <summary>
    /// When shown, the banner sits at y 0; when hidden, it is pushed up by its own height.
    /// </summary>
    void SetDaily(bool _mode)
    {
        dailyTransform.anchoredPosition = new Vector2(0f, _mode ? 0f : dailyTransform.sizeDelta.y);
    }

    /// <summary>
    /// Clears notifications whenever the app regains focus, but only after DoStart has finished.
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus && initiated)
        {
            NotifHH.ClearNotifs(true);
        }
    }

    /// <summary>
    /// For EndGame, the share uses the current character and the run score. The second flag is true
    /// when the score equals the best score; for example, a score of 120 with best 120 gives
    /// Prepare(120, true). Other locations pass -1 and _newMiimo. After an end-game share, the
    /// pulse target is recomputed so the share button stops pulsing.
    /// </summary>
    public void Share(ShareLocation _location, bool _newMiimo = false)
    {
        if (_location == ShareLocation.EndGame)
        {
            HShare.selected = Control.characterIndex.content;
        }
        AnalyticsUn.Share(HShare.selected, (int)_location);
        flash.Photo();
        if (_location == ShareLocation.EndGame)
        {
            share.Prepare(Control.instance.currentScore, (Control.instance.currentScore == Control.instance.bestScore.content));
        }
        else
        {
            share.Prepare(-1, _newMiimo);
        }
        if (_location == ShareLocation.EndGame)
        {
            doneEndGameShare = true;
            CheckEndGameVibr();
        }
    }

    public void FinishedShare()
    {
        
        // Asks the flash effect to drop its share veil.
        flash.ShareVeil(false);
        
    }

    /// <summary>
    /// Plays the button sound, shows the pause screen and sets this canvas's sorting order to 22.
    /// </summary>
    public void Pause()
    {
        MelvovexAudio.WEvent("button_positive", 0, 1f,1f);
        pauseScreen.SetActive(true);
        GetComponent<Canvas>().sortingOrder = 22;
    }

    /// <summary>
    /// Captures the selected character's unlock value before the run. The tutorial is only
    /// deactivated here; GameEnd destroys it. Pause slides in, the menu drops by its height, the
    /// bar rises, the daily banner hides and the score labels show.
    /// </summary>
    public void GameStart()
    {
        preCharValue = Purchases.unlocked.prefs[Control.characterIndex.content].content;
        if (tuto != null && tuto.gameObject.activeSelf)
        {
            tuto.gameObject.SetActive(false);
        }
        SoftAppear2(true, pauseAppear2, true, false);
        menuAppear.anchoredPosition = new Vector2(0f, -menuAppear.sizeDelta.y);
        SoftAppear2(true, barAppear2, false, true);
        SetDaily(false);
        SoftAppear2(true, currentAppear2, false, false);
        SoftAppear2(true, bestAppear2, false, false);
    }

    /// <summary>
    /// Items flagged napply get their CanvasGroup raycast and interactable state switched. All
    /// other items get their graphic's alpha set to 1 or 0, with RGB kept.
    /// </summary>
    public void SoftAppear(bool _mode, AppearTool[] _items)
    {
        for (int i = 0; i < _items.Length; i++)
        {
            if (_items[i].napply)
            {
                _items[i].cgroup.blocksRaycasts = _mode;
                _items[i].cgroup.interactable = _mode;
            }
            if (!_items[i].napply)
            {
                _items[i].graphic.color = new Color(_items[i].graphic.color.r, _items[i].graphic.color.g, _items[i].graphic.color.b, _mode ? 1f : 0f);
            }
        }
    }

    /// <summary>
    /// A mode of true shows the rect and false hides it. With down, it moves vertically: hiding
    /// moves 200 down when y &gt;= 0, and showing moves 200 up when y &lt; 0. With side, a shown
    /// rect sits at x &lt;= 0: showing moves 200 left when x &gt; 0, and hiding moves 200 right
    /// when x &lt;= 0. Otherwise the rule is mirrored. Each move happens only off the target side,
    /// so repeated calls do not stack. Worked example with side at x 0: hide gives 200, hiding
    /// again keeps 200, and show gives 0.
    /// </summary>
    public void SoftAppear2(bool _mode, RectTransform _rect, bool side, bool down)
    {
        float _x = _rect.anchoredPosition.x;
        float _y = _rect.anchoredPosition.y;
        if (down)
        {
            if(!_mode)
            { 
                if (_rect.anchoredPosition.y >= 0)
                {
                    _y = _rect.anchoredPosition.y - 200f;
                }
            }
            if (_mode){
                if (_rect.anchoredPosition.y < 0)
                {
                    _y = _rect.anchoredPosition.y + 200f;
                }
            }
            _x = _rect.anchoredPosition.x;
        }
        else if (side)
        {
            if (_mode)
            {
                if (_rect.anchoredPosition.x > 0)
                {
                    _x = _rect.anchoredPosition.x - 200f;
                }
            }
            if (!_mode)
            {
                if (_rect.anchoredPosition.x <= 0)
                {
                    _x = _rect.anchoredPosition.x + 200f;
                }
            }
        }
        else
        {
            if (!_mode)
            {
                if (_rect.anchoredPosition.x >= 0)
                {
                    _x = _rect.anchoredPosition.x - 200f;
                }
            }
            if (_mode)
            {
                if (_rect.anchoredPosition.x < 0)
                {
                    _x = _rect.anchoredPosition.x + 200f;
                }
            }
        }
        _rect.anchoredPosition = new Vector2(_x, _y);
    }

    /// <summary>
    /// Y of the hidden button panel: half the canvas height below centre, minus the panel's own
    /// height. For a canvas 1920 tall and a panel 300 tall, that is -960 - 300 = -1260.
    /// </summary>
    float buttonsDown
    {
        get
        {
            return GetComponent<RectTransform>().sizeDelta.y * -0.5f - endGameButtons.GetComponent<RectTransform>().sizeDelta.y;
        }
    }

    /// <summary>
    /// Y of the shown panel, half the canvas height below centre (-960 for a 1920 canvas).
    /// </summary>
    float buttonsUp
    {
        get
        {
            return GetComponent<RectTransform>().sizeDelta.y * -0.5f;
        }
    }

    /// <summary>
    /// Resets the panel to buttonsDown with progress 0, and shows the veil at alpha 0; Update then
    /// animates both. The first run that ends during the tutorial destroys the tutorial, saves the
    /// flag and sets firstGame.
    /// </summary>
    public void GameEnd()
    { 
        buttonPosition = 0;
        gameVeil.color = new Color(gameVeilColor.r, gameVeilColor.g, gameVeilColor.b, 0f);
        gameVeil.gameObject.SetActive(true);
        endGameButtons.GetComponent<RectTransform>().localPosition = new Vector3(0f, buttonsDown, 0f);
        endGameButtons.gameObject.SetActive(true);
        doneEndGameShare = false;
        CheckEndGameVibr();
        SoftAppear2(false, pauseAppear2, true, false);
        gameEndTime = 0;
        gameEnded = true;
        if (tuto != null && doTuto)
        {
            doTuto = false;
            firstGame = true;
            Object.Destroy(tuto);
            SaveCentral.SetBool("doTutorial", false);
        }
        
    }

    /// <summary>
    /// Resets the camera rotation, hides the game scene and the end-game UI, then loads the
    /// "dreamland" prefab from Resources and hands it to DreamlandButtons. BackDreamland undoes
    /// these steps.
    /// </summary>
    public void GoDreamland()
    {
        Camera.main.transform.rotation = Quaternion.identity;
        MelvovexAudio.WEvent("button_positive", 0, 1f, 1f);
        Scenario.instance.background.gameObject.SetActive(false);
        Control.instance.gameObject.SetActive(false);
        tirajas.gameObject.SetActive(false);
        gameVeil.gameObject.SetActive(false);
        endGameButtons.gameObject.SetActive(false);
        SoftAppear2(false, currentAppear2, false, false);
        SoftAppear2(false, bestAppear2, false, false);
        dreamland = Instantiate(Resources.Load("dreamland") as GameObject).GetComponent<Dreamland>();
        dreamland.Prepare();
        DreamlandButtons.dreamland = dreamland;
    }

    /// <summary>
    /// Does the same hiding as GoUnlock, but plays no sound and creates no unlock object.
    /// </summary>
    public void GoUnlockTirajas()
    { 
        Camera.main.transform.rotation = Quaternion.identity;
        Scenario.instance.background.gameObject.SetActive(false);
        Control.instance.gameObject.SetActive(false);
        tirajas.gameObject.SetActive(false);
        gameVeil.gameObject.SetActive(false);
        endGameButtons.gameObject.SetActive(false);
        SoftAppear2(false, currentAppear2, false, false);
        SoftAppear2(false, bestAppear2, false, false);        
    }

    /// <summary>
    /// Loads the "open" prefab and starts a sequence with an empty queue, includeUnlocks true and
    /// origin GameOver.
    /// </summary>
    public void GoUnlock()
    {
        Camera.main.transform.rotation = Quaternion.identity;
        MelvovexAudio.WEvent("button_positive", 0, 1f, 1f);
        Scenario.instance.background.gameObject.SetActive(false);
        Control.instance.gameObject.SetActive(false);
        tirajas.gameObject.SetActive(false);
        gameVeil.gameObject.SetActive(false);
        endGameButtons.gameObject.SetActive(false);
        SoftAppear2(false, currentAppear2, false, false);
        SoftAppear2(false, bestAppear2, false, false);
        Unlock _unlock = Instantiate(Resources.Load<GameObject>("open")).GetComponent<Unlock>();
        _unlock.NewSequence(new int[0], true, Unlock.Sequence.Origin.GameOver);
    }

    /// <summary>
    /// Starts an unlock sequence over the current scene without hiding it. The caller's queue,
    /// origin and _onEnd are passed through, with includeUnlocks passed as false.
    /// </summary>
    public void UnlockSequence(int[] _queue, bool _includeUnlocks, Unlock.Sequence.Origin _origin, System.Action<bool> _onEnd = null)
    { 
        Camera.main.transform.rotation = Quaternion.identity;
        Unlock _unlock = Instantiate(Resources.Load<GameObject>("open")).GetComponent<Unlock>();
        _unlock.NewSequence(_queue, false, _origin, _onEnd);
    }

    /// <summary>
    /// Restores only the background, Control and the score labels. FullVeil follows it with
    /// PrepareNewGame, which lays out the rest.
    /// </summary>
    public void BackUnlock()
    {
        
        Scenario.instance.background.gameObject.SetActive(true);
        Control.instance.gameObject.SetActive(true);
        SoftAppear2(true, currentAppear2, false, false);
        SoftAppear2(true, bestAppear2, false, false);
    }

    /// <summary>
    /// If the scene's background is not the normal one, that background is hidden and a temporary
    /// normal one is loaded. In both cases its floor is hidden. The Pinata component sits on the
    /// first child of the prefab root, and the back methods destroy that root through parent.
    /// </summary>
    public void GoPinata()
    {
        if (Scenario.instance.background != Scenario.instance.normalBackground)
        {
            Scenario.instance.background.gameObject.SetActive(false);
            Scenario.instance.normalBackground = Instantiate(Resources.Load("normal") as GameObject).GetComponent<Background>();
        }
        Scenario.instance.normalBackground.floor.gameObject.SetActive(false);
        Scenario.instance.normalBackground.Prepare(false);
        Camera.main.transform.rotation = Quaternion.identity;
        MelvovexAudio.WEvent("button_positive", 0, 1f, 1f);
        Control.instance.gameObject.SetActive(false);
        tirajas.gameObject.SetActive(false);
        gameVeil.gameObject.SetActive(false);
        endGameButtons.gameObject.SetActive(false);
        SoftAppear2(false, currentAppear2, false, false);
        SoftAppear2(false, bestAppear2, false, false);
        pinata = Instantiate(Resources.Load("pinata") as GameObject).transform.GetChild(0).GetComponent<Pinata>();
        pinata.Set();
    }

    /// <summary>
    /// Undoes GoPinata. A temporary normal background is destroyed; otherwise its floor is shown
    /// again. If the run had ended, the pulse target is recomputed, and tirajas is refreshed before
    /// it is shown.
    /// </summary>
    public void BackPinata()
    {
        if (Scenario.instance.background != Scenario.instance.normalBackground)
        {
            Destroy(Scenario.instance.normalBackground.gameObject);
            Scenario.instance.background.gameObject.SetActive(true);
        }
        else
        {
            Scenario.instance.normalBackground.floor.gameObject.SetActive(true);
        }
        if (gameEnded)
        {
            CheckEndGameVibr();
        }
        MelvovexAudio.WEvent("button_positive", 0, 1f, 1f);
        Control.instance.gameObject.SetActive(true);
        tirajas.Refresh();
        tirajas.gameObject.SetActive(true);
        gameVeil.gameObject.SetActive(true);
        endGameButtons.gameObject.SetActive(true);
        Destroy(pinata.transform.parent.gameObject);
        SoftAppear2(true, currentAppear2, false, false);
        SoftAppear2(true, bestAppear2, false, false);
        Destroy(pinata.gameObject);
        // Asks Unity to release assets that are no longer referenced, such as those loaded for the
        // screen just left.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Chooses which end-game button variant to show and which button pulses. Rate.lastRate is set
    /// from three conditions: an unlock value of 0, more than 6 pinata unlocks, and a reachable
    /// network. _rate is false, so the rate button stays hidden.
    /// </summary>
    public void CheckEndGameVibr()
    {
        Rate.lastRate = preCharValue == 0 && Purchases.pinataUnlockedCount > 6 && Application.internetReachability != NetworkReachability.NotReachable;
        bool _rate = false;
        // Share shows when the score is at least 50 and at least 85% of the best. Example: 90 out
        // of 100 gives 0.9, so share shows; 40 out of 40 fails the 50 minimum, so ranking shows
        // instead.
        bool _share_end = Control.instance.currentScore >= 50 && ((float)Control.instance.currentScore / (float)Control.instance.bestScore.content >= 0.85f);
        endGameRate.SetActive(_rate);
        endGameShare.SetActive(!_rate && _share_end);
        endGameRanking.SetActive(!_rate && !_share_end);        
        // The first child of the button panel is the default target. Each later check that matches
        // overwrites the target, so the last match wins.
        Transform _vibrTarget = endGameButtons.transform.GetChild(0);

        if (
            (tirajas.tirajas[0].isActiveAndEnabled && tirajas.tirajas[0].isButton)
            || (tirajas.tirajas[1].isActiveAndEnabled && tirajas.tirajas[1].isButton)
            || (tirajas.tirajas[2].isActiveAndEnabled && tirajas.tirajas[2].isButton)
        )
        {
            _vibrTarget = null;
        }

        if (_rate)
        {
            _vibrTarget = null;
        }
        
        // An unshared qualifying score makes the share button pulse, even when a tiraja button
        // cleared the target above.
        if (!_rate && _share_end && !doneEndGameShare)
        {
            _vibrTarget = endGameShare.transform;
        }
        
        // The entry at index 5 is cast with as. It counts as shown when its parent is active, and
        // it pulses play if already bought or buy otherwise.
        Tiraja_IAP tira = tirajas.tirajas[5] as Tiraja_IAP;
        if (tira.transform.parent.gameObject.activeSelf)
        {
            _vibrTarget = tira.bought ? tira.playButton.transform : tira.buyButton.transform;
        }

        Tiraja_Store tiraStore = tirajas.tirajas[4] as Tiraja_Store;
        if (tiraStore.isActiveAndEnabled)
        {
            _vibrTarget = tiraStore.button.transform;
        }

        // An active try tiraja clears the target last, so it overrides every other choice.
        Tiraja_Try tiraTry = tirajas.tirajas[3] as Tiraja_Try;
        if (tiraTry.isActiveAndEnabled)
        {
            _vibrTarget = null;
        }
        
        vibr = _vibrTarget;
    }

    /// <summary>
    /// Restores the game scene and the end-game UI; the target is recomputed only after a run has
    /// ended. The dreamland may already be gone, hence the null check. The share selection goes
    /// back to the current character.
    /// </summary>
    public void BackDreamland()
    {
        Scenario.instance.background.gameObject.SetActive(true);
        if (gameEnded)
        {
            CheckEndGameVibr();
        }
        Control.instance.gameObject.SetActive(true);
        tirajas.Refresh();
        tirajas.gameObject.SetActive(true);
        gameVeil.gameObject.SetActive(true);
        endGameButtons.gameObject.SetActive(true);
        SoftAppear2(true, currentAppear2, false, false);
        SoftAppear2(true, bestAppear2, false, false);
        if (dreamland != null)
        {
            Destroy(dreamland.gameObject);
        }
        Resources.UnloadUnusedAssets();
        HShare.selected = Control.characterIndex.content;
    }

    /// <summary>
    /// A lighter restore used by FullVeil; PrepareNewGame then lays out the rest of the HUD.
    /// </summary>
    public void BackDreamlandNewGame()
    {
        Control.instance.gameObject.SetActive(true);        
        SoftAppear2(true, currentAppear2, false, false);
        SoftAppear2(true, bestAppear2, false, false);
        Destroy(dreamland.gameObject);
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Goes from the pinata straight to a new dreamland without restoring the game scene. A
    /// temporary normal background is destroyed; otherwise the whole normal background is hidden,
    /// not just its floor.
    /// </summary>
    public void PinataToDreamland()
    {
        if (Scenario.instance.background != Scenario.instance.normalBackground)
        {
            Destroy(Scenario.instance.normalBackground.gameObject);
        }
        else
        {
            Scenario.instance.normalBackground.gameObject.SetActive(false);
        }
        Destroy(pinata.transform.parent.gameObject);
        MelvovexAudio.WEvent("button_positive", 0, 1f, 1f);
        dreamland = Instantiate(Resources.Load("dreamland") as GameObject).GetComponent<Dreamland>();
        dreamland.Prepare();
        DreamlandButtons.dreamland = dreamland;
        Destroy(pinata.gameObject);
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Marks the veil as a new game for FullVeil and for CloudSave, then raises the overveil.
    /// </summary>
    public void NewGame()
    { 
        newGameVeil = true;
        CloudSave.newGame = true;
        overveil.Show();
    }

    /// <summary>
    /// Pending unlocks are shown first. Otherwise Rate.Check gets NewGame as its callback. When it
    /// returns true, the end-game UI is hidden and the new game waits for that callback; when it
    /// returns false, the new game starts at once.
    /// </summary>
    public void CheckUnlock()
    {
        MelvovexAudio.WEvent("button_positive", 0, 1f, 1f);
        if (Unlocks.pending.Count > 0)
        {
            GoUnlock();
        }
        else
        {
            if (Rate.Check(() => 
            {
                NewGame();
            }))
            {
                tirajas.gameObject.SetActive(false);
                gameVeil.gameObject.SetActive(false);
                endGameButtons.gameObject.SetActive(false);
            }
            else
            {
                NewGame();
            }            
        }
    }

    /// <summary>
    /// Entering the store goes through the veil with newGameVeil false, so FullVeil takes the store
    /// branch. Leaving calls FromStoreToGame directly, without the veil.
    /// </summary>
    public void GoStore()
    {
        MelvovexAudio.WEvent("button_positive", 0, 1f, 1f);
        if (!onStore)
        {
            newGameVeil = false;
            CloudSave.newGame = false;
            overveil.Show();
        }
        else
        {
            FromStoreToGame();
        }
    }

    /// <summary>
    /// Emits _coins particles from x 0 at the given height.
    /// </summary>
    public void ShowCoins(int _coins, float _height)
    {
        moneyParticles.transform.position = new Vector3(0f, _height, 0f);
        moneyParticles.Emit(_coins);
    }

    void Update()
    {
        AnalyticsUn.CheckMinutes(Time.deltaTime);
NotifHH.CheckNotif(false);
        if (first && delayedSide != 0)
        {
            first = false;
            DoAction(delayedSide == 1);
        }

        // Fraction of time left. At 0.5 or more the alarm is 0, below 0.5 it is 1, and below 0.25
        // it is 2 and the heartbeat runs unless the run failed. Example: 20 out of 100 gives 0.2,
        // so alarm 2. barcolors needs at least three sprites.
        float _remaining = Control.instance.time / Control.maxTime;
        int _alarm = 0;
        if (_remaining < 0.5f)
        {
            _alarm = 1;
        }
        
        if (_remaining < 0.25f)
        {
            _alarm = 2;
            if (!Control.instance.fail)
            {
                HeartBeat();
            }
        }

        // Pulses between 0.9 and 1.1 with a one-second cycle, since PingPong(t * 2, 1) repeats
        // every second. A null or inactive target is dropped.
        if (m_vibr != null && m_vibr.gameObject.activeSelf)
        {
            vibrTime += Time.deltaTime;
            m_vibr.localScale = Vector3.one * Mathf.Lerp(0.9f, 1.1f, Mathf.PingPong(vibrTime*2f, 1f));
        }
        else
        {
            m_vibr = null;
        }

        // Timeline after GameEnd. At 0.5 s the bar drops and the veil fades in over 0.25 s up to
        // 0.4 alpha. At 0.75 s tirajas trigger. From 0.5 s the buttons rise over 4 s. At 1 s the
        // pulse target is chosen. _lastEndTime makes each one-off fire only on the frame that
        // crosses its threshold.
        if (gameEnded)
        {
            var _lastEndTime = gameEndTime;
            gameEndTime += Time.deltaTime;
            float _length = 0.25f;

            if (gameEndTime > .5f)
            {
                if (_lastEndTime <= .5f)
                {
                    SoftAppear2(false, barAppear2, false, true);
                }
                gameVeil.color = new Color(gameVeilColor.r, gameVeilColor.g, gameVeilColor.b, gameVeilColor.a * Mathf.Clamp01((gameEndTime - .5f) / _length));
            }
            
            if (gameEndTime >= .75f && _lastEndTime < .75f)
            {
                tirajas.Trigger();
            }
            // Endgame buttons
            if (gameEndTime >= .5f)
            {
                // Example: at gameEndTime 2.5, (2.5 - 0.5) / 4 = 0.5, so the panel is halfway
                // along the eased path.
                buttonPosition = Mathf.Clamp01((gameEndTime - .5f) / 4);
            }
            // Vibr
            if (gameEndTime >= 1f && _lastEndTime < 1f)
            {
                CheckEndGameVibr();
            }
        }

        // Endgame buttons
        float _val = Easing.Elastic5.Out(buttonPosition);
        // Blends from buttonsDown to buttonsUp by the eased value. This runs every frame, so a
        // buttonPosition of 1 holds the panel at buttonsUp.
        _val = (1f - _val) * buttonsDown + (_val) * buttonsUp;
        endGameButtons.GetComponent<RectTransform>().localPosition = new Vector3(0f, _val, 0f);

        barGraphic.sprite = barcolors[_alarm];

        // The best label is rebuilt only when the best score changes.
        if (Control.instance.bestScore.content != lastBest)
        {
            best.text = "TOP: " + Control.instance.bestScore.content.ToString();
            lastBest = Control.instance.bestScore.content;
        }

        HandleCoins();
        HandleHops();
        
        // The bar fills the parent width minus 8 on each side, scaled by the time fraction.
        // Example: a parent 500 wide at 0.5 gives (500 - 16) * 0.5 = 242. Lerp clamps the fraction
        // to 0..1.
        bar.sizeDelta = new Vector2(
            Mathf.Lerp(0f, bar.parent.GetComponent<RectTransform>().rect.width - (8f * 2f), Control.instance.time / Control.maxTime), bar.sizeDelta.y);
    }

    /// <summary>
    /// heartbeatTime loops modulo the curve length and drives the alarm icon's scale. The sound
    /// plays on the frame the loop crosses 0.1 s. Update calls this only below 25% time, so
    /// otherwise the icon keeps its last scale.
    /// </summary>
    void HeartBeat()
    {
        if (heartbeatTimeMax < 0)
        {
            heartbeatTimeMax = heartAlarmAnim[heartAlarmAnim.length-1].time;
        }
        var _lastTime = heartbeatTime;
        heartbeatTime = (heartbeatTime + Time.deltaTime) % heartbeatTimeMax;
        heartAlarm.transform.localScale = Vector3.one * heartAlarmAnim.Evaluate(heartbeatTime);
        if (_lastTime < heartbeatTimeSound && heartbeatTime >= heartbeatTimeSound)
        {
            MelvovexAudio.WEvent("heartbeat");
        }
    }

    /// <summary>
    /// The first call captures the money label height and the pause button y. The pop starts only
    /// when coins go from below 100 to 100 or more, and the lastMoney &gt;= 0 check stops the first
    /// reading from counting. Over 1.25 s, the label grows from 1 to 1.3 in 0.25 s, holds for 0.5 s
    /// and shrinks back over 0.5 s. Example: at animCoins 1.1, t = 1 - 0.1 / 0.25 = 0.6, giving a
    /// scale of 1.18.
    /// </summary>
    void HandleCoins()
    {
        if (sizeAnimCoins < 0)
        {
            sizeAnimCoins = moneyTransform.sizeDelta.y;
            pauseAnimCoins = pauseTransform.anchoredPosition.y;
        }
        if (Control.instance.coins.content != lastMoney)
        {
            if (lastMoney >= 0 && lastMoney < 100 && Control.instance.coins.content >= 100)
            {
                animCoins = 1.25f;
                MelvovexAudio.WEvent("buy_available", 0, 1f, 1f);
            }
            money.text = Control.instance.coins.content.ToString();
            lastMoney = Control.instance.coins.content;
        }
        if (animCoins > 0)
        {
            animCoins -= Time.deltaTime;
            if (animCoins > 1f)
            {
                moneyTransform.localScale = Mathf.Lerp(1f, 1.3f, 1f -(animCoins - 1f)/0.25f) * Vector3.one;
            }
            else if (animCoins > 0.5f)
            {
                moneyTransform.localScale = 1.3f * Vector3.one;
            }
            else
            {
                moneyTransform.localScale = Mathf.Lerp(1f, 1.3f, animCoins / 0.5f) * Vector3.one;
            }
        }
        else if (moneyTransform.localScale != Vector3.one)
        { 
            moneyTransform.localScale = Vector3.one;
        }

        // Moves the pause button down by the extra height the scaled money label takes up.
        // Example: a height of 100 at scale 1.3 moves it 30 down. localScale.x stands in for the
        // uniform scale.
        pauseTransform.anchoredPosition = new Vector2(pauseTransform.anchoredPosition.x, pauseAnimCoins - ((sizeAnimCoins * moneyTransform.localScale.x) - sizeAnimCoins));
    }

    /// <summary>
    /// Same pop as the coins, but on the current score. It fires each time the score reaches a
    /// positive multiple of 100 from a non-multiple; for example, 99 to 100 pops. Since -1 % 100 is
    /// -1 in C#, a first reading that is already a positive multiple of 100 also pops.
    /// </summary>
    void HandleHops()
    {
        if (sizeAnimHops < 0)
        {
            sizeAnimHops = currentTransform.sizeDelta.y;
            topAnimHops = topTransform.anchoredPosition.y;
        }
        if (Control.instance.currentScore != lastCurrent)
        {
            if (Control.instance.currentScore > 0 && lastCurrent % 100 != 0 && Control.instance.currentScore % 100 == 0)
            {
                animHops = 1.25f;
                MelvovexAudio.WEvent("hop_milestone", 0, 1f, 1f);
            }
            current.text = Control.instance.currentScore.ToString();
            lastCurrent = Control.instance.currentScore;
        }
        if (animHops > 0)
        {
            animHops -= Time.deltaTime;
            if (animHops > 1f)
            {
                currentTransform.localScale = Mathf.Lerp(1f, 1.3f, 1f - (animHops - 1f) / 0.25f) * Vector3.one;
            }
            else if (animHops > 0.5f)
            {
                currentTransform.localScale = 1.3f * Vector3.one;
            }
            else
            {
                currentTransform.localScale = Mathf.Lerp(1f, 1.3f, animHops / 0.5f) * Vector3.one;
            }
        }
        else if (currentTransform.localScale != Vector3.one)
        {
            currentTransform.localScale = Vector3.one;
        }

        // Moves the top element down by the extra height of the scaled score label.
        topTransform.anchoredPosition = new Vector2(topTransform.anchoredPosition.x, topAnimHops - ((sizeAnimHops * currentTransform.localScale.x) - sizeAnimHops));
    }

    /// <summary>
    /// Switches the scene according to what NewGame or GoStore chose. It first removes any rate
    /// screen and re-rolls a random character if that option is on. The new-game branch connects
    /// configs, checks the cloud save, tears down any dreamland or unlock screen and prepares the
    /// game. Daily analytics are checked and the save is written on every branch.
    /// </summary>
    public void FullVeil()
    {
        CheckRateDestroy();

        if (Control.randomCharacter.content)
        {
            Control.SetRandom();
        }

        if (newGameVeil)
        {
            ServerConfigs.TryConnect();
            CloudSave.Check();
            // check for try miimo
            if (Purchases.unlocked.prefs[Control.characterIndex.content].content < 0 && Tiraja_Try.finished)
            {
                // A tried character whose unlock value is negative is swapped back for the
                // previous character once the try has finished.
                Control.characterIndex.SetValue(Tiraja_Try.prevChar.content);
            }
            if (dreamland != null && dreamland.isActiveAndEnabled)
            {
                BackDreamlandNewGame();
            }
            if (Unlock.instance != null)
            {
                BackUnlock();
                Destroy(Unlock.instance.gameObject);
            }
            PrepareNewGame();
        }
        else if (onStore)
        {
            FromStoreToGame();
        }
        else
        {
            EnterStore();
        }
        AnalyticsUn.CheckDaily();
        SaveCentral.Save();
    }

    /// <summary>
    /// gameEnded is cleared before the layout reset, so Update stops playing the end sequence.
    /// </summary>
    public void PrepareNewGame()
    {
        gameEnded = false;
        DoMain();
        Control.instance.NewGame();
    }

    /// <summary>
    /// Shows the leaderboard for the selected character's index.
    /// </summary>
    public void ShowRanking()
    {
        GCenter.ShowLeaderboard(Control.characterIndex.content);
    }

    /// <summary>
    /// Rate.gameOver is true here and false in EnterRateFromOptions. The background swap matches
    /// GoPinata, plus colorize index 0. The money label is hidden along with the game scene.
    /// </summary>
    public void EnterRateFromGame()
    {
        Rate.gameOver = true;
        MelvovexAudio.WEvent("button_positive", 0, 1f, 1f);
        if (Scenario.instance.background != Scenario.instance.normalBackground)
        {
            Scenario.instance.background.gameObject.SetActive(false);
            Scenario.instance.normalBackground = Instantiate(Resources.Load("normal") as GameObject).GetComponent<Background>();
        }
        Scenario.instance.normalBackground.colorize.Colorize(0);
        Scenario.instance.normalBackground.floor.gameObject.SetActive(false);
        Scenario.instance.normalBackground.Prepare(false);
        Camera.main.transform.rotation = Quaternion.identity;
        Control.instance.gameObject.SetActive(false);
        tirajas.gameObject.SetActive(false);
        gameVeil.gameObject.SetActive(false);
        endGameButtons.gameObject.SetActive(false);
        SoftAppear2(false, currentAppear2, false, false);
        SoftAppear2(false, bestAppear2, false, false);
        SoftAppear2(false, moneyAppear2, true, false);
        rateGO = Instantiate(rate);
        rateGO.GetComponent<Canvas>().worldCamera = Camera.main;
    }

    


    /// <summary>
    /// Undoes EnterRateFromGame. It destroys a temporary normal background or shows the floor
    /// again, refreshes tirajas, and shows the end-game UI and the labels again.
    /// </summary>
    public void RateBackToGame()
    {
        MelvovexAudio.WEvent("button_positive", 0, 1f, 1f);
        Scenario.instance.normalBackground.Prepare(false);
            Destroy(rateGO);
        if (Scenario.instance.background != Scenario.instance.normalBackground)
        {   
            Destroy(Scenario.instance.normalBackground.gameObject);
            Scenario.instance.background.gameObject.SetActive(true);
        }
        else
        {
            Scenario.instance.normalBackground.floor.gameObject.SetActive(true);
        }
        Control.instance.gameObject.SetActive(true);
        tirajas.Refresh();
        tirajas.gameObject.SetActive(true);
        gameVeil.gameObject.SetActive(true);
        endGameButtons.gameObject.SetActive(true);
        SoftAppear2(true, currentAppear2, false, false);
        SoftAppear2(true, bestAppear2, false, false);
        SoftAppear2(true, moneyAppear2, true, false);
    }

    /// <summary>
    /// The options screen already uses the normal background, so no swap is needed; options is
    /// replaced by the rate screen.
    /// </summary>
    public void EnterRateFromOptions()
    {
        Rate.gameOver = false;
        MelvovexAudio.WEvent("button_positive", 0, 1f, 1f);
        Scenario.instance.normalBackground.colorize.Colorize(0);
        Destroy(optionsGO);
        rateGO = Instantiate(rate);
        rateGO.GetComponent<Canvas>().worldCamera = Camera.main;
    }

    /// <summary>
    /// Opens the rate screen on top, without hiding anything.
    /// </summary>
    public void ShowRate()
    {
        rateGO = Instantiate(rate);
        rateGO.GetComponent<Canvas>().worldCamera = Camera.main;
    }

    public void CheckRateDestroy()
    {
        if (rateGO != null)
        {
            Destroy(rateGO);
        }
    }

    /// <summary>
    /// Prepares the normal background again and replaces the rate screen with a fresh options
    /// screen.
    /// </summary>
    public void RateBackToOptions()
    {
        MelvovexAudio.WEvent("button_positive", 0, 1f, 1f);
        Scenario.instance.normalBackground.Prepare(false);
        Destroy(rateGO);
        optionsGO = Instantiate(options);
        optionsGO.GetComponent<Canvas>().worldCamera = Camera.main;
    }

    /// <summary>
    /// Shows the normal background again and restores its colour, undoing CreditsFromOptions.
    /// </summary>
    public void CreditsBackToOptions()
    {
        MelvovexAudio.WEvent("button_positive", 0, 1f, 1f);
        Scenario.instance.normalBackground.gameObject.SetActive(true);
        Scenario.instance.normalBackground.colorize.SetBackgroundColor();
        Destroy(creditsGO);
        optionsGO = Instantiate(options);
        optionsGO.GetComponent<Canvas>().worldCamera = Camera.main;
    }

    /// <summary>
    /// Hides the normal background and uses a fixed dark camera colour behind the credits.
    /// </summary>
    public void CreditsFromOptions()
    {
        MelvovexAudio.WEvent("button_positive", 0, 1f, 1f);
        Camera.main.backgroundColor = new Color(16f / 255f, 30f / 255f, 43f / 255f, 1f);
        Scenario.instance.normalBackground.gameObject.SetActive(false);
        Destroy(optionsGO);
        creditsGO = Instantiate(credits);
        creditsGO.GetComponent<Canvas>().worldCamera = Camera.main;
    }

    /// <summary>
    /// Blocks Control input, swaps to the normal background and hides the whole Scenario. The
    /// tutorial is only deactivated, not destroyed. The menu drops and money slides out.
    /// </summary>
    public void EnterOptions()
    {
        MelvovexAudio.WEvent("button_positive", 0, 1f, 1f);
        Control.instance.blocked = true;
        if (Scenario.instance.background != Scenario.instance.normalBackground)
        {
            Scenario.instance.background.gameObject.SetActive(false);
            Scenario.instance.normalBackground = Instantiate(Resources.Load("normal") as GameObject).GetComponent<Background>();
        }
        Scenario.instance.normalBackground.floor.gameObject.SetActive(false);
        Scenario.instance.normalBackground.Prepare(false);
        Camera.main.transform.rotation = Quaternion.identity;
        if (tuto != null)
        {
            tuto.SetActive(false);
        }
        SetDaily(false);
        Scenario.instance.gameObject.SetActive(false);
        optionsGO = Instantiate(options);
        optionsGO.GetComponent<Canvas>().worldCamera = Camera.main;

        menuAppear.anchoredPosition = new Vector2(0f, -menuAppear.sizeDelta.y);
        SoftAppear2(false, moneyAppear2, true, false);
    }

    /// <summary>
    /// Undoes EnterOptions, then starts a fresh menu and game through DoMain and Control.NewGame
    /// before showing the Scenario again.
    /// </summary>
    public void ExitOptions()
    {
        MelvovexAudio.WEvent("button_positive", 0, 1f, 1f);
        CloudSave.firstSSCheck = false;
        Control.instance.blocked = false;
        if (Scenario.instance.background != Scenario.instance.normalBackground)
        {
            Destroy(Scenario.instance.normalBackground.gameObject);
        }
        else
        {
            Scenario.instance.normalBackground.floor.gameObject.SetActive(true);
        }

        SetDaily(QuestControl.ShowDailyBannerNewGame());
        Destroy(optionsGO);
        DoMain();
        Control.instance.NewGame();
        Scenario.instance.gameObject.SetActive(true);

        menuAppear.anchoredPosition = new Vector2(0f, 0f);
        SoftAppear2(true, moneyAppear2, true, false);
        ServerConfigs.TryConnect();
    }

    /// <summary>
    /// Blocks Control input and hides the Scenario. The store prefab's root holds the canvas and
    /// its first child holds Store; StoreMiimoControl is set up before Store.Initiate. The
    /// background swap matches EnterOptions.
    /// </summary>
    void EnterStore()
    {
        Control.instance.blocked = true;
        CloudSave.firstSSCheck = false;
        
        Camera.main.transform.rotation = Quaternion.identity;
        SetDaily(false);
        onStore = true;
        Scenario.instance.gameObject.SetActive(false);
        storeGO = Instantiate(store).transform.GetChild(0).gameObject;
        storeGO.transform.parent.GetComponent<Canvas>().worldCamera = Camera.main;
        StoreMiimoControl.Initialize();
        storeGO.GetComponent<Store>().Initiate();
        menuAppear.anchoredPosition = new Vector2(0f, -menuAppear.sizeDelta.y);
        SoftAppear2(false, moneyAppear2, true, false);
        if (Scenario.instance.background != Scenario.instance.normalBackground)
        {
            Scenario.instance.background.gameObject.SetActive(false);
            Scenario.instance.normalBackground = Instantiate(Resources.Load("normal") as GameObject).GetComponent<Background>();
        }
        Scenario.instance.normalBackground.floor.gameObject.SetActive(false);
        Scenario.instance.normalBackground.Prepare(false);
    }

    /// <summary>
    /// Undoes EnterStore and starts a fresh game. The store root is destroyed through storeGO's
    /// parent, and the share selection goes back to the current character.
    /// </summary>
    void FromStoreToGame()
    {
        Control.instance.blocked = false;
        if (Scenario.instance.background != Scenario.instance.normalBackground)
        {
            Destroy(Scenario.instance.normalBackground.gameObject);
        }
        else
        {
            Scenario.instance.normalBackground.floor.gameObject.SetActive(true);
        }

        SetDaily(QuestControl.ShowDailyBannerNewGame());
        DoMain();
        Control.instance.NewGame();
        onStore = false;
        Destroy(storeGO.transform.parent.gameObject);
        Scenario.instance.gameObject.SetActive(true);

        menuAppear.anchoredPosition = new Vector2(0f, 0f);
        HShare.selected = Control.characterIndex.content;
    }
	
	/// <summary>
	/// Routes an input to the dreamland while it is active, and to Control otherwise. The first
	/// call is stored and replayed by Update.
	/// </summary>
	public void DoAction(bool _side)
	{
		if (first)
		{
			delayedSide =_side ? 1 : 2;
			return;
		}
        if (dreamland != null && dreamland.isActiveAndEnabled)
        {
            dreamland.Move(_side);
        }
        else
        {
            Control.instance.DoAction(_side);
        }
	}
}
