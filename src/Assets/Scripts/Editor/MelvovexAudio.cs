/*
 * Routes named string triggers to sound entries and plays them, either as one-shots on one shared
 * AudioSource or through pooled GameObjects that each carry their own AudioSource. Awake sets the
 * static instance, creates the collections and loads a MelvovexAudioData asset from Resources.
 * LoadData then builds a map from trigger name to entries and reconciles the entries with the
 * asset's sound list. WEvent and ReceiveEvent pass a trigger to every entry subscribed to it, and
 * each entry decides whether to start or cancel. Update advances each entry's live instances.
 * Finished instances go back to freeInstances, and GetSoundInstance reuses them.
 */
using System.Collections.Generic;
using UnityEngine;

public class MelvovexAudio : MonoBehaviour
{
    /// <summary>
    /// Global multipliers used by every volume calculation. Static floats start at 0, so all
    /// computed volumes are 0 until these are assigned.
    /// </summary>
    public static float sfxVolume;
    public static float musicVolume;
    public AudioClip[] clips;

    [HideInInspector]
    public MelvovexAudioData data;
    /// <summary>
    /// Maps a trigger name to the entries that listen for it as either a start trigger or a cancel
    /// trigger. Register indexes this map directly, so a template trigger that is not a key throws
    /// KeyNotFoundException.
    /// </summary>
    public Dictionary<string, List<MelvovexAudioSoundEntry>> subscription;
    public List<MelvovexAudioSoundEntry> sounds;
    /// <summary>
    /// Deactivated instances added by ReturnObject and taken again by GetSoundInstance.
    /// </summary>
    public List<MelvovexAudioInstance> freeInstances;
    public AudioSource source;

    /// <summary>
    /// Set in Awake; WEvent and the entry code reach the manager through this field, so they need
    /// Awake to have run first.
    /// </summary>
    public static MelvovexAudio instance = null;

    private void Awake()
    {
        // Must be set before Reload, because entry constructors call Register, which reads
        // subscription through this static field.
        instance = this;
        // This shared source plays sounds that NeedGameOBject says need no instance of their own.
        if(source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
            source.playOnAwake = false;
        }
        // These collections must exist before Reload, because LoadData reads sounds and fills
        // subscription.
        sounds = new List<MelvovexAudioSoundEntry>();
        subscription = new Dictionary<string, List<MelvovexAudioSoundEntry>>();
        freeInstances = new List<MelvovexAudioInstance>();
        Reload();
    }

    public void Reload()
    {
        // A missing asset makes Load return null, and LoadData then throws when it reads _data's
        // triggers.
        LoadData((MelvovexAudioData)Resources.Load("MelvovexAudio/data", typeof(MelvovexAudioData)));
    }

    private void Update()
    {
        // Unscaled delta keeps delays and fades running while Time.timeScale is 0.
        for (int i = 0; i < sounds.Count; i++)
        {
            sounds[i].Update(Time.unscaledDeltaTime);
        }
    }

    /// <summary>
    /// Static shortcut to the singleton; throws NullReferenceException if no MelvovexAudio has run
    /// Awake.
    /// </summary>
    public static void WEvent(string _trigger, float _pan = 0, float _volume = 1, float _pitch = 1)
    {
        instance.ReceiveEvent(_trigger, _pan, _volume, _pitch);
    }

    public void ReceiveEvent(string _trigger, float _pan = 0, float _volume = 1, float _pitch = 1)
    {
        // Every subscribed entry receives the same pan, volume and pitch and tests for itself
        // whether the trigger starts or cancels it. Unknown triggers are logged rather than
        // thrown.
        if (subscription.ContainsKey(_trigger))
        {
            for (int i = 0; i < subscription[_trigger].Count; i++)
            {
                subscription[_trigger][i].Receive(_trigger, _pan, _volume, _pitch);
            }
        }
        else
        {
            Debug.LogError("[WOLOAUDIO] Unrecognized trigger: " + _trigger);
        }
    }

    /// <summary>
    /// Matches entries by template reference and sends them the template's first start trigger with
    /// neutral pan 0, volume 1 and pitch 1.
    /// </summary>
    public void PlaySound(MelvovexAudioSound _sound)
    {
        for (int i = 0; i < sounds.Count; i++)
        {
            if (sounds[i].template == _sound)
            {
                sounds[i].Receive(sounds[i].template.triggers[0].trigger, 0, 1, 1);
            }
        }
    }

