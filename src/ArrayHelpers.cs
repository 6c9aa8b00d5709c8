/*
 * Joins two arrays into a new one, and for mesh data shifts the appended indices so they point
 * past the base mesh's vertices or bones.
 */
using UnityEngine;

public static class ArrayHelpers
{
	public static T[] Concat<T>(T[] a, T[] b)
	{
		T[] result = new T[a.Length + b.Length];
		a.CopyTo(result, 0);
		b.CopyTo(result, a.Length);
		return result;
	}

	/// <summary>
	/// With a base of 4 vertices, an added triangle {0, 1, 2} becomes {4, 5, 6}; the base triangles
	/// are left as they are.
	/// </summary>
	public static int[] ConcatTriangles(int[] baseTriangles, int baseVertexCount, int[] addTriangles)
	{
		int[] result = Concat(baseTriangles, addTriangles);
		for (int i = baseTriangles.Length; i < result.Length; i++)
			result[i] += baseVertexCount;
		return result;
	}

	/// <summary>
	/// Only the bone indices of the appended weights move by baseBoneCount; their weights are
	/// unchanged.
	/// </summary>
	public static BoneWeight[] ConcatBoneWeights(BoneWeight[] baseWeights, int baseBoneCount, BoneWeight[] addWeights)
	{
		BoneWeight[] result = Concat(baseWeights, addWeights);
		for (int i = baseWeights.Length; i < result.Length; i++)
		{
			result[i].boneIndex0 += baseBoneCount;
			result[i].boneIndex1 += baseBoneCount;
			result[i].boneIndex2 += baseBoneCount;
			result[i].boneIndex3 += baseBoneCount;
		}
		return result;
	}
}
