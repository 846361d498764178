// Stand-in for the Unity engine (see README): the host side that Unity's player would be.
// The start (src/Player) drives the engine through this class: it runs frames, feeds input,
// registers prefabs and collects what happened (sounds, URLs, share sheets, notifications...).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineHost
	{
		// One frame: Awake/OnEnable already ran on creation; here Start for new behaviours, Update,
		// coroutines, LateUpdate, pending destroys, then OnApplicationFocus messages queued by OpenURL.
		public static void Frame() { throw new NotImplementedException(); }

		// Frames of 1/60 s unscaled until the given seconds have passed.
		public static void RunSeconds(float seconds) { throw new NotImplementedException(); }

		// A line for the start to print after the next command ("sound: coin", "url: https://...").
		public static void Report(string line) { throw new NotImplementedException(); }
		public static List<string> TakeReports() { throw new NotImplementedException(); }

		// Inactive holder under which prefabs are built; they never get messages.
		public static GameObject PrefabRoot { get { throw new NotImplementedException(); } }
		// Resources.Load(path) returns this object.
		public static void RegisterPrefab(string path, Object prefab) { throw new NotImplementedException(); }

		// Input for the next frame: Input.GetKeyDown(key) is true during that frame only.
		public static void PressKey(KeyCode key) { throw new NotImplementedException(); }
		// Input.mousePosition, in screen pixels.
		public static void SetMouse(Vector3 screenPosition) { throw new NotImplementedException(); }

		// Every live scene object (not prefabs, not destroyed), roots first then children in order.
		public static List<GameObject> SceneObjects() { throw new NotImplementedException(); }

		// HOP_DATA (default "save/"), created on first use.
		public static string DataFolder { get { throw new NotImplementedException(); } }

		// Save PlayerPrefs (called at quit).
		public static void Quit() { throw new NotImplementedException(); }
	}
}
