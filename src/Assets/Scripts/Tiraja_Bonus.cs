/*
 * Shown on a fresh pass only while the current character is locked. Its click is forwarded to the
 * IAP tiraja, whose Bought call swaps the offer for the earned view.
 */
using UnityEngine;
using UnityEngine.UI;
using MelvovexUtils;

//tiraja do bonus reskin
public class Tiraja_Bonus : Tiraja
{
    public static Tiraja_Bonus instance;

    bool shown;
    public Text tex;

    public GameObject earned;
    public GameObject propose;

    /// <summary>
    /// 250 coins, doubled to 500 when double coins is on.
    /// </summary>
    public static int reward {get {return Control.doubleCoins ? 500 : 250;}}

    //botão
    public override void DoClick()
    {
        iap.DoClick();
    }

    public void Bought()
    {
        propose.SetActive(false);
        earned.SetActive(true);
    }

    public TirajaGraphic graphic;
    public Tiraja_IAP iap;

    //atualizar
    public override bool Refresh(bool _first,bool _priority = false)
    {
        instance = this;
        isButton = false;
        // Colours and text depend on whether Tiraja_Try has finished; later passes just return the
        // cached result.
        if(_first)
        {
            graphic.normal = Tiraja_Try.finished ? lastColor : preColor;
            graphic.dark = Tiraja_Try.finished ? lastColor : preColor;
            propose.SetActive(true);
            earned.SetActive(false);
            shown = Purchases.unlocked.prefs[Control.characterIndex.content].content < 0;
            tex.text = Localization.GetText(Tiraja_Try.finished ? 32 : 31) + " " + reward; //texto
        }
        return shown;
    }

    public Color lastColor;
    public Color preColor;
}
