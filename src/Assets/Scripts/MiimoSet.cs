/*
 * Holds an inspector-assigned array of sprites and nothing else.
 */
using UnityEngine;

public class MiimoSet : MonoBehaviour {
	
	public Sprite[] tex;
}
