/*
 * Moves the object on its local X and Z axes from the Horizontal and Vertical input axes, at speed
 * units per second.
 */
using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("Library/3D/Simple Movement")]
public class SimpleMovement : MonoBehaviour
{
    public float speed;

    public void Update()
    {
        transform.Translate(
            Input.GetAxis("Horizontal") * Time.deltaTime * speed,
            0,
            Input.GetAxis("Vertical") * Time.deltaTime * speed);
    }

    public void Main()
    {
    }
}
