using System;
using UnityEngine;

public class BannerMiimoControl : MonoBehaviour
{
	public Character character;

	public GameObject prefab;

	public Transform shadow;

	private float breatheTime;

	private float breatheLength = -1f;

	public void Setup(int _id)
	{
		this.prefab = Control.instance.characterPrefabs[_id];
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.prefab);
		gameObject.transform.SetParent(base.transform);
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localScale = Vector3.one;
		SpriteRenderer component = gameObject.GetComponent<SpriteRenderer>();
		component.sortingOrder += 20;
		for (int i = 0; i < gameObject.transform.childCount; i++)
		{
			SpriteRenderer component2 = gameObject.transform.GetChild(i).GetComponent<SpriteRenderer>();
			if (component2 != null)
			{
				component2.sortingOrder += 20;
			}
		}
		this.character = gameObject.GetComponent<Character>();
		this.character.store = true;
		this.character.storeFocus = true;
	}

	public void LateUpdate()
	{
		float num = 1f;
		float num2 = 1f;
		AnimationCurve storeAnim = this.character.storeAnim;
		if (this.breatheLength < 0f)
		{
			this.breatheLength = storeAnim.keys[storeAnim.length - 1].time;
		}
		this.breatheTime = (this.breatheTime + Time.deltaTime) % this.breatheLength;
		num = storeAnim.Evaluate(this.breatheTime);
		num2 = storeAnim.Evaluate((this.breatheTime + this.breatheLength * 0.5f) % this.breatheLength);
		this.character.transform.localScale = new Vector3(this.character.transform.localScale.z * num, this.character.transform.localScale.z * num2, this.character.transform.localScale.z);
		this.shadow.localScale = this.character.transform.localScale;
	}
}
