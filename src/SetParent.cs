/*
 * In Start, moves the object under parent and, if asked, zeros its local position and rotation so
 * it sits at the parent's origin. With no parent set, nothing changes.
 */
using System;
using UnityEngine;

[Serializable]
public class SetParent : MonoBehaviour
{
    public bool zeroPositionRotation = true;

    public Transform parent;

	public void Start()
    {
        if (parent)
        {
            transform.parent = parent;

            if (zeroPositionRotation)
            {
                transform.localPosition = Vector3.zero;

                transform.localRotation = Quaternion.identity;
            }
        }
    }

    public void Main()
    {
    }
}
