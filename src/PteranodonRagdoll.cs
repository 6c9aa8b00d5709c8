/*
 * Sets up a spawned pteranodon ragdoll. It posts a spawn message and turns every child rigidbody,
 * except one named like this object, into a PteranodonPiece tied to a shared Towable. It then
 * switches the pieces to live physics and spawns a blob shadow that follows this transform.
 */
using UnityEngine;
using System.Collections;
using Hashtable = System.Collections.Hashtable;
[System.Serializable]
public class PteranodonRagdoll : MonoBehaviour {
	public Transform ragdollRoot;
	[HideInInspector] public PteranodonPiece[] pieces;
	bool alive = true;
	[HideInInspector] public Transform transformC;

	public void Start()
	{
        new MessageRagdollSpawned(this.gameObject);

		Component[] rigidbodies = this.GetComponentsInChildren(typeof(Rigidbody));
		// The array is sized for every rigidbody. Skipped bodies leave slots empty, and the Resize
		// below trims them off. For example, 8 bodies with one skipped gives 7 pieces.
		pieces = new PteranodonPiece[rigidbodies.Length];
		transformC = this.transform;
		Towable towable = gameObject.AddComponent(typeof(Towable)) as Towable;
		PteranodonPiece piece = null;
		int i = 0;
		TowableChild child = null;
		foreach (Component body in rigidbodies)
		{
			// Bodies are skipped by name, so any rigidbody whose name equals this object's name is
			// left out of pieces.
			if (body.name == name) {
				continue;
			}
			piece = body.gameObject.AddComponent(typeof(PteranodonPiece)) as PteranodonPiece;
			piece.ragdollController = this;
			piece.tag = "notground";
			child = body.gameObject.AddComponent(typeof(TowableChild)) as TowableChild;
			child.towable = towable;
			pieces[i++] = piece;
		}
		System.Array.Resize(ref pieces, i);

		// Enabling physics gives each piece the velocity stored on it, so speed carried over from
		// the live creature is applied at this point.
		SetRagdollEnabled(true);

		// The shadow comes from the raptor shadow prefab and follows this transform.
		BlobShadowFollow shadow = Instantiate(GlobalGame.instance.prefabShadowRaptor, transformC.position, transformC.rotation) as BlobShadowFollow;
		shadow.target = transformC;
	}

	public void SetRagdollEnabled(bool enable)
	{
		PteranodonPiece piece;
		for (int i = 0; i < pieces.Length; i++)
		    {
			piece = pieces[i];

			if (enable)
			{
				// Turning off isKinematic hands the piece over to the physics engine, and the
				// stored velocity then becomes its starting speed.
				piece.rigidbodyC.detectCollisions = true;
				piece.rigidbodyC.isKinematic = false;  // yes, really
				piece.rigidbodyC.velocity = piece.velocity;
				// This reparenting is inside the loop, so it runs only when at least one piece
				// exists. It detaches ragdollRoot and places this transform at the root's origin,
				// so the controller object follows the ragdoll body.
				ragdollRoot.transform.parent = null;
				transformC.parent = ragdollRoot.transform;
				transformC.localPosition = Vector3.zero;

				// A Catchable is added to each piece, not to the root.
				piece.gameObject.AddComponent(typeof(Catchable));
			}
			else
			{
				// The disabled state freezes the pieces: they are kinematic and ignore collisions.
				piece.rigidbodyC.detectCollisions = false;
				piece.rigidbodyC.isKinematic = true;  // yes, really
			}
		}
	}
}
