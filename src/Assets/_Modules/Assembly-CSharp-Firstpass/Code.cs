/*
 * Promo code entry panel. OnEnable registers the static instance, hooks up CodeStats and clears
 * the field; Continue sends the normalized text, and CodeStats later calls Failure to show a
 * localized error or Success to close the panel and show the store again.
 */
using UnityEngine;

using UnityEngine.UI;

public class Code : MonoBehaviour {
	public InputField field;
	public Text message;
	public Color text1, text2;
	
	public static Code instance;

	public void OnEnable () {
		instance = this;
		CodeStats.Initialize();
		if(field == null){
			// Looks up the children by name when the references are not set.
			field = transform.Find("InputField").GetComponent<InputField>();
			message = transform.Find("message").GetComponent<Text>();
			CodeStats.Initialize();
		}
		field.text = string.Empty;
		message.text = string.Empty;
		message.color = text1;
	}
	public void Failure (int _error) {
		message.text = Localization.GetText("codeerrors", _error);
		message.color = text2;
	}
	
	public void Success () {
		Close();
	}
	
	public void Close () {
		// Destroys the parent object, the whole panel, then shows the store again.
		if(transform != null && transform.parent != null && transform.parent.gameObject != null)Destroy(transform.parent.gameObject);
		Store.instance.transform.parent.gameObject.SetActive(true);
		Store.instance.holder.SetActive(true);
	}
	
	public void Continue () {
		string _c = field.text;
		_c = _c.Trim();
		// " abc " is sent as "ABC".
		_c = _c.ToUpper();

		CodeStats.Redeem(_c);
	}

	public void BackButton () {
		Close();
	}
}
