using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Hop.Tests
{
	// Runs the start in-process, in a fresh load context each time so every static of the game and the engine is new.
	public static class Game
	{
		class Context : AssemblyLoadContext
		{
			public Context() : base(true) { }
			protected override Assembly Load(AssemblyName name)
			{
				if (name.Name != "Hop" && name.Name != "Stubs") return null;
				return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
			}
		}

		public static string NewFolder()
		{
			string dir = Path.Combine(Path.GetTempPath(), "hop-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		// Plays the commands and returns what the start printed. HOP_DATA is a fresh folder unless env names one.
		// beforeRun gets the stand-ins' assembly (Stubs), afterRun the game's (Hop), both of this run's context.
		public static string Play(string commands, Dictionary<string, string> env = null, Action<Assembly> beforeRun = null, Action<Assembly> afterRun = null)
		{
			var vars = new Dictionary<string, string> { { "HOP_DATA", NewFolder() }, { "HOP_ACCOUNTS", NewFolder() }, { "HOP_SEED", "1" } };
			if (env != null) foreach (var kv in env) vars[kv.Key] = kv.Value;
			var saved = new Dictionary<string, string>();
			foreach (var kv in vars) { saved[kv.Key] = Environment.GetEnvironmentVariable(kv.Key); Environment.SetEnvironmentVariable(kv.Key, kv.Value); }
			var context = new Context();
			try
			{
				Assembly hop = context.LoadFromAssemblyName(new AssemblyName("Hop"));
				beforeRun?.Invoke(context.LoadFromAssemblyName(new AssemblyName("Stubs")));
				var output = new StringWriter();
				MethodInfo run = hop.GetType("Hop.Player.Program").GetMethod("Run");
				try { Assert.Equal(0, (int)run.Invoke(null, new object[] { new StringReader(commands), output })); }
				catch (TargetInvocationException e) { throw new Exception("the start threw; it printed:\n" + output, e.InnerException); }
				afterRun?.Invoke(hop);
				return output.ToString();
			}
			finally
			{
				context.Unload();
				foreach (var kv in saved) Environment.SetEnvironmentVariable(kv.Key, kv.Value);
			}
		}

		// The screen printed after the last command.
		public static string Last(string output)
		{
			int i = output.LastIndexOf("\n> ");
			return i < 0 ? output : output.Substring(i + 1);
		}

		// What was printed after each command, in order ("> command" first).
		public static string[] Screens(string output)
		{
			return ("\n" + output).Split("\n> ", StringSplitOptions.RemoveEmptyEntries);
		}

		// The screen printed after the nth time that command was given.
		public static string After(string output, string command, int nth = 1)
		{
			int at = -1;
			for (int i = 0; i < nth; i++) at = output.IndexOf("> " + command + "\n", at + 1);
			Assert.True(at >= 0, "no command " + command);
			int end = output.IndexOf("\n> ", at + 1);
			return end < 0 ? output.Substring(at) : output.Substring(at, end - at);
		}

		// A save prepared as the game writes it (SecurePlayerPrefs over PlayerPrefs), before the start reads it.
		public static Action<Assembly> Save(params (string key, long value)[] values)
		{
			return stubs =>
			{
				MethodInfo set = stubs.GetType("SecPlayerPrefs.SecurePlayerPrefs").GetMethod("SetLong");
				foreach (var v in values) set.Invoke(null, new object[] { v.key, v.value });
				stubs.GetType("UnityEngine.PlayerPrefs").GetMethod("Save").Invoke(null, null);
			};
		}

		// The billing stand-in told, by the test alone, that this product is paid.
		public static Action<Assembly> Paid(string product)
		{
			return stubs => stubs.GetType("UnityEngine.Purchasing.BillingStandIn").GetMethod("MarkPaid").Invoke(null, new object[] { product });
		}

		// A saved preference of the game (SaveCentral's), read after the run.
		public static object Saved(Assembly hop, string key)
		{
			object pref = hop.GetType("SaveCentral").GetMethod("GetPref").Invoke(null, new object[] { key });
			return pref.GetType().GetProperty("content").GetValue(pref);
		}
	}
}
