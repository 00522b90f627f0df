using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a clean engine stand-in, clean game statics and a save folder of its own,
/// builds the example's scene and drives it with the example's commands.
/// </summary>
public abstract class GameTest : IDisposable
{
	readonly StringWriter output = new StringWriter(), errors = new StringWriter();
	readonly TextWriter stdout = Console.Out, stderr = Console.Error;
	readonly string saves = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Engine.Reset();
		foreach (FieldInfo f in typeof(Global).GetFields()) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
		Global.CanMoveLauncher = true;
		typeof(UPMessenger).GetField("listeners", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new Dictionary<string, List<UPMessengerListener>>());
		typeof(ShatterCleanup).GetField("objectsToFadeOut", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new System.Collections.ArrayList());
		Restart();
		Application.persistentDataPath = saves;
		UnityEngine.Random.seed = 7;
		Console.SetOut(output);
		Console.SetError(errors);
	}

	public void Dispose()
	{
		Engine.Reset();
		Console.SetOut(stdout);
		Console.SetError(stderr);
		if (Directory.Exists(saves)) Directory.Delete(saves, true);
	}

	protected string Output { get { return output.ToString(); } }
	protected string Errors { get { return errors.ToString(); } }
	protected List<string> Drawn { get { return Engine.Drawn.ToList(); } }
	protected bool DrawnStarts(string prefix) { return Drawn.Any(d => d.StartsWith(prefix)); }
	protected int Sounds(string name) { return Output.Split('\n').Count(l => l.Trim() == "sound " + name || l.StartsWith("sound " + name + " ")); }

	/// <summary>Loads the scene as the example does, without running a frame.</summary>
	protected void Load(string scene, int level = 1) { Scenes.Open(scene, level); }
	/// <summary>Loads a scene built by the example, with other inspector values set before its Awake.</summary>
	protected void LoadWith(Action build, Action setUp)
	{
		Engine.SetLevels(new[] { "scene" }, i => { build(); setUp(); });
		Engine.LoadNow(0);
	}
	/// <summary>Loads the scene and runs its first frame, as the example does.</summary>
	protected void Open(string scene, int level = 1) { Load(scene, level); Engine.Frame(); }
	protected void Run(params string[] commands) { foreach (string c in commands) Program.Run(c.Split(' ')); }
	protected void Seconds(float s) { Run("seconds " + s.ToString(System.Globalization.CultureInfo.InvariantCulture)); }

	protected GameObject Obj(string name) { return Engine.SceneObjects.FirstOrDefault(g => g.name == name); }
	protected T Get<T>(string name) where T : class { return Obj(name).GetComponent<T>(); }
	protected List<GameObject> All(string prefix) { return Engine.SceneObjects.Where(g => g.name.StartsWith(prefix) && g.activeInHierarchy).ToList(); }
	protected static T Field<T>(object o, string name)
	{
		return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
	}

	/// <summary>Clicks the middle of what the last frame drew first with that text.</summary>
	protected void ClickOn(string element)
	{
		string[] w = Drawn.First(d => d.StartsWith(element + " ")).Split(' ');
		int n = w.Length;
		Run(string.Format("click {0} {1}", int.Parse(w[n - 4]) + int.Parse(w[n - 2]) / 2, int.Parse(w[n - 3]) + int.Parse(w[n - 1]) / 2));
	}

	/// <summary>Forgets the saved progress in memory, as a restart of the game does.</summary>
	protected static void Restart()
	{
		typeof(StateManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	/// <summary>Saves progress as the menus do, before a level starts.</summary>
	protected static void Saved(int difficulty, bool advanced)
	{
		StateManager.Instance.DifficultyLevel = difficulty;
		StateManager.Instance.AdvancedDetailsMode = advanced;
		StateManager.Instance.Save();
	}

	/// <summary>Drops a resting projectile of the level onto the object from the height.</summary>
	protected void Drop(string projectile, string onto, float height)
	{
		Vector3 p = Obj(onto).transform.position;
		Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "set {0} position {1} {2} {3}", projectile, p.x, p.y + height, p.z));
	}
}

/// <summary>Records the messages it gets, for the tests' listeners.</summary>
public class Recorder : MonoBehaviour
{
	public List<string> got = new List<string>();
	void TurretSeenPlayer(Component sender) { got.Add("seen"); }
	void TurretLostTarget(Component sender) { got.Add("lost"); }
	void ShotByTurret(TurretAI turret) { got.Add("shot"); }
}
