// Stand-in for UnityEngine's rendering side. Nothing is drawn: cameras, lights, renderers,
// materials and particle systems keep the values set on them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum LightType { Spot, Directional, Point, Area }

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main {
			get { return Host.ActiveComponents ().OfType<Camera> ().FirstOrDefault (c => c.enabled && c.tag == "MainCamera"); }
		}

		float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

		/// <summary>
		/// Treats the camera as unrotated and orthographic. Unity applies the camera's real
		/// rotation and projection.
		/// </summary>
		public Vector3 WorldToViewportPoint (Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3 ((p.x - c.x) / (2 * HalfWidth) + 0.5f, (p.y - c.y) / (2 * orthographicSize) + 0.5f, p.z - c.z);
		}

		public Vector3 ScreenToWorldPoint (Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3 (c.x + (p.x / Screen.width - 0.5f) * 2 * HalfWidth, c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + p.z);
		}
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
		public Color color = Color.white;
		public LightType type = LightType.Point;
	}

	public class Renderer : Component
	{
		bool enabledValue = true;
		Material materialValue;
		public string sortingLayerName = "Default";

		public bool enabled { get { return enabledValue; } set { enabledValue = value; } }

		public Material material { get { return materialValue ?? (materialValue = new Material ((Shader)null)); } set { materialValue = value; } }

	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Sprite : Object { }

	public class Texture : Object
	{
		public int width, height;
	}

	public class RenderTexture : Texture { }

	public class MovieTexture : Texture
	{
		public bool isPlaying { get; private set; }
		public bool loop;

		public void Play () { isPlaying = true; }

		public void Stop () { isPlaying = false; }
	}

	public class Shader : Object
	{
		public bool isSupported = true;

		/// <summary>
		/// Always returns a new Shader with the given name. Unity returns null when no shader of
		/// that name exists.
		/// </summary>
		public static Shader Find (string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object> ();
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;

		public Material (Shader shader) { this.shader = shader; }

		/// <summary>
		/// Copies only the shader and the values stored by SetFloat and SetVector, so color stays
		/// white and mainTexture stays null. Unity copies those too.
		/// </summary>
		public Material (Material source) { shader = source.shader; values = new Dictionary<string, object> (source.values); }

		public void SetFloat (string name, float value) { values [name] = value; }

		public float GetFloat (string name) { return values.TryGetValue (name, out object v) ? (float)v : 0f; }

		public void SetVector (string name, Vector4 value) { values [name] = value; }

		public Vector4 GetVector (string name) { return values.TryGetValue (name, out object v) ? (Vector4)v : default(Vector4); }

	}

	public static class Graphics
	{
		/// <summary>The last material a Blit went through, so a test can read what was passed to it.</summary>
		public static Material lastBlitMaterial;

		public static void Blit (Texture source, RenderTexture dest) { lastBlitMaterial = null; }

		public static void Blit (Texture source, RenderTexture dest, Material mat) { lastBlitMaterial = mat; }
	}

	public class ParticleSystem : Component
	{
		public float startSize = 1f;
		public bool enableEmission = true;
		public bool loop = true;
		public bool isPlaying { get; private set; }

		public void Play () { isPlaying = true; }

		public void Stop () { isPlaying = false; }
	}

	public static class GUI
	{
		public static Color color = Color.white;

		public static void Label (Rect position, string text) { }

	}

	public static class Gizmos
	{
		public static Color color = Color.white;

		public static void DrawWireCube (Vector3 center, Vector3 size) { }
	}
}
