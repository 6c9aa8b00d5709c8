// Stand-in for the Unity engine (not Unity's code): maths value types.
using System;
using System.Runtime.CompilerServices;
#pragma warning disable CS0660, CS0661

namespace UnityEngine;

public struct Vector2
{
	public float x, y;
	public Vector2(float x, float y) { this.x = x; this.y = y; }
}

public struct Vector3
{
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 zero => new(0, 0, 0); public static Vector3 one => new(1, 1, 1);
	public static Vector3 up => new(0, 1, 0); public static Vector3 down => new(0, -1, 0);
	public static Vector3 forward => new(0, 0, 1); public static Vector3 back => new(0, 0, -1);
	public static Vector3 right => new(1, 0, 0); public static Vector3 left => new(-1, 0, 0);
	/// <summary>
	/// Any index other than 0 or 1 reads or writes z here, whereas Unity throws
	/// IndexOutOfRangeException for an index outside 0 to 2.
	/// </summary>
	public float this[int i]
	{
		get => i == 0 ? x : i == 1 ? y : z;
		set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
	}
	public float sqrMagnitude => x * x + y * y + z * z;
	public float magnitude => MathF.Sqrt(sqrMagnitude);
	public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
	public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator -(Vector3 a) => new(-a.x, -a.y, -a.z);
	public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
	public static Vector3 operator *(float d, Vector3 a) => a * d;
	public static Vector3 operator /(Vector3 a, float d) => new(a.x / d, a.y / d, a.z / d);
	public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
	public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
	public override string ToString() => FormattableString.Invariant($"({x:F1}, {y:F1}, {z:F1})");
	public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
	public static Vector3 Cross(Vector3 a, Vector3 b) => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
	public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
	public static float Angle(Vector3 a, Vector3 b)
	{
		float d = MathF.Sqrt(a.sqrMagnitude * b.sqrMagnitude);
		return d < 1e-15f ? 0 : MathF.Acos(Mathf.Clamp(Dot(a, b) / d, -1, 1)) * Mathf.Rad2Deg;
	}
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
	public static Vector3 MoveTowards(Vector3 a, Vector3 b, float maxDelta)
	{
		Vector3 d = b - a; float m = d.magnitude;
		return m <= maxDelta || m == 0 ? b : a + d / m * maxDelta;
	}
	public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
	{
		float cm = current.magnitude, tm = target.magnitude;
		if (cm < 1e-5f || tm < 1e-5f) return MoveTowards(current, target, maxMagnitudeDelta);
		Vector3 c = current / cm, t = target / tm, axis = Cross(c, t);
		if (axis.sqrMagnitude < 1e-12f) axis = Cross(c, MathF.Abs(c.y) < 0.9f ? up : right);
		Vector3 dir = Angle(c, t) * Mathf.Deg2Rad <= maxRadiansDelta ? t : Quaternion.AngleAxis(maxRadiansDelta * Mathf.Rad2Deg, axis) * c;
		return dir * Mathf.MoveTowards(cm, tm, maxMagnitudeDelta);
	}
	public static Vector3 Min(Vector3 a, Vector3 b) => new(MathF.Min(a.x, b.x), MathF.Min(a.y, b.y), MathF.Min(a.z, b.z));
	public static Vector3 Max(Vector3 a, Vector3 b) => new(MathF.Max(a.x, b.x), MathF.Max(a.y, b.y), MathF.Max(a.z, b.z));
}

public struct Vector4
{
	public float x, y, z, w;
	public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	/// <summary>
	/// This indexer has no setter, and any index above 2 gives w, whereas Unity's Vector4 indexer
	/// can also be assigned and throws IndexOutOfRangeException outside 0 to 3.
	/// </summary>
	public float this[int i]
	{
		get => i == 0 ? x : i == 1 ? y : i == 2 ? z : w;
	}
	public static implicit operator Vector4(Vector3 v) => new(v.x, v.y, v.z, 0);
	public static implicit operator Vector3(Vector4 v) => new(v.x, v.y, v.z);
}

