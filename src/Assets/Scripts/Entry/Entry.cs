/*
 * Sizes the camera as sqrt(camSize / (aspect * 4)), marks a new game and shows the overveil.
 */
using UnityEngine;

public class Entry : MonoBehaviour 
{
	public Overveil overveil;
	
	public void Awake()
	{
		Camera.main.orthographicSize = Mathf.Sqrt(Scenario.camSize/(Camera.main.aspect * 4));
		CloudSave.newGame = true;
		overveil.Show();
	}
}
