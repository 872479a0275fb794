// Part of the stand-in for the Unity engine: meshes, renderers, materials and shaders; values held, nothing drawn.
namespace UnityEngine {
	public sealed class Mesh : Object {
		public Bounds bounds { get; set; }
	}

	public sealed class MeshFilter : Component {
		public Mesh mesh { get; set; }
	}

	public class Renderer : Component {
		Material shared;
		Material[] shareds = new Material[0];
		bool own;

		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get { return shared; } set { shared = value; own = false; } }
		/// <summary>This renderer's own copy of its material (made from the shared one on first use).</summary>
		public Material material {
			get {
				// The copy keeps the source material's name, where Unity's instanced copy has "
				// (Instance)" appended to it.
				if (!own && shared != null) { shared = new Material(shared); own = true; }
				return shared;
			}
			set { shared = value; own = true; }
		}
		public Material[] materials {
			get { return (Material[])(shareds.Length > 0 ? shareds : shared != null ? new[] { material } : new Material[0]).Clone(); }
			set { shareds = (Material[])value.Clone(); }
		}
	}

	public class MeshRenderer : Renderer {}

	public class SkinnedMeshRenderer : Renderer {
		public Mesh sharedMesh { get; set; }
	}

	public class Shader : Object {
		/// <summary>
		/// Any name gives a new Shader here, while Unity's Shader.Find returns null for a shader it
		/// cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object {
		readonly System.Collections.Generic.Dictionary<string, object> props = new System.Collections.Generic.Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; name = shader?.name; }
		public Material(Material source) {
			shader = source.shader;
			name = source.name;
			foreach (var p in source.props) { props[p.Key] = p.Value; }
		}

		public Shader shader { get; set; }
		public Color color { get { return props.TryGetValue("_Color", out object c) ? (Color)c : Color.white; } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return props.TryGetValue("_MainTex", out object t) ? (Texture)t : null; } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return props.TryGetValue("_MainTex_ST", out object o) ? (Vector2)o : Vector2.zero; } set { props["_MainTex_ST"] = value; } }
		public void SetColor(string name, Color value) { props[name] = value; }
		public void SetTexture(string name, Texture value) { props[name] = value; }
		public void SetVector(string name, Vector4 value) { props[name] = value; }
		public void SetTextureOffset(string name, Vector2 value) { props[name + "_ST"] = value; }
	}
}
