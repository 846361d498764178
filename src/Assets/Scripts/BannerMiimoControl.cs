/*
 * Shows one character prefab as a banner figure that breathes. Setup clones the prefab under this
 * object and marks it as a store character, and LateUpdate rescales the clone each frame from its
 * store curve. The shadow copies that scale. Setup must run before the first LateUpdate, which
 * reads the character it assigns.
 */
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
		GameObject pet = UnityEngine.Object.Instantiate<GameObject>(this.prefab);
		pet.transform.SetParent(base.transform);
		pet.transform.localPosition = Vector3.zero;
		pet.transform.localScale = Vector3.one;
		SpriteRenderer petRenderer = pet.GetComponent<SpriteRenderer>();
		// Adds 20 to the root and direct-child sprites so the clone draws in front. Deeper
		// descendants keep their order.
		petRenderer.sortingOrder += 20;
		for (int i = 0; i < pet.transform.childCount; i++)
		{
			SpriteRenderer childRenderer = pet.transform.GetChild(i).GetComponent<SpriteRenderer>();
			if (childRenderer != null)
			{
				childRenderer.sortingOrder += 20;
			}
		}
		this.character = pet.GetComponent<Character>();
		this.character.store = true;
		this.character.storeFocus = true;
	}

	public void LateUpdate()
	{
		float scaleX = 1f;
		float scaleY = 1f;
		AnimationCurve storeAnim = this.character.storeAnim;
		if (this.breatheLength < 0f)
		{
			this.breatheLength = storeAnim.keys[storeAnim.length - 1].time;
		}
		this.breatheTime = (this.breatheTime + Time.deltaTime) % this.breatheLength;
		scaleX = storeAnim.Evaluate(this.breatheTime);
		// Height samples the curve half a period after width, so one axis peaks as the other dips.
		// With a 2-second curve at time 0.5, width reads 0.5 and height reads 1.5.
		scaleY = storeAnim.Evaluate((this.breatheTime + this.breatheLength * 0.5f) % this.breatheLength);
		// Uses the z scale as the base size, so x and y never compound from the previous frame's
		// values.
		this.character.transform.localScale = new Vector3(this.character.transform.localScale.z * scaleX, this.character.transform.localScale.z * scaleY, this.character.transform.localScale.z);
		this.shadow.localScale = this.character.transform.localScale;
	}
}
