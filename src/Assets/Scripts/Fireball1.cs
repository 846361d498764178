using UnityEngine;

public static class Fireball1 {
	public static Vector3 movement;
}
