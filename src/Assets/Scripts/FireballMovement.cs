/*
 * A single movement vector held statically and shared by every Fireball.
 */
using UnityEngine;

public partial class Fireball {
	public static Vector3 movement;
}
