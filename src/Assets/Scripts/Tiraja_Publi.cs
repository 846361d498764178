/*
 * Rewarded-video offer, shown on a fresh pass when at least five characters are unlocked, more
 * than 60 seconds have passed since lastTime and an ad is ready. Clicking plays the ad and calls
 * TirajasControl.Reappear(0).
 */
using UnityEngine;
using MelvovexUtils;
using UnityEngine.UI;

public class Tiraja_Publi : Tiraja
{
    public static bool last;
    public static float lastTime = -60;

    bool roundOn;

    public GameObject propose;
    public GameObject earned;

    public Text coins1;

    /// <summary>
    /// 20 coins per video, 40 when double coins is on.
    /// </summary>
    public static int videoReward {get {return Control.doubleCoins ? 40 : 20;}}

    public override void DoClick()
    {
        if(!last)
        {
            if(Publi_IronSource.instance.ready)
            {
                Publi_IronSource.instance.ShowRewardedAd();
            }
            TirajasControl.instance.Reappear(0);
        }
    }

    //atualizar
    public override bool Refresh(bool _first,bool _priority = false)
    {
        if(Purchases.unlocked.prefs[Control.characterIndex.content].content < 0)
        {
            return false;
        }
        if(_first)
        {
            roundOn = Purchases.unlockedCount >= 5 && (Time.time - lastTime) > 60 && Publi_IronSource.instance.ready;
            last = false;
        }
        coins1.text = videoReward.ToString();
        // last switches from the offer panel to the earned panel and stops the button.
        isButton = !last;
        earned.SetActive(last);
        propose.SetActive(!last);
        return roundOn;
    }
}
