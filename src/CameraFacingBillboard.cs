/*
 * Turns the object each LateUpdate to face the main camera, either fully or only around the
 * vertical axis, and can remove itself after the first turn; it also runs in edit mode.
 */
using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("Library/3D/Camera Facing Billboard")]
[ExecuteInEditMode]
public class CameraFacingBillboard : MonoBehaviour
{
    public bool yOnly = false;

    public bool oneShot = false;

    public void LateUpdate()
    {
        if (yOnly)
        {
            // Zeroing x and z leaves only the height difference, so the look target sits at the
            // camera's x and z but at this object's own height, and the object turns only about
            // the vertical axis.
            Vector3 targetPos = Camera.main.transform.position - transform.position;

            targetPos.x = 0;

            targetPos.z = 0;

            transform.LookAt(Camera.main.transform.position - targetPos);
        }
        else
        {
            // Lines up the object's forward and up directions with the camera's, rather than
            // pointing at the camera's position.
            transform.LookAt(transform.position + Camera.main.transform.rotation * Vector3.forward,
                Camera.main.transform.rotation * Vector3.up);
        }

        if (oneShot)
        {
            Destroy(this);
        }
    }

    public void Main()
    {
    }
}
