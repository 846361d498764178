/*
 * Holds a background color, a banner color and a ShareColorize reference, with no behavior of its
 * own.
 */
using UnityEngine;

public class ShareScenario : MonoBehaviour 
{
	public Color backColor;
	public Color bannerColor;
	public ShareColorize colorize;
}
