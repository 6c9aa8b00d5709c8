/*
 * Awake publishes the instance. GetNeighbors scans the RaptorControllers that FindObjectsOfType
 * returns and keeps the other live ones within the asking raptor's neighborDistance.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EnemyManager : MonoBehaviour
{
	public static EnemyManager instance;

	public void Awake()
	{
		instance = this;
	}

	public RaptorController[] GetNeighbors(RaptorController raptor)
	{
		List<RaptorController> neighbors = new List<RaptorController>();
		foreach (RaptorController other in FindObjectsOfType(typeof(RaptorController)))
		{
			if (other != raptor && other.alive && Vector3.Distance(other.transform.position, raptor.transform.position) <= raptor.neighborDistance)
				neighbors.Add(other);
		}
		// The result is never empty: a single null entry stands for no neighbours, so callers must
		// handle it.
		if (neighbors.Count == 0)
			neighbors.Add(null);
		return neighbors.ToArray();
	}
}
