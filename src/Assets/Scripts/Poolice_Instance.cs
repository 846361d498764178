/*
 * Pairs a pooled object with its StepInstance, as SpawnFull returns.
 */
using UnityEngine;

public class Poolice_Instance
{
	public GameObject instance;
	public StepInstance stepInstance;
}
