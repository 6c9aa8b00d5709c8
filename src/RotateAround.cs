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
		transform.RotateAround(target.position, axis, speed * (Time.timeScale > 0 ? Time.deltaTime / Time.timeScale : 0));

		var targetY = target.position.y + height;

		Vector3 pos = transform.position;

		pos.y = targetY;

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
