// Stand-in for the Unity engine, headless: vectors, rotations, colours, random numbers, rays and boxes.
using System;

namespace UnityEngine {

public struct Vector2 {
	public float x, y;
	public Vector2 (float x, float y) { this.x = x; this.y = y; }
	public static Vector2 zero { get { return new Vector2(0, 0); } }
	public static Vector2 up { get { return new Vector2(0, 1); } }
	public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
	public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
	public static float Dot (Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }
	public static float Angle (Vector2 a, Vector2 b) {
		return (float)Math.Acos(Mathf.Clamp(Dot(a.normalized, b.normalized), -1, 1)) * Mathf.Rad2Deg;
	}
	public static Vector2 operator / (Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
}

public struct Vector3 {
	public float x, y, z;
	public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
	public static Vector3 one { get { return new Vector3(1, 1, 1); } }
	public static Vector3 up { get { return new Vector3(0, 1, 0); } }
	public static Vector3 down { get { return new Vector3(0, -1, 0); } }
	public static Vector3 right { get { return new Vector3(1, 0, 0); } }
	public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
	public static Vector3 back { get { return new Vector3(0, 0, -1); } }
	/// <summary>
	/// Any index other than 0 or 1 reads and writes z here, unlike Unity, which throws for an index
	/// outside 0 to 2.
	/// </summary>
	public float this [int i] {
		get { return i == 0 ? x : i == 1 ? y : z; }
		set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
	}
	public float sqrMagnitude { get { return x * x + y * y + z * z; } }
	public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
	public Vector3 normalized { get { return Normalize(this); } }
	public void Normalize () { this = Normalize(this); }
	public static Vector3 Normalize (Vector3 v) { float m = v.magnitude; return m > 1e-5f ? v / m : zero; }
	public static float Dot (Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
	public static Vector3 Cross (Vector3 a, Vector3 b) {
		return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
	}
	public static float Distance (Vector3 a, Vector3 b) { return (a - b).magnitude; }
	public static Vector3 Scale (Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
	public static Vector3 Lerp (Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
	public static Vector3 Reflect (Vector3 dir, Vector3 normal) { return dir - 2 * Dot(normal, dir) * normal; }
	public static float Angle (Vector3 a, Vector3 b) {
		return (float)Math.Acos(Mathf.Clamp(Dot(a.normalized, b.normalized), -1, 1)) * Mathf.Rad2Deg;
	}
	public static Vector3 Slerp (Vector3 a, Vector3 b, float t) {
		t = Mathf.Clamp01(t);
		float ma = a.magnitude, mb = b.magnitude;
		if (ma < 1e-6f || mb < 1e-6f) return Lerp(a, b, t);
		Vector3 axis = Cross(a, b);
		if (axis.sqrMagnitude < 1e-12f) return Lerp(a, b, t);
		Vector3 dir = Quaternion.AngleAxis(Angle(a, b) * t, axis) * (a / ma);
		return dir * (ma + (mb - ma) * t);
	}
	public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
	public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
	public static Vector3 operator - (Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
	public static Vector3 operator * (Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	public static Vector3 operator * (float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	public static Vector3 operator / (Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
	public static bool operator == (Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
	public static bool operator != (Vector3 a, Vector3 b) { return !(a == b); }
	public override string ToString () { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
}

public struct Quaternion {
	public float x, y, z, w;
	public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

	public static Quaternion AngleAxis (float angle, Vector3 axis) {
		axis = axis.normalized;
		if (axis.sqrMagnitude < 1e-12f) return identity;
		float h = angle * Mathf.Deg2Rad * 0.5f, s = (float)Math.Sin(h);
		return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
	}
	// Z first, then X, then Y
	public static Quaternion Euler (float x, float y, float z) {
		return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
	}
	public static Quaternion Euler (Vector3 e) { return Euler(e.x, e.y, e.z); }
	public Vector3 eulerAngles {
		get {
			float r12 = 2 * (y * z - w * x), r10 = 2 * (x * y + w * z), r11 = 1 - 2 * (x * x + z * z);
			float r02 = 2 * (x * z + w * y), r22 = 1 - 2 * (x * x + y * y), r20 = 2 * (x * z - w * y), r00 = 1 - 2 * (y * y + z * z);
			float ex = (float)Math.Asin(Mathf.Clamp(-r12, -1, 1)), ey, ez;
			if (Math.Abs(r12) < 0.9999f) {
				ey = (float)Math.Atan2(r02, r22);
				ez = (float)Math.Atan2(r10, r11);
			} else {
				ey = (float)Math.Atan2(-r20, r00);
				ez = 0;
			}
			return new Vector3(Deg360(ex), Deg360(ey), Deg360(ez));
		}
	}
	static float Deg360 (float rad) {
		float d = rad * Mathf.Rad2Deg % 360f;
		if (d < 0) d += 360f;
		return d >= 360f ? 0 : d + 0f;
	}
	public static Quaternion LookRotation (Vector3 forward) { return LookRotation(forward, Vector3.up); }
	public static Quaternion LookRotation (Vector3 forward, Vector3 up) {
		Vector3 f = forward.normalized;
		if (f.sqrMagnitude < 1e-12f) return identity;
		Vector3 r = Vector3.Cross(up, f);
		if (r.sqrMagnitude < 1e-12f) r = Vector3.Cross(Mathf.Abs(f.y) < 0.9f ? Vector3.up : Vector3.forward, f);
		r = r.normalized;
		Vector3 u = Vector3.Cross(f, r);
		// matrix with columns r, u, f
		float m00 = r.x, m01 = u.x, m02 = f.x, m10 = r.y, m11 = u.y, m12 = f.y, m20 = r.z, m21 = u.z, m22 = f.z;
		float tr = m00 + m11 + m22;
		Quaternion q;
		if (tr > 0) {
			float s = (float)Math.Sqrt(tr + 1) * 2;
			q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
		} else if (m00 > m11 && m00 > m22) {
			float s = (float)Math.Sqrt(1 + m00 - m11 - m22) * 2;
			q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
		} else if (m11 > m22) {
			float s = (float)Math.Sqrt(1 + m11 - m00 - m22) * 2;
			q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
		} else {
			float s = (float)Math.Sqrt(1 + m22 - m00 - m11) * 2;
			q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
		}
		return Normalize(q);
	}
	public static Quaternion FromToRotation (Vector3 from, Vector3 to) {
		Vector3 axis = Vector3.Cross(from, to);
		float angle = Vector3.Angle(from, to);
		if (axis.sqrMagnitude < 1e-12f) {
			if (angle < 90) return identity;
			axis = Vector3.Cross(from, Vector3.right);
			if (axis.sqrMagnitude < 1e-12f) axis = Vector3.Cross(from, Vector3.up);
		}
		return AngleAxis(angle, axis);
	}
	public static Quaternion Inverse (Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
	public static float Dot (Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }
	public static float Angle (Quaternion a, Quaternion b) {
		float d = Math.Min(Math.Abs(Dot(a, b)), 1f);
		return d > 0.999999f ? 0 : (float)Math.Acos(d) * 2 * Mathf.Rad2Deg;
	}
	static Quaternion Normalize (Quaternion q) {
		float m = (float)Math.Sqrt(Dot(q, q));
		return m < 1e-12f ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
	}
	public static Quaternion Lerp (Quaternion a, Quaternion b, float t) {
		t = Mathf.Clamp01(t);
		float s = Dot(a, b) < 0 ? -1 : 1;
		return Normalize(new Quaternion(a.x + (s * b.x - a.x) * t, a.y + (s * b.y - a.y) * t, a.z + (s * b.z - a.z) * t, a.w + (s * b.w - a.w) * t));
	}
	public static Quaternion Slerp (Quaternion a, Quaternion b, float t) {
		t = Mathf.Clamp01(t);
		float d = Dot(a, b);
		if (d < 0) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); d = -d; }
		if (d > 0.9995f) return Lerp(a, b, t);
		float th = (float)Math.Acos(d), sn = (float)Math.Sin(th);
		float wa = (float)Math.Sin((1 - t) * th) / sn, wb = (float)Math.Sin(t * th) / sn;
		return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
	}
	public static Quaternion operator * (Quaternion a, Quaternion b) {
		return new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
	}
	public static Vector3 operator * (Quaternion q, Vector3 v) {
		Vector3 u = new Vector3(q.x, q.y, q.z);
		Vector3 t = 2 * Vector3.Cross(u, v);
		return v + q.w * t + Vector3.Cross(u, t);
	}
}

public static class Mathf {
	public const float PI = (float)Math.PI;
	public const float Infinity = float.PositiveInfinity;
	public const float Deg2Rad = PI / 180f;
	public const float Rad2Deg = 180f / PI;
	public static float Abs (float f) { return Math.Abs(f); }
	public static float Clamp (float v, float min, float max) { return v < min ? min : v > max ? max : v; }
	public static int Clamp (int v, int min, int max) { return v < min ? min : v > max ? max : v; }
	public static float Clamp01 (float v) { return Clamp(v, 0, 1); }
	public static float Sin (float f) { return (float)Math.Sin(f); }
	public static float Cos (float f) { return (float)Math.Cos(f); }
	public static float Min (float a, float b) { return a < b ? a : b; }
	public static int CeilToInt (float f) { return (int)Math.Ceiling(f); }
}

public struct Color {
	public float r, g, b, a;
	public Color (float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public Color (float r, float g, float b) : this(r, g, b, 1) { }
	public static Color white { get { return new Color(1, 1, 1); } }
	public static Color red { get { return new Color(1, 0, 0); } }
	public static Color green { get { return new Color(0, 1, 0); } }
	public static Color yellow { get { return new Color(1, 0.92156863f, 0.015686275f); } }
	public override string ToString () { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
}

public static class Random {
	/// <summary>
	/// Starts from a fixed seed, so every run draws the same numbers until Seed is called; Unity
	/// seeds its generator anew each run.
	/// </summary>
	static System.Random rng = new System.Random(12345);
	internal static void Seed (int seed) { rng = new System.Random(seed); }
	public static float value { get { return (float)(rng.Next(0, 16777217) / 16777216.0); } }
	public static float Range (float min, float max) { return min + (max - min) * value; }
	public static int Range (int min, int max) { return max <= min ? min : rng.Next(min, max); }
	public static Vector3 insideUnitSphere {
		get {
			while (true) {
				Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				if (v.sqrMagnitude <= 1) return v;
			}
		}
	}
}

public struct Ray {
	Vector3 o, d;
	public Ray (Vector3 origin, Vector3 direction) { o = origin; d = direction.normalized; }
	public Vector3 origin { get { return o; } }
	public Vector3 direction { get { return d; } }
	public Vector3 GetPoint (float distance) { return o + d * distance; }
}

public struct Bounds {
	Vector3 c, e;
	public Bounds (Vector3 center, Vector3 size) { c = center; e = size * 0.5f; }
	public Vector3 center { get { return c; } set { c = value; } }
	public Vector3 size { get { return e * 2; } }
	public Vector3 extents { get { return e; } }
	public Vector3 min { get { return c - e; } }
	public Vector3 max { get { return c + e; } }
	public bool Intersects (Bounds o) {
		return Math.Abs(c.x - o.c.x) <= e.x + o.e.x && Math.Abs(c.y - o.c.y) <= e.y + o.e.y && Math.Abs(c.z - o.c.z) <= e.z + o.e.z;
	}
}
}
