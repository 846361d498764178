// Stand-in for the Unity engine: audio plays nothing; each clip that would be heard is reported to the start.
namespace UnityEngine
{
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool playOnAwake = true, loop, mute;
		public float volume = 1, pitch = 1, panStereo;
		bool playing;
		public bool isPlaying { get { return playing; } }

		static void Heard(AudioClip c, float v) { if (c != null && v > 0) EngineHost.Report("sound: " + c.name); }
		public void Play() { playing = true; if (!mute) Heard(clip, volume); }
		public void PlayOneShot(AudioClip c, float volumeScale) { if (!mute) Heard(c, volume * volumeScale); }
		public void Pause() { playing = false; }
		public void UnPause() { playing = true; }
	}
}
