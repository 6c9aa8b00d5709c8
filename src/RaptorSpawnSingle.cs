/*
 * Turns a marker into one raptor. Start registers the marker with ActiveManager and disables it.
 * When the marker is next enabled, it takes a random heading, drops to terrain height, asks
 * GameLevel to spawn a raptor there, and destroys itself.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class RaptorSpawnSingle : MonoBehaviour
{
    public bool spawned = false;
    public bool init = false;

    public void Start()
    {
        ActiveManager.instance.Register(this);
        spawned = false;  // Added because unity seems to run everything in one game instance.
        enabled = false;
        // OnEnable runs before Start, so init is still false on that first call and no spawn
        // happens then.
        init = true;
    }

    public void OnEnable()
    {
        if (spawned || !init)
            return;
        // `spawned` is set before the GameLevel check, so the one spawn is used up even when no
        // level exists.
        spawned = true;

        if (!GameLevel.instance)
            return;

        transform.Rotate(0, UnityEngine.Random.Range(0, 360), 0);

        Vector3 newLocation = transform.position;
        // Only the height changes; the marker keeps its x and z.
        newLocation.y = Terrain.activeTerrain.SampleHeight(transform.position);
        transform.position = newLocation;

        GameLevel.instance.RaptorSpawn(transform.position, transform.rotation);
        Destroy(gameObject);
    }
    
    public void OnDrawGizmos()
    {
        Gizmos.color = Color.white;
        Color temp = Gizmos.color;
        temp.a = 0.8f;
        Gizmos.color = temp;
        Gizmos.matrix = transform.localToWorldMatrix;
		Gizmos.DrawWireCube (Vector3.zero, Vector3.one );
    }
}
