/*
 * Holds one trail point: its position, normalized direction and up, plus the left and right edge
 * vertices computed once at construction. TireMark changes its public color, lifeLeft and uv
 * directly.
 */
using System;
using UnityEngine;

[Serializable]
public class TireMarkPoint
{
	public TireMarkPoint(Vector3 v3Position, Vector3 v3Direction, Vector3 v3Up, Color cColor, float fWidth, float tLife, float fUV)
	{
		this.pos = v3Position;
		this.dir = v3Direction.normalized;
		this.up = v3Up.normalized;
		this.color = cColor;
		this.lifeLeft = tLife;
		this.uv = fUV;
		this.halfWidth = fWidth * 0.5f;
		this.UpdateVertices();
	}
	
	private void UpdateVertices()
	{
		// Side is up × dir, and the edges lie halfWidth along it on either side. If dir is
		// parallel to up, both edges collapse onto pos.
		Vector3 side = Vector3.Cross(this.up, this.dir);
		this.leftVert = side * this.halfWidth + this.pos;
		this.rightVert = -side * this.halfWidth + this.pos;
	}
	
	public Vector3 GetLeftVertex()
	{
		return this.leftVert;
	}
	
	public Vector3 GetRightVertex()
	{
		return this.rightVert;
	}
	
	public Vector3 GetPosition()
	{
		return this.pos;
	}
	
	public void Main()
	{
	}
	
	private Vector3 pos;
	
	private Vector3 dir;
	
	private Vector3 up;
	
	public Color color;
	
	public float lifeLeft;
	
	public float uv;
	
	private float halfWidth;
	
	private Vector3 leftVert;
	
	private Vector3 rightVert;
}
