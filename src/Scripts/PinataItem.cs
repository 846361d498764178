/*
 * Items join a shared list on Awake; a click removes one and hands it to the pinata, else to
 * Unlock.
 */
using System.Collections.Generic;
using UnityEngine;

public class PinataItem : MonoBehaviour
{
	public static int activeItems;
	public static List<PinataItem> items = new List<PinataItem>();

	public int value;

	void Awake()
	{
		items.Add(this);
	}

	void OnMouseDown()
	{
		items.Remove(this);
		if(Interface.instance.pinata != null) Interface.instance.pinata.Pick(this);
		else Unlock.instance.Pick(this);
	}
}
