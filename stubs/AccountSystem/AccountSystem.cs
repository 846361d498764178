// Stand-in for the "Account System" asset (AS_*: Unity client of a PHP/MySQL account server): the server's table is
// accounts.json in the folder named by HOP_ACCOUNTS (default accounts/), which several save folders can share.
// Each request takes a frame, as a web request would, then calls back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

[Serializable]
public class AS_CustomInfo { public string entryGame; }

[Serializable]
public class AS_MySQLField
{
	public string name;
	public string stringValue;
	public AS_MySQLField(string _name, string _value) { name = _name; stringValue = _value; }
}

[Serializable]
public class AS_AccountInfo
{
	public List<AS_MySQLField> fields = new List<AS_MySQLField>();
	public AS_CustomInfo customInfo = new AS_CustomInfo();
}

public class AS_CoroutineCaller : MonoBehaviour
{
	public static AS_CoroutineCaller Create() { return new GameObject("AS_CoroutineCaller").AddComponent<AS_CoroutineCaller>(); }
}

public static class AS_Methods
{
	public static void Destroy(this AS_CoroutineCaller caller) { UnityEngine.Object.Destroy(caller.gameObject); }
}

public static class AS_ErrorHandling
{
	public static bool IsAnError(this string message) { return message.ToLower().Contains("error"); }
}

static class AS_Server
{
	public static readonly string[] columns = { "id", "username", "password", "custominfo", "isactive", "hopsave", "sweetsinsprogress" };
	static string FilePath { get { return Path.Combine(Environment.GetEnvironmentVariable("HOP_ACCOUNTS") ?? "accounts/", "accounts.json"); } }

	public static List<Dictionary<string, string>> Load()
	{
		return File.Exists(FilePath) ? JsonSerializer.Deserialize<List<Dictionary<string, string>>>(File.ReadAllText(FilePath)) : new List<Dictionary<string, string>>();
	}

	public static void Save(List<Dictionary<string, string>> accounts)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
		File.WriteAllText(FilePath, JsonSerializer.Serialize(accounts));
	}

	public static void Write(AS_AccountInfo info, Dictionary<string, string> account)
	{
		foreach (AS_MySQLField field in info.fields)
			if (field.name != "id") account[field.name] = field.name == "custominfo" ? info.customInfo.entryGame : field.stringValue;
	}

	public static void Request(Func<string> work, Action<string> callback)
	{
		AS_CoroutineCaller caller = AS_CoroutineCaller.Create();
		caller.StartCoroutine(Answer(caller, work, callback));
	}

	static IEnumerator Answer(AS_CoroutineCaller caller, Func<string> work, Action<string> callback)
	{
		yield return null;
		string message = work();
		AS_Methods.Destroy(caller);
		callback(message);
	}
}

public static class AS_Login
{
	public static IEnumerator TryToLogin(string username, string password, Action<string> callback, string hostUrl = null)
	{
		yield return null;
		Dictionary<string, string> account = AS_Server.Load().Find(a => a["username"] == username && a["password"] == password);
		callback(account != null ? account["id"] : "Error: Invalid Username / Password");
	}
}

public static class AS_MySQLFieldMethods
{
	public static void TryToDownloadRegistrationForm(this AS_AccountInfo info, Action<string> callback, string php = null)
	{
		AS_Server.Request(() => {
			info.fields = AS_Server.columns.Select(c => new AS_MySQLField(c, string.Empty)).ToList();
			return "Registration form downloaded";
		}, callback);
	}

	public static void TryToRegister(this AS_AccountInfo info, Action<string> callback, string php = null)
	{
		AS_Server.Request(() => {
			List<Dictionary<string, string>> accounts = AS_Server.Load();
			Dictionary<string, string> account = new Dictionary<string, string>();
			foreach (string c in AS_Server.columns) account[c] = string.Empty;
			AS_Server.Write(info, account);
			account["id"] = (accounts.Count == 0 ? 1 : accounts.Max(a => int.Parse(a["id"])) + 1).ToString();
			account["isactive"] = "1";
			accounts.Add(account);
			AS_Server.Save(accounts);
			return "Registration successful";
		}, callback);
	}

	public static void TryToDownload(this AS_AccountInfo info, int accountId, Action<string> callback, string php = null)
	{
		AS_Server.Request(() => {
			Dictionary<string, string> account = AS_Server.Load().Find(a => a["id"] == accountId.ToString());
			if (account == null) return "Error: No account with id " + accountId;
			info.fields = AS_Server.columns.Select(c => new AS_MySQLField(c, account[c])).ToList();
			info.customInfo.entryGame = account["custominfo"];
			return "Account info downloaded";
		}, callback);
	}

	public static void TryToUpload(this AS_AccountInfo info, int accountId, Action<string> callback, string php = null)
	{
		AS_Server.Request(() => {
			List<Dictionary<string, string>> accounts = AS_Server.Load();
			Dictionary<string, string> account = accounts.Find(a => a["id"] == accountId.ToString());
			if (account == null) return "Error: No account with id " + accountId;
			AS_Server.Write(info, account);
			AS_Server.Save(accounts);
			return "Account info uploaded";
		}, callback);
	}
}