public struct Quaternion
{
	public float x, y, z, w;
	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	public static Quaternion identity => new(0, 0, 0, 1);
	public static Quaternion operator *(Quaternion a, Quaternion b) => new(
		a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
		a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
	public static Vector3 operator *(Quaternion q, Vector3 v)
	{
		Vector3 u = new(q.x, q.y, q.z), t = 2 * Vector3.Cross(u, v);
		return v + q.w * t + Vector3.Cross(u, t);
	}
	public static bool operator ==(Quaternion a, Quaternion b) => Dot(a, b) > 0.999999f;
	public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
	public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
	public static float Angle(Quaternion a, Quaternion b) => a == b ? 0 : MathF.Acos(MathF.Min(MathF.Abs(Dot(a, b)), 1)) * 2 * Mathf.Rad2Deg;
	public static Quaternion Inverse(Quaternion q) { float n = Dot(q, q); return new(-q.x / n, -q.y / n, -q.z / n, q.w / n); }
	public static Quaternion AngleAxis(float angle, Vector3 axis)
	{
		Vector3 n = axis.normalized; float h = angle * Mathf.Deg2Rad / 2, s = MathF.Sin(h);
		return new(n.x * s, n.y * s, n.z * s, MathF.Cos(h));
	}
	public static Quaternion Euler(float x, float y, float z) =>
		AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
	public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
	public Vector3 eulerAngles
	{
		get
		{
			Vector3 r = this * Vector3.right, u = this * Vector3.up, f = this * Vector3.forward;
			float c = MathF.Sqrt(r.y * r.y + u.y * u.y), x = MathF.Atan2(-f.y, c);
			float y = c > 1e-4f ? MathF.Atan2(f.x, f.z) : MathF.Atan2(-r.z, r.x), z = c > 1e-4f ? MathF.Atan2(r.y, u.y) : 0;
			return new(Deg(x), Deg(y), Deg(z));
		}
		set => this = Euler(value);
	}
	static float Deg(float radians) => Mathf.Repeat(radians * Mathf.Rad2Deg, 360);
	public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
	public static Quaternion LookRotation(Vector3 forward, Vector3 up)
	{
		Vector3 f = forward.normalized, u = Vector3.Cross(f, Vector3.Cross(up, f));
		// A zero forward vector silently gives identity here, while Unity also logs that the
		// viewing vector is zero.
		if (f == Vector3.zero) return identity;
		Quaternion q = FromToRotation(Vector3.forward, f); Vector3 a = q * Vector3.up;
		if (u == Vector3.zero) return q;
		return AngleAxis(MathF.Atan2(Vector3.Dot(Vector3.Cross(a, u), f), Vector3.Dot(a, u)) * Mathf.Rad2Deg, f) * q;
	}
	public static Quaternion FromToRotation(Vector3 from, Vector3 to)
	{
		Vector3 axis = Vector3.Cross(from, to);
		if (axis.sqrMagnitude > 1e-12f * from.sqrMagnitude * to.sqrMagnitude) return AngleAxis(Vector3.Angle(from, to), axis);
		if (Vector3.Dot(from, to) >= 0) return identity;
		return AngleAxis(180, Vector3.Cross(from, MathF.Abs(from.normalized.x) < 0.9f ? Vector3.right : Vector3.up));
	}
	public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
	{
		Quaternion d = Inverse(a) * b;
		if (d.w < 0) d = new(-d.x, -d.y, -d.z, -d.w);
		return a * AngleAxis(2 * MathF.Acos(Mathf.Clamp(d.w, -1, 1)) * Mathf.Rad2Deg * Mathf.Clamp01(t), new Vector3(d.x, d.y, d.z));
	}
}

public struct Matrix4x4
{
	public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;
	/// <summary>
	/// Nothing checks the range, so an index outside 0 to 3 reads or writes memory past this
	/// struct, whereas Unity throws IndexOutOfRangeException.
	/// </summary>
	public float this[int row, int col]
	{
		get => Unsafe.Add(ref m00, row + col * 4);
		set => Unsafe.Add(ref m00, row + col * 4) = value;
	}
	public static Matrix4x4 zero => new();
	public static Matrix4x4 identity => new() { m00 = 1, m11 = 1, m22 = 1, m33 = 1 };
	public static Matrix4x4 Scale(Vector3 s) => new() { m00 = s.x, m11 = s.y, m22 = s.z, m33 = 1 };
	public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
	{
		Matrix4x4 r = new();
		for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) for (int k = 0; k < 4; k++) r[i, j] += a[i, k] * b[k, j];
		return r;
	}
	public Vector4 GetColumn(int i) => new(this[0, i], this[1, i], this[2, i], this[3, i]);
	public void SetColumn(int i, Vector4 v) { for (int r = 0; r < 4; r++) this[r, i] = v[r]; }
	public Vector3 MultiplyVector(Vector3 v) => new(m00 * v.x + m01 * v.y + m02 * v.z, m10 * v.x + m11 * v.y + m12 * v.z, m20 * v.x + m21 * v.y + m22 * v.z);
	public Vector3 MultiplyPoint3x4(Vector3 p) => MultiplyVector(p) + new Vector3(m03, m13, m23);
	public Vector3 MultiplyPoint(Vector3 p) => MultiplyPoint3x4(p) / (m30 * p.x + m31 * p.y + m32 * p.z + m33);
	public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
	{
		Matrix4x4 m = identity;
		m.SetColumn(0, q * Vector3.right * s.x); m.SetColumn(1, q * Vector3.up * s.y); m.SetColumn(2, q * Vector3.forward * s.z);
		m.m03 = pos.x; m.m13 = pos.y; m.m23 = pos.z;
		return m;
	}
	public Matrix4x4 inverse
	{
		get
		{
			Matrix4x4 a = this, r = identity;
			for (int c = 0; c < 4; c++)
			{
				int p = c;
				for (int i = c + 1; i < 4; i++) if (MathF.Abs(a[i, c]) > MathF.Abs(a[p, c])) p = i;
				if (a[p, c] == 0) return zero;
				for (int j = 0; j < 4; j++) { (a[c, j], a[p, j]) = (a[p, j], a[c, j]); (r[c, j], r[p, j]) = (r[p, j], r[c, j]); }
				float d = a[c, c];
				for (int j = 0; j < 4; j++) { a[c, j] /= d; r[c, j] /= d; }
				for (int i = 0; i < 4; i++)
				{
					float f = i == c ? 0 : a[i, c];
					for (int j = 0; j < 4; j++) { a[i, j] -= f * a[c, j]; r[i, j] -= f * r[c, j]; }
				}
			}
			return r;
		}
	}
}

