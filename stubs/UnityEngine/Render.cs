// Engine stand-in: plain stand-ins for what draws or sounds. Nothing is drawn; sounds print `sound <clip name>`.
using System;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;
		public Material() { }
		public Material(Material source) { name = source.name; color = source.color; }
		/// <summary>
		/// Only _Color is kept and other property names are ignored here, while Unity stores them
		/// on the material.
		/// </summary>
		public void SetColor(string propertyName, Color value) { if (propertyName == "_Color") color = value; }
	}

	public class Mesh : Object { }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public enum TextureFormat { Alpha8, RGB24, RGBA32, ARGB32 }

	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		int Index(int x, int y) { return Wrap(y, height) * width + Wrap(x, width); }
		static int Wrap(int v, int size) { v %= size; return v < 0 ? v + size : v; }
		public Color GetPixel(int x, int y) { return pixels[Index(x, y)]; }
		public void SetPixel(int x, int y, Color color) { pixels[Index(x, y)] = color; }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			var block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) block[j * blockWidth + i] = GetPixel(x + i, y + j);
			return block;
		}
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
		}
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
		bool visible;

		// A renderer is visible while it is enabled on an active object; the change is sent as OnBecameVisible or OnBecameInvisible.
		internal static void UpdateVisibility()
		{
			foreach (Renderer r in Engine.Active().SelectMany(g => g.components).OfType<Renderer>().ToList())
				if (r.visible != r.enabled)
				{
					r.visible = r.enabled;
					r.gameObject.SendMessage(r.visible ? "OnBecameVisible" : "OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
				}
		}
		internal override void CopyTo(Component copy) { ((Renderer)copy).enabled = enabled; ((Renderer)copy).material = new Material(material); }
	}

	public class LineRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text = "";
		internal override void CopyTo(Component copy) { ((TextMesh)copy).text = text; }
	}

	public class Camera : Behaviour
	{
		public float depth;
		public float fieldOfView = 60;
		public Rect rect = new Rect(0, 0, 1, 1);

		public static Camera main
		{
			get { return Engine.Active().Where(g => g.tag == "MainCamera").Select(g => g.camera).FirstOrDefault(c => c != null && c.enabled); }
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			float tan = Mathf.Sin(fieldOfView * Mathf.Deg2Rad / 2) / Mathf.Cos(fieldOfView * Mathf.Deg2Rad / 2);
			float x = (position.x / Screen.width * 2 - 1) * tan * Screen.width / Screen.height, y = (position.y / Screen.height * 2 - 1) * tan;
			return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
		}
	}

	public enum WrapMode { Default, Once, Loop, PingPong, ClampForever }

	public class Animation : Behaviour
	{
		public WrapMode wrapMode;
		string playing;
		/// <summary>
		/// Any name plays and gives true, and nothing ever stops it, so IsPlaying stays true until
		/// another name is played; Unity returns false for a missing clip and ends non-looping
		/// clips.
		/// </summary>
		public bool Play(string animation) { playing = animation; return true; }
		public void CrossFade(string animation) { playing = animation; }
		public void CrossFade(string animation, float fadeLength) { playing = animation; }
		public bool IsPlaying(string name) { return playing == name; }
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public void Emit() { }
	}

	public class TerrainData : Object
	{
		float[,,] alphamaps = new float[0, 0, 0];
		float[,] heights = new float[1, 1];
		public Vector3 size = new Vector3(1, 1, 1);
		public int alphamapWidth { get { return alphamaps.GetLength(1); } }
		public int alphamapHeight { get { return alphamaps.GetLength(0); } }
		public int alphamapLayers { get { return alphamaps.GetLength(2); } }

		public float[,,] GetAlphamaps(int x, int y, int width, int height)
		{
			var map = new float[height, width, alphamapLayers];
			for (int j = 0; j < height; j++)
				for (int i = 0; i < width; i++)
					for (int k = 0; k < alphamapLayers; k++) map[j, i, k] = alphamaps[y + j, x + i, k];
			return map;
		}
		public void SetAlphamaps(int x, int y, float[,,] map)
		{
			int h = Math.Max(alphamapHeight, y + map.GetLength(0)), w = Math.Max(alphamapWidth, x + map.GetLength(1));
			if (h != alphamapHeight || w != alphamapWidth || map.GetLength(2) != alphamapLayers)
			{
				var old = alphamaps;
				alphamaps = new float[h, w, map.GetLength(2)];
				for (int j = 0; j < old.GetLength(0); j++)
					for (int i = 0; i < old.GetLength(1); i++)
						for (int k = 0; k < Math.Min(old.GetLength(2), map.GetLength(2)); k++) alphamaps[j, i, k] = old[j, i, k];
			}
			for (int j = 0; j < map.GetLength(0); j++)
				for (int i = 0; i < map.GetLength(1); i++)
					for (int k = 0; k < map.GetLength(2); k++) alphamaps[y + j, x + i, k] = map[j, i, k];
		}
		/// <summary>
		/// The given array replaces the whole height grid and x and y are ignored, whereas Unity
		/// writes the block at that offset.
		/// </summary>
		public void SetHeights(int x, int y, float[,] values) { heights = values; }
		public float GetInterpolatedHeight(float x, float y)
		{
			int rows = heights.GetLength(0), cols = heights.GetLength(1);
			float fx = Mathf.Clamp01(x) * (cols - 1), fy = Mathf.Clamp01(y) * (rows - 1);
			int x0 = (int)fx, y0 = (int)fy, x1 = Math.Min(x0 + 1, cols - 1), y1 = Math.Min(y0 + 1, rows - 1);
			float tx = fx - x0, ty = fy - y0;
			float top = heights[y0, x0] + (heights[y0, x1] - heights[y0, x0]) * tx;
			float bottom = heights[y1, x0] + (heights[y1, x1] - heights[y1, x0]) * tx;
			return (top + (bottom - top) * ty) * size.y;
		}
	}

	public class Terrain : Behaviour
	{
		public TerrainData terrainData;
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public void Play() { Sound(clip, volume); }
		public void PlayOneShot(AudioClip clip) { Sound(clip, 1); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Sound(clip, 1); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { Sound(clip, volumeScale); }
		static void Sound(AudioClip clip, float volume)
		{
			if (clip == null) return;
			Console.WriteLine("sound " + clip.name + (volume == 1 ? "" : " " + volume.ToString(CultureInfo.InvariantCulture)));
		}
		internal override void CopyTo(Component copy) { base.CopyTo(copy); ((AudioSource)copy).clip = clip; ((AudioSource)copy).volume = volume; }
	}
}
