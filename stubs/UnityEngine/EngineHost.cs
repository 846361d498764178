// Stand-in for the Unity engine (see README): the host side that Unity's player would be.
// The start (src/Player) drives the engine through this class: it runs frames, feeds input,
// registers prefabs and collects what happened (sounds, URLs, share sheets, notifications...).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<Object> pendingDestroy = new List<Object>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
		internal static double scaledTime;
		internal static HashSet<KeyCode> keysNow = new HashSet<KeyCode>();
		static HashSet<KeyCode> keysNext = new HashSet<KeyCode>();
		internal static Vector3 mouse;
		internal static bool mouseDown;
		static List<Action> later = new List<Action>();
		static List<string> reports = new List<string>();
		static GameObject prefabRoot;

		// One frame: Awake/OnEnable already ran on creation; here the actions queued with Later, Start for new
		// behaviours, Update, coroutines, LateUpdate, pending destroys.
		public static void Frame()
		{
			Time.frameCount++;
			Time.deltaTime = 1 / 60f * Time.timeScale;
			scaledTime += Time.deltaTime;
			keysNow = keysNext;
			keysNext = new HashSet<KeyCode>();
			List<Action> now = later;
			later = new List<Action>();
			foreach (Action a in now)
			{
				try { a(); }
				catch (Exception e) { Debug.LogException(e); }
			}
			for (List<MonoBehaviour> fresh; (fresh = Live().FindAll(m => !m.started)).Count > 0;)
				foreach (MonoBehaviour m in fresh) if (m.live && !m.started) { m.started = true; Object.Send(m, "Start"); }
			foreach (MonoBehaviour m in Live()) if (m.live && m.started) Object.Send(m, "Update");
			Resume();
			foreach (MonoBehaviour m in Live()) if (m.live && m.started) Object.Send(m, "LateUpdate");
			while (pendingDestroy.Count > 0)
			{
				List<Object> d = pendingDestroy;
				pendingDestroy = new List<Object>();
				foreach (Object o in d) Object.DestroyNow(o);
			}
		}

		static void Resume()
		{
			foreach (Coroutine c in routines.ToArray())
			{
				if (c.done) continue;
				if (c.owner == null || !c.owner.go.activeInHierarchy) c.done = true;
				else if (c.Ready()) c.Step();
			}
			routines.RemoveAll(c => c.done);
		}

		// Enabled behaviours on active objects, in hierarchy order.
		static List<MonoBehaviour> Live()
		{
			List<MonoBehaviour> l = new List<MonoBehaviour>();
			foreach (GameObject g in roots.ToArray()) Walk(g, l);
			return l;
		}
		static void Walk(GameObject g, List<MonoBehaviour> l)
		{
			if (!g.activeSelf) return;
			foreach (Component c in g.comps) if (c is MonoBehaviour && ((MonoBehaviour)c).live) l.Add((MonoBehaviour)c);
			foreach (Transform k in g.transform.kids) Walk(k.go, l);
		}

		internal static void Focus(bool focus) { foreach (MonoBehaviour m in Live()) Object.Send(m, "OnApplicationFocus", focus); }

		// Frames of 1/60 s unscaled until the given seconds have passed.
		public static void RunSeconds(float seconds) { for (int n = (int)Math.Round(seconds * 60); n > 0; n--) Frame(); }

		// A line for the start to print after the next command ("sound: coin", "url: https://...").
		public static void Report(string line) { reports.Add(line); }
		public static List<string> TakeReports() { List<string> r = reports; reports = new List<string>(); return r; }
		// Runs the action at the start of the next frame (a phone answering later: focus back, share sheet closed).
		public static void Later(Action action) { later.Add(action); }

		// Inactive holder under which prefabs are built; they never get messages.
		public static GameObject PrefabRoot
		{
			get
			{
				if (prefabRoot == null) { prefabRoot = new GameObject("Prefabs", false); prefabRoot.SetActive(false); }
				return prefabRoot;
			}
		}
		// Resources.Load(path) returns this object.
		public static void RegisterPrefab(string path, Object prefab) { prefabs[path] = prefab; }

		// Input for the next frame: Input.GetKeyDown(key) is true during that frame only.
		public static void PressKey(KeyCode key) { keysNext.Add(key); }
		// Input.mousePosition, in screen pixels; Input.GetMouseButton(0) tells whether it is held.
		public static void SetMouse(Vector3 screenPosition, bool held = false) { mouse = screenPosition; mouseDown = held; }

		// Every live scene object (not prefabs, not destroyed), roots first then children in order.
		public static List<GameObject> SceneObjects()
		{
			List<GameObject> all = new List<GameObject>();
			foreach (GameObject g in roots.ToArray()) g.Collect(all);
			return all;
		}

		// HOP_DATA (default "save/"), created on first use.
		public static string DataFolder
		{
			get { string d = Environment.GetEnvironmentVariable("HOP_DATA") ?? "save/"; Directory.CreateDirectory(d); return d; }
		}

		// Save PlayerPrefs (called at quit).
		public static void Quit() { PlayerPrefs.Save(); }
	}
}