public struct Color
{
	public float r, g, b, a;
	public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public static Color white => new(1, 1, 1); public static Color black => new(0, 0, 0);
	public static Color Lerp(Color x, Color y, float t) => new(Mathf.Lerp(x.r, y.r, t), Mathf.Lerp(x.g, y.g, t), Mathf.Lerp(x.b, y.b, t), Mathf.Lerp(x.a, y.a, t));
}

public struct Rect
{
	public float x, y, width, height;
	public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	public float xMin => x; public float yMin => y; public float xMax => x + width; public float yMax => y + height;
	public static Rect MinMaxRect(float xMin, float yMin, float xMax, float yMax) => new(xMin, yMin, xMax - xMin, yMax - yMin);
	public Vector2 center => new(x + width / 2, y + height / 2);
	public bool Contains(Vector2 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;
}

public struct Ray
{
	public Vector3 origin, direction;
	public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	public Vector3 GetPoint(float distance) => origin + direction * distance;
}

public static class Mathf
{
	public const float PI = MathF.PI, Deg2Rad = PI / 180, Rad2Deg = 180 / PI, Infinity = float.PositiveInfinity;
	public static float Abs(float f) => MathF.Abs(f);
	public static float Min(float a, float b) => MathF.Min(a, b); public static int Min(int a, int b) => Math.Min(a, b);
	public static float Max(float a, float b) => MathF.Max(a, b);
	public static float Clamp(float v, float lo, float hi) => v < lo ? lo : v > hi ? hi : v;
	public static float Clamp01(float v) => Clamp(v, 0, 1);
	public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
	public static float Repeat(float t, float length) => Clamp(t - MathF.Floor(t / length) * length, 0, length);
	public static float DeltaAngle(float a, float b) { float d = Repeat(b - a, 360); return d > 180 ? d - 360 : d; }
	public static float LerpAngle(float a, float b, float t) => a + DeltaAngle(a, b) * Clamp01(t);
	public static float MoveTowards(float a, float b, float maxDelta) => MathF.Abs(b - a) <= maxDelta ? b : a + MathF.Sign(b - a) * maxDelta;
	public static float Sqrt(float f) => MathF.Sqrt(f);
	public static float Tan(float f) => MathF.Tan(f);
	public static float Sign(float f) => f >= 0 ? 1 : -1;
}

public static class Random
{
	static System.Random rng = new();
	/// <summary>
	/// The seed can only be set here, and it reseeds a System.Random, so a given seed does not
	/// reproduce Unity's sequence.
	/// </summary>
	public static int seed { set => rng = new System.Random(value); }
	/// <summary>
	/// This is in [0, 1) here, whereas Unity's Random.value can also return 1, and Range(float,
	/// float) below inherits the same excluded upper end.
	/// </summary>
	public static float value => rng.NextSingle();
	public static float Range(float min, float max) => min + (max - min) * value;
	public static int Range(int min, int max) => min < max ? rng.Next(min, max) : min;
}
