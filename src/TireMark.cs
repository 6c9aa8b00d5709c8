/*
 * Builds a fading ribbon mesh from a window of points, firstPoint through lastPoint, in a growable
 * array. AddPoint appends a point and UpdateLastPoint overwrites the newest one. Each point's uv
 * adds the distance from the previous point divided by trailWidth, so the texture repeats once per
 * trail width of travel. Every Update ages the points, moves the window start past expired ones
 * and rebuilds the mesh. The object destroys itself once the window is empty.
 */
using System;
using UnityEngine;

[Serializable]
public class TireMark : MonoBehaviour
{
	public TireMark()
	{
		this.points = new TireMarkPoint[20];
		this.firstPoint = 0;
		// A lastPoint one below firstPoint means the window holds no points.
		this.lastPoint = -1;
	}
	
	public void Start()
	{
		this.mesh = new Mesh();
		MeshFilter component = (MeshFilter)this.GetComponent(typeof(MeshFilter));
		component.mesh = this.mesh;
	}
	
	public void AddPoint(Vector3 position, Vector3 direction, Vector3 up)
	{
		if (this.lastPoint >= (this.points.Length - 1))
		{
			// ExpandPointsArray moves the live points to the front and sizes the array to twice
			// their count. For example, first 15 and last 19 give a 10-slot array with first 0 and
			// last 4.
			this.ExpandPointsArray();
		}
		this.lastPoint++;
		float uvOffset = 0;
		if (this.firstPoint != this.lastPoint)
		{
			// Example: with width 0.5, a point 1 unit from a previous point whose uv is 3 gets uv
			// 3 + 2 = 5; the first point in the window gets 0.
			float distanceUv = (Vector3.Distance(this.points[this.lastPoint - 1].GetPosition(), position) * (1 / this.trailWidth));
			uvOffset = (distanceUv + this.points[this.lastPoint - 1].uv);
		}
		// Life is pointLife + fadeoutTime, so alpha stays clamped at 1 for pointLife seconds and
		// then falls linearly over fadeoutTime.
		this.points[this.lastPoint] = new TireMarkPoint(position, direction, up, Color.white, this.trailWidth, (this.pointLife + this.fadeoutTime), uvOffset);
	}
	
	public void UpdateLastPoint(Vector3 position, Vector3 direction, Vector3 up)
	{
		// Requires at least one AddPoint first, because it writes at lastPoint.
		float uvOffset = 0;
		if (this.firstPoint != this.lastPoint)
		{
			float distanceUv = (Vector3.Distance(this.points[this.lastPoint - 1].GetPosition(), position) * (1 / this.trailWidth));
			uvOffset = (distanceUv + this.points[this.lastPoint - 1].uv);
		}
		this.points[this.lastPoint] = new TireMarkPoint(position, direction, up, Color.white, this.trailWidth, (this.pointLife + this.fadeoutTime), uvOffset);
	}
	
	public void Update()
	{
		if ((this.lastPoint - this.firstPoint) < 0)
		{
			UnityEngine.Object.Destroy(this.gameObject);
		}
		float alpha = 0;
		for (int i = this.firstPoint; i <= this.lastPoint; i++)
		{
			// TireMarkPoint is a class, so the changes below modify the stored point itself.
			TireMarkPoint point = this.points[i];
			if (point.lifeLeft > 0)
			{
				point.lifeLeft = (point.lifeLeft - Time.deltaTime);
				// Example: fadeoutTime 2 with 1 second of life left gives alpha 0.5.
				alpha = (point.lifeLeft / this.fadeoutTime);
				point.color.a = (alpha > 1) ? 1 : alpha;
			}
			else
			{
				// An expired point moves the window start to just past itself.
				this.firstPoint = (i + 1);
			}
		}
		this.UpdateMesh();
	}
	
	private void UpdateMesh()
	{
		// At least two points are needed to form a quad.
		if ((this.lastPoint - this.firstPoint) < 1)
		{
			return;
		}
		int count = (this.lastPoint - this.firstPoint + 1);
		Vector3[] vertices = new Vector3[count * 2];
		Vector2[] uvs = new Vector2[count * 2];
		Color[] colors = new Color[count * 2];
		// Each pair of neighbouring points forms two triangles: (2i-2, 2i-1, 2i) and (2i+1, 2i,
		// 2i-1).
		int[] triangles = new int[(count - 1) * 6];
		for (int i = 0; i < count; i++)
		{
			TireMarkPoint point = this.points[i + this.firstPoint];
			vertices[i * 2] = point.GetLeftVertex();
			vertices[(i * 2) + 1] = point.GetRightVertex();
			uvs[i * 2] = new Vector2(0, point.uv);
			uvs[(i * 2) + 1] = new Vector2(1, point.uv);
			colors[i * 2] = point.color;
			colors[(i * 2) + 1] = point.color;
			if (i > 0)
			{
				triangles[((i - 1) * 6) + 0] = ((i * 2) - 2);
				triangles[((i - 1) * 6) + 1] = ((i * 2) - 1);
				triangles[((i - 1) * 6) + 2] = (i * 2);
				triangles[((i - 1) * 6) + 3] = ((i * 2) + 1);
				triangles[((i - 1) * 6) + 4] = (i * 2);
				triangles[((i - 1) * 6) + 5] = ((i * 2) - 1);
			}
		}
		// Clearing first stops the old triangle indices from being checked against a smaller new
		// vertex array.
		this.mesh.Clear();
		this.mesh.vertices = vertices;
		this.mesh.uv = uvs;
		this.mesh.colors = colors;
		this.mesh.triangles = triangles;
		this.mesh.RecalculateNormals();
	}
	
	public void ExpandPointsArray()
	{
		TireMarkPoint[] oldPoints = this.points;
		this.points = new TireMarkPoint[((this.lastPoint - this.firstPoint) + 1) * 2];
		for (int i = 0; i < ((this.lastPoint - this.firstPoint) + 1); i++)
		{
			this.points[i] = oldPoints[this.firstPoint + i];
		}
		this.lastPoint -= this.firstPoint;
		this.firstPoint = 0;
	}
	
	public void Main()
	{
	}
	
	public float trailWidth;
	
	public float pointLife;
	
	public float fadeoutTime;
	
	private TireMarkPoint[] points;
	
	private Mesh mesh;
	
	private int firstPoint;
	
	private int lastPoint;
}
