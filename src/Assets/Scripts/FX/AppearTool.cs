/*
 * Serializable holder pairing a flag with a CanvasGroup and Graphic.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class AppearTool {
	public bool napply;
	public CanvasGroup cgroup;
	public Graphic graphic;
}
