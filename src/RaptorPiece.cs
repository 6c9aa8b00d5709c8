/*
 * Holds the data for one raptor body part. Awake caches its rigidbody and transform and passes its
 * collider to WorldCollision.Ignore. Contact with anything not tagged "notground" sets grounded,
 * which RaptorAirTracker reads, and impacts play a fall sound.
 */
using UnityEngine;
using System.Collections;
using Hashtable = System.Collections.Hashtable;
[System.Serializable]
public class RaptorPiece : MonoBehaviour {
	public RaptorRagdoll ragdollController;
	public Vector3 velocity;
	public Vector3 oldPosition;
	public Rigidbody rigidbodyC;
	public Transform transformC;
	public bool grounded = false;
	public static MeshCollider	worldCollision;

	public void Awake()
	{
		rigidbodyC = rigidbody;
		transformC = transform;
		WorldCollision.use.Ignore(collider);
	}

	public void OnCollisionStay(Collision col)
	{
		// Only a staying contact sets grounded; nothing in this class sets it back to false.
		if (col.gameObject.tag != "notground")
		    grounded = true;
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
