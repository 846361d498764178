/*
 * Offers a trial of a random locked pet after a game, at most once per day. Clicking saves the
 * current pet, switches to the offered one, resets the trial points and starts a new game. Trial
 * state lives in the prefs tryPoints, prevCharacter and tryTime; finished turns true once the
 * points reach the budget.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

//tiraja que oferece experimentar um personagem bloqueado
public class Tiraja_Try : Tiraja
{
    const int budget = 300; //pontos de teste (cada jogo gasta pontos + 100)
    /// <summary>
    /// 86400 seconds between trials.
    /// </summary>
    const long cooldown = 24 * 3600; //um teste por dia

    public Text tname;

    int offered = -1;
    bool shown;

    public static PrefInt tryPoints {get {return SaveCentral.GetPref("tryPoints") as PrefInt;}}
    public static PrefInt prevChar {get {return SaveCentral.GetPref("prevCharacter") as PrefInt;}}
    static PrefLong tryTime {get {return SaveCentral.GetPref("tryTime") as PrefLong;}}

    public static bool finished {get {return tryPoints.content >= budget;}}

    //botão
    public override void DoClick()
    {
        MelvovexAudio.WEvent("button_positive");
        // The current pet is saved before being overwritten, so it can be restored later.
        prevChar.SetValue(Control.characterIndex.content);
        Control.characterIndex.SetValue(offered);
        // Random pet selection is turned off so the next game uses the offered pet.
        Control.randomCharacter.SetValue(false);
        tryPoints.SetValue(0);
        tryTime.SetValue(GiftSystem.NowSeconds());
        Interface.instance.NewGame();
    }

    //atualizar
    public override bool Refresh(bool _first,bool _priority = false)
    {
        // Refreshes after the first return the earlier decision without picking a new pet.
        if(!_first)
        {
            return shown;
        }
        shown = false;
        isButton = false;
        // No offer while the current pet is itself locked, as it is during a trial, or before the
        // cooldown has passed since the last trial.
        if(Purchases.unlocked.prefs[Control.characterIndex.content].content < 0 || GiftSystem.NowSeconds() - tryTime.content < cooldown)
        {
            return false;
        }
        List<int> available = new List<int>();
        for(int i = 0; i < Control.instance.characterPrefabs.Length; i++)
        {
            // Candidates are locked pets whose prefab allows trials.
            if(Purchases.unlocked.prefs[i].content < 0 && Control.instance.characterPrefabs[i].GetComponent<Character>().tryenabled)
            {
                available.Add(i);
            }
        }
        if(available.Count > 0)
        {
            // With no candidates the strip stays hidden and offered keeps its previous value.
            offered = available[Random.Range(0, available.Count)];
            tname.text = Localization.GetText(4) + " " + Store.GetPetName(offered);
            shown = true;
            isButton = true;
        }
        return shown;
    }
}