    /// <summary>
    /// Sends the first cancel trigger only when cancelling is enabled and at least one cancel
    /// trigger exists.
    /// </summary>
    public void CancelSound(MelvovexAudioSound _sound)
    {
		Debug.Log("HHHHHHHHHHHHHHHH " + _sound.namet);
        for (int i = 0; i < sounds.Count; i++)
        {
            if (sounds[i].template == _sound && _sound.cancel && _sound.triggerCancels.Count > 0)
            {
                sounds[i].Receive(sounds[i].template.triggerCancels[0].trigger, 0, 1, 1);
            }
        }
    }

    private void LoadData(MelvovexAudioData _data)
    {
        data = _data;

        // The list includes "none", so the default trigger of a new sound always has a key. Keys
        // are only ever added, so triggers removed from the asset keep empty lists.
        List<string> triggers = _data.triggerOptionsUpd;
        for (int j = 0; j < triggers.Count; j++)
        {
            if (!subscription.ContainsKey(triggers[j]))
            {
                subscription.Add(triggers[j], new List<MelvovexAudioSoundEntry>());
            }
        }

        // Working copy of the existing entries: matched entries are taken out, so whatever is left
        // afterwards has no template in the new data.
        List<MelvovexAudioSoundEntry> oldSounds = new List<MelvovexAudioSoundEntry>();
        oldSounds.AddRange(sounds);

        for (int i = 0; i < _data.sounds.Count; i++)
        {
            // Version-0 sounds are upgraded in place before any entry registers, because Register
            // reads the triggers lists.
            if (_data.sounds[i].version != 1)
            {
                _data.sounds[i].CheckVersion();
            }

            bool found = false;
            // Matches by reference and loops backwards so RemoveAt does not skip items. Reloading
            // the same asset therefore re-registers existing entries instead of creating new ones.
            for (int j = oldSounds.Count - 1; j >= 0; j--)
            {
                if (oldSounds[j].template == _data.sounds[i])
                {
                    found = true;
                    oldSounds[j].UpdateTemplate(_data.sounds[i]);
                    oldSounds.RemoveAt(j);
                }
            }

            if (!found)
            {
                // The constructor registers the new entry right away.
                sounds.Add(new MelvovexAudioSoundEntry(_data.sounds[i]));
            }
        }

        for (int j = 0; j < oldSounds.Count; j++)
        {
            // Leftover entries unsubscribe and cancel their instances before they are dropped.
            oldSounds[j].Remove();
            sounds.Remove(oldSounds[j]);
        }
    }

    /// <summary>
    /// Takes the first pooled instance if there is one. Otherwise it creates a child object at the
    /// manager's position. A pooled object is still inactive; Setup activates it again.
    /// </summary>
    public MelvovexAudioInstance GetSoundInstance()
    {
        MelvovexAudioInstance r = null;
        if (freeInstances.Count > 0)
        {
            r = freeInstances[0];
            freeInstances.RemoveAt(0);
            return r;
        }
        r = new GameObject("MelvovexSound").AddComponent<MelvovexAudioInstance>();
        r.transform.parent = instance.transform;
        r.transform.position = instance.transform.position;
        return r;
    }

    #region [SOUND ENTRY]

    /// <summary>
    /// Runtime state for one template: its subscriptions and the instances it has started.
    /// </summary>
    public class MelvovexAudioSoundEntry
    {
        public MelvovexAudioSound template;
        /// <summary>
        /// A looping template keeps at most one instance here, and StartSound reuses it through
        /// Replay.
        /// </summary>
        public List<MelvovexAudioInstance> instances;

        public MelvovexAudioSoundEntry(MelvovexAudioSound _template)
        {
            template = _template;
            instances = new List<MelvovexAudioInstance>();
            Register();
        }

        public void UpdateTemplate(MelvovexAudioSound _template)
        {
            // Unregister runs before the swap so it removes the subscriptions made with the old
            // template's trigger names.
            Unregister();
            template = _template;
            Register();
        }

        public void Update(float _deltaTime)
        {
            // Loops backwards so RemoveAt is safe. Instances that ReturnObject deactivated during
            // AudioUpdate are dropped here; they already sit in the pool.
            for (int i = instances.Count - 1; i >= 0; i--)
            {
                instances[i].AudioUpdate(_deltaTime);
                if (!instances[i].isActiveAndEnabled)
                {
                    instances.RemoveAt(i);
                }
            }
        }

