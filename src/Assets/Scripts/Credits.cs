/*
 * Runs the credits screen. On the first Update it sizes a spacer to rt's height minus the header
 * heights. It then shrinks that spacer at 30 units per second, and after that scrolls the content
 * up at the same rate until the bottom is reached. Skip jumps straight to the end. The two social
 * buttons try an app link first and fall back to a web page.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Credits : MonoBehaviour
{
	public LayoutElement hideSpace;

	public RectTransform rt;

	public RectTransform[] header;

	public ScrollRect sRect;

	public GameObject skipButton;

	public CanvasGroup cgroup;

	public MeshRenderer logoRenderer;

	private bool finit;

	private bool inited;

	private int reset;

	private bool leftApp;

	private void OnEnable()
	{
		this.sRect.verticalNormalizedPosition = 1f;
	}

	public void Skip()
	{
		this.hideSpace.preferredHeight = 0f;
		this.cgroup.interactable = true;
		this.finit = true;
		// The scroll snaps to the bottom on the second Update after this call, not immediately.
		this.reset = 2;
	}

	public void Back()
	{
		Interface.instance.CreditsBackToOptions();
	}

	public void Web()
	{
		Application.OpenURL("http://www.candygame.example");
	}

	public void NormalTwitter()
	{
		base.StartCoroutine(this.OpenTwitterPage());
	}

	public void NormalFacebook()
	{
		base.StartCoroutine(this.OpenFacebookPage());
	}

	private IEnumerator OpenFacebookPage()
	{
		this.leftApp = false;
		Application.OpenURL("fb://page/1000000000000001");
		// If the app regains focus within these 2 seconds, OnApplicationFocus sets leftApp and the
		// web fallback is skipped. Otherwise the web page is opened.
		yield return new WaitForSeconds(2f);
		if (!this.leftApp)
		{
			Application.OpenURL("https://www.facebook.com/ExampleStudioPage/");
		}
		this.leftApp = false;
		yield break;
	}

	private IEnumerator OpenTwitterPage()
	{
		this.leftApp = false;
		Application.OpenURL("twitter:///user?screen_name=ExampleStudioPage");
		yield return new WaitForSeconds(2f);
		if (!this.leftApp)
		{
			Application.OpenURL("https://www.twitter.com/ExampleStudioPage/");
		}
		this.leftApp = false;
		yield break;
	}

	private void OnApplicationFocus(bool status)
	{
		if (status)
		{
			this.leftApp = true;
		}
	}

	private void Update()
	{
		if (this.skipButton.activeSelf != !this.finit)
		{
			this.skipButton.SetActive(!this.finit);
		}
		if (this.reset > 0)
		{
			this.reset--;
			if (this.reset == 0)
			{
				this.sRect.verticalNormalizedPosition = 0f;
			}
		}
		if (!this.inited)
		{
			float headerHeight = 0f;
			for (int i = 0; i < this.header.Length; i++)
			{
				headerHeight += this.header[i].sizeDelta.y;
			}
			this.logoRenderer.material.SetFloat("_Min", this.sRect.transform.position.y);
			this.hideSpace.preferredHeight = this.rt.rect.height - headerHeight;
			this.inited = true;
		}
		else if (!this.finit)
		{
			if (this.hideSpace.preferredHeight > 0f)
			{
				this.hideSpace.preferredHeight = Mathf.Clamp(this.hideSpace.preferredHeight - Time.deltaTime * 30f, 0f, float.MaxValue);
				this.cgroup.interactable = true;
			}
			else
			{
				this.sRect.content.anchoredPosition3D += Vector3.up * Time.deltaTime * 30f;
				// Clamping stops the scroll at 0, and reaching 0 ends the automatic scroll.
				this.sRect.verticalNormalizedPosition = Mathf.Clamp01(this.sRect.verticalNormalizedPosition);
				if (this.sRect.verticalNormalizedPosition <= 0f)
				{
					this.finit = true;
				}
			}
		}
	}
}
