// Stand-in for the Unity engine, headless: plain physics with axis-aligned box colliders, no rotation simulated.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine {

public enum ForceMode { Force = 0, Impulse = 1, Acceleration = 5 }

[Flags]
public enum RigidbodyConstraints {
	None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotation = 112
}

public class Rigidbody : Component {
	public Vector3 velocity;
	public float mass = 1, angularDrag = 0.05f;
	public bool useGravity = true, isKinematic;
	public RigidbodyConstraints constraints;
	internal Vector3 pending;	// velocity change waiting for the next step
	internal float load;		// force felt since the last step (breaks joints)

	public void AddForce (Vector3 force, ForceMode mode = ForceMode.Force) {
		if (isKinematic) return;
		float dt = Time.fixedDeltaTime, m = mass > 0 ? mass : 1;
		Vector3 dv = mode == ForceMode.Force ? force / m * dt : mode == ForceMode.Acceleration ? force * dt
			: mode == ForceMode.Impulse ? force / m : force;
		pending += dv;
		load += dv.magnitude * m / dt;
	}
	public void AddRelativeForce (Vector3 force, ForceMode mode) {
		AddForce(transform.rotation * force, mode);
	}
	public void AddExplosionForce (float force, Vector3 position, float radius, float upwardsModifier = 0) {
		Collider c = GetComponent<Collider>();
		Vector3 at = c ? c.bounds.center : transform.position;
		Vector3 near = c ? Physics.Closest(c.bounds, position) : at;
		float d = Vector3.Distance(near, position);
		if (radius > 0 && d > radius) return;
		Vector3 dir = (at - (position - Vector3.up * upwardsModifier)).normalized;
		if (dir == Vector3.zero) dir = Vector3.up;
		AddForce(dir * (radius > 0 ? force * (1 - d / radius) : force));
	}
	/// <summary>
	/// Torque is ignored in this stub, unlike Unity, which turns the body.
	/// </summary>
	public void AddTorque (Vector3 torque, ForceMode mode) { }
}

public class Collider : Component {
	bool on = true;
	public bool isTrigger;
	public bool enabled { get { return on; } set { on = value; } }
	internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
	internal virtual Vector3 LocalSize { get { return Vector3.one; } }
	internal virtual bool Round { get { return false; } }
	public Rigidbody attachedRigidbody {
		get {
			for (Transform t = transform; t != null; t = t.parent) {
				Rigidbody r = t.GetComponent<Rigidbody>();
				if (r) return r;
			}
			return null;
		}
	}
	// world box: the local box scaled, turned and placed, then boxed along the world axes; a round collider
	// (sphere, capsule) is its axis segment grown by its radius, so turning it about that axis keeps its box
	public Bounds bounds {
		get {
			Transform t = transform;
			Vector3 e = Vector3.Scale(LocalSize * 0.5f, t.lossyScale);
			Quaternion q = t.rotation;
			if (Round) {
				float r = Math.Max(Math.Abs(e.x), Math.Abs(e.z));
				Vector3 a = q * new Vector3(0, Math.Max(0, Math.Abs(e.y) - r), 0);
				return new Bounds(t.TransformPoint(LocalCenter), new Vector3(Math.Abs(a.x) + r, Math.Abs(a.y) + r, Math.Abs(a.z) + r) * 2);
			}
			Vector3 ax = q * new Vector3(e.x, 0, 0), ay = q * new Vector3(0, e.y, 0), az = q * new Vector3(0, 0, e.z);
			Vector3 w = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
				Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
			return new Bounds(t.TransformPoint(LocalCenter), w * 2);
		}
	}
}

public class BoxCollider : Collider {
	public Vector3 center, size = Vector3.one;
	internal override Vector3 LocalCenter { get { return center; } }
	internal override Vector3 LocalSize { get { return size; } }
}

/// <summary>
/// The radius is scaled by the larger of the x and z scales and the height by the y scale, so a
/// sphere stretched along y gets a taller box; Unity scales a sphere's radius by its largest scale
/// component on every axis.
/// </summary>
public class SphereCollider : Collider {
	public float radius = 0.5f;
	internal override Vector3 LocalSize { get { return Vector3.one * radius * 2; } }
	internal override bool Round { get { return true; } }
}

