/*
 * Copies only the rotation of mimicCamera onto this camera just before it culls, so the view turns
 * with that camera while its own position stays unchanged.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(Camera))]
public class SkyboxCamera : MonoBehaviour
{
    public Transform mimicCamera;

    private Transform transformC;

    public void Awake()
    {
        transformC = transform;
    }

    public void OnPreCull()
    {
        transformC.rotation = mimicCamera.rotation;
    }

    public void Main()
    {
    }
}
