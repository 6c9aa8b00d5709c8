/*
 * Publishes itself in Awake. Ignore turns off collisions between one collider and each active
 * collider under this object, such as the wall.
 */
using UnityEngine;

[System.Serializable]
public class WorldCollision : MonoBehaviour
{
	public static WorldCollision use;

	public void Awake()
	{
		use = this;
	}

	public void Ignore(Collider c)
	{
		if (c == null)
			return;
		foreach (Collider world in GetComponentsInChildren(typeof(Collider)))
			Physics.IgnoreCollision(c, world);
	}
}
