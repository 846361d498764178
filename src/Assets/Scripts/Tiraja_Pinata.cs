/*
 * Rotates one slot between pinata, daily quest and free gift panels, and opens the pinata screen
 * when clicked as a button. Refresh picks the mode by fixed priority: pinata, then daily, then
 * gift. Later passes keep the current mode, and the matching panel is filled.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using MelvovexUtils;

public class Tiraja_Pinata : Tiraja
{
    public GameObject pinata;
    public GameObject daily;
    public GameObject gift;

    public Text questOngoing;
    public Text questReward;
    public Text questRewardStrike;
    public Text questAnnounceTime;
    public Text giftTime;
    public Text giftReward;
    public static bool justPickedQuest = false;

    //modo atual
    PinataMode mode;
    enum PinataMode
    {
        Pinata,
        Daily,
        Gift,
        None
    }
    bool shown;

    /// <summary>
    /// Counts down on passes where DifSeconds exceeds 120. The gift is withheld until it reaches 0,
    /// and then it is reset to 4, 5 or 6.
    /// </summary>
    int alternadorFreegift;
    bool dailyOnHold;
    //botão
    public override void DoClick()
    {
        // Every branch opens the pinata screen, so a click acts only while a quest reward, a gift
        // reward or a pinata is ready.
        if(isButton)
        {
            if(QuestControl.recover.content && !QuestControl.collected.content)
            {
                Interface.instance.GoPinata();
            }
            else if(GiftSystem.hasReward)
            {
                Interface.instance.GoPinata();
            }
            else if(Pinata.hasPinata.content)
            {
                Interface.instance.GoPinata();
            }
        }
    }

    public override void Check()
    {
        // Keeps the strike-through text laid over the reward text while the daily panel is
        // visible.
        if(mode == PinataMode.Daily && questRewardStrike.isActiveAndEnabled)
        {
            questRewardStrike.transform.position = questReward.transform.position;
            questRewardStrike.rectTransform.offsetMin = questReward.rectTransform.offsetMin;
            questRewardStrike.rectTransform.offsetMax = questReward.rectTransform.offsetMax;
        }
    }

    /// <summary>
    /// Due when no quest is active and quests are enabled.
    /// </summary>
    public static bool newQuest {get {return QuestControl.currentId.content < 0 && QuestControl.QuestEnabled();}}

	//atualizar
    public override bool Refresh(bool _first,bool _priority = false)
    {
        if(_first)
        {
            // Cleared at the start of every fresh pass.
            if(justPickedQuest)
            {
                justPickedQuest = false;
            }
        }
        if(Purchases.unlocked.prefs[Control.characterIndex.content].content < 0)
        {
            return false;
        }
        bool reappear = false;
        int guard = GiftSystem.DifSeconds();
        // Daily is wanted when quests are enabled and either a reward can be collected or a new
        // quest is due.
        bool okToDaily = QuestControl.QuestEnabled() && (QuestControl.recover.content && !QuestControl.collected.content || newQuest || justPickedQuest);
        bool okGift = true;
        if(_first || mode == PinataMode.Pinata)
        {
            if(guard > 120)
            {
                alternadorFreegift --;
                if(alternadorFreegift <= 0)
                {
                    // When the countdown ends, half the time an ongoing, uncollected quest takes
                    // the slot instead of the gift.
                    if(QuestControl.QuestEnabled() && !QuestControl.recover.content && !QuestControl.collected.content && UnityEngine.Random.value < 0.5f) //half...
                    {
                        okToDaily = true;
                        okGift = false;
                    }
                    alternadorFreegift = UnityEngine.Random.Range(4,7);
                }
                else
                {
                    okGift = false;
                }
            }
        }
        else
        {
            // Later passes keep the current mode, apart from the overrides below.
            okToDaily = (mode == PinataMode.Daily);
            okGift = (mode == PinataMode.Gift);
        }
        // A quest falling due while the gift shows switches the slot to daily.
        if(!_first && newQuest && mode == PinataMode.Gift)
        {
            //quests are not randomized
            okToDaily = true;
            okGift = false;
        }
        // DifSeconds of 0 or less, or a priority refresh, always allows the gift.
        if(guard <= 0 || _priority)
        {
            okGift = true;
        }
        if(Pinata.hasPinata.content)
        {
            mode = PinataMode.Pinata;
        }
        else if(okToDaily)
        {
            mode = PinataMode.Daily;
        }
        else if(okGift)
        {
            mode = PinataMode.Gift;
        }
        else
        {
            mode = PinataMode.None;
        }
        // A slot already on screen is not emptied on a later pass; it falls back to the gift
        // panel.
        if(mode == PinataMode.None && !_first && shown)
        {
            //force if swapping from button 2 -> 3
            mode = PinataMode.Gift;
        }
        pinata.SetActive(mode == PinataMode.Pinata);
        daily.SetActive(mode == PinataMode.Daily);
        gift.SetActive(mode == PinataMode.Gift);
        //pinata
        if(mode == PinataMode.Pinata)
        {
            isButton = true;
            reappear = true;
        }
        //quest
        else if(mode == PinataMode.Daily)
        {
            //generate quest if needed
            if(newQuest)
            {
                QuestControl.NewQuest();
            }
            reappear = true;
            SetupDaily();
        }
        //gift
        else if(mode == PinataMode.Gift)
        {
            // The gift panel shows the reward and acts as a button only when a reward is ready;
            // otherwise it shows the time left.
            isButton = GiftSystem.hasReward;
            reappear = true;
            giftReward.transform.parent.gameObject.SetActive(GiftSystem.hasReward);
            giftTime.transform.parent.gameObject.SetActive(!GiftSystem.hasReward);
            giftTime.text = GiftSystem.TimeLeftText();
        }
        else
        {
            reappear = false;
        }
        shown = reappear;
        return reappear;
    }

    /// <summary>
    /// Recovered and not collected: button with reward and strike texts. Neither flag: ongoing
    /// text. Collected: the time-left text.
    /// </summary>
    void SetupDaily()
    {
        isButton = QuestControl.recover.content && !QuestControl.collected.content;
        questOngoing.gameObject.SetActive(!QuestControl.recover.content && !QuestControl.collected.content);
        questReward.transform.parent.gameObject.SetActive(QuestControl.recover.content && !QuestControl.collected.content);
        questRewardStrike.gameObject.SetActive(QuestControl.recover.content && !QuestControl.collected.content);
        questAnnounceTime.transform.parent.gameObject.SetActive(QuestControl.collected.content);
        questOngoing.text = QuestControl.QuestText();
        questReward.text = QuestControl.QuestText();
        questAnnounceTime.text = GiftSystem.TimeLeftText();
        questRewardStrike.text = QuestControl.QuestText();
    }
}
