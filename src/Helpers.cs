/*
 * Small math helpers; RectCentered works in the 1024 by 768 GUI space.
 */
using UnityEngine;

public static class Helpers
{
	/// <summary>
	/// For value 15 in the range 10 to 20 this gives 0.5; values outside the range clamp to 0 or 1.
	/// </summary>
	public static float PercentInRange(float value, float min, float max)
	{
		return Mathf.Clamp01((value - min) / (max - min));
	}

	public static float DistanceRayPlane(Ray ray, Vector3 planeNormal, float planeDistance)
	{
		return (planeDistance - Vector3.Dot(planeNormal, ray.origin)) / Vector3.Dot(planeNormal, ray.direction);
	}

	public static Vector3 VectorClone(Vector3 v)
	{
		return new Vector3(v.x, v.y, v.z);
	}

	public static Rect RectCentered(float width, float height)
	{
		// A width of 200 gives x = (1024 - 200) / 2 = 412.
		return new Rect((1024 - width) / 2, (768 - height) / 2, width, height);
	}
}