/// <summary>
/// Only a capsule along its local y axis is modeled; Unity's capsule also takes a direction for x
/// or z.
/// </summary>
public class CapsuleCollider : Collider {
	public Vector3 center;
	public float radius = 0.5f, height = 2;
	internal override Vector3 LocalCenter { get { return center; } }
	internal override bool Round { get { return true; } }
	internal override Vector3 LocalSize {
		get { Vector3 s = Vector3.one * radius * 2; s.y = Math.Max(height, radius * 2); return s; }
	}
}

public class Joint : Component {
	public Rigidbody connectedBody;
	public float breakForce = Mathf.Infinity;
	internal bool broken;
}
public class CharacterJoint : Joint { }

public struct ContactPoint {
	public Vector3 normal;
}

public class Collision {
	public Rigidbody rigidbody { get; internal set; }
	public Collider collider { get; internal set; }
	public ContactPoint[] contacts { get; internal set; }
	public GameObject gameObject { get { return rigidbody ? rigidbody.gameObject : collider.gameObject; } }
}

public struct RaycastHit {
	public Vector3 point, normal;
	public float distance;
	public Collider collider;
}

public static class Physics {
	public static Vector3 gravity = new Vector3(0, -9.81f, 0);
	const float Skin = 0.01f, Friction = 0.6f;
	class PairCmp : IEqualityComparer<KeyValuePair<Collider, Collider>> {
		public bool Equals (KeyValuePair<Collider, Collider> a, KeyValuePair<Collider, Collider> b) {
			return ReferenceEquals(a.Key, b.Key) && ReferenceEquals(a.Value, b.Value) || ReferenceEquals(a.Key, b.Value) && ReferenceEquals(a.Value, b.Key);
		}
		public int GetHashCode (KeyValuePair<Collider, Collider> p) { return RuntimeHelpers.GetHashCode(p.Key) ^ RuntimeHelpers.GetHashCode(p.Value); }
	}
	static HashSet<KeyValuePair<Collider, Collider>> ignored = NewSet(), touching = NewSet();
	static HashSet<KeyValuePair<Collider, Collider>> NewSet () { return new HashSet<KeyValuePair<Collider, Collider>>(new PairCmp()); }
	static KeyValuePair<Collider, Collider> Pair (Collider a, Collider b) { return new KeyValuePair<Collider, Collider>(a, b); }

	internal static void Reset () {
		gravity = new Vector3(0, -9.81f, 0);
		ignored.Clear();
		touching.Clear();
	}

	public static void IgnoreCollision (Collider a, Collider b, bool ignore) {
		if (ignore) ignored.Add(Pair(a, b)); else ignored.Remove(Pair(a, b));
	}

	// ---- queries ----
	static List<Collider> Live (int mask) {
		var list = new List<Collider>();
		foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
			if (c.enabled && (mask & (1 << c.gameObject.layer)) != 0) list.Add(c);
		return list;
	}
	internal static Vector3 Closest (Bounds b, Vector3 p) {
		Vector3 lo = b.min, hi = b.max;
		return new Vector3(Mathf.Clamp(p.x, lo.x, hi.x), Mathf.Clamp(p.y, lo.y, hi.y), Mathf.Clamp(p.z, lo.z, hi.z));
	}
	public static Collider[] OverlapSphere (Vector3 position, float radius, int layerMask = -1) {
		var hits = new List<Collider>();
		foreach (Collider c in Live(layerMask))
			if ((Closest(c.bounds, position) - position).sqrMagnitude <= radius * radius) hits.Add(c);
		return hits.ToArray();
	}
	public static bool CheckSphere (Vector3 position, float radius, int layerMask) {
		return OverlapSphere(position, radius, layerMask).Length > 0;
	}

