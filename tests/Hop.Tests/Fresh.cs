using System;
using System.IO;
using UnityEngine;

namespace Hop.Tests
{
	// The game's statics as Scenario.DoStart sets them up, over an empty save in a new folder, without the scene.
	static class Fresh
	{
		public static void Save()
		{
			foreach (string v in new[] { "HOP_DATA", "HOP_ACCOUNTS" })
				Environment.SetEnvironmentVariable(v, Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "hop-unit-" + Guid.NewGuid().ToString("N"))).FullName);
			SecPlayerPrefs.SecurePlayerPrefs.DeleteAll();
			Reload();
		}

		// A restart over the same save.
		public static void Reload()
		{
			if (Scenario.instance == null)
			{
				GameObject holder = new GameObject("Scene");
				holder.SetActive(false);
				Scenario.instance = holder.AddComponent<Scenario>();
				Control.instance = Scenario.instance.control = holder.AddComponent<Control>();
				Control.instance.characterPrefabs = new GameObject[82];
				new GameObject("MelvovexAudio").AddComponent<MelvovexAudio>();
			}
			CloudSave.hopSave = CloudSave.ssSave = null;
			Localization.texts = null;
			SaveCentral.Initialize();
			Options.Initialize();
			Control.instance.DoAwake();
			QuestControl.Initialize();
			GiftSystem.Initialize();
		}
	}
}
