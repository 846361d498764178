/*
 * A serializable template for one sound: clip and variations, volume, pitch and pan settings,
 * looping, delay, and its start and cancel triggers. The Get methods turn the values that arrive
 * with an event into the final pitch, pan, volume and clip. Each one either passes the received
 * value through or uses the template's own setting. NeedGameOBject decides whether playback needs
 * a dedicated instance. CheckVersion converts version-0 data, which kept one trigger and one
 * cancel trigger in string fields, into the triggers and triggerCancels lists.
 * MelvovexAudioSoundTrigger holds one trigger name with its fade flag and time.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class MelvovexAudioSound
{
    public AudioClip clip;

    public bool volumeAuto = true;
    public float volume = 1;

    public bool pitchAuto = true;
    public bool pitchRandom = true;
    public float pitch = 1;
    public float pitch2 = 1;

    /// <summary>
    /// trigger, triggerCancel, fadein and fadeout are version-0 fields that only CheckVersion
    /// reads.
    /// </summary>
    public string namet;
    public string trigger;

    public bool loop;
    public bool music;

    public float delay;
    public bool useDelay;

    public bool panAuto = true;
    public float pan;

    public bool fadein;
    public bool fadeout;

    public bool cancel;
    public bool extraTriggers;

    public string triggerCancel;

    public int version;
    public List<MelvovexAudioSoundTrigger> triggers;
    public List<MelvovexAudioSoundTrigger> triggerCancels;

    [NonSerialized] public bool manage;
    public bool variationsEnabled;
    public List<AudioClip> variations;
    public bool hide;



    /// <summary>
    /// Starts with one "none" trigger, so triggers[0] exists, which PlaySound and the loops bounded
    /// at 1 rely on.
    /// </summary>
    public MelvovexAudioSound()
    {
        namet = "New Sound";
        variations = new List<AudioClip>();
        triggerCancels = new List<MelvovexAudioSoundTrigger>();
        triggers = new List<MelvovexAudioSoundTrigger>()
        {
            new MelvovexAudioSoundTrigger()
            {
                trigger = MelvovexAudioData.noneTrigger, fade = false, fadeTime = 1,
            }
        };
    }

    /// <summary>
    /// Trigger objects are cloned so that editing the copy leaves the original alone. The clip and
    /// variation clips are shared references, and manage and hide are not copied.
    /// </summary>
    public MelvovexAudioSound Clone()
    {
        MelvovexAudioSound temp = new MelvovexAudioSound();
        temp.namet = namet + " (Clone)";
        temp.loop = loop;
        temp.music = music;
        temp.volume = volume;
        temp.volumeAuto = volumeAuto;
        temp.pitch = pitch;
        temp.useDelay = useDelay;
        temp.delay = delay;
        temp.pitch2 = pitch2;
        temp.pitchAuto = pitchAuto;
        temp.pitchRandom = pitchRandom;
        temp.pan = pan;
        temp.panAuto = panAuto;
        temp.extraTriggers = extraTriggers;
        temp.triggers = new List<MelvovexAudioSoundTrigger>();
        for (int i = 0; i < this.triggers.Count; i++)
        {
            temp.triggers.Add(this.triggers[i].Clone());
        }
        temp.cancel = cancel;
        temp.triggerCancels = new List<MelvovexAudioSoundTrigger>();
        for (int i = 0; i < this.triggerCancels.Count; i++)
        {
            temp.triggerCancels.Add(this.triggerCancels[i].Clone());
        }
        temp.clip = clip;
        temp.variationsEnabled = variationsEnabled;
        temp.variations.AddRange(variations);
        temp.version = version;
        return temp;
    }

    public float GetPitch(float _receivedPitch)
    {
        float value = 0;
        if (pitchAuto)
        {
            value = _receivedPitch;
        }
        else if (pitchRandom)
        {
            // Picks a new random pitch between pitch and pitch2 on every call.
            value = UnityEngine.Random.Range(pitch, pitch2);
        }
        else
        {
            value = pitch;
        }
        return value;
    }

    public AudioClip GetClip()
    {
        AudioClip value;
        if (variationsEnabled)
        {
            // Int Range excludes the upper bound, so rand runs from 0 to Count, and Count selects
            // the main clip. Example: 2 variations give {0,1,2}, each one third likely, and 2
            // picks clip.
            int rand = UnityEngine.Random.Range(0, variations.Count + 1);

            if (rand == variations.Count)
            {
                value = clip;
            }
            else
            {
                value = variations[rand];
            }
        }
        else
        {
            value = clip;
        }
        return value;
    }

    public float GetPan(float _receivedPan)
    {
        float value = 0;
        if (panAuto)
        {
            value = _receivedPan;
        }
        else
        {
            value = pan;
        }
        return value;
    }

    /// <summary>
    /// Same calculation as the instance volume but without fades; used for one-shots.
    /// </summary>
    public float GetVolume(float _receivedVolume)
    {
        float value = 0;
        if (volumeAuto)
        {
            value = _receivedVolume;
        }
        else
        {
            value = volume * _receivedVolume;
        }
        value *= music ? MelvovexAudio.musicVolume : MelvovexAudio.sfxVolume;
        return value;
    }

    /// <summary>
    /// True if any of these holds: an active start trigger fades, a cancel trigger fades, the sound
    /// loops, the effective pitch is not 1, cancelling is enabled, or there is a positive delay.
    /// With random pitch, the result can differ between calls.
    /// </summary>
    public bool NeedGameOBject(float _receivedPitch)
    {
        bool value = false;

        bool tempCancel = false;
        if(cancel)
        {
            for (int i = 0; i < this.triggerCancels.Count; i++)
            {
                tempCancel = tempCancel || (this.triggerCancels[i].fade && (this.triggerCancels[i].fadeTime > 0));
            }
        }

        bool tempFade = false;
        for (int i = 0; i < (extraTriggers ? triggers.Count : 1); i++)
        {
            tempFade = tempFade || (this.triggers[i].fade && (this.triggers[i].fadeTime > 0));
        }

        value = value || tempFade;
        value = value || tempCancel;
        value = value || loop;
        value = value || GetPitch(_receivedPitch) != 1;
        value = value || cancel;
        value = value || useDelay && delay > 0;

        return value;
    }

    public void CheckVersion()
    {
        // Example: trigger "hit" with fadein true becomes one list entry {hit, fade true, 1 s}. A
        // cancel trigger is added only when cancel is set.
        if (version == 0)
        {
            triggers = new List<MelvovexAudioSoundTrigger>()
            {
                new MelvovexAudioSoundTrigger()
                {
                    trigger = this.trigger, fade = this.fadein, fadeTime = 1,
                }
            };
            triggerCancels = new List<MelvovexAudioSoundTrigger>();
            if (cancel)
            {
                triggerCancels.Add(new MelvovexAudioSoundTrigger()
                {
                    trigger = this.triggerCancel, fade = this.fadeout, fadeTime = 1,
                });
            }
            version = 1;
        }
    }
}

[Serializable]
public class MelvovexAudioSoundTrigger
{
    public string trigger;
    public bool fade;
    /// <summary>
    /// Fade length in seconds, 1 unless changed.
    /// </summary>
    public float fadeTime = 1;

    public MelvovexAudioSoundTrigger Clone()
    {
        return new MelvovexAudioSoundTrigger()
        {
            trigger = this.trigger,
            fade = this.fade,
            fadeTime = this.fadeTime,
        };
    }
}