        public void Remove()
        {
            Unregister();
            for (int i = instances.Count - 1; i >= 0; i--)
            {
                // Cancelling with "none" fades only if a fading cancel trigger is named "none".
                // Otherwise each instance whose semaphore reaches zero goes straight back to the
                // pool.
                instances[i].Cancel("none");
            }

        }

        private void Unregister()
        {
            // Only triggers[0] counts unless extraTriggers is set. Register, Receive and the
            // instance code use the same bound, so subscribe and unsubscribe stay symmetric.
            for (int i = 0; i < (template.extraTriggers ? template.triggers.Count : 1); i++)
            {
                instance.subscription[template.triggers[i].trigger].Remove(this);
            }

            if (template.cancel)
            {
                for (int i = 0; i < template.triggerCancels.Count; i++)
                {
                    instance.subscription[template.triggerCancels[i].trigger].Remove(this);
                }
            }
        }

        public void Receive(string _trigger, float _pan, float _volume, float _pitch)
        {
            bool playAlready = false;

            // A non-looping sound can always start again. A looping one starts only if it has no
            // instance or its instance's semaphore is 0, which means it is fading out after a
            // cancel.
            bool triggerResume = !template.loop || instances.Count == 0 || instances[0].semaphore == 0;
            bool triggerCancel = false;
            bool triggerStart = false;

            if (template.cancel)
            {
				for (int i = 0; i < template.triggerCancels.Count; i++)
                {
                    triggerCancel = triggerCancel || _trigger == template.triggerCancels[i].trigger;
                }
            }

            for (int i = 0; i < (template.extraTriggers ? template.triggers.Count : 1); i++)
            {
                triggerStart = triggerStart || _trigger == template.triggers[i].trigger;
            }

            // If a start happens, the cancel branch below is skipped. A trigger listed as both
            // start and cancel for a loop therefore toggles it: silent gives start, playing gives
            // cancel.
            if (triggerStart && triggerResume)
            {
                playAlready = true;
                StartSound(_pan, _volume, _pitch, _trigger);
            }

            if (!playAlready && template.cancel && triggerCancel)
            {
                for (int i = instances.Count - 1; i >= 0; i--)
                {
                    instances[i].Cancel(_trigger);
                    // Instances that returned to the pool at once are removed here; fading ones
                    // stay until Update drops them.
                    if (!instances[i].isActiveAndEnabled)
                    {
                        instances.RemoveAt(i);
                    }
                }
            }
        }

        public void StartSound(float _pan, float _volume, float _pitch, string _trigger)
        {
            // Fades, loops, cancelling, a delay or a pitch other than 1 need their own
            // AudioSource. Anything else becomes a fire-and-forget one-shot that cannot be
            // cancelled later.
            if (template.NeedGameOBject(_pitch))
            {
                if (template.loop)
                {
                    if (instances.Count > 0)
                    {
                        // Reached only while the single loop instance is fading out after a
                        // cancel; Replay brings it back without a restart.
                        instances[0].Replay(_pan, _volume, _pitch, _trigger);
                    }
                    else
                    {
                        MelvovexAudioInstance instance = MelvovexAudio.instance.GetSoundInstance();
                        instance.Setup(template, _pan, _volume, _pitch, _trigger);
                        instances.Add(instance);
                    }
                }
                else
                {
                    MelvovexAudioInstance instance = MelvovexAudio.instance.GetSoundInstance();
                    instance.Setup(template, _pan, _volume, _pitch, _trigger);
                    instances.Add(instance);
                }
            }
            else
            {
                MelvovexAudio.instance.source.panStereo = template.GetPan(_pan);
                MelvovexAudio.instance.source.PlayOneShot(template.GetClip(), template.GetVolume(_volume));
            }
        }

        private void Register()
        {
            for (int i = 0; i < (template.extraTriggers ? template.triggers.Count : 1); i++)
            {
                // Every trigger name must already be a key in subscription, or this indexer
                // throws.
                instance.subscription[template.triggers[i].trigger].Add(this);
            }

            if (template.cancel)
            {
                for (int i = 0; i < template.triggerCancels.Count; i++)
                {
                    instance.subscription[template.triggerCancels[i].trigger].Add(this);
                }
            }
        }
    }

    #endregion
}
