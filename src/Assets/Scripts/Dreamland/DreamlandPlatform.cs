/*
 * Links a platform to its left and right hop targets.
 */
using UnityEngine;

public class DreamlandPlatform : MonoBehaviour 
{
	public DreamlandPlatform left;
	public DreamlandPlatform right;
}
