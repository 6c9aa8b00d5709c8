/*
 * Spins the object about axis in its own local space at speed degrees per second.
 */
using System;
using UnityEngine;

[Serializable]
public class RotateSimple : MonoBehaviour
{
    public Vector3 axis = Vector3.forward;

    public float speed = 1;

    public void Update()
    {
        transform.Rotate(axis, speed * Time.deltaTime);
    }

    public void Main()
    {
    }
}
