/*
 * Builds and drives one character slot in the store. A random slot gets a placeholder prefab at
 * once; a character slot waits until its sprite set is loaded, then creates the character under
 * itself, tints it by lock state, and raises its sorting order and shows its shadow while focused.
 * The static side keeps one MiimoSet per set number, loaded from Resources by a coroutine. Slots
 * wait in that set's list until LoadedSet creates them. Initialize must run before any load, and
 * Clean drops the arrays until Initialize runs again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MelvovexUtils;

public class StoreMiimoControl : MonoBehaviour
{
    public Character character;
    public GameObject prefab;
    public GameObject randomPrefab;
    public bool random;
    Sprite sprite;
    public SpriteRenderer spriteRenderer;
    public Material greyscaleMaterial;
    public Material normalMaterial;

    public Transform shadow;

    /// <summary>
    /// Index into Purchases.unlocked.prefs, read by unlocked for every non-random slot.
    /// </summary>
    public int realIndex = -1;
    public int storeIndex = -1;
    public Vector3 offset = Vector3.zero;

    float baseSc = 1;

    /// <summary>
    /// Random slots report 2. Refresh and RefreshMaterial treat 0 or more as unlocked, while Update
    /// needs more than 0 before applying the focus pose.
    /// </summary>
    public int unlocked
    {
        get
        {
            if(random)
            {
                return 2;
            }
            else
            return Purchases.unlocked.prefs[realIndex].content;
        }
    }

    public void Start()
    {
        // Random slots skip set loading: the placeholder is built here, and its renderer feeds the
        // breathing and shadow code.
        if(random)
        {
            prefab = randomPrefab;
            GameObject g = Instantiate(randomPrefab,transform.position,Quaternion.identity) as GameObject;
            g.transform.SetParent(transform);
#pragma warning disable
            spriteRenderer = g.GetComponent<SpriteRenderer>();
#pragma warning restore
            offset = new Vector3(0,-0.22f,0);
            shadow.localPosition = new Vector3(0,shadow.localPosition.y,shadow.localPosition.z);
            baseSc = 0.75f;
        }
        else if(order != null)
        {
            for(int i = 0; i < order.Count; i++)
            {
                order[i].TriggerLoad();
            }
            order = null;
        }
    }

    float breatheTime;
    float breatheLength = -1;

    public void LateUpdate()
    {
        if(spriteRenderer != null)
        {
            float scX = 1;
            float scZ = 1;
            if(random)
            {
                AnimationCurve c = Control.instance.breathe.scaleY;
                // The cycle length is read once from the curve's last key and cached.
                if(breatheLength < 0)
                {
                    breatheLength = c.keys[c.length - 1].time;
                }
                breatheTime = (breatheTime + Time.deltaTime) % breatheLength;
                scX = c.Evaluate(breatheTime);
                // Width and height sample the same curve half a cycle apart, so they pulse out of
                // phase; z is used as the fixed base so the scale does not compound frame to
                // frame.
                scZ = c.Evaluate((breatheTime + breatheLength * 0.5f) % breatheLength);
                spriteRenderer.transform.localScale = new Vector3(spriteRenderer.transform.localScale.z * scX,spriteRenderer.transform.localScale.z * scZ,spriteRenderer.transform.localScale.z);
            }
            // The shadow shrinks as the sprite rises, and Mathf.Lerp clamps: local y 0 gives 1,
            // 0.25 gives 0.625, and 0.5 or more gives 0.25.
            float sc = Mathf.Lerp(1,0.25f,spriteRenderer.transform.localPosition.y / 0.5f);
            float baseRatio = transform.localScale.x / transform.localScale.y;
            float baseX = spriteRenderer.transform.localScale.x;
            shadow.localScale = new Vector3(sc * baseX * scX,sc,sc * baseRatio * scZ) * baseSc;
        }
    }

    public void Update()
    {
        if(random)
        {
            return;
        }
        // The full fake animation at posOffset needs focus and an unlock value above 0; otherwise
        // the pose is reverted once, only if it was set.
        if(character != null && character.storeFocus && unlocked > 0)
        {
            character.fakeAnimFull = true;
            character.transform.localPosition = character.posOffset;
        }
        else if(character != null)
        {
            if(character.fakeAnimFull)
            {
                character.fakeAnimFull = false;
                character.transform.localPosition = Vector3.zero;
            }
        }
    }

    public void TriggerLoad()
    {
        LoadStoreMiimo(this);
    }

    /// <summary>
    /// A null _sprite falls back to the prefab's own sprite; the chosen sprite only feeds the
    /// offset computed below.
    /// </summary>
    public void Create(Sprite _sprite)
    {
        if(_sprite != null)
        {
            sprite = _sprite;
        }
        else
        {
            sprite = prefab.GetComponent<SpriteRenderer>().sprite;
        }
        GameObject g = Instantiate(prefab,transform.position,Quaternion.identity) as GameObject;
        g.transform.SetParent(transform,true);

        g.transform.localPosition = Vector3.zero;
        g.transform.localScale = Vector3.one;
        
        character = g.GetComponent<Character>();
        character.store = true;
        spriteRenderer = g.GetComponent<SpriteRenderer>();
        character.loadedSprite = prefab.GetComponent<SpriteRenderer>().sprite == null;
        RefreshMaterial();
        // Pivot offset from the horizontal centre and from 40% of the height, in world units: a
        // 100x100 sprite with pivot (50,0) at 100 pixels per unit gives (0,-0.4,0).
        offset = new Vector3((sprite.pivot.x - sprite.rect.width * 0.5f) / sprite.pixelsPerUnit,(sprite.pivot.y - sprite.rect.height * 0.4f) / sprite.pixelsPerUnit,0);
    }
    
    /// <summary>
    /// Locked slots (below 0) use the greyscale material, and locked secret characters are tinted
    /// black. Particle children turn black only in that case and keep their colour otherwise.
    /// </summary>
    public void RefreshMaterial()
    {
        if(!random && character != null)
        {
            bool unlock = unlocked >= 0;
            spriteRenderer.material = unlock ? normalMaterial : greyscaleMaterial;
            spriteRenderer.material.color = !unlock && character.secret ? Color.black : Color.white;
            // Children without a SpriteRenderer are treated as particle systems.
            for(int i = 0; i < character.transform.childCount; i++)
            {
#pragma warning disable
                SpriteRenderer t = character.transform.GetChild(i).GetComponent<SpriteRenderer>();
#pragma warning restore
                if(t != null)
                {
                    t.material = unlock ? normalMaterial : greyscaleMaterial;
                    t.material.color = !unlock && character.secret ? Color.black : Color.white;
                }
                else
                {
                    ParticleSystem ps = character.transform.GetChild(i).GetComponent<ParticleSystem>();
                    ps.startColor = !unlock && character.secret ? Color.black : ps.startColor;
                }
            }
        }
    }

    /// <summary>
    /// The resting sorting order is 3. Focus lifts the renderer and every child by 3, and unfocus
    /// lowers them back; the ==3 and &gt;3 checks stop repeated calls from stacking. storeFocus is
    /// only granted when unlocked.
    /// </summary>
    public void Refresh(bool _focus)
    {
        if(character != null)
        {
            character.storeFocus = _focus && unlocked >= 0;
            if(_focus && spriteRenderer.sortingOrder == 3)
            {
                spriteRenderer.sortingOrder += 3;

                for(int i = 0; i < character.transform.childCount; i++)
                {
#pragma warning disable
                    SpriteRenderer t = character.transform.GetChild(i).GetComponent<SpriteRenderer>();
#pragma warning restore
                    if(t != null)
                    {
                        t.sortingOrder += 3;
                    }
                    else
                    {
#pragma warning disable
                        ParticleSystemRenderer ps = character.transform.GetChild(i).GetComponent<ParticleSystemRenderer>();
#pragma warning restore
                        ps.sortingOrder += 3;
                    }
                }
            }
            if(!_focus && spriteRenderer.sortingOrder > 3)
            {
                spriteRenderer.sortingOrder -= 3;

                for(int i = 0; i < character.transform.childCount; i++)
                {
#pragma warning disable
                    SpriteRenderer t = character.transform.GetChild(i).GetComponent<SpriteRenderer>();
#pragma warning restore
                    if(t != null)
                    {
                        t.sortingOrder -= 3;
                    }
                    else
                    {
#pragma warning disable
                        ParticleSystemRenderer ps = character.transform.GetChild(i).GetComponent<ParticleSystemRenderer>();
#pragma warning restore
                        ps.sortingOrder -= 3;
                    }
                }
            }
        }
        else if(random && spriteRenderer != null)
        {
            if(_focus && spriteRenderer.sortingOrder == 3)
            {
                spriteRenderer.sortingOrder += 3;
            }
            if(!_focus && spriteRenderer.sortingOrder > 3)
            {
                spriteRenderer.sortingOrder -= 3;
            }
        }

        if(shadow.gameObject.activeSelf != _focus)
        {
            shadow.gameObject.SetActive(_focus);
        }
    }

    /// <summary>
    /// Loaded sets indexed by set number; null means not loaded yet.
    /// </summary>
    static MiimoSet[] sets;

    static bool[] loading;

    /// <summary>
    /// Per set, the slots waiting for it to finish loading.
    /// </summary>
    static List<StoreMiimoControl>[] waiting;

    public static List<StoreMiimoControl> order;

    /// <summary>
    /// Arrays are sized to the highest set number among character prefabs plus one, so sets 0 to 3
    /// give length 4. The current character's set is stored up front and never goes through
    /// LoadSet.
    /// </summary>
    public static void Initialize()
    {
        int sn = 0;
        for(int i = 0; i < Control.instance.characterPrefabs.Length; i++)
        {
            Character c = Control.instance.characterPrefabs[i].GetComponent<Character>();
            if(c.set > sn)
            {
                sn = c.set;
            }
        }
        sn++;
        setWaiting = new List<int>();
        sets = new MiimoSet[sn];
        loading = new bool[sn];

        waiting = new List<StoreMiimoControl>[sn];
        for(int i = 0; i < sn; i++)
        {
            waiting[i] = new List<StoreMiimoControl>();
        }
        sets[Control.instance.character.set] = Control.instance.character.setAsset;

        Interface.instance.storeGO.GetComponent<Store>().keeper = Control.instance.character.GetComponent<SpriteRenderer>().sprite;
        Interface.instance.storeGO.GetComponent<Store>().keeper2 = Control.instance.character.setAsset;
    }

    /// <summary>
    /// Prefabs without a Character are ignored. For an unloaded set, the slot is parked and the
    /// first request queues the set number. A coroutine starts here only when that set is the sole
    /// queued entry; otherwise LoadedSet starts the next one. A loaded set creates the visual at
    /// once from tex[setID].
    /// </summary>
    static void LoadStoreMiimo(StoreMiimoControl _miimo)
    {
        Character c = _miimo.prefab.GetComponent<Character>();

        if(c != null)
        {
            if(sets[c.set] == null)
            {
                waiting[c.set].Add(_miimo);

                if(!loading[c.set])
                {
                    loading[c.set] = true;
                    setWaiting.Add(c.set);
                    if(setWaiting.Count == 1)
                    {
                        _miimo.StartCoroutine(LoadSet());
                    }
                }
            }
            else
            {
                _miimo.Create(sets[c.set].tex[c.setID]);
            }
        }
    }

    /// <summary>
    /// Creates every parked slot and empties the list. It then starts the next queued set's load on
    /// the first slot waiting for it, since a coroutine needs a MonoBehaviour to run on.
    /// </summary>
    static void LoadedSet(int _set)
    {
        for(int i = 0; i < waiting[_set].Count; i++)
        {
            Character c = waiting[_set][i].prefab.GetComponent<Character>();
            waiting[_set][i].Create(sets[c.set].tex[c.setID]);
        }
        waiting[_set].Clear();

        if(setWaiting.Count > 0)
        {
            waiting[setWaiting[0]][0].StartCoroutine(LoadSet());
        }
    }

    public static void Clean()
    {
        sets = null;
        waiting = null;
        loading = null;
    }

    /// <summary>
    /// Set numbers whose load has not started yet, oldest first.
    /// </summary>
    static List<int> setWaiting;

    /// <summary>
    /// Pops the front set number and loads "miimos/" plus that number at low background priority.
    /// It polls each frame until done, stores the MiimoSet and hands off to LoadedSet.
    /// </summary>
    public static IEnumerator LoadSet()
    {
        Application.backgroundLoadingPriority = ThreadPriority.Low;
        int _set = setWaiting[0];
        setWaiting.RemoveAt(0);
        loading[_set] = true;
        ResourceRequest request = Resources.LoadAsync<GameObject>("miimos/" + _set);
        while(!request.isDone)
            yield return 0;
        sets[_set] = (request.asset as GameObject).GetComponent<MiimoSet>();
        LoadedSet(_set);
    }
}
