/*
 * Copies the world pose of src to dst, then recurses into each dst child that has a direct child
 * of the same name under src. Children that have no match are skipped.
 */
using System;
using UnityEngine;

[Serializable]
public class TransformUtility : MonoBehaviour
{
	public static void CopyTransformsRecurse(Transform src, Transform dst)
	{
		dst.position = src.position;
		dst.rotation = src.rotation;
		foreach (Transform child in dst)
		{
			Transform curSrc = src.Find(child.name);
			if (curSrc)
			{
				CopyTransformsRecurse(curSrc, child);
			}
		}
	}

	public void Main()
	{
	}

}
