// Stand-in for the engine (UnityEngine): the immediate-mode GUI with a record of each frame's items,
// gizmo lines, and the plain data of cameras, meshes, materials, text, sound and particles. Nothing
// is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIStyle
	{
		public string name = "";
	}

	// One thing drawn by the GUI in a frame.
	public class GUIItem
	{
		public string kind, text, style;
		public Rect rect;
		public float value;
		public override string ToString()
		{
			return kind + " " + rect + (text != null ? " \"" + text + "\"" : "") + (style != null ? " style " + style : "") + (kind == "Slider" ? " value " + value.ToString("0.###") : "");
		}
	}

	public static class GUI
	{
		internal static Vector3? click;
		public static readonly List<GUIItem> items = new List<GUIItem>();
		public static Matrix4x4 matrix = Matrix4x4.identity;

		// The click in GUI coordinates when it falls inside the rect; the first control hit takes it.
		static Vector3? Hit(Rect r)
		{
			if (click == null) return null;
			Vector3 p = matrix.inverse.MultiplyPoint(click.Value);
			if (!r.Contains(p)) return null;
			click = null;
			return p;
		}

		static void Add(string kind, Rect r, string text, string style, float value = 0)
		{
			Vector3 a = matrix.MultiplyPoint(new Vector3(r.x, r.y, 0)), b = matrix.MultiplyPoint(new Vector3(r.x + r.width, r.y + r.height, 0));
			items.Add(new GUIItem { kind = kind, rect = new Rect(a.x, a.y, b.x - a.x, b.y - a.y), text = text, style = style, value = value });
		}

		public static bool Button(Rect r, string text) { Add("Button", r, text, null); return Hit(r) != null; }
		public static bool Button(Rect r, string text, GUIStyle style) { Add("Button", r, text, style.name); return Hit(r) != null; }
		public static void Label(Rect r, string text) { Add("Label", r, text, null); }
		public static void DrawTexture(Rect r, Texture image) { Add("Texture", r, image.name, null); }
		public static float HorizontalSlider(Rect r, float value, float left, float right)
		{
			Vector3? p = Hit(r);
			if (p != null) value = left + (p.Value.x - r.x) / r.width * (right - left);
			Add("Slider", r, null, null, value);
			return value;
		}
	}

	public static class Gizmos
	{
		public static readonly List<KeyValuePair<Color, Vector3[]>> lines = new List<KeyValuePair<Color, Vector3[]>>();
		public static Matrix4x4 matrix;
		public static Color color;
		/// <summary>
		/// The points are stored as given; unlike Unity, which draws them through Gizmos.matrix,
		/// the matrix field is ignored here.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to) { lines.Add(new KeyValuePair<Color, Vector3[]>(color, new[] { from, to })); }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Material : Object
	{
		public Texture mainTexture;
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public Material() { }
		public Material(Material source)
		{
			name = source.name; mainTexture = source.mainTexture;
			colors = new Dictionary<string, Color>(source.colors); floats = new Dictionary<string, float>(source.floats);
		}
		public void SetColor(string prop, Color c) { colors[prop] = c; }
		public Color GetColor(string prop) { Color c; return colors.TryGetValue(prop, out c) ? c : Color.white; }
		public void SetFloat(string prop, float f) { floats[prop] = f; }
		public float GetFloat(string prop) { float f; return floats.TryGetValue(prop, out f) ? f : 0; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		/// <summary>
		/// Both do nothing in this stub, unlike Unity, which recomputes the mesh's normals and
		/// bounds from its vertices.
		/// </summary>
		public void RecalculateNormals() { }
		public void RecalculateBounds() { }
	}

	public class MeshFilter : Component
	{
		Mesh m;
		public Mesh mesh { get { return m ?? (m = new Mesh()); } set { m = value; } }
	}

	public class Renderer : Component
	{
		public Material material;
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Light : Behaviour { }

	public enum DepthTextureMode { None }
	public enum RenderingPath { UsePlayerSettings }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60, nearClipPlane = 0.3f, orthographicSize = 5;
		public bool orthographic;

		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			float aspect = (float)Screen.width / Screen.height;
			float halfH = orthographic ? orthographicSize : p.z * Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return transform.TransformPoint(new Vector3((p.x * 2 - 1) * halfH * aspect, (p.y * 2 - 1) * halfH, p.z));
		}
	}

	public class AudioClip : Object
	{
		public float length = 1;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		/// <summary>
		/// Unlike Unity, isPlaying stays true after the clip would have ended and turns false only
		/// through Stop.
		/// </summary>
		public float volume = 1, pitch = 1, time;
		public bool isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip c) { isPlaying = true; }
	}

	public class ParticleSystem : Component
	{
		public float startLifetime, emissionRate;
		public bool isPlaying;
		public bool isStopped { get { return !isPlaying; } }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Clear() { }
	}
}
