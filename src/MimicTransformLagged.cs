/*
 * Moves and turns this object toward mimicTransform, either easing by a fraction each frame or
 * snapping once a speed reaches 99. SetSpeeds changes both speeds at once.
 */
using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("Library/3D/Mimic Transform Lagged")]
public class MimicTransformLagged : MonoBehaviour
{
    public Transform mimicTransform;

    public bool mimicPosition = true;

    public float mimicPositionSpeed = 1f;

    public bool mimicRotation = true;

    public float mimicRotationSpeed = 1f;

    private Transform transformC;

    public void Awake()
    {
        transformC = transform;
    }

    public void Update()
    {
        // With no target, nothing is changed.
        if (!mimicTransform) return;
        if (mimicPosition)
        {
            if (mimicPositionSpeed >= 99)
            {
                transformC.position = mimicTransform.position;
            }
            else
            {
                // Lerp moves speed times deltaTime of the remaining gap; for example, speed 5 and
                // 0.02 s cover 10% of it each frame, so the object slows down as it nears the
                // target.
                transformC.position = Vector3.Lerp(transformC.position, mimicTransform.position,
                    mimicPositionSpeed * Time.deltaTime);
            }
        }

        if (mimicRotation)
        {
            if (mimicRotationSpeed >= 99)
            {
                transformC.rotation = mimicTransform.rotation;
            }
            else
            {
                // Slerp eases the rotation the same way as the position.
                transformC.rotation = Quaternion.Slerp(transformC.rotation, mimicTransform.rotation,
                    mimicRotationSpeed * Time.deltaTime);
            }
        }
    }

    public void SetSpeeds(float positionSpeed, float rotationSpeed)
    {
        mimicPositionSpeed = positionSpeed;
        mimicRotationSpeed = rotationSpeed;
    }

    public void Main()
    {
    }
}
