/*
 * Camera follow: each LateUpdate, the camera's yaw and height ease toward the target's yaw and the
 * target's height plus height. The camera is then placed distance behind the target along the
 * eased yaw, and it looks at the target.
 */
using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("Camera-Control/Smooth Follow")]
public class SmoothFollow : MonoBehaviour
{
    public Transform target;

    public float distance = 10f;

    public float height = 5f;

    public float heightDamping = 2f;

    public float rotationDamping = 3f;

    public float cameraGroundOffset = 5f;

    public void LateUpdate()
    {
        if (!target) return;

        float wantedRotationAngle = target.eulerAngles.y;
        float wantedHeight = target.position.y + height;

        float currentRotationAngle = transform.eulerAngles.y;
        float currentHeight = transform.position.y;

        // LerpAngle takes the shorter way round; for example, from 0 to 90 degrees with damping 3
        // and 0.02 s, it moves 6% of the way to 5.4 degrees.
        currentRotationAngle = Mathf.LerpAngle(
            currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);

        currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

        var currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

        // The horizontal position is rebuilt from the target each frame, while the height keeps
        // its eased value, which lags behind.
        transform.position = target.position;
        transform.position -= (currentRotation * Vector3.forward) * distance;

        Vector3 pos = transform.position;
        pos.y = currentHeight;
        transform.position = pos;

        transform.LookAt(target);
    }

    public void Main()
    {
    }
}
