// Stand-in for the Unity engine: renderers, meshes, materials and textures as plain data, headless, nothing is drawn or heard.
namespace UnityEngine {

public class Renderer : Component {
	public bool enabled = true;
	public bool isVisible { get; internal set; }
	Material[] mats = new Material[0];
	bool own;

	public Material sharedMaterial {
		get { return mats.Length > 0 ? mats[0] : null; }
		set { Material[] m = mats.Length > 0 ? (Material[])mats.Clone() : new Material[1]; m[0] = value; mats = m; }
	}
	public Material[] sharedMaterials {
		get { return (Material[])mats.Clone(); }
		set { mats = (Material[])value.Clone(); }
	}
	// The first read gives this renderer its own copies, as the engine does.
	public Material material {
		get { Own(); return sharedMaterial; }
		set { sharedMaterial = value; own = true; }
	}
	public Material[] materials {
		get { Own(); return sharedMaterials; }
		set { sharedMaterials = value; own = true; }
	}
	void Own () {
		if (own) return;
		own = true;
		Material[] m = new Material[mats.Length];
		for (int i = 0; i < m.Length; i++) {
			if (mats[i] == null) continue;
			m[i] = new Material(mats[i]);
			m[i].name = mats[i].name + " (Instance)";
		}
		mats = m;
	}
}

public class MeshRenderer : Renderer { }

public class SkinnedMeshRenderer : Renderer { }

public class TrailRenderer : Renderer { }

public class LineRenderer : Renderer {
	/// <summary>
	/// Both calls do nothing here and keep no points, while Unity sets the line's vertex count and
	/// positions.
	/// </summary>
	public void SetVertexCount (int count) { }
	public void SetPosition (int index, Vector3 position) { }
}

public class MeshFilter : Component {
	public Mesh mesh;
}

public class Mesh : Object {
	public Vector3[] vertices = new Vector3[0];
	public int[] triangles = new int[0];
	public Vector2[] uv = new Vector2[0];
	public Bounds bounds;

	public void RecalculateNormals () { }
	// the box around the vertices
	public void RecalculateBounds () {
		Vector3 lo = vertices.Length > 0 ? vertices[0] : Vector3.zero, hi = lo;
		foreach (Vector3 v in vertices) {
			lo = new Vector3(System.Math.Min(lo.x, v.x), System.Math.Min(lo.y, v.y), System.Math.Min(lo.z, v.z));
			hi = new Vector3(System.Math.Max(hi.x, v.x), System.Math.Max(hi.y, v.y), System.Math.Max(hi.z, v.z));
		}
		bounds = new Bounds((lo + hi) * 0.5f, hi - lo);
	}
}

public class Material : Object {
	public Color color = Color.white;
	public Texture mainTexture;
	public Shader shader;

	public Material (Shader shader) { this.shader = shader; }
	public Material (Material source) {
		name = source.name;
		color = source.color;
		mainTexture = source.mainTexture;
		shader = source.shader;
	}
}

public class Shader : Object {
	Shader () { }
	/// <summary>
	/// Gives a new shader with the asked name for any name here, while Unity gives null when no
	/// shader of that name exists.
	/// </summary>
	public static Shader Find (string name) { Shader s = new Shader(); s.name = name; return s; }
	public bool isSupported { get { return true; } }
}

public class Texture : Object { }

// A movie plays for `duration` seconds of game time (the host sets it), or on until stopped when looping.
public class MovieTexture : Texture {
	public bool loop;
	public float duration = 3f;
	bool playing;
	float startedAt;

	public void Play () {
		if (isPlaying) return;
		playing = true;
		startedAt = Time.time;
	}
	public bool isPlaying { get { return playing && (loop || Time.time < startedAt + duration); } }
}
}
