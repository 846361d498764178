// Stand-in for the Unity engine: audio plays nothing; each clip that would be heard is reported to the start.
namespace UnityEngine
{
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool playOnAwake = true, loop, mute;
		public float pitch = 1, panStereo;
		float level = 1;
		bool playing, heard;
		/// <summary>
		/// Stays true until Pause, unlike Unity, which clears it when the clip ends.
		/// </summary>
		public bool isPlaying { get { return playing; } }
		// A playing clip is heard once its volume rises above 0 (music that fades in, options loaded later).
		public float volume { get { return level; } set { level = value; if (playing && !heard) Play(); } }

		static bool Heard(AudioClip c, float v) { if (c == null || v <= 0) return false; EngineHost.Report("sound: " + c.name); return true; }
		public void Play() { playing = true; heard = !mute && Heard(clip, level); }
		public void PlayOneShot(AudioClip c, float volumeScale) { if (!mute) Heard(c, volume * volumeScale); }
		public void Pause() { playing = false; }
		public void UnPause() { playing = true; }
	}
}
