// Engine stand-in: the frame loop and level loading that Unity runs, driven by the host (the example and the tests).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 60f;
		internal static List<GameObject> scene = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static string[] levelNames = new string[0];
		static Action<int> levelLoader;
		static object pendingLevel;
		static float fixedTime;
		static bool loading;

		/// <summary>Names the levels of the build, by index, and the host's builder for each.</summary>
		public static void SetLevels(string[] names, Action<int> loader) { levelNames = names; levelLoader = loader; }

		/// <summary>What the last frame drew, an element a line.</summary>
		public static IEnumerable<string> Drawn { get { return GUI.drawn; } }
		/// <summary>Input as the host feeds it, in GUI coordinates from the top left.</summary>
		public static void MoveMouse(float x, float y) { Input.Mouse(x, y); }
		public static void MouseButton(bool pressed) { Input.MouseButton(pressed); }
		public static void Key(KeyCode key, bool pressed) { if (pressed) Input.KeyDown(key); else Input.KeyUp(key); }
		public static void Touch(params Vector2[] points) { Input.Touches(points); }

		/// <summary>Forgets every object, time, input and level, as a fresh start of the player.</summary>
		public static void Reset()
		{
			foreach (GameObject go in scene.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
			scene.Clear(); destroyQueue.Clear(); coroutines.Clear(); Object.all.Clear();
			Resources.cache.Clear(); Resources.supplied.Clear();
			pendingLevel = null; fixedTime = 0;
			Time.Reset(); Input.Reset(); GUI.Reset(); Physics.Reset();
			Screen.width = 1024; Screen.height = 768; Screen.dpi = 0;
			Application.loadedLevel = 0;
		}

		/// <summary>A prefab asset: held outside the scene, it is not found, updated or drawn until instantiated.</summary>
		public static GameObject Prefab(string name)
		{
			var go = new GameObject(name);
			go.isAsset = true;
			return go;
		}

		/// <summary>The asset that Resources.Load hands out for the path, as the build's Resources hold it.</summary>
		public static void Supply(string path, Object asset) { Resources.supplied[path] = asset; }

		/// <summary>Every object of the scene, active or not.</summary>
		public static IEnumerable<GameObject> SceneObjects { get { return scene.Where(g => g.inScene).ToList(); } }

		internal static IEnumerable<GameObject> Active() { return scene.Where(g => g.inScene && g.activeInHierarchy).ToList(); }
		static List<MonoBehaviour> Behaviours()
		{
			return Active().SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.enabled && !b.destroyed).ToList();
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			if (!methods.TryGetValue(key, out MethodInfo m))
			{
				for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
						.Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
				methods[key] = m;
			}
			return m;
		}

		internal static bool Call(Component c, string name, object arg = null)
		{
			MethodInfo m = FindMethod(c.GetType(), name);
			if (m == null || c.destroyed) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { Convert(arg, ps[0].ParameterType) };
			try
			{
				object result = m.Invoke(c, args);
				if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException.ToString()); }
			return true;
		}

		static object Convert(object arg, Type type)
		{
			if (arg == null || type.IsInstanceOfType(arg)) return arg;
			if (arg is string s && type.IsEnum) return Enum.Parse(type, s);
			return System.Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
		}

		internal static bool Send(GameObject go, string name, object arg)
		{
			bool received = false;
			foreach (Component c in go.components.ToList())
				if (c is MonoBehaviour) received |= Call(c, name, arg);
			return received;
		}

		internal static void Awake(Component c)
		{
			if (c is MonoBehaviour mb && !mb.awoken && !loading && c.gameObject.inScene && c.gameObject.activeInHierarchy)
			{
				mb.awoken = true;
				Call(mb, "Awake");
			}
		}
		internal static void AwakeTree(GameObject go)
		{
			foreach (Component c in go.components.ToList()) Awake(c);
			foreach (Transform child in go.transform.children.ToList())
				if (child.gameObject.activeInHierarchy) AwakeTree(child.gameObject);
		}

		/// <summary>One frame of 1/60 s: Start, FixedUpdate with physics, Update, coroutines, LateUpdate, OnGUI, then destruction and level load.</summary>
		public static void Frame()
		{
			Time.Advance(FrameTime);
			foreach (MonoBehaviour b in Behaviours()) Begin(b);
			fixedTime += Time.deltaTime;
			while (fixedTime >= FrameTime * 0.999f)
			{
				fixedTime -= FrameTime;
				float dt = Time.deltaTime;
				Time.deltaTime = FrameTime;
				foreach (MonoBehaviour b in Behaviours()) { Begin(b); Call(b, "FixedUpdate"); }
				Physics.Step(FrameTime);
				Time.deltaTime = dt;
			}
			foreach (MonoBehaviour b in Behaviours()) { Begin(b); Call(b, "Update"); }
			foreach (Coroutine co in coroutines.ToList()) Step(co);
			coroutines.RemoveAll(co => co.done);
			foreach (MonoBehaviour b in Behaviours()) { Begin(b); Call(b, "LateUpdate"); }
			Renderer.UpdateVisibility();
			if (Input.mouseWentDown) Physics.MouseDown();
			foreach (EventType type in Input.GuiEvents())
			{
				GUI.BeginEvent(type);
				foreach (MonoBehaviour b in Behaviours().Where(b => FindMethod(b.GetType(), "OnGUI") != null))
				{
					GUI.BeginCall();
					Call(b, "OnGUI");
				}
			}
			DestroyQueued();
			if (pendingLevel != null) LoadNow(pendingLevel);
			Input.EndFrame();
		}

		// Start comes before a behaviour's first update, also when it was enabled during this frame.
		static void Begin(MonoBehaviour b)
		{
			if (b.started) return;
			b.started = true;
			Call(b, "Start");
		}

		internal static void Step(Coroutine co)
		{
			if (co.done || co.lastFrame == Time.frameCount) return;
			if (!co.owner || !co.owner.gameObject.activeInHierarchy) { co.done = true; return; }
			if (co.waitingFor is Coroutine inner && !inner.done) return;
			if (Time.time < co.resumeAt) return;
			co.lastFrame = Time.frameCount;
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Debug.LogError(e.ToString()); more = false; }
			if (!more) { co.done = true; return; }
			object y = co.routine.Current;
			co.waitingFor = y as Coroutine;
			co.resumeAt = y is WaitForSeconds w ? Time.time + w.seconds : 0;
		}

		static void DestroyQueued()
		{
			while (destroyQueue.Count > 0)
			{
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (!o) return;
			if (o is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToList()) DestroyNow(c);
				go.transform.SetParentLocal(null);
				scene.Remove(go);
			}
			else if (o is Component c)
			{
				if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
				if (c is Transform && c.gameObject && !c.gameObject.destroyed) return;
				c.gameObject.components.Remove(c);
			}
			o.destroyed = true;
			Object.all.Remove(o);
		}

		// The last request of a frame is the level that loads.
		internal static void RequestLevel(object level) { pendingLevel = level; }

		/// <summary>Replaces the scene with the level's objects at once, as the end of a frame does.</summary>
		public static void LoadNow(object level)
		{
			pendingLevel = null;
			int index = level is string name ? Array.IndexOf(levelNames, name) : (int)level;
			foreach (GameObject go in scene.Where(g => g.transform.parent == null && !Resources.cache.ContainsValue(g)).ToList()) DestroyNow(go);
			coroutines.Clear();
			Application.loadedLevel = index;
			Console.WriteLine("load " + level);
			// As in a loaded scene, every object is set up before the first Awake.
			loading = true;
			try { if (levelLoader != null) levelLoader(index); }
			finally { loading = false; }
			foreach (GameObject go in scene.Where(g => g.transform.parent == null && g.activeInHierarchy).ToList()) AwakeTree(go);
			// What Awake destroyed is gone before the level's first frame.
			DestroyQueued();
		}
	}
}
