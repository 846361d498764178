/*
 * Spins the graphic about its Z axis at 500 degrees per second, in the negative direction, using
 * smoothed frame time.
 */
using UnityEngine;

public class Loading : MonoBehaviour 
{
	public Transform graphic;

	void Update()
	{
		graphic.Rotate(0,0,-500*Time.smoothDeltaTime);
	}
}
