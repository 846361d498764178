/*
 * Offers a purchasable character. A fresh pass shows the locked current character, or else a
 * random locked character with a product id, as a live instance under anchor with its name and
 * store price. Clicking buys it, or plays it once bought; Bought flips the buttons and tells both
 * bonus tirajas.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using MelvovexUtils;

public class Tiraja_IAP : Tiraja
{
    public static Tiraja_IAP instance;

    public Transform shine; //brilho atrás da caixa

    public Transform anchor; //lugar que fica o look padrão de exemplo

    public Text tname;

    public Text price; 

    public GameObject buyButton;
    public GameObject playButton;

    public Tiraja_Bonus bonus;
    public Tiraja_Bonus2 bonus2;

    [HideInInspector]
    public bool shown;

    Character current;

    [HideInInspector]
    public int currentIndex = -1;

    [HideInInspector]
    public bool bought;

    //botão
    public override void DoClick()
    {
        if(!bought && currentIndex >= 0) //caso não tiver comprado ainda, faz a compra! Se já tiver comprado anteriormente, tenta jogar com ele
        {
            MelvovexAudio.WEvent("button_positive");
            Purchases.instance.TryPurchase(Control.instance.characterPrefabs[currentIndex].GetComponent<Character>().product);
        }
        else
        {
            PressPlay();
        }
    }

    //animar
    public override void Check()
    {
        // Spins the shine at 15 degrees per second.
        shine.localRotation *= Quaternion.Euler(0,0,(15 * Time.deltaTime));
    }

    public void Bought()
    {
        bought = true;
        buyButton.SetActive(false);
        playButton.SetActive(true);
        bonus.Bought();
        bonus2.Bought();
    }

    //usar personagem
    public void PressPlay()
    {
        // Plays only an unlocked character: selects it, turns off random character and starts a
        // new game.
        if(Purchases.unlocked.prefs[currentIndex].content >= 0)
        {
            MelvovexAudio.WEvent("button_positive");
            Control.characterIndex.SetValue(currentIndex,false);
            Control.randomCharacter.SetValue(false,false);
            Interface.instance.NewGame();
        }
    }

    //atualizar
    public override bool Refresh(bool _first,bool _priority = false)
    {
        instance = this;
        // Later passes keep the fresh pass's result.
        if(!_first)
        {
            return shown;
        }
        bought = false;
        buyButton.SetActive(true);
        playButton.SetActive(false);
        isButton = false;
        //caso esteja com personalidade não convencional bloqueada, exibe ela
        if(Purchases.unlocked.prefs[Control.characterIndex.content].content < 0)
        {
            SetupFor(Control.characterIndex.content);
            shown = true;
            return true;
        }
        if(Purchases.products == null)
        {
            shown = false;
            return false;
        }
        // Candidates are locked characters with a non-empty product id; one is picked at random.
        List<int> available = new List<int>();
        for(int i = 0; i < Control.instance.characterPrefabs.Length;i ++)
        {
            if(Purchases.unlocked.prefs[i].content < 0)
            {
                Character c = Control.instance.characterPrefabs[i].GetComponent<Character>();
                if(!string.IsNullOrEmpty(c.product))
                {
                    available.Add(i);
                }
            }
        }
        // Reset so SetupFor rebuilds the instance on this path; with no candidates, currentIndex
        // stays -1 and shown is false.
        currentIndex = -1;
        if(available.Count > 0)
        {
            SetupFor(available[Random.Range(0,available.Count)]);
        }
        shown = currentIndex >= 0;
        return shown;
    }

    /// <summary>
    /// Reuses the instance when the index is unchanged; otherwise it destroys it and instantiates
    /// the prefab under anchor with an identity local transform. The root and sprite children are
    /// raised 20 in sorting order, and the character is set to store display mode.
    /// </summary>
    void SetupFor(int _index)
    {
        if(currentIndex != _index && current != null)
        {
            Destroy(current.gameObject);
            current = null;
            currentIndex = -1;

        }
        if(current == null)
        {
            GameObject inst = Instantiate(Control.instance.characterPrefabs[_index]);
            current = inst.GetComponent<Character>();
            inst.transform.SetParent(anchor);
            inst.transform.localPosition = Vector3.zero;
            inst.transform.localScale = Vector3.one;
            inst.transform.localRotation = Quaternion.identity;
            SpriteRenderer spri = inst.GetComponent<SpriteRenderer>();
            spri.sortingOrder += 20;
            for(int i = 0; i < inst.transform.childCount; i ++)
            {
#pragma warning disable
                SpriteRenderer sp = inst.transform.GetChild(i).GetComponent<SpriteRenderer>();
#pragma warning restore
                if(sp != null)
                {
                    sp.sortingOrder += 20;
                }
            }
            current.store = true;
            current.storeFocus = true;
            current.fakeAnim = true;
            currentIndex = _index;
        }
        // The product's localized price string is used when the product is known; otherwise
        // localized text 29 is shown.
        bool exists = Purchases.products != null && Purchases.products.ContainsKey(current.product);
        if(exists)
        {
            price.text = Purchases.products[current.product].metadata.localizedPriceString;
        }
        else
        {
            price.text = Localization.GetText(29);
        }
        // The title is localized text 4 followed by the pet name.
        tname.text = Localization.GetText(4) + " " + Store.GetPetName(currentIndex);
    }
}
