/*
 * Keeps a blob shadow rig on a target. Each frame it moves itself to the target's position plus an
 * offset and rebuilds the reference's Euler angles one axis at a time, either from the target's
 * angle plus an offset or from the offset alone. It turns the projector only around Y. When the
 * target is gone, it destroys its own object.
 */
using UnityEngine;

public class BlobShadowFollow : MonoBehaviour {
public Transform target;
public Vector3 positionOffset;
public Vector3 rotationOffset;
public bool zeroXRotation;
public bool zeroYRotation;
public bool zeroZRotation;
public Transform reference;
public Transform projector;

private Transform thisTransform;

public void Start() {
	thisTransform = transform;

	ActiveManager.instance.Register(this);
}

public void OnEnable() {
	gameObject.SetActiveRecursively(true);
}

public void OnDisable() {
	gameObject.SetActiveRecursively(false);
}

public void Update() {
	if (!target) {
		// Once the target is missing, no transform work runs, because the else branch guards every
		// read of the target.
		Destroy(gameObject);
	}
	
	else {
		thisTransform.position = target.position + positionOffset;

		Vector3 euler;

		if (!zeroXRotation) {
			euler = reference.eulerAngles;
			euler.x = target.eulerAngles.x + rotationOffset.x;
			reference.eulerAngles = euler;
		}
		else {
			euler = reference.eulerAngles;
			// With the flag set, this axis ignores the target and holds the offset alone: a
			// rotationOffset.x of 90 keeps X at 90.
			euler.x = rotationOffset.x;
			reference.eulerAngles = euler;
		}

		if (!zeroYRotation) {
			euler = reference.eulerAngles;
			euler.y = target.eulerAngles.y + rotationOffset.y;
			reference.eulerAngles = euler;
		}
		else {
			euler = reference.eulerAngles;
			euler.y = rotationOffset.y;
			reference.eulerAngles = euler;
		}

		if (!zeroZRotation) {
			euler = reference.eulerAngles;
			euler.z = target.eulerAngles.z + rotationOffset.z;
			reference.eulerAngles = euler;
		}
		else {
			euler = reference.eulerAngles;
			euler.z = rotationOffset.z;
			reference.eulerAngles = euler;
		}

		euler = projector.eulerAngles;
		euler.y = target.eulerAngles.y + rotationOffset.y;
		projector.eulerAngles = euler;
	}
}
}
