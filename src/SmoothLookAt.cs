/*
 * Turns the object toward target each LateUpdate, either snapping with LookAt or easing by
 * deltaTime times damping.
 */
using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("Camera-Control/Smooth Look At")]
public class SmoothLookAt : MonoBehaviour
{
    public Transform target;

    public float damping = 6f;

    public bool smooth = true;

    public void LateUpdate()
    {
        if (!target) return;
        if (!smooth)
        {
            transform.LookAt(target);
            return;
        }

        var rotation = Quaternion.LookRotation(target.position - transform.position);
        // Slerp moves a fraction of the remaining angle, for example 12% with damping 6 and 0.02
        // s, so the turn slows as it lines up.
        transform.rotation = Quaternion.Slerp(transform.rotation,
            rotation,
            (Time.deltaTime) * damping);
    }

    public void Start()
    {
        // Freezing the Rigidbody's rotation stops physics from turning the object against this
        // script.
        if (rigidbody)
        {
            rigidbody.freezeRotation = true;
        }
    }

    public void Main()
    {
    }
}
