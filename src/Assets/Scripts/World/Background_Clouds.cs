/*
 * A Background subclass that adds nothing of its own.
 */
using UnityEngine;

public class Background_Clouds : Background
{
}
