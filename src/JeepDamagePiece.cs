/*
 * Reports its door index to JeepDamage when its hinge joint breaks, then removes itself so it
 * reports only once.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class JeepDamagePiece : MonoBehaviour
{
    public JeepDamage jeepDamage;
    public int id;

    public void OnJointBreak(float breakForce)
    {
        jeepDamage.PieceBroke(id);
        Destroy(this);
    }
}
