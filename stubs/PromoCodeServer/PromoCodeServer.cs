// Stand-in for the Jarcas Promo Code System: codes from stubs/server/promocodes.txt ("CODE PAYLOAD USESLEFT"),
// uses left kept in promocodes-left.txt in the HOP_ACCOUNTS folder, codes redeemed here in the save folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class PromoCodeServer : MonoBehaviour
{
	public static PromoCodeServer instance;
	public event Action<string> OnCodeRedeemSuccess;
	public event Action<string> OnCodeRedeemFailure;

	void Awake() { instance = this; }

	public void RedeemPromoCode(string code) { StartCoroutine(Redeem(code)); }

	IEnumerator Redeem(string code)
	{
		yield return null;
		string[] entry = File.ReadAllLines(ServerFiles.Find("promocodes.txt")).Select(l => l.Split(' ')).FirstOrDefault(p => p[0] == code);
		string usedPath = Path.Combine(EngineHost.DataFolder, "promocodes-used.txt");
		string leftPath = Path.Combine(Environment.GetEnvironmentVariable("HOP_ACCOUNTS") ?? "accounts/", "promocodes-left.txt");
		Dictionary<string, int> left = File.Exists(leftPath) ? File.ReadAllLines(leftPath).Select(l => l.Split(' ')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
		int uses = 0;
		if (entry != null && !left.TryGetValue(code, out uses)) uses = int.Parse(entry[2]);
		if (entry == null)
			OnCodeRedeemFailure?.Invoke("Error: invalid promo code");
		else if (File.Exists(usedPath) && File.ReadAllLines(usedPath).Contains(code))
			OnCodeRedeemFailure?.Invoke("Error: this code was already redeemed on this device");
		else if (uses <= 0)
			OnCodeRedeemFailure?.Invoke("Error: this code is no longer available");
		else {
			left[code] = uses - 1;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(leftPath)));
			File.WriteAllLines(leftPath, left.Select(e => e.Key + " " + e.Value));
			File.AppendAllLines(usedPath, new[] { code });
			OnCodeRedeemSuccess?.Invoke(entry[1]);
		}
	}
}
