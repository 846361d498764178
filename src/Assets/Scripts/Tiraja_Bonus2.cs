/*
 * Second IAP bonus tiraja: its click goes to the IAP tiraja, and Bought hides the offer panels and
 * shows the earned one.
 */
using UnityEngine;
using UnityEngine.UI;
using MelvovexUtils;

//unlock bonus do iap
public class Tiraja_Bonus2 : Tiraja
{

    public static Tiraja_Bonus2 instance;

    bool shown;

    public GameObject faster;
    public GameObject bonus;
    public GameObject earned;

    //botão
    public override void DoClick()
    {
        iap.DoClick();
    }

    public void Bought()
    {
        faster.SetActive(false);
        bonus.SetActive(false);
        earned.SetActive(true);
    }


    public Tiraja_IAP iap;

    //atualizar
    public override bool Refresh(bool _first,bool _priority = false)
    {
        instance = this;
        isButton = false;
        if(_first)
        {
            bonus.SetActive(true);
            faster.SetActive(iap.currentIndex == 74);
            earned.SetActive(false);
            // Shown only while the IAP tiraja is showing character index 74 or 9 and that
            // character's save flag is not yet set; the faster panel is for 74 only.
            shown = (iap.currentIndex == 74 && iap.shown && !SaveCentral.GetBool("treasure_prize")) || (iap.currentIndex == 9 && iap.shown && !SaveCentral.GetBool("deer_prize"));
        }
        return shown;
    }
}
