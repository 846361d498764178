// Stand-in for the Unity engine: Time, coroutines and their yields, Input, Screen, Application, Debug.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime { get; internal set; } = 1 / 60f;
		/// <summary>
		/// This returns deltaTime unchanged, whereas Unity smooths it over recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		/// <summary>
		/// This is fixed at 1/60 whatever the real elapsed time, whereas Unity measures the actual
		/// frame time.
		/// </summary>
		public static float unscaledDeltaTime { get { return 1 / 60f; } }
		public static float time { get { return (float)EngineHost.scaledTime; } }
		public static int frameCount { get; internal set; }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; } = true;
	}

	// A running coroutine: a stack of enumerators (a yielded IEnumerator runs nested) and what it waits for.
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal bool done;
		Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object wait;
		int frame;
		double until;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

		internal bool Ready()
		{
			if (frame >= Time.frameCount) return false;
			if (wait is WaitForSeconds) return EngineHost.scaledTime + 1e-6 >= until;
			if (wait is Coroutine) return ((Coroutine)wait).done;
			if (wait is AsyncOperation) return ((AsyncOperation)wait).isDone;
			if (wait is WWW) return ((WWW)wait).isDone;
			return true;
		}

		internal void Step()
		{
			while (stack.Count > 0 && !done)
			{
				IEnumerator e = stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception x) { Debug.LogException(x); break; }
				if (!more) { stack.Pop(); continue; }
				if (e.Current is IEnumerator) { stack.Push((IEnumerator)e.Current); continue; }
				wait = e.Current;
				frame = Time.frameCount;
				if (wait is WaitForSeconds) until = EngineHost.scaledTime + ((WaitForSeconds)wait).seconds;
				return;
			}
			done = true;
		}
	}

	public enum KeyCode { A = 97, D = 100, F = 102, J = 106, K = 107, L = 108, T = 116, Y = 121, RightArrow = 275, LeftArrow = 276 }

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return EngineHost.keysNow.Contains(key); }
		public static bool GetMouseButton(int button) { return button == 0 && EngineHost.mouseDown; }
		public static Vector3 mousePosition { get { return EngineHost.mouse; } }
		/// <summary>
		/// This is always zero, whereas Unity reports the device accelerometer.
		/// </summary>
		public static Vector3 acceleration { get { return Vector3.zero; } }
	}

	public static class Screen
	{
		/// <summary>
		/// This is fixed at 720 by 1280, whereas Unity reports the actual screen size.
		/// </summary>
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
	}

	public enum RuntimePlatform { Android = 11 }
	public enum SystemLanguage { English = 10, French = 14 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum ThreadPriority { Low, BelowNormal, Normal, High = 4 }

	public static class Application
	{
		/// <summary>
		/// Platform and language are fixed here, whereas Unity reports those of the running device.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static NetworkReachability internetReachability
		{
			get { return WWW.server == null ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
		}
		public static int targetFrameRate { get; set; }
		public static ThreadPriority backgroundLoadingPriority { get; set; }

		// The phone leaves the game for the browser and comes back: focus lost next frame, back the frame after.
		public static void OpenURL(string url)
		{
			EngineHost.Report("url: " + url);
			EngineHost.Later(() => { EngineHost.Focus(false); EngineHost.Later(() => EngineHost.Focus(true)); });
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }
		/// <summary>
		/// This draws nothing in this stub.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}
}
