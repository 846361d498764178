/*
 * Colors a main image and its shadow with either the active or the off color pair; label is a text
 * that other scripts set.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsTiraja : MonoBehaviour 
{
	public Color activeMain;
	public Color activeShadow;
	public Color offMain;
	public Color offShadow;
	public Image main;
	public Image shadow;
	public Text label;

	public void SetMode(bool _mode)
	{
		main.color = _mode?activeMain:offMain;
		shadow.color = _mode?activeShadow:offShadow;
	}
}
