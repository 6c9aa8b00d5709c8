/*
 * While enabled, the object is a child of target and circles it about axis, and its height is kept
 * at a fixed distance above the target.
 */
using System;
using UnityEngine;

[Serializable]
public class RotateAround : MonoBehaviour
{
	public Transform target;
	public Vector3 axis;
	public float speed;
	public float height;

	public void OnEnable()
	{
		transform.parent = target;
	}

	public void LateUpdate()
	{
		// Dividing by timeScale gives real time, so the orbit speed ignores slow motion. At a time
		// scale of 0 the angle is 0.
		transform.RotateAround(target.position, axis, speed * (Time.timeScale > 0 ? Time.deltaTime / Time.timeScale : 0));

		Vector3 pos = transform.position;

		pos.y = target.position.y + height;

		transform.position = pos;
	}

	public void OnDisable()
	{
		transform.parent = null;
	}

	public void Main()
	{
	}

}
