/*
 * Each time this object is enabled, it copies its lastCloud value, -1 unless set otherwise, into
 * Overveil.lastClouds.
 */
using UnityEngine;

public class SetLastClouds : MonoBehaviour
{
	public int lastCloud = -1;

	void OnEnable()
	{
		Overveil.lastClouds = lastCloud;
	}
}
