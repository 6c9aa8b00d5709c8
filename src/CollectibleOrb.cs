/*
 * Collects an orb when something enters its trigger, then hands it to OrbManager for the visuals
 * and sound. A per-session flag keeps one orb from being collected twice.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class CollectibleOrb : MonoBehaviour
{
    public int id;
    [HideInInspector]
    public bool collected = false;
    [HideInInspector]
    public Transform transformC;
    [HideInInspector]
    public int particleID;

    /// <summary>
    /// Blocks a second trigger entry in the same session. `collected` can't do this because
    /// OrbManager may already have set it from the saved profile.
    /// </summary>
    private bool collectedThisGame = false;

    public void Start()
    {
        transformC = transform;
    }

    public void OnTriggerEnter(Collider other)
    {
        RaptorController raptor = (RaptorController)other.gameObject.GetComponentInChildren(typeof(RaptorController));
        // Only colliders on layer 12 collect, or any object carrying a RaptorController that is no
        // longer alive.
        if (other.gameObject.layer == 12 || (raptor && !raptor.alive))
        {
            if (!collectedThisGame)
            {
                collectedThisGame = true;
                Collect();
            }
        }
    }

    public void Collect()
    {
        Destroy(collider);
        // StartCoroutine runs CollectOrb up to its first yield before returning. So CollectOrb
        // still sees the old `collected` value and the orb's original position, since both change
        // only on the next lines.
        OrbManager.instance.StartCoroutine(OrbManager.instance.CollectOrb(this));
        transformC.position = -20* Vector3.up;
        collected = true;
    }
    public void OnDrawGizmos()
    {
        Gizmos.color = new Color(1.0f,0.56f, 0.0f, 0.8f);
        Gizmos.DrawWireSphere(transform.position, 1);
    }
}
