/*
 * Counts coins down to 100, then becomes a button that opens Dreamland; hidden while the current
 * character is locked.
 */
using UnityEngine;
using UnityEngine.UI;
using MelvovexUtils;

public class Tiraja_Dreamland : Tiraja
{

    bool mode;
    bool firstShown;

    public Text left;

    public GameObject goes;
    public GameObject countdown;

    //usado para internamente controlar a frequencia de aparicao
    public static int lastCoins = -1;
    int alternadorTiraja;

    public override void DoClick()
    {
        if(mode)
        {
            Interface.instance.GoDreamland();
        }
    }
    
	//atualizar
    public override bool Refresh(bool _first,bool _priority = false)
    {
        if(Purchases.unlocked.prefs[Control.characterIndex.content].content < 0)
        {
            return false;
        }
        // Worth announcing when coins changed since the last fresh pass, or are at 90 or more.
        bool warnMe = lastCoins != Control.instance.coins.content || Control.instance.coins.content >= 90;
        bool reappear = true;
        if(warnMe)
        {
            // Crossing 100 or a priority refresh resets the counter. Random.Range(1,3) gives 1 or
            // 2, so from 0 it always shows, from 1 only on a 2, and a miss resets to 0.
            if((lastCoins < 100 && Control.instance.coins.content >= 100) || _priority)
            {
                alternadorTiraja = 0;
            }
            reappear = alternadorTiraja < Random.Range(1,3);
            alternadorTiraja ++;
            if(!reappear)
            {
                alternadorTiraja = 0;
            }
        }
        if(_first)
        {
            lastCoins = Control.instance.coins.content;
        }
        bool oldView = mode;
        mode = Control.instance.coins.content >= 100;
        if(!mode)
        {
            left.text = (100 - Control.instance.coins.content).ToString();
        }
        isButton = mode;
        goes.SetActive(mode);
        countdown.SetActive(!mode);
        bool newMe = warnMe && reappear;
        if(_first)
        {
            firstShown = newMe;
        }
        else
        {
            // Later passes can turn visibility on but never off; a change of visibility or mode
            // calls TirajasControl.Reappear(2).
            newMe = firstShown || newMe;
            if(firstShown != newMe || mode != oldView)
            {
                TirajasControl.instance.Reappear(2);
            }
        }
        return(newMe);
    }
}
