/*
 * Enabling this stops scaled time and pauses the first instance of each of the two sound entries
 * made from the templates at indices 9 and 30. Continue starts a three-step countdown that
 * unpauses them and fades music back in. At zero the object disables itself, which restores time
 * and resets the counter display.
 */
using UnityEngine;

public class Pause : MonoBehaviour
{
	public GameObject label;
	public GameObject[] count;

	MelvovexAudio.MelvovexAudioSoundEntry entry;
	MelvovexAudio.MelvovexAudioSoundEntry entry2;
	public static bool paused = false;

	float time = -1;

	void OnEnable()
	{
		time = -1;
		paused = true;
		Time.timeScale = 0;

		MelvovexAudioSound[] available = MelvovexAudio.instance.data.sounds.ToArray();
		MelvovexAudioSound freq1 = available[9];
		MelvovexAudioSound freq2 = available[30];
		for(int i=0;i<MelvovexAudio.instance.sounds.Count;i++)
		{
			if(MelvovexAudio.instance.sounds[i].template == freq1)
			{
				entry = MelvovexAudio.instance.sounds[i];
			}
			if(MelvovexAudio.instance.sounds[i].template == freq2)
			{
				entry2 = MelvovexAudio.instance.sounds[i];
			}
		}
		if(entry.instances.Count>0)entry.instances[0].Pause();
		if(entry2.instances.Count>0)entry2.instances[0].Pause();
	}

	void OnDisable()
	{
		paused = false;
		Time.timeScale = 1;

		label.SetActive(true);
		count[0].SetActive(false);
		count[1].SetActive(false);
		count[2].SetActive(false);
		Interface.instance.GetComponent<Canvas>().sortingOrder = 20;

		if(Options.music.content)MelvovexAudio.musicVolume = 1;
	}

	public void Continue()
	{
		// Ignored while a countdown runs, so repeated taps don't restart it.
		if(time<0)
		{
			MelvovexAudio.WEvent("button_positive");
			time = 3;
			if(Options.music.content)MelvovexAudio.musicVolume = 0;
			if(entry.instances.Count>0)entry.instances[0].UnPause();
			if(entry2.instances.Count>0)entry2.instances[0].UnPause();
		}
	}

	void Update()
	{
		if(time>0)
		{
			// Uses unscaled time because timeScale is 0; at 1.5x, the three units last 2 seconds.
			time -= Time.unscaledDeltaTime*1.5f;
			if(label.activeSelf)label.SetActive(false);
			// For example, time 2.4 floors to 2, so count[2] shows and number3 plays once as it
			// appears.
			int cc = Mathf.FloorToInt(time);
			for(int i=0;i<count.Length;i++)
			{
				bool active = cc==i;
				if(count[i].activeSelf!=active)
				{
					if(active)MelvovexAudio.WEvent("number"+(i+1));
					count[i].SetActive(active);
				}
			}
			if(Options.music.content)MelvovexAudio.musicVolume = 1-time/3;
			if(time<=0)gameObject.SetActive(false);
		}
	}
}
