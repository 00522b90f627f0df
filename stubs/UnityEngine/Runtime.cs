// Engine stand-in: Time, Input, Screen, Application, Debug and Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1;
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		internal static void Reset() { time = deltaTime = realtimeSinceStartup = 0; timeScale = 1; frameCount = 0; }
		internal static void Advance(float dt)
		{
			frameCount++;
			// Advances by the simulated step, not by wall-clock time as in Unity.
			realtimeSinceStartup += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}
	}

	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, LeftControl, RightControl, LeftShift, RightShift,
		UpArrow, DownArrow, RightArrow, LeftArrow,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		static bool mouseHeld;
		internal static bool mouseWentDown, mouseWentUp;
		public static Vector3 mousePosition { get; private set; }
		public static Touch[] touches { get; private set; } = new Touch[0];
		static Touch[] last = new Touch[0];
		public static int touchCount { get { return touches.Length; } }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		/// <summary>
		/// Only button 0 is tracked, so any other button reads false, unlike Unity, which also
		/// reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetButton(string name) { return name == "Fire1" && (mouseHeld || GetKey(KeyCode.LeftControl)); }
		public static float GetAxisRaw(string axis)
		{
			if (axis == "Horizontal") return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1 : 0);
			if (axis == "Vertical") return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1 : 0) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1 : 0);
			throw new ArgumentException("Input Axis " + axis + " is not setup.");
		}

		internal static void Reset() { held.Clear(); down.Clear(); mouseHeld = mouseWentDown = mouseWentUp = false; mousePosition = Vector3.zero; touches = last = new Touch[0]; }
		internal static void KeyDown(KeyCode key) { if (held.Add(key)) down.Add(key); }
		internal static void KeyUp(KeyCode key) { held.Remove(key); }
		internal static void Mouse(float guiX, float guiY) { mousePosition = new Vector3(guiX, Screen.height - guiY, 0); }
		internal static void MouseButton(bool pressed)
		{
			if (pressed && !mouseHeld) mouseWentDown = true;
			if (!pressed && mouseHeld) mouseWentUp = true;
			mouseHeld = pressed;
		}
		// A finger that touched in the previous frame goes on: Moved, or Stationary where it stayed.
		internal static void Touches(Vector2[] guiPoints)
		{
			touches = guiPoints.Select((p, i) =>
			{
				var at = new Vector2(p.x, Screen.height - p.y);
				// Touches here are only Began, Stationary or Moved, with fingerId equal to the
				// index, and a point left out of the next call just vanishes. In Unity a lifted
				// finger gets Ended or Canceled and keeps its own id.
				TouchPhase phase = i >= last.Length ? TouchPhase.Began : (at - last[i].position).magnitude == 0 ? TouchPhase.Stationary : TouchPhase.Moved;
				return new Touch { fingerId = i, position = at, phase = phase };
			}).ToArray();
		}
		internal static IEnumerable<EventType> GuiEvents()
		{
			if (mouseWentDown) yield return EventType.MouseDown;
			if (mouseWentUp) yield return EventType.MouseUp;
			yield return EventType.Repaint;
		}
		internal static void EndFrame() { down.Clear(); mouseWentDown = mouseWentUp = false; last = touches; touches = new Touch[0]; }
	}

	public static class Screen
	{
		public static int width { get; set; } = 1024;
		public static int height { get; set; } = 768;
		public static float dpi { get; set; }
		public static bool lockCursor;
		public static bool showCursor = true;
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static int targetFrameRate;
		public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "PersistentData");
		public static void LoadLevel(int index) { Engine.RequestLevel(index); }
		public static void LoadLevel(string name) { Engine.RequestLevel(name); }
		/// <summary>
		/// Writes quit to standard output and keeps running, unlike a Unity player build, which
		/// exits.
		/// </summary>
		public static void Quit() { Console.WriteLine("quit"); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> cache = new Dictionary<string, Object>(), supplied = new Dictionary<string, Object>();

		/// <summary>What the host supplies for the path, else reads Resources/ beside the program: a PNG gives a blank texture of its size, a .prefab an empty prefab asset.</summary>
		public static Object Load(string path)
		{
			if (supplied.TryGetValue(path, out Object found) || cache.TryGetValue(path, out found) && found) return found;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path), name = Path.GetFileName(path);
			Object asset = null;
			if (File.Exists(file + ".png"))
			{
				byte[] head = new byte[24];
				using (FileStream s = File.OpenRead(file + ".png")) s.ReadExactly(head, 0, 24);
				asset = new Texture2D(BigEndian(head, 16), BigEndian(head, 20)) { name = name };
			}
			else if (File.Exists(file + ".prefab")) asset = Engine.Prefab(name);
			if (asset != null) cache[path] = asset;
			return asset;
		}
		static int BigEndian(byte[] b, int at) { return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]; }

		public static Object[] FindObjectsOfTypeAll(Type type) { return Object.all.Where(type.IsInstanceOfType).ToArray(); }

		public static void UnloadUnusedAssets()
		{
			// Drops every cached asset other than GameObjects, even one still in use, unlike
			// Unity, which frees only unreferenced assets.
			foreach (Object asset in cache.Values.Where(a => !(a is GameObject))) Object.all.Remove(asset);
			cache.Clear();
		}
	}
}
