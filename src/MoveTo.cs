/*
 * Moves the object toward dest in LateUpdate, snapping onto dest once it is closer than one
 * frame's step.
 */
using System;
using UnityEngine;

[Serializable]
public class MoveTo : MonoBehaviour
{
    public float speed;
    public Vector3 dest;

    public void LateUpdate()
    {
        if (Vector3.Distance(transform.position, dest) < speed * Time.deltaTime)
        {
            transform.position = dest;
        }

        // The step is a fraction of the remaining gap, so the object slows down as it nears dest.
        transform.position = transform.position + (dest - transform.position) * speed * Time.deltaTime;
    }

    public void Main()
    {
    }
}
