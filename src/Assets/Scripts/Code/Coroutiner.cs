/*
 * Gives one shared MonoBehaviour, created on a new GameObject when first needed.
 */
using UnityEngine;

public class Coroutiner : MonoBehaviour 
{
	static Coroutiner m_instance;
	public static Coroutiner instance
	{
		get
		{
			if(m_instance == null)
				m_instance = new GameObject().AddComponent<Coroutiner>();
			return m_instance;
		}
	}
}
