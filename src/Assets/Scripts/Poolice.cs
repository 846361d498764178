/*
 * Object pool for level pieces, with one free list per Item kind. Instantiate prewarms each list,
 * Spawn reuses the most recently freed object or creates one, and Despawn parks it inactive under
 * the pool. A dictionary remembers which kind each object was made as, so Despawn needs no kind
 * argument.
 */
using System.Collections.Generic;
using UnityEngine;

public class Poolice : MonoBehaviour
{
	public enum Item { Solid, Cloud, Spike, Break, Phase, Solid_Trap, Life, Coin, Coin5, Pinata }

	/// <summary>
	/// Prewarm counts, indexed by Item order: 30 Solids and 30 Clouds, down to 1 Pinata.
	/// </summary>
	static readonly int[] warm = { 30, 30, 5, 5, 5, 5, 3, 3, 3, 1 };

	public static Poolice instance;

	public GameObject[] prefabs; // one per Item, in Item order

	List<GameObject>[] free;
	Dictionary<GameObject, Item> kinds;

	public void Instantiate()
	{
		instance = this;
		free = new List<GameObject>[prefabs.Length];
		kinds = new Dictionary<GameObject, Item>();
		for(int i = 0; i < prefabs.Length; i++)
		{
			free[i] = new List<GameObject>();
			// Creating and immediately despawning fills the free list with inactive copies.
			for(int j = 0; j < warm[i]; j++) Despawn(Make((Item)i));
		}
	}

	GameObject Make(Item _item)
	{
		// The parameterless instance method of the same name cannot take a prefab, so this
		// resolves to Unity's Object.Instantiate.
		GameObject go = Instantiate(prefabs[(int)_item]) as GameObject;
		kinds.Add(go, _item);
		return go;
	}

	public Poolice_Instance SpawnFull(Item _item, Vector3 _position)
	{
		GameObject go = Spawn(_item);
		go.transform.position = _position;
		return new Poolice_Instance { instance = go, stepInstance = go.GetComponent<StepInstance>() };
	}

	public GameObject Spawn(Item _item)
	{
		List<GameObject> list = free[(int)_item];
		GameObject go;
		// The free list works as a stack: the last object despawned is the first reused.
		if(list.Count > 0)
		{
			go = list[list.Count - 1];
			list.RemoveAt(list.Count - 1);
		}
		else go = Make(_item);
		go.SetActive(true);
		return go;
	}

	public void Despawn(GameObject _go)
	{
		if(_go == null) return;
		_go.SetActive(false);
		// Reparenting keeps world position; the kinds lookup requires an object this pool made.
		_go.transform.SetParent(transform, true);
		free[(int)kinds[_go]].Add(_go);
	}
}
