/*
 * Drives the built scene from text commands in place of a real player. Run builds the scene, reads
 * one command per line, echoes it, runs it through Execute and prints the screen. Each command
 * ends by advancing simulated 60 fps frames through EngineHost, so the game reacts as if that much
 * time had passed. Buttons are found by name and clicked through onClick; other objects get
 * Unity's OnMouse messages by reflection, with the mouse position set first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Hop.Player
{
	// The start: what Unity's player does (scene, frames, touches), driven by typed commands.
	public static class Program
	{
		/// <summary>
		/// Seconds simulated after a command: hop for left and right (15 frames), settle for the
		/// rest (30 frames).
		/// </summary>
		const float settle = 0.5f, hop = 0.25f;

		static int Main() { return Run(Console.In, Console.Out); }

		public static int Run(TextReader input, TextWriter output)
		{
			Scene.Build();
			string line;
			while ((line = input.ReadLine()) != null)
			{
				line = line.Trim();
				// Blank lines and lines starting with # are skipped without echo, so a script can
				// carry notes.
				if (line.Length == 0 || line.StartsWith("#")) continue;
				int sp = line.IndexOf(' ');
				// Splits at the first space only: "type hello world" gives cmd "type" and arg
				// "hello world".
				string cmd = sp < 0 ? line : line.Substring(0, sp), arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
				// quit stops reading before the echo; the engine is still shut down below.
				if (cmd == "quit") break;
				output.WriteLine("> " + line);
				try
				{
					// A rejected command skips the screen print. An exception is logged and the
					// screen is still printed.
					if (!Execute(cmd, arg, output)) continue;
				}
				catch (Exception e) { Console.Error.WriteLine(e); }
				Screen.Print(output);
			}
			EngineHost.Quit();
			output.Flush();
			return 0;
		}

		static bool Execute(string cmd, string arg, TextWriter output)
		{
			switch (cmd)
			{
				case "left": Press("TouchLeft", output); break;
				case "right": Press("TouchRight", output); break;
				case "tap": Tap(arg, output); break;
				case "key":
					KeyCode key;
					// Key names are matched without regard to case, so "space" finds
					// KeyCode.Space.
					if (!Enum.TryParse(arg, true, out key)) { output.WriteLine("unknown key: " + arg); return false; }
					EngineHost.PressKey(key);
					break;
				case "drag":
					int n;
					if (!int.TryParse(arg, out n)) { output.WriteLine("drag needs a number of pets"); return false; }
					Drag(n, output);
					break;
				case "type":
					InputField field = Find<InputField>(f => true);
					if (field == null) output.WriteLine("no input field to type into");
					else field.text = arg;
					break;
				case "wait":
					float s;
					// Invariant culture makes "0.5" parse the same on any locale.
					if (!float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out s)) { output.WriteLine("wait needs seconds"); return false; }
					Frames(s);
					// wait advances exactly its own time and skips the settle frames below.
					return true;
				// show only prints the screen, advancing no frames.
				case "show": return true;
				default:
					output.WriteLine("unknown command: " + cmd + " (left, right, key K, tap NAME, drag N, type TEXT, wait S, show, quit)");
					return false;
			}
			Frames(cmd == "left" || cmd == "right" ? hop : settle);
			return true;
		}

		// Frames of 1/60 s; an exception inside a frame is logged and the game goes on, as in Unity.
		public static void Frames(float seconds)
		{
			// Rounds to whole frames: 0.25 s gives 15 frames, 0.01 s gives 1, and 0.005 s gives
			// none.
			for (int i = Mathf.RoundToInt(seconds * 60f); i > 0; i--) Frame();
		}

		static void Frame()
		{
			// Catching per frame keeps one failing frame from ending the whole run.
			try { EngineHost.Frame(); }
			catch (Exception e) { Console.Error.WriteLine(e); }
		}

		/// <summary>
		/// Returns the first match in SceneObjects order among active objects; "type" uses this
		/// with an always-true test to pick the first active InputField.
		/// </summary>
		static T Find<T>(Predicate<T> match) where T : Component
		{
			foreach (GameObject go in EngineHost.SceneObjects())
			{
				T c = go.GetComponent<T>();
				if (c != null && go.activeInHierarchy && match(c)) return c;
			}
			return null;
		}

		// The active enabled button of that name on the topmost canvas (ties: the last one).
		static Button FindButton(string name)
		{
			Button best = null;
			int bestOrder = int.MinValue;
			foreach (GameObject go in EngineHost.SceneObjects())
			{
				if (go.name != name || !go.activeInHierarchy) continue;
				Button b = go.GetComponent<Button>();
				if (b == null || !b.enabled || !b.interactable) continue;
				int order = Screen.CanvasOrder(go.transform);
				// Using >= lets a later button replace an earlier one on the same canvas order.
				if (order >= bestOrder) { best = b; bestOrder = order; }
			}
			return best;
		}

		static void Press(string name, TextWriter output)
		{
			Button b = FindButton(name);
			if (b == null) output.WriteLine("nothing to press: " + name);
			else b.onClick.Invoke();
		}

		static void Tap(string name, TextWriter output)
		{
			Button b = FindButton(name);
			// A pressable button wins; only when none matches is a plain object tapped.
			if (b != null) { b.onClick.Invoke(); return; }
			foreach (GameObject go in EngineHost.SceneObjects())
			{
				// Also matches instantiated copies, whose names end in "(Clone)".
				if (!go.activeInHierarchy || (go.name != name && go.name != name + "(Clone)")) continue;
				// The mouse is placed on the object's screen position first, so handlers that read
				// it see the tap there.
				EngineHost.SetMouse(Screen.ToScreen(go.transform.position));
				Send(go, "OnMouseDown");
				Send(go, "OnMouseUp");
				return;
			}
			output.WriteLine("nothing to tap: " + name);
		}

		// Unity's OnMouse* messages: every behaviour of the object that has the method.
		static void Send(GameObject go, string message)
		{
			foreach (MonoBehaviour m in go.GetComponents<MonoBehaviour>())
			{
				// Walks from the concrete type up to MonoBehaviour, so private handlers declared
				// on a base class are also found.
				for (Type t = m.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					MethodInfo mi = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
					if (mi == null) continue;
					// Reflection wraps handler exceptions; the inner one is logged and the
					// remaining components still get the message.
					try { mi.Invoke(m, null); }
					catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
					// Stops at the most derived declaration, so an overridden handler runs once
					// and not again from the base.
					break;
				}
			}
		}

		// Swipe the store by n pets: the store reads x mirrored (Screen.width - x), 2 world units a pet.
		static void Drag(int n, TextWriter output)
		{
			Store store = Find<Store>(s => s.enabled);
			if (store == null) { output.WriteLine("no store to drag"); return; }
			Camera cam = Camera.main;
			Vector3 start = new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0f);
			// World units per screen pixel, measured one pixel right of the centre.
			float unitsPerPixel = cam.ScreenToWorldPoint(start + Vector3.right).x - cam.ScreenToWorldPoint(start).x;
			// Moves left by 2n units in pixels; at 0.01 units per pixel, n = 1 is a 200-pixel
			// swipe, and a negative n swipes right.
			Vector3 end = start - Vector3.right * (2f * n / unitsPerPixel);
			EngineHost.SetMouse(start);
			Send(store.gameObject, "OnMouseDown");
			const int steps = 10;
			// Ten steps, each followed by a frame, so the store sees a moving finger rather than a
			// jump.
			for (int i = 1; i <= steps; i++)
			{
				EngineHost.SetMouse(Vector3.Lerp(start, end, i / (float)steps));
				Send(store.gameObject, "OnMouseDrag");
				Frame();
			}
			// One more drag at the end position before release.
			Send(store.gameObject, "OnMouseDrag");
			Send(store.gameObject, "OnMouseUp");
		}
	}
}
