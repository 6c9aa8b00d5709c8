/*
 * Sets the object's position each frame to follow plus offset, with chosen axes replaced by fixed
 * values. Detaching from the parent in Awake is optional.
 */
using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("Library/3D/Set Position")]
public class SetPosition : MonoBehaviour
{
    public Transform followThis;

    public bool breakParent = true;

    public Vector3 offset;

    public bool xOverride = false;

    public bool yOverride = false;

    public bool zOverride = false;

    public Vector3 overridePosition;

    private Transform transformC;

    public void Awake()
    {
        transformC = transform;
        if (breakParent)
        {
            transformC.parent = null;
        }
    }

	public void Update()
    {
        // For example, follow at (1,2,3) with offset (0,1,0), yOverride set and overridePosition.y
        // 0 gives (1,0,3).
        Vector3 newPosition = followThis.position + offset;

        if (xOverride)
        {
            newPosition.x = overridePosition.x;
        }

        if (yOverride)
        {
            newPosition.y = overridePosition.y;
        }

        if (zOverride)
        {
            newPosition.z = overridePosition.z;
        }

        transformC.position = newPosition;
    }

    public void Main()
    {
    }
}
