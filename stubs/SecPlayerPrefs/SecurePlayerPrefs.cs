// Stand-in for the "Secure PlayerPrefs" plug-in (as the game extends it: defaults, longs, Initialize):
// keys and values are XOR-ciphered and hex-written over UnityEngine.PlayerPrefs, so the file holds no plain text.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace SecPlayerPrefs
{
	public static class SecurePlayerPrefs
	{
		static byte[] pad;

		public static void Initialize() { pad = Encoding.UTF8.GetBytes("Hop.SecurePlayerPrefs"); }

		static byte[] Cipher(byte[] data)
		{
			if (pad == null) Initialize();
			for (int i = 0; i < data.Length; i++) data[i] ^= pad[i % pad.Length];
			return data;
		}

		static string Enc(string s) { return Convert.ToHexString(Cipher(Encoding.UTF8.GetBytes(s))); }
		static string Dec(string s) { return Encoding.UTF8.GetString(Cipher(Convert.FromHexString(s))); }

		static string Get(string key)
		{
			string k = Enc(key);
			return PlayerPrefs.HasKey(k) ? Dec(PlayerPrefs.GetString(k)) : null;
		}
		static void Set(string key, string value) { PlayerPrefs.SetString(Enc(key), Enc(value)); }

		public static bool HasKey(string key) { return PlayerPrefs.HasKey(Enc(key)); }
		public static void DeleteAll() { PlayerPrefs.DeleteAll(); }

		public static int GetInt(string key, int def) { string v = Get(key); return v == null ? def : int.Parse(v, CultureInfo.InvariantCulture); }
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static long GetLong(string key, long def) { string v = Get(key); return v == null ? def : long.Parse(v, CultureInfo.InvariantCulture); }
		public static void SetLong(string key, long value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static float GetFloat(string key, float def) { string v = Get(key); return v == null ? def : float.Parse(v, CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
		public static string GetString(string key, string def) { return Get(key) ?? def; }
		public static void SetString(string key, string value) { Set(key, value); }
	}
}
