// Replacement for the Vectrosity asset: lines of points, drawn as scene objects that hold their points, colours and widths.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
	public class VectorLine
	{
		public string name;
		public Vector3[] points;
		public Color[] colors;
		public Material material;
		public float[] widths;
		internal GameObject drawn;
		bool isActive = true;

		/// <summary>An inactive line is not drawn: its drawn object is inactive until the line is active again.</summary>
		public bool active
		{
			get { return isActive; }
			set { isActive = value; if (drawn) drawn.SetActiveRecursively(value); }
		}

		public VectorLine(string name, Vector3[] points, Color[] colors, Material material, float width)
		{
			this.name = name;
			this.points = points;
			this.colors = colors;
			this.material = material;
			widths = new float[points.Length];
			for (int i = 0; i < widths.Length; i++) widths[i] = width;
		}
	}

	public class VectorPoints : VectorLine
	{
		public VectorPoints(string name, Vector3[] points, Color[] colors, Material material, float width) : base(name, points, colors, material, width) { }
	}

	/// <summary>The drawn line in the scene.</summary>
	public class VectorObject : MonoBehaviour
	{
		public Vector3[] points;
		public Color[] colors;
		public float[] widths;
	}

	public static class Vector
	{
		public static void SetWidths(VectorLine line, float[] widths) { line.widths = widths; }

		public static void DrawPoints3D(VectorLine line)
		{
			if (!line.drawn) line.drawn = new GameObject(line.name);
			VectorObject drawn = line.drawn.GetComponent<VectorObject>() ?? line.drawn.AddComponent<VectorObject>();
			drawn.points = line.points;
			drawn.colors = line.colors;
			drawn.widths = line.widths;
		}

		public static void DestroyLine<T>(ref T line) where T : VectorLine
		{
			if (line == null) return;
			Object.Destroy(line.drawn);
			line = null;
		}
	}

	public static class VectorManager
	{
		class Visible
		{
			public Transform transform;
			public VectorLine line;
			public RefInt number;
		}

		static List<Visible> lines = new List<Visible>();

		// The bounds mesh lets the object's renderer tell when the line comes into view.
		public static void SetupBoundsMesh(GameObject go, VectorLine line)
		{
			if (go.GetComponent<Renderer>() == null) go.AddComponent<Renderer>();
		}

		public static void VisibilitySetup(Transform thisTransform, VectorLine line, out RefInt objectNumber)
		{
			objectNumber = new RefInt(lines.Count);
			lines.Add(new Visible { transform = thisTransform, line = line, number = objectNumber });
		}

		public static void DrawArrayLine2(int i)
		{
			if (lines[i].line.active) Vector.DrawPoints3D(lines[i].line);
		}

		public static void VisibilityRemove(int objectNumber)
		{
			lines.RemoveAt(objectNumber);
			for (int i = objectNumber; i < lines.Count; i++) lines[i].number.i = i;
		}
	}
}
