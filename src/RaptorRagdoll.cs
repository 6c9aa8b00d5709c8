using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class RaptorRagdoll : MonoBehaviour
{
    public Transform ragdollRoot;
    [HideInInspector]
    public RaptorPiece[] pieces;

    private bool alive = true;
    [HideInInspector]
    public Transform transformC;
    public bool capturedAlive = false;

    public void Start()
    {
        Component[] objects = GetComponentsInChildren(typeof(Rigidbody));
        // Sized for every rigidbody, then trimmed once skipped objects are known.
        pieces = new RaptorPiece[objects.Length];

        transformC = transform;

        new MessageRagdollSpawned(gameObject);

        Towable towable = (Towable)gameObject.AddComponent(typeof(Towable));

        RaptorPiece piece;
        int counter = 0;
        TowableChild child;

        for (int i = 0; i < objects.Length; i++)
        {
            // Skips any rigidbody whose object shares this object's name, which includes the root
            // itself.
            if (objects[i].name == name)
                continue;

            piece = (RaptorPiece)objects[i].gameObject.AddComponent(typeof(RaptorPiece));
            piece.ragdollController = this;
            piece.tag = "notground";
            child = (TowableChild)objects[i].gameObject.AddComponent(typeof(TowableChild));
            child.towable = towable;
            pieces[counter++] = piece;
        }
        // Trimming leaves no null entries for FixedUpdate and SetRagdollEnabled to hit.
        Array.Resize(ref pieces, counter);
        SetRagdollEnabled(true);

        BlobShadowFollow shadow = (BlobShadowFollow)Instantiate(GlobalGame.instance.prefabShadowRaptor, transformC.position, transformC.rotation);
        shadow.target = transformC;
    }

    public void FixedUpdate()
    {

        foreach (var piece in pieces)
        {
            // A piece counts as grounded only while its rigidbody sleeps.
            piece.grounded = false;
            if (piece.rigidbodyC && piece.rigidbodyC.IsSleeping())
                piece.grounded = true;
        }
    }

    public void SetRagdollEnabled(bool enable)
    {
        foreach (var piece in pieces)
        {
            if (enable)
            {
                piece.rigidbodyC.detectCollisions = true;
                piece.rigidbodyC.isKinematic = false;
                // The physics body resumes with the velocity stored on the piece.
                piece.rigidbodyC.velocity = piece.velocity;
                // This runs for every piece but gives the same result each time: the root is
                // detached and this object sits at its origin. With no pieces it never runs.
                ragdollRoot.transform.parent = null;
                transformC.parent = ragdollRoot.transform;
                transformC.localPosition = Vector3.zero;
                piece.gameObject.AddComponent(typeof(Catchable));
            }
            else
            {
                piece.rigidbodyC.detectCollisions = false;
                piece.rigidbodyC.isKinematic = true;
            }
        }
    }
}
