/*
 * Puts one object where the camera ray through the mouse cursor ends, at the distance that
 * Helpers.DistanceRayPlane returns, and shares that transform through a static field.
 */
using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("Library/3D/Mouse 3D")]
public class Mouse3D : MonoBehaviour
{
    public static Transform mouse;

	public void Awake()
    {
        // Every instance writes to this static field in Awake.
        mouse = transform;
    }

    public void Update()
    {
        Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);

        mouse.position = r.GetPoint(Helpers.DistanceRayPlane(r, Vector3.forward, 0));
    }

    public void Main()
    {
    }
}
