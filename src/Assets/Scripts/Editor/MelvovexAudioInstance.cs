/*
 * Plays one template on its own pooled GameObject and AudioSource, handling start delay, fade-in,
 * fade-out and the return to the pool. The owning entry calls Setup to start it, Replay to revive
 * a fading loop and Cancel to stop it, and calls AudioUpdate every frame to advance timers and
 * volume. semaphore counts starts minus cancels, and stopping begins only when it reaches zero.
 * ReturnObject deactivates the object and hands it back to the manager's freeInstances.
 */
using UnityEngine;

public class MelvovexAudioInstance : MonoBehaviour
{
    private MelvovexAudioSound template;
    private AudioSource source;

    private float receivedPan;
    private float receivedVolume;
    private float receivedPitch;

    /// <summary>
    /// fadeout and fadein hold the seconds still remaining; the Max fields keep the starting length
    /// for the ratio in GetVolume.
    /// </summary>
    private float fadeout;
    private float fadeoutMax;

    private float fadein;
    private float fadeinMax;

    private float delay;

    /// <summary>
    /// Setup and Replay add one, Cancel subtracts one. ReturnObject resets it to 0, so a pooled
    /// object restarts from 0.
    /// </summary>
    public int semaphore;

    private bool paused;

    public void Setup(MelvovexAudioSound _template, float _pan, float _volume, float _pitch, string _trigger)
    {
        if(source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
            source.playOnAwake = false;
        }

        semaphore++;

        template = _template;
        fadeout = 0;
        fadein = 0;
        delay = 0;

        // A fade-in happens only if the trigger that started the sound has fade set; if several
        // triggers match, the last one wins.
        for (int i = 0; i < (template.extraTriggers ? template.triggers.Count : 1); i++)
        {
            if (_trigger == template.triggers[i].trigger && template.triggers[i].fade)
            {
                fadein = template.triggers[i].fadeTime;
                fadeinMax = fadein;
            }
        }

        receivedPan = _pan;
        receivedVolume = _volume;
        receivedPitch = _pitch;

        if (template.useDelay)
        {
            delay = template.delay;
        }
        // Refresh chooses the clip, which may be a random variation, once per Setup.
        Refresh();
        gameObject.SetActive(true);

        // With a positive delay, Play waits until AudioUpdate counts the delay down.
        if (!template.useDelay || delay <= 0)
        {
            source.Play();
        }
    }

    public void Replay(float _pan, float _volume, float _pitch, string _trigger)
    {
        semaphore++;
        // Replay changes playback only while a fade-out is running.
        if (fadeout > 0)
        {
            bool fade = false;
            for (int i = 0; i < (template.extraTriggers ? template.triggers.Count : 1); i++)
            {
                if (template.triggers[i].trigger == _trigger && template.triggers[i].fade)
                {
                    fade = true;
                    fadein = template.triggers[i].fadeTime;
                    fadeinMax = fadein;
                }
            }
            if (fade)
            {
                // Starts the fade-in at the volume already reached. Example: fadeoutMax 2 with 0.5
                // left is 25% volume. A fade time of 1 gives fadein 0.75 of 1, so volume resumes
                // at 25% and rises.
                fadein = fadein * (1 - fadeout / fadeoutMax);
            }
            fadeout = 0;
        }
    }

    private void Refresh()
    {
        source.clip = template.GetClip();
        source.loop = template.loop;
        source.pitch = template.GetPitch(receivedPitch);
        source.volume = GetVolume();
        source.panStereo = template.GetPan(receivedPan);
    }

    public void Pause()
    {
        // While paused, the delay stops counting and a finished non-loop sound is not returned.
        paused = true;
        source.Pause();
    }

    public void UnPause()
    {
        paused = false;
        source.UnPause();
    }

    public void Cancel(string _trigger)
    {
        semaphore--;
        if (semaphore <= 0)
        {
            float fade = 0;
            for (int j = 0; j < template.triggerCancels.Count; j++)
            {
                if (_trigger == template.triggerCancels[j].trigger && template.triggerCancels[j].fade)
                {
                    fade = template.triggerCancels[j].fadeTime;
                }
            }
            // A sound still waiting for its delay is returned at once instead of fading. If
            // several cancel triggers match, the last one's fade time is used.
            if (fade > 0 && delay <= 0)
            {
                fadeout = fade;
                fadeoutMax = fadeout;
            }
            else
            {
                ReturnObject();
            }
        }
    }

    /// <summary>
    /// Example: template volume 0.5 (not auto) times a received 0.8 gives 0.4. With 0.25 s of a 1 s
    /// fade-in left, that becomes 0.3, then it is scaled by sfxVolume. Fade-in takes priority over
    /// fade-out.
    /// </summary>
    public float GetVolume()
    {
        float value = 0;
        if (template.volumeAuto)
        {
            value = receivedVolume;
        }
        else
        {
            value = template.volume * receivedVolume;
        }
        if (fadein > 0)
        {
            value *= 1 - fadein / fadeinMax;
        }
        else if (fadeout > 0)
        {
            value *= fadeout / fadeoutMax;
        }
        value *= template.music ? MelvovexAudio.musicVolume : MelvovexAudio.sfxVolume;

        return value;
    }

    public void ReturnObject()
    {
        semaphore = 0;
        gameObject.SetActive(false);
        MelvovexAudio.instance.freeInstances.Add(this);
    }

    public void AudioUpdate(float _deltaTime)
    {
        if (template.useDelay && delay > 0)
        {
            if (!paused)
            {
                delay -= _deltaTime;
                // Playback starts once the delay has run out, unless the source is already playing
                // or fading out.
                if (delay <= 0 && !source.isPlaying && fadeout <= 0)
                {
                    source.Play();
                }
            }
        }
        else
        {
            if (fadeout > 0)
            {
                fadeout -= _deltaTime;
                if (fadeout <= 0)
                {
                    ReturnObject();
                }
            }
            else if (!template.loop && !source.isPlaying && !paused)
            {
                ReturnObject();
            }

            if (fadein > 0)
            {
                fadein -= _deltaTime;
            }

            // Volume is recomputed every frame after the delay, so fades and changes to the global
            // volume take effect.
            source.volume = GetVolume();
        }
    }
}
