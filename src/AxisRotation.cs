/*
 * Spins the object about its own position once per frame, around an axis given in its local space,
 * at angularFrequency degrees per second.
 */
using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("Library/3D/Axis Rotation")]
public class AxisRotation : MonoBehaviour
{
    public Vector3 localAxis = Vector3.forward;

    public float angularFrequency = 30;

    private Transform transformC;

    public void Start()
    {
        transformC = transform;
    }

    public void Update()
    {
        // TransformDirection turns the local axis into world space, so the spin axis turns with
        // the object; for example, 30 times 0.02 s gives 0.6 degrees this frame.
        transformC.RotateAround(transformC.position, transformC.TransformDirection(localAxis),
            angularFrequency * Time.deltaTime);
    }

    public void Main()
    {
    }
}
