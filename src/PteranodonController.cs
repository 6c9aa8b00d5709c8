/*
 * Runs a living pteranodon. Start waits two frames, posts a spawn message, gathers the child
 * PteranodonPiece components into pieces and ties each one to a single Towable on this object.
 * Update then records every piece's velocity each frame. A hard rigidbody hit, or a direct call to
 * Killed, replaces the creature with a ragdoll instance, hands the piece velocities to it, posts a
 * death message and destroys this object.
 */
using UnityEngine;
using System.Collections;
using Hashtable = System.Collections.Hashtable;
[System.Serializable]
public class PteranodonController : MonoBehaviour {
	public PteranodonRagdoll ragdollPrefab;
	[HideInInspector] public PteranodonPiece[] pieces;
	bool alive = true;
	[HideInInspector] public Transform transformC;
	PteranodonAnimator animController;

	public IEnumerator Start()
	{
		// Start runs as a coroutine, so these two yields hold back all of the setup below by two
		// frames.
		yield return null;
		yield return null;

		new MessagePteranodonSpawned(this.gameObject);

		// The pieces array is sized to the exact number of PteranodonPiece components found, so
		// every slot is filled by the loop.
		Component[] pieceComponents = this.GetComponentsInChildren(typeof(PteranodonPiece));
		pieces = new PteranodonPiece[pieceComponents.Length];
		animController = this.GetComponent(typeof(PteranodonAnimator)) as PteranodonAnimator;
		transformC = this.transform;
		Towable towable = gameObject.AddComponent(typeof(Towable)) as Towable;
		TowableChild child = null;
		int i = 0;
		foreach (Component piece in pieceComponents)
		{
			// RaptorPiece.OnCollisionStay ignores contacts with objects tagged "notground", so
			// touching these pieces never counts as ground.
			piece.tag = "notground";
			child = piece.gameObject.AddComponent(typeof(TowableChild)) as TowableChild;
			child.towable = towable;
			pieces[i++] = piece as PteranodonPiece;
		}
	}

	public void Update()
	{
		// Velocity is a finite difference over one frame. For example, a piece that moved 0.5
		// units in a 0.02 s frame gets a speed of 25 units per second.
		float invDeltaT = 1/Time.deltaTime;
		Vector3 position;
		foreach (PteranodonPiece piece in pieces)
		{
			position = piece.transformC.position;
			piece.velocity = (position - piece.oldPosition) * invDeltaT;
			piece.oldPosition = position;
		}
	}

	public void Killed(Rigidbody rb, float impact)
	{
		// This guard makes the teardown run at most once, even when several collisions arrive
		// before the destroy takes effect.
		if (!alive)
			return;

		alive = false;
		Destroy(GetComponent(typeof(Catchable)));
		Destroy(this.collider);
		Destroy(animation);
		Destroy(animController);

		PteranodonRagdoll ragdoll = Instantiate(ragdollPrefab, transform.position, transform.rotation) as PteranodonRagdoll;
		TransformUtility.CopyTransformsRecurse(transform, ragdoll.transform);

		// Ragdoll pieces are matched to live pieces by name through transform.Find, so each
		// ragdoll piece needs a child with the same name under this transform.
		foreach (PteranodonPiece piece in ragdoll.pieces)
		{
			Transform dyingPiece = transform.Find(piece.name); // this monster sucks
			PteranodonPiece dyingPieceComponent = dyingPiece.GetComponent(typeof(PteranodonPiece)) as PteranodonPiece;
			piece.velocity = dyingPieceComponent.velocity;
		}

        new MessagePteranodonDeath(this, ragdoll, rb, impact);

		// Destroy is deferred to the end of the frame, so the death message above still sees this
		// object intact.
		Destroy(gameObject);
	}

	public void OnCollisionEnter(Collision col)
	{
		if (!col.rigidbody)
			return;

		// Compares the squared speed with 25, which means a relative speed above 5. For example,
		// (4,3,0) squares to exactly 25 and does not kill.
		if (col.relativeVelocity.sqrMagnitude > 5*5)
		{
			if (!alive)
				return;

			Killed(col.rigidbody, col.relativeVelocity.magnitude);
		}
	}
}
