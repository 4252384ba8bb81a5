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
	Vector3[] points = new Vector3[0];
	public float startWidth = 1f, endWidth = 1f;
	public Color startColor = Color.white, endColor = Color.white;

	public void SetVertexCount (int count) { points = new Vector3[count]; }
	public void SetPosition (int index, Vector3 position) { points[index] = position; }
	public void SetWidth (float start, float end) { startWidth = start; endWidth = end; }
	public void SetColors (Color start, Color end) { startColor = start; endColor = end; }
	public int positionCount { get { return points.Length; } }
	public Vector3 GetPosition (int index) { return points[index]; }
}

public class MeshFilter : Component {
	public Mesh mesh;
}

public class Mesh : Object {
	public Vector3[] vertices = new Vector3[0];
	public int[] triangles = new int[0];
	public Vector2[] uv = new Vector2[0];
	public Vector3[] normals = new Vector3[0];
	public Bounds bounds;

	public void RecalculateNormals () {
		Vector3[] n = new Vector3[vertices.Length];
		for (int i = 0; i + 2 < triangles.Length; i += 3) {
			int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
			Vector3 f = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
			n[a] += f; n[b] += f; n[c] += f;
		}
		for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
		normals = n;
	}

	public void RecalculateBounds () {
		if (vertices.Length == 0) { bounds = new Bounds(); return; }
		Vector3 lo = vertices[0], hi = vertices[0];
		foreach (Vector3 v in vertices) {
			lo = new Vector3(Mathf.Min(lo.x, v.x), Mathf.Min(lo.y, v.y), Mathf.Min(lo.z, v.z));
			hi = new Vector3(Mathf.Max(hi.x, v.x), Mathf.Max(hi.y, v.y), Mathf.Max(hi.z, v.z));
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
	public void Stop () { playing = false; }
	public bool isPlaying { get { return playing && (loop || Time.time < startedAt + duration); } }
}
}
