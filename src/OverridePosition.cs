/*
 * Pins chosen world axes of the object's position to fixed values each frame, while the other axes
 * move freely.
 */
using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("Library/3D/Override Position")]
public class OverridePosition : MonoBehaviour
{
    public bool xOverride = false;

    public bool yOverride = false;

    public bool zOverride = false;

    public float xPosition = 0f;

    public float yPosition = 0f;

    public float zPosition = 0f;

    private Transform transformC;

    public void Awake()
    {
        transformC = transform;
    }

    public void Update()
    {
        // Starts from the current world position so that axes not overridden keep whatever other
        // code set; for example, with only yOverride and yPosition 0, the object stays on the
        // ground plane.
        Vector3 newPosition = transformC.position;

        if (xOverride)
        {
            newPosition.x = xPosition;
        }

        if (yOverride)
        {
            newPosition.y = yPosition;
        }

        if (zOverride)
        {
            newPosition.z = zPosition;
        }

        transformC.position = newPosition;
    }

    public void Main()
    {
    }
}
