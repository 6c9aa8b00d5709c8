/*
 * Copies the rotation and position of mimicTransform onto this object every frame. Each can follow
 * all axes or only the chosen axes, and offsets in the target's local space and in world space are
 * added on top. The offset added last frame is taken away before the new position is set and is
 * then worked out again.
 */
using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("Library/3D/Mimic Transform")]
public class MimicTransform : MonoBehaviour
{
    public Transform mimicTransform;

    public bool mimicPosition = true;

    public bool mimicPositionX = false;

    public bool mimicPositionY = false;

    public bool mimicPositionZ = false;

    public bool mimicRotation = true;

    public bool mimicRotationX = false;

    public bool mimicRotationY = false;

    public bool mimicRotationZ = false;

    public Vector3 localPositionOffset = Vector3.zero;

    public Vector3 worldPositionOffset = Vector3.zero;

    public Vector3 rotationOffset = Vector3.zero;

    private Transform transformC;

    private Vector3 appliedOffset = Vector3.zero;

    public void Awake()
    {
        transformC = transform;
    }

    public void Update()
    {
        if (mimicRotation)
        {
            // Euler angles are copied rather than the rotation itself, so rotationOffset adds
            // degrees on each axis.
            transform.eulerAngles = mimicTransform.rotation.eulerAngles + rotationOffset;
        }
        else
        {
            // An axis that is not mimicked is set to 0 plus its offset; its current value is not
            // kept.
            transform.eulerAngles = new Vector3(
                (mimicRotationX) ? mimicTransform.eulerAngles.x : 0,
                (mimicRotationY) ? mimicTransform.eulerAngles.y : 0,
                (mimicRotationZ) ? mimicTransform.eulerAngles.z : 0) + rotationOffset;
        }

        // Removing last frame's offset first stops it from piling up on axes that are not copied.
        // With offset (0,0,2) and only X mimicked, Z returns to its value before the offset, and
        // then gets the 2 added back.
        transform.position -= appliedOffset;

        if (mimicPosition)
        {
            transform.position = mimicTransform.position;
        }
        else
        {
            if (mimicPositionX)
            {
                Vector3 pos = transform.position;
                pos.x = mimicTransform.position.x;
                transform.position = pos;
            }

            if (mimicPositionY)
            {
                Vector3 pos = transform.position;
                pos.y = mimicTransform.position.y;
                transform.position = pos;
            }

            if (mimicPositionZ)
            {
                Vector3 pos = transform.position;
                pos.z = mimicTransform.position.z;
                transform.position = pos;
            }
        }

        // The local offset turns with the target; for example, (0,0,1) always stays one unit in
        // front of the target.
        appliedOffset = (mimicTransform.rotation * localPositionOffset) + worldPositionOffset;
        transform.position += appliedOffset;
    }

    public void Main()
    {
    }
}
