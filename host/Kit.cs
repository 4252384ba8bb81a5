using System;
using UnityEngine;

// Small helpers the level and prefab descriptions are written with.
static class Kit {
	public const int Building = 8, Player = 9, Rubble = 10, Ground = 11, CarLayer = 12, Heli = 13;

	// an object at pos under parent (or at the top), facing as its parent does
	public static GameObject Obj (string name, GameObject parent, Vector3 pos, params Type[] comps) {
		GameObject g = new GameObject(name, comps);
		if (parent != null) {
			g.transform.parent = parent.transform;
			g.transform.localRotation = Quaternion.identity;
		}
		g.transform.localPosition = pos;
		return g;
	}

	public static GameObject Tag (GameObject g, string tag, int layer = 0) {
		g.tag = tag;
		g.layer = layer;
		return g;
	}

	public static BoxCollider Box (GameObject g, Vector3 size, float centerY, bool trigger = false) {
		BoxCollider b = g.AddComponent<BoxCollider>();
		b.size = size;
		b.center = new Vector3(0, centerY, 0);
		b.isTrigger = trigger;
		return b;
	}

	public static Rigidbody Body (GameObject g, bool kinematic, float mass = 1) {
		Rigidbody r = g.AddComponent<Rigidbody>();
		r.isKinematic = kinematic;
		r.mass = mass;
		return r;
	}

	public static Material Mat (string name) {
		Material m = new Material(Shader.Find("Diffuse"));
		m.name = name;
		return m;
	}

	// a placeholder mesh: a MeshRenderer with one named material
	public static GameObject Mesh (string name, GameObject parent, Vector3 pos, string mat = null) {
		GameObject g = Obj(name, parent, pos, typeof(MeshFilter), typeof(MeshRenderer));
		g.renderer.material = Mat(mat ?? name);
		return g;
	}

	// a legacy Animation holding clips of the given length; the first is its default clip
	public static Animation Clips (GameObject g, float length, params string[] names) {
		Animation a = g.AddComponent<Animation>();
		foreach (string n in names) {
			AnimationClip c = new AnimationClip();
			c.name = n;
			c.length = length;
			a.AddClip(c, n);
		}
		a.clip = a[names[0]].clip;
		return a;
	}

	// a loose piece of rubble: tagged Building on layer rubble, with a box and a body
	public static GameObject Piece (string name, GameObject parent, Vector3 pos, bool kinematic, float size = 2) {
		GameObject g = Tag(Mesh(name, parent, pos), "Building", Rubble);
		Box(g, Vector3.one * size, 0);
		Body(g, kinematic, 10);
		return g;
	}

	public static GameObject Load (string path) {
		return Resources.Load(path) as GameObject;
	}
}
