// The host's part: starts a scene of the example's builds and runs the engine stand-in's frame loop on commands from standard input.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class Program
{
	static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

	/// <summary>
	/// Needs the scene name; a second argument is parsed as the level number, 1 if absent. No
	/// arguments print the usage and return 2; the end of standard input returns 0.
	/// </summary>
	public static int Main(string[] args)
	{
		if (args.Length == 0)
		{
			Console.Error.WriteLine("usage: <title|cannon|menu|level [1-15]|Tutorial|turret|plants|terrain|flycam|billboard|showcase|lines>");
			return 2;
		}
		Engine.Reset();
		Scenes.Open(args[0], args.Length > 1 ? int.Parse(args[1]) : 1);
		// The player runs the level's first frame as soon as it is loaded.
		Engine.Frame();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// Empty entries are dropped, so extra spaces make no empty words and a blank line is
			// skipped.
			string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length > 0) Run(w);
		}
		return 0;
	}

	static float F(string s) { return float.Parse(s, Invariant); }
	static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(); }

	/// <summary>
	/// Most commands run frames; show, inspect, set and send run none, so a change from set or send
	/// acts on the next frame a later command runs.
	/// </summary>
	public static void Run(string[] w)
	{
		switch (w[0])
		{
			case "frames": Frames(int.Parse(w[1])); break;
			// Rounded to whole frames: with a FrameTime of 0.02, "seconds 0.5" runs 25 frames.
			case "seconds": Frames((int)Math.Round(F(w[1]) / Engine.FrameTime)); break;
			case "wait": Thread.Sleep((int)(F(w[1]) * 1000)); Engine.Frame(); break;
			case "move": Engine.MoveMouse(F(w[1]), F(w[2])); Engine.Frame(); break;
			// Down and up both land before one frame; press instead keeps the button down through
			// drag commands until release.
			case "click": Engine.MoveMouse(F(w[1]), F(w[2])); Engine.MouseButton(true); Engine.MouseButton(false); Engine.Frame(); break;
			case "press": Engine.MoveMouse(F(w[1]), F(w[2])); Engine.MouseButton(true); Engine.Frame(); break;
			case "drag": Engine.MoveMouse(F(w[1]), F(w[2])); Engine.Frame(); break;
			case "release": Engine.MouseButton(false); Engine.Frame(); break;
			case "key": Hold(w[1], 1); break;
			case "hold": Hold(w[1], int.Parse(w[2])); break;
			case "touch":
				// Words pair up as x y; an odd last word is dropped, so "touch 1 2 3" makes one
				// touch at (1, 2).
				Engine.Touch(Enumerable.Range(0, (w.Length - 1) / 2).Select(i => new Vector2(F(w[1 + 2 * i]), F(w[2 + 2 * i]))).ToArray());
				Engine.Frame();
				break;
			case "show": foreach (string d in Engine.Drawn) Console.WriteLine(d); break;
			case "inspect": Inspect(string.Join(" ", w.Skip(1))); break;
			case "set": Set(w); break;
			case "send":
				GameObject to = Find(w[1]);
				if (to != null) to.SendMessage(w[2], w.Length > 3 ? w[3] : null);
				break;
			default: Console.Error.WriteLine("unknown command: " + w[0]); break;
		}
	}

	/// <summary>
	/// The name must match a KeyCode member exactly, or Enum.Parse throws; the key is released
	/// after the frames without another frame.
	/// </summary>
	static void Hold(string key, int frames)
	{
		KeyCode code = (KeyCode)Enum.Parse(typeof(KeyCode), key);
		Engine.Key(code, true);
		Frames(frames);
		Engine.Key(code, false);
	}

	static GameObject Find(string name)
	{
		GameObject found = Engine.SceneObjects.FirstOrDefault(g => g.name == name);
		if (found == null) Console.WriteLine("no object " + name);
		return found;
	}

	/// <summary>
	/// Floats keep up to three decimals (2.50001 shows 2.5); a Unity object shows its name, or null
	/// when it tests false; arrays recurse element by element.
	/// </summary>
	static string Show(object v)
	{
		if (v is Array a) return "[" + string.Join(", ", a.Cast<object>().Select(Show)) + "]";
		return v is float f ? f.ToString("0.###", Invariant) : v is UnityEngine.Object o ? (o ? o.name : "null") : Convert.ToString(v, Invariant);
	}

	static void Inspect(string name)
	{
		GameObject go = Find(name);
		if (go == null) return;
		Console.WriteLine(string.Format(Invariant, "{0} active={1} tag={2} position={3} euler={4}", name, go.activeInHierarchy, go.tag,
			Vec(go.transform.position), Vec(go.transform.eulerAngles)));
		// GetComponentsInChildren also yields the children's components; the filter keeps this
		// object's own, minus its Transform.
		foreach (Component c in go.GetComponentsInChildren<Component>(true).Where(c => c.gameObject == go && !(c is Transform)))
		{
			Type t = c.GetType();
			var members = t.GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => f.Name + "=" + Show(f.GetValue(c)))
				.Concat(t.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.DeclaringType == t && p.GetIndexParameters().Length == 0)
					.Select(p => p.Name + "=" + Show(p.GetValue(c))));
			Console.WriteLine("  " + t.Name + " " + string.Join(" ", members));
		}
	}

	static string Vec(Vector3 v) { return string.Format(Invariant, "({0:0.##}, {1:0.##}, {2:0.##})", v.x, v.y, v.z); }

	/// <summary>
	/// "set Name position x y z" moves the object and wakes its rigidbody, so a sleeping body falls
	/// from there; otherwise the word is Component.member, a public field or else property, and the
	/// value is parsed to its type, e.g. "set Turret TurretAI.clipSize 5".
	/// </summary>
	static void Set(string[] w)
	{
		GameObject go = Find(w[1]);
		if (go == null) return;
		if (w[2] == "position")
		{
			go.transform.position = new Vector3(F(w[3]), F(w[4]), F(w[5]));
			if (go.rigidbody) go.rigidbody.WakeUp();
			return;
		}
		string[] parts = w[2].Split('.');
		Component c = go.GetComponent(parts[0]);
		FieldInfo field = c.GetType().GetField(parts[1]);
		PropertyInfo property = c.GetType().GetProperty(parts[1]);
		Type type = field != null ? field.FieldType : property.PropertyType;
		object value = type.IsEnum ? Enum.Parse(type, w[3]) : Convert.ChangeType(w[3], type, Invariant);
		if (field != null) field.SetValue(c, value); else property.SetValue(c, value);
	}
}