	// slab test; a ray starting inside a box does not hit it
	static bool Cast (Bounds b, Vector3 o, Vector3 d, out float dist, out Vector3 normal) {
		float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
		normal = Vector3.zero;
		dist = 0;
		for (int i = 0; i < 3; i++) {
			float lo = b.min[i], hi = b.max[i];
			if (Math.Abs(d[i]) < 1e-9f) {
				if (o[i] < lo || o[i] > hi) return false;
				continue;
			}
			float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
			if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
			if (t1 > tmin) {
				tmin = t1;
				normal = Vector3.zero;
				normal[i] = d[i] > 0 ? -1 : 1;
			}
			tmax = Math.Min(tmax, t2);
		}
		dist = tmin;
		return tmin <= tmax && tmin >= 0;
	}
	public static RaycastHit[] RaycastAll (Ray ray, float distance, int layerMask) {
		var hits = new List<RaycastHit>();
		foreach (Collider c in Live(layerMask)) {
			float d;
			Vector3 n;
			// Each collider is tested as its world box, so rotated boxes and spheres are hit on
			// box faces with axis-aligned normals, not on their true surface as in Unity.
			if (Cast(c.bounds, ray.origin, ray.direction, out d, out n) && d <= distance)
				hits.Add(new RaycastHit { collider = c, distance = d, normal = n, point = ray.GetPoint(d) });
		}
		// Hits come back nearest first here; Unity's RaycastAll gives them in no set order.
		hits.Sort((a, b) => a.distance.CompareTo(b.distance));
		return hits.ToArray();
	}
	public static bool Raycast (Ray ray, out RaycastHit hitInfo, float distance, int layerMask) {
		RaycastHit[] all = RaycastAll(ray, distance, layerMask);
		hitInfo = all.Length > 0 ? all[0] : new RaycastHit();
		return all.Length > 0;
	}
	public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask = -1) {
		return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
	}

	// ---- the fixed step ----
	struct Msg {
		public Component to; public string name; public object arg;
		public Msg (Component to, string name, object arg) { this.to = to; this.name = name; this.arg = arg; }
	}

	// a is b or hangs under it
	static bool Under (Transform a, Transform b) {
		for (Transform t = a; t != null; t = t.parent) if (t == b) return true;
		return false;
	}

	static bool Related (Transform a, Transform b) { return Under(a, b) || Under(b, a); }

	internal static void Step (float dt) {
		var cols = new List<Collider>();
		foreach (Collider c in Object.FindObjectsOfType(typeof(Collider))) if (c.enabled) cols.Add(c);
		int n = cols.Count;
		var box = new Bounds[n];
		var body = new Rigidbody[n];
		for (int i = 0; i < n; i++) { box[i] = cols[i].bounds; body[i] = cols[i].attachedRigidbody; }
		var now = NewSet();
		var msgs = new List<Msg>();
		var moved = new Dictionary<Rigidbody, Vector3>();
		var followers = new List<Rigidbody>();

		foreach (Rigidbody b in Object.FindObjectsOfType(typeof(Rigidbody))) {
			Vector3 dv = b.pending;
			float load = b.load;
			b.pending = Vector3.zero;
			b.load = 0;
			if (b.isKinematic) continue;
			Joint j = b.GetComponent<Joint>();
			if (j && !j.broken) {
				if (load > j.breakForce) {
					j.broken = true;
					Object.Destroy(j);
					msgs.Add(new Msg(j, "OnJointBreak", load));
				} else {
					// A joint that holds acts as rigid: the body copies the connected body's
					// velocity and, outside its hierarchy, its move this step, with none of the
					// swing or limits of Unity's joints.
					Rigidbody to = j.connectedBody;
					bool free = to && !to.isKinematic;
					b.velocity = free ? to.velocity : Vector3.zero;
					if (free && !Related(to.transform, b.transform)) followers.Add(b);
					continue;
				}
			}
			Vector3 v = b.velocity + dv;
			if (b.useGravity) v += gravity * dt;
			if ((b.constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
			if ((b.constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
			if ((b.constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
			Vector3 start = b.transform.position;
			Move(b, ref v, dt, cols, box, body, now);
			b.velocity = v;
			moved[b] = b.transform.position - start;
		}
		foreach (Rigidbody b in followers) {
			Vector3 d;
			if (moved.TryGetValue(b.GetComponent<Joint>().connectedBody, out d)) b.transform.position += d;
		}

		// triggers: a trigger and another collider overlap, one of them on a body
		for (int t = 0; t < n; t++) {
			if (!cols[t].isTrigger) continue;
			for (int k = 0; k < n; k++) {
				if (k == t || (!body[t] && !body[k]) || body[t] == body[k] || !box[t].Intersects(box[k])) continue;
				var p = Pair(cols[t], cols[k]);
				if (ignored.Contains(p) || !now.Add(p) || touching.Contains(p)) continue;
				msgs.Add(new Msg(cols[t], "OnTriggerEnter", cols[k]));
				msgs.Add(new Msg(cols[k], "OnTriggerEnter", cols[t]));
			}
		}

		// collisions first seen in this step
		foreach (var p in now) {
			if (touching.Contains(p) || p.Key.isTrigger || p.Value.isTrigger) continue;
			msgs.Add(new Msg(p.Key, "OnCollisionEnter", Hit(p.Value, p.Key)));
			msgs.Add(new Msg(p.Value, "OnCollisionEnter", Hit(p.Key, p.Value)));
		}
		// Pairs that stop touching are dropped without a word: no Stay or Exit messages are sent,
		// unlike Unity, which sends both for collisions and triggers.
		touching = now;

		foreach (Msg m in msgs) {
			if (!m.to || !m.to.gameObject.activeInHierarchy) continue;
			GameObject go = m.to.gameObject;
			go.SendEngineMessage(m.name, m.arg);
			var c = m.to as Collider;
			Rigidbody r = c ? c.attachedRigidbody : null;
			if (r && r.gameObject != go) r.gameObject.SendEngineMessage(m.name, m.arg);
		}
	}

	// the normal points from the other collider toward this one
	static Collision Hit (Collider other, Collider self) {
		Bounds a = self.bounds, b = other.bounds;
		var cp = new ContactPoint { normal = Axis(a, b) };
		return new Collision { collider = other, rigidbody = other.attachedRigidbody, contacts = new[] { cp } };
	}

	// the axis along which a's box leaves b's box the soonest, pointing from b to a
	static Vector3 Axis (Bounds a, Bounds b) {
		Vector3 d = a.center - b.center, o = a.extents + b.extents;
		int best = 0;
		float least = float.MaxValue;
		for (int i = 0; i < 3; i++) {
			float pen = o[i] - Math.Abs(d[i]);
			if (pen < least) { least = pen; best = i; }
		}
		Vector3 nrm = Vector3.zero;
		nrm[best] = d[best] < 0 ? -1 : 1;
		return nrm;
	}

	static void Move (Rigidbody b, ref Vector3 v, float dt, List<Collider> cols, Bounds[] box, Rigidbody[] body, HashSet<KeyValuePair<Collider, Collider>> now) {
		var own = new List<int>();
		var others = new List<int>();
		for (int i = 0; i < cols.Count; i++) {
			// a jointed body under b (a ragdoll limb) moves with b, so its colliders hold b up too
			if (body[i] == b || body[i] && body[i].GetComponent<Joint>() && Under(body[i].transform.parent, b.transform)) own.Add(i);
			else if (!cols[i].isTrigger && !Related(cols[i].transform, b.transform)) others.Add(i);
		}
		Vector3 total = v * dt;
		float size = float.MaxValue;
		foreach (int i in own) if (!cols[i].isTrigger) size = Math.Min(size, Math.Min(box[i].extents.x, Math.Min(box[i].extents.y, box[i].extents.z)));
		int steps = size == float.MaxValue ? 1 : Mathf.Clamp(Mathf.CeilToInt(total.magnitude / Math.Max(size, 0.05f)), 1, 20);
		Transform tr = b.transform;
		for (int s = 0; s < steps; s++) {
			Shift(tr, own, box, total / steps);
			foreach (int i in own) {
				if (cols[i].isTrigger) continue;
				foreach (int k in others) {
					Vector3 d = box[i].center - box[k].center, o = box[i].extents + box[k].extents;
					float px = o.x - Math.Abs(d.x), py = o.y - Math.Abs(d.y), pz = o.z - Math.Abs(d.z);
					if (px <= -Skin || py <= -Skin || pz <= -Skin) continue;
					var p = Pair(cols[i], cols[k]);
					if (ignored.Contains(p)) continue;
					now.Add(p);
					if (px <= 0 || py <= 0 || pz <= 0) continue;
					Vector3 nrm = Axis(box[i], box[k]);
					Shift(tr, own, box, nrm * Math.Min(px, Math.Min(py, pz)));
					float vn = Vector3.Dot(v, nrm);
					if (vn >= 0) continue;
					v -= nrm * vn;
					float vt = v.magnitude;
					// One fixed friction and no bounce apply to every contact here, as no physic
					// material is read, unlike Unity.
					if (vt > 0) v -= v * Math.Min(1, Friction * -vn / vt);
				}
			}
		}
	}

	static void Shift (Transform tr, List<int> own, Bounds[] box, Vector3 d) {
		tr.position += d;
		foreach (int i in own) box[i].center += d;
	}
}
}
