/*
 * Keeps a static account session with a remote database. Check throttles logins to once per 900
 * seconds unless forced, and Login raises processing and starts the login coroutine along with a
 * 10 second watchdog. When the login reports invalid credentials, the registration form is
 * downloaded, filled using the current id as both username and password, registered, and login is
 * retried. A successful login downloads the account fields, picks the "hop" and "sweetsins"
 * fields, and merges through SaveCentral. Errors move lastTime so a retry becomes due after half
 * the interval, and SetProcessing(false) fires both the persistent and the one-shot callbacks.
 */
using UnityEngine;
using System.Collections;
using System;

public static class CloudSave {
	/// <summary>
	/// Seconds between unforced checks.
	/// </summary>
	private const float interTime = 900f;
	
	public static int id = -1;
	static float lastTime = -1f;
	public static bool logged;
	public static bool newGame = true;
	
	public static AS_AccountInfo account;
	public static AS_MySQLField hopSave;
	public static AS_MySQLField ssSave;
	
	public static void Init () {
		account = new AS_AccountInfo();
	}
	
	public static void Connected () {
		if(account == null){
			Init();
		}
		if(Overveil.allowed || Options.instance != null){
			Check(true);
		}else{
			// A negative lastTime is replaced on the next Check, making that check due at once.
			lastTime = -interTime;
		}
	}
	
	static string lastId = string.Empty;
	public static bool firstSSCheck = true;
	public static void CheckSSFirst () {
		// Runs at most once, only before the game starts and outside the tutorial.
		if(!Control.instance.gameStarted && firstSSCheck && !SaveCentral.GetBool("doTutorial")){
			int[] received = Unlocks.pendingSS;
			if(ServerConfigs.hadConnection && ssSave != null && !string.IsNullOrEmpty(ssSave.stringValue) && received.Length > 0){
				firstSSCheck = false;
				Interface.instance.UnlockSequence(Unlocks.pendingSS, false, Unlock.Sequence.Origin.SplashSS);
			}
		}
	}

	public static bool Check (bool force = false, Action<bool> _action = null) {
		
		if(account == null){
			Init();
		}
		if(lastTime < 0f){
			// Sets lastTime so that Time.time - lastTime equals interTime, so the first unforced
			// check passes.
			lastTime = Time.time - interTime;
		}
		// The callback is queued even when no login starts; it fires at the next ProcessEnd and is
		// then cleared.
		actionEndTemp += _action;
		bool start = false;
		if(!processing){
			if(force || Time.time - lastTime >= interTime){
				// Prefers GCenter.id and falls back to SaveCentral.currentID; with neither,
				// nothing starts and false is returned.
				lastId = GCenter.id;
				if(string.IsNullOrEmpty(lastId)){
					lastId = SaveCentral.currentID;
				}
				if(!string.IsNullOrEmpty(lastId)){
					start = true;
					Login(lastId, lastId);
				}
			}
		}
		return start;
	}
	public static bool processing;
	static event Action<bool> actionEnd;
	static Action<bool> actionEndTemp;

	
	public static void RegisterActionEnd (Action<bool> _action) {
		actionEnd += _action;
	}
	
	static AS_CoroutineCaller deadCaller;
	public static IEnumerator DeadTrigger (AS_CoroutineCaller _caller) {
		yield return new WaitForSeconds(10f);
		// Only the newest watchdog can end processing; an older one from an earlier Login sees
		// deadCaller changed and only destroys itself.
		if(processing && _caller == deadCaller){
			SetProcessing(false, false);
		}
		AS_Methods.Destroy(_caller);
	}
	
	public static void SetProcessing (bool _mode, bool _success) {
		// The camera's second child and the end callbacks react only to a real change of mode.
		if(_mode != processing){
			Camera.main.transform.GetChild(1).gameObject.SetActive(_mode);
			if(!_mode){
				ProcessEnd(_success);
			}
		}
		processing = _mode;
	}
	
	static void ProcessEnd (bool _success) {
		if(actionEnd != null){
			actionEnd(_success);
		}
		if(actionEndTemp != null){
			// One-shot callbacks are cleared after firing, while those from RegisterActionEnd
			// stay.
			actionEndTemp(_success);
			actionEndTemp = null;
		}
	}
	
