/*
 * Promotion tiraja built from server config: a fresh pass moves to the next configured entry and
 * shows its text and its sprite for the current language. A click opens that entry's URL.
 */
using UnityEngine;
using UnityEngine.UI;
using MelvovexUtils;

public class Tiraja_Store : Tiraja
{
    public Image img;
    public Text desc;
    string url;

    public GameObject button;

    private int m_index = -1;

    bool shown;

    /// <summary>
    /// Lazily starts at a random entry in [0, storecount) when the server gives a count; otherwise
    /// it stays -1 and is retried on the next read.
    /// </summary>
    int index
    {
        get
        {
            //carrega index do servidor tbm
            if(m_index < 0) //first time
            {
                int countStores = ServerConfigs.current.GetInt("storecount",-1);
                if(countStores >= 0)
                {
                    m_index = Random.Range(0,countStores);
                }
            }
            return m_index;
        }
        set {m_index = value;}
    }

    public void StoreButton()
    {
        Application.OpenURL(url);
    }

    //botão
    public override void DoClick()
    {
        StoreButton();
    }

    //atualizar
    public override bool Refresh(bool _first,bool _priority = false)
    {
        isButton = false;
        if(!_first)
        {
            return shown;
        }
        // Hidden without a server connection, with activestore off, or while the current character
        // is locked.
        if((!ServerConfigs.hadConnection || (!ServerConfigs.current.GetBool("activestore",false))) || (Purchases.unlocked.prefs[Control.characterIndex.content].content < 0))
        {
            shown = false;
            return false;
        }
        float r = Random.value;
        // Parsed as (!_priority && r < 0.5) || count < 3: half of normal passes are skipped, and
        // priority skips the coin flip but not the three-unlock minimum.
        if(!_priority && r < 0.5f || Purchases.unlockedCount < 3)
        {
            shown = false;
            return false;
        }
        // Cycles through the entries: with storecount 3, index 2 becomes 0, and an index still at
        // -1 becomes 0.
        index = (index + 1) % ServerConfigs.current.GetInt("storecount",1);

        url = ServerConfigs.current.GetString("storeurl" + index,string.Empty);
        isButton = false;
        string str = ServerConfigs.current.GetString("storetext" + index,string.Empty);
        bool t = !string.IsNullOrEmpty(str);
        if(!t)
        {
            shown = false;
            return false;
        }
        // Needs both non-empty text and a sprite for the current language at this index, or the
        // tiraja stays hidden.
        bool has = ServerConfigs.eSprite.ContainsKey(Options.language.content) && ServerConfigs.eSprite[Options.language.content][index] != null;
        Sprite spri = null;
        if(has)
        {
            spri = ServerConfigs.eSprite[Options.language.content][index];
        }
        else
        {
            shown = false;
            return false;
        }

        desc.text = str;
        desc.gameObject.SetActive(t);
        img.sprite = spri;
        img.gameObject.SetActive(has);
        shown = true;
        return shown;
    }
}
