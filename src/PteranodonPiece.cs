/*
 * Holds the data for one pteranodon body part. Awake caches its rigidbody and transform, a
 * controller writes velocity and oldPosition, and impacts play a fall sound.
 */
using UnityEngine;
using System.Collections;
using Hashtable = System.Collections.Hashtable;
[System.Serializable]
public class PteranodonPiece : MonoBehaviour {
	public PteranodonRagdoll ragdollController;
	public Vector3 velocity;
	public Vector3 oldPosition;
	public Rigidbody rigidbodyC;
	public Transform transformC;

	public void Awake()
	{
		rigidbodyC = rigidbody;
		transformC = transform;
	}

	public void OnCollisionEnter(Collision col)
	{
		float sqrImpact = col.relativeVelocity.sqrMagnitude;

		// A squared relative speed above 4 means a speed above 2, and the squared value is what
		// gets passed on.
		if (sqrImpact > 2*2)
			GameSounds.instance.EnemyFall(sqrImpact, transformC);
	}
}