	static void Login (string _user, string _token) {
		SetProcessing(true,false);
		AS_CoroutineCaller _caller = AS_CoroutineCaller.Create();
		_caller.StartCoroutine(
			AS_Login.TryToLogin(
				_user,
				_token,
				(string value) => 
				{
					AS_Methods.Destroy(_caller);
					LoginAttempted(value);
				}
			)
		);
		AS_CoroutineCaller _deadCaller = AS_CoroutineCaller.Create();
		deadCaller = _deadCaller;
		_deadCaller.StartCoroutine(
			DeadTrigger(_deadCaller)
		);

	}
	
	static void LoginAttempted(string callbackMessage)
	{
		if(AS_ErrorHandling.IsAnError(callbackMessage))
		{
			// This exact error text starts registration; processing stays on through the whole
			// chain.
			if(callbackMessage == "Error: Invalid Username / Password")
			{
				Debug.Log("REGISTER");
				AS_MySQLFieldMethods.TryToDownloadRegistrationForm(
					account,
					(string message) => { RegistrationFormDownloaded(message); }
				);
			}
			else
			{
				// Other failures leave half the interval, 450 s, before an unforced Check
				// succeeds.
				lastTime = Time.time - interTime*0.5f;
				SetProcessing(false,false);
			}
		}
		else
		{
			// A non-error reply is read as the numeric account id.
			int id = System.Convert.ToInt32(callbackMessage);
			OnSuccessfulLogin(id);		
		}
	}
	
	static void OnSuccessfulLogin(int _id)
	{
		logged = true;
		id = _id;
		AS_MySQLFieldMethods.TryToDownload(
			account,
			_id,
			(string message) => { AccountInfoDownloaded(message); }
		);
	}
	
	static void RegistrationAttempted(string callbackMessage)
	{
		if(AS_ErrorHandling.IsAnError(callbackMessage))
		{
			Debug.Log(callbackMessage);
			lastTime = Time.time - interTime*0.5f;
			SetProcessing(false,false);
		}
		else
		{
			Debug.Log("REGISTERED");
			Debug.Log(account.customInfo.entryGame);
			// Logs in again with the same id now that the account exists.
			Login(lastId, lastId);
		}
	}
	
	static void RegistrationFormDownloaded(string callbackMessage)
	{
		if(AS_ErrorHandling.IsAnError(callbackMessage))
		{
			Debug.Log("REGISTRATION FAILED: " + callbackMessage);
			lastTime = Time.time - interTime*0.5f;
			SetProcessing(false,false);
		}
		else
		{
			foreach(AS_MySQLField _field in account.fields)
			{
				// Skips these columns; the rest are matched by substring of the lower-cased name,
				// so one field can match several rules.
				if(_field.name.ToLower() == "id" || _field.name.ToLower() == "custominfo" || _field.name.ToLower() == "isactive")
				{
					continue;
				}
				
				if(_field.name.ToLower().Contains("username"))
				{
					_field.stringValue = lastId;
				}
				if(_field.name.ToLower().Contains("password"))
				{
					_field.stringValue = lastId;
				}
				if(_field.name.ToLower().Contains("hop"))
				{
					hopSave = _field;
				}
				if(_field.name.ToLower().Contains("sweetsins"))
				{
					ssSave = _field;
				}
			}
			AS_MySQLFieldMethods.TryToRegister(
				account,
				(string message) => { RegistrationAttempted(message); }
			);
		}
	}
	
	public static void Save () {
		// Uploads the current field values under the logged-in id; the reply only passes through
		// an empty error check.
		AS_MySQLFieldMethods.TryToUpload(account, id, (string message) => { AccountInfoUploaded(message); });
	}
	
	static void AccountInfoUploaded(string message)
	{
		if(message.ToLower().Contains("error"))
		{
		}
	}
	
	static void AccountInfoDownloaded(string message)
	{
		if(message.ToLower().Contains("error"))
		{
			lastTime = Time.time - interTime*0.5f;
			SetProcessing(false,false);
		}
		else
		{
			foreach(AS_MySQLField _field in account.fields)
			{
				if(_field.name.ToLower().Contains("hop"))
				{
					hopSave = _field;
				}
				if(_field.name.ToLower().Contains("sweetsins"))
				{
					ssSave = _field;
				}
			}
			// Marks a successful sync, so the next unforced check comes 900 s later.
			lastTime = Time.time;
			SaveCentral.Merge(lastId);
		}
	}
}
