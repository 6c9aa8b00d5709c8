/*
 * Orbits the object around target about a world axis at speed degrees per second. update chooses
 * which Unity callback moves it, and preserveOrientation can keep its rotation unchanged.
 */
using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("Library/3D/Orbiter")]
public class Orbiter : MonoBehaviour
{
    public Transform target;

    public EnumOrbiterUpdate update;

    public float speed = 10;

    public Vector3 axis = Vector3.up;

    public bool preserveOrientation = false;

    private Transform transformC;

    public void Start()
    {
        transformC = transform;
    }

    public void Update()
    {
        // Only the callback that matches update calls DoOrbit, so the orbit is applied once per
        // step of the chosen loop. In FixedUpdate, Time.deltaTime gives the fixed timestep.
        if (update == EnumOrbiterUpdate.Update)
        {
            DoOrbit();
        }
    }

    public void LateUpdate()
    {
        if (update == EnumOrbiterUpdate.LateUpdate)
        {
            DoOrbit();
        }
    }

    public void FixedUpdate()
    {
        if (update == EnumOrbiterUpdate.FixedUpdate)
        {
            DoOrbit();
        }
    }

    private void DoOrbit()
    {
        // With no target, nothing happens.
        if (!target) return;
        Quaternion orgRotation = transformC.rotation;

        transformC.RotateAround(target.position, axis, speed * Time.deltaTime);

        if (preserveOrientation)
        {
            // Restoring the rotation keeps the change in position from RotateAround, so the object
            // circles the target while keeping its facing.
            transformC.rotation = orgRotation;
        }
    }

    public void Main()
    {
    }
}
