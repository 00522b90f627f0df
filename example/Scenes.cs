// The host's part: builds the scenes of the builds in code, as Unity loads them, with the project's own classes set up as a scene sets them.
using System;
using System.Collections.Generic;
using AssemblyCSharp;
using UnityEngine;
using Vectrosity;

public static class Scenes
{
	/// <summary>
	/// Index 0 is menu, 1 to 15 are level and 16 is Tutorial, so a level number is also its load
	/// index.
	/// </summary>
	public static readonly string[] DragonLevels = BuildDragonLevels();

	static string[] BuildDragonLevels()
	{
		var names = new List<string> { "menu" };
		for (int i = 1; i <= 15; i++) names.Add("level");
		names.Add("Tutorial");
		return names.ToArray();
	}

	/// <summary>Registers the build that holds the scene as its levels and loads the scene.</summary>
	public static void Open(string scene, int level)
	{
		// Each case registers its build's level names with a callback that builds the scene for a
		// load index, then loads one index at once; title and cannon share one build, so their
		// indexes are 0 and 1.
		switch (scene)
		{
			case "title":
			case "cannon":
				Engine.SetLevels(new[] { "title", "cannon" }, i => { if (i == 0) Title(); else Cannon(); });
				Engine.LoadNow(scene == "title" ? 0 : 1);
				break;
			case "menu":
			case "level":
			case "Tutorial":
				Engine.SetLevels(DragonLevels, i => { if (i == 0) Menu(); else if (i <= 15) Level(); else Tutorial(); });
				// The level argument is read only here: "level 3" loads index 3, whose callback
				// runs Level, the same scene for every index 1 to 15.
				Engine.LoadNow(scene == "menu" ? 0 : scene == "level" ? level : 16);
				break;
			default:
				// Any other name is looked up in Builders; a name not there throws
				// KeyNotFoundException.
				Action build = Builders()[scene];
				// A one-level build whose callback ignores the index.
				Engine.SetLevels(new[] { scene }, i => build());
				Engine.LoadNow(0);
				break;
		}
	}

	static Dictionary<string, Action> Builders()
	{
		return new Dictionary<string, Action>
		{
			{ "turret", Turret }, { "plants", Plants }, { "terrain", TerrainPaint }, { "flycam", FlyCamera },
			{ "billboard", Billboard }, { "showcase", Showcase }, { "lines", Lines }
		};
	}

	// Helpers: objects, blank textures and clips made with a name, prefab templates.
	public static GameObject Make(string name, float x, float y, float z, string tag = null)
	{
		var go = new GameObject(name);
		go.transform.position = new Vector3(x, y, z);
		// Left unset when null, so the object keeps its default tag.
		if (tag != null) go.tag = tag;
		return go;
	}
	static GameObject Box(string name, float x, float y, float z, float sx, float sy, float sz, string tag = null)
	{
		GameObject go = Make(name, x, y, z, tag);
		go.transform.localScale = new Vector3(sx, sy, sz);
		// Scaled, with a Collider: the shape used below for grounds, trigger volumes and bodies.
		go.AddComponent<Collider>();
		return go;
	}
	static GameObject Child(GameObject parent, string name, float x, float y, float z)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		// Set after parenting, so it is relative: Head at (0, 1, 0) under Turret sits 1 above
		// Turret and moves with it.
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}
	public static Texture2D Tex(string name, int width = 64, int height = 64)
	{
		var t = new Texture2D(width, height);
		// Blank, but named, so inspect shows which texture a field holds.
		t.name = name;
		return t;
	}
	public static AudioClip Clip(string name)
	{
		var c = new AudioClip();
		c.name = name;
		return c;
	}
	static GameObject Prefab(string name, bool collider = false)
	{
		GameObject p = Engine.Prefab(name);
		if (collider) p.AddComponent<Collider>();
		return p;
	}
	static GameObject MainCamera(float x, float y, float z)
	{
		// Tagged MainCamera, the tag Camera.main looks for in Unity.
		GameObject cam = Make("Main Camera", x, y, z, "MainCamera");
		cam.AddComponent<Camera>();
		return cam;
	}
	static GameObject TextMeshPrefab()
	{
		// Made once per scene and shared by every ScoreEffect of the level.
		GameObject p = Prefab("ScoreText");
		p.AddComponent<TextMesh>();
		p.AddComponent<Renderer>();
		return p;
	}

	// Cannon game: the target and cannonball prefabs of the title and the round.
	static Transform TargetPrefab()
	{
		GameObject target = Prefab("Target", true);
		target.transform.localScale = new Vector3(4, 4, 1);
		target.AddComponent<Renderer>();
		target.AddComponent<AudioSource>();
		target.AddComponent<TargetSpawnScript>().spawnSound = Clip("targetSpawn");
		Child(target, "Face", 0, 0, -0.1f).AddComponent<Renderer>();
		Child(target, "Remaining", 0, 0.7f, -0.2f).AddComponent<TextMesh>();
		return target.transform;
	}
	static Transform BallPrefab(string name, float mass)
	{
		// Title's cannonball gets mass 1 and Cannon's shell mass 20; both share the dust, crater
		// and sound setup.
		GameObject ball = Prefab(name, true);
		ball.AddComponent<Rigidbody>().mass = mass;
		ball.AddComponent<Renderer>();
		BallCollideScript script = ball.AddComponent<BallCollideScript>();
		script.dust = Prefab("Dust").transform;
		script.terrainCrater = Prefab("TerrainCrater").transform;
		script.terrainCollisionClip = Clip("terrainCollision");
		return ball.transform;
	}

	public static void Title()
	{
		MainCamera(0, 15, -60).AddComponent<SmoothLookAt>();
		GameObject start = Make("StartGame", 0, 0, 0);
		start.AddComponent<AudioSource>();
		StartGameScript script = start.AddComponent<StartGameScript>();
		script.targetPrefab = TargetPrefab();
		script.cannonballPrefab = BallPrefab("Cannonball", 1);
		script.play = Tex("play", 256, 128);
		script.playOver = Tex("playOver", 256, 128);
		script.overSound = Clip("overSound");
		script.clickSound = Clip("clickSound");
	}

	public static void Cannon()
	{
		GameObject cam = MainCamera(0, 6, -10);
		// The blur starts disabled, so the round opens unblurred; GUIScript is told below to use a
		// pause blur.
		cam.AddComponent<BlurEffect>().enabled = false;
		// Made before the GUIScript setup, which finds it by name with GameObject.Find and would
		// get null if it were created later.
		Make("Ball Camera", 0, 20, 0).AddComponent<Camera>();
		// A 300 x 1 x 300 slab centred at y = -0.5, so its top is the plane y = 0.
		Box("Ground", 0, -0.5f, 0, 300, 1, 300, "Ground");
		// Cannon and Muzzle carry only a name and a position.
		Make("Cannon", 0, 1, 0);
		Make("Muzzle", 0, 2, 1);

		// Every script of the round is added to this one object, next to one AudioSource.
		GameObject controller = Make("Cannon-Controller", 0, 0, 0);
		controller.AddComponent<AudioSource>();
		LevelLogic logic = controller.AddComponent<LevelLogic>();
		logic.targetPrefab = TargetPrefab();
		controller.AddComponent<KeyControl>();
		FireScript fire = controller.AddComponent<FireScript>();
		fire.shell = BallPrefab("Shell", 20);
		fire.fireSound = Clip("fire");
		GUIScript gui = controller.AddComponent<GUIScript>();
		gui.usePauseBlurEffect = true;
		gui.ballCamera = GameObject.Find("Ball Camera").camera;
		// Each texture is blank at its size; only names and sizes differ.
		gui.sidebar = Tex("sidebar", 400, 768);
		gui.firebarBottom = Tex("firebarBottom", 40, 300);
		gui.firebarTop = Tex("firebarTop", 40, 300);
		gui.firebarScale = Tex("firebarScale", 40, 300);
		gui.rechargebarBottom = Tex("rechargebarBottom", 300, 30);
		gui.rechargebarScale = Tex("rechargebarScale", 300, 30);
		gui.radarTop = Tex("radarTop", 200, 200);
		gui.radarBottom = Tex("radarBottom", 200, 200);
		gui.radarTarget = Tex("radarTarget", 10, 10);
		gui.radarTargetHot = Tex("radarTargetHot", 10, 10);
		gui.timeContainer = Tex("timeContainer", 100, 40);
		gui.scoreContainer = Tex("scoreContainer", 200, 60);
		gui.pauseTexture = Tex("pauseTexture", 16, 16);
		gui.notYetRechargedTexture = Tex("notYetRecharged", 200, 40);
		gui.resumeTexture = Tex("resume", 200, 60);
		gui.resumeOverTexture = Tex("resumeOver", 200, 60);
		gui.restartTexture = Tex("restart", 200, 60);
		gui.restartOverTexture = Tex("restartOver", 200, 60);
		gui.exitTexture = Tex("exit", 200, 60);
		gui.exitOverTexture = Tex("exitOver", 200, 60);
		gui.playAgainTexture = Tex("playAgain", 200, 60);
		gui.playAgainOverTexture = Tex("playAgainOver", 200, 60);
		gui.gameOverTexture = Tex("gameOver", 600, 400);
		// Only font sizes are set on the styles.
		gui.timeStyle = new GUIStyle { fontSize = 30 };
		gui.scoreStyle = new GUIStyle { fontSize = 30 };
		gui.scoreStatisticsStyle = new GUIStyle { fontSize = 40 };
		gui.accuracyStatisticsStyle = new GUIStyle { fontSize = 40 };
		gui.timeRunningLowColor = Color.red;
		gui.overSound = Clip("menuOver");
		gui.clickSound = Clip("menuClick");
		gui.timeRunningLowBeep = Clip("beep");
	}

	// Dragon game.
	static GUISkin Skin(string name)
	{
		// GUISkin is a ScriptableObject in Unity, so it is made with CreateInstance rather than
		// new.
		GUISkin skin = ScriptableObject.CreateInstance<GUISkin>();
		skin.name = name;
		return skin;
	}

	public static void Menu()
	{
		MainCamera(0, 0, -10);
		Make("MainMenu", 0, 0, 0).AddComponent<MainMenu>().guiSkin = Skin("MenuSkin");
	}

	public static void Tutorial()
	{
		MainCamera(0, 0, -10);
		// global:: is needed because inside Scenes the name Tutorial means this method, which
		// hides the class.
		global::Tutorial tutorial = Make("Tutorial", 0, 0, 0).AddComponent<global::Tutorial>();
		tutorial.Tutorial01Texture = Tex("Tutorial01");
		tutorial.Tutorial02Texture = Tex("Tutorial02");
		tutorial.Tutorial03Texture = Tex("Tutorial03");
	}

	// A body at rest on the ground: asleep until something moves it.
	static GameObject Body(string name, float x, float y, float z, string tag, float mass = 1, bool asleep = true)
	{
		// A unit cube: given a centre y of 0.5 it rests on the ground's top at y = 0.
		GameObject go = Box(name, x, y, z, 1, 1, 1, tag);
		go.AddComponent<Rigidbody>().mass = mass;
		go.AddComponent<Renderer>();
		if (asleep) go.AddComponent<RigidbodySleepOnAwake>();
		return go;
	}

	// The level's dragon and the dragon prefabs that spawners and eggs load, with a waypoint distance their flight reaches.
	static GameObject Dragon(GameObject dragon, string tag, float size, GameObject textMesh)
	{
		dragon.tag = tag;
		// Twice as wide and long as high: size 2 gives (4, 2, 4), size 1 gives (2, 1, 2).
		dragon.transform.localScale = new Vector3(2 * size, size, 2 * size);
		dragon.AddComponent<Collider>();
		dragon.AddComponent<Animation>();
		dragon.AddComponent<CharacterController>();
		// Gravity is off, so the dragon keeps its height unless something moves it.
		dragon.AddComponent<Rigidbody>().useGravity = false;
		dragon.AddComponent<DragonAI>().pickNextWaypointDistance = 12;
		dragon.AddComponent<DragonCollision>();
		dragon.AddComponent<ScoreEffect>().textMeshPrefab = textMesh;
		// DragonFire sits 2 ahead on the dragon's local z, with emit off, so no fire shows until
		// something turns it on.
		Child(dragon, "DragonFire", 0, 0, 2).AddComponent<ParticleEmitter>().emit = false;
		return dragon;
	}

	public static void Level()
	{
		GameObject cam = MainCamera(0, 6, -25);
		cam.AddComponent<FPS_DragonFrenzy>().enabled = false;
		cam.AddComponent<BlurEffect>();
		Make("InGameMenu", 0, 0, 0).AddComponent<InGameMenu>().customSkin = Skin("GameSkin");
		Make("MemoryManager", 0, 0, 0).AddComponent<MemoryManager>();
		BackgroundSound music = Make("BackgroundSound", 0, 0, 0).AddComponent<BackgroundSound>();
		music.backgroundSoundName = "LevelMusic";
		music.delay = 1;
		Make("Pivot", 0, 0, -12, "Pivot");
		Box("Ground", 0, -0.5f, 0, 300, 1, 300, "Ground");

		GameObject launcher = Make("launcher", 0, 1, -14, "DragonShootTarget");
		CannonBallTypes shots = launcher.AddComponent<CannonBallTypes>();
		// Three listed types plus firstBallType: CannonBallTypes.Update sets RemainingShots to 3 +
		// 1 - 0 = 4 at the start.
		shots.cannonBallTypes = new int[] { 0, 1, 2 };
		FPV_JoystickScript joystick = launcher.AddComponent<FPV_JoystickScript>();
		joystick.leftJoystickTouchTexture = Tex("joystickArea");
		joystick.leftJoystickTexture = Tex("joystick");
		joystick.leftJoystickBackgroundTexture = Tex("joystickBackground");
		// The launcher's arm points up and ahead, the way it fires.
		launcher.transform.rotation = Quaternion.Euler(45, 0, 0);
		// The trajectory display uses the launcher's own PlayerFire and LineRenderer, both on the
		// same object.
		TrajectorySimulation aim = launcher.AddComponent<TrajectorySimulation>();
		aim.playerFire = launcher.AddComponent<PlayerFire>();
		aim.pointMaterial = new Material();
		aim.sightLine = launcher.AddComponent<LineRenderer>();
		launcher.AddComponent<LauncherCollision>();
		Make("EasyModeDragonShootTarget", 0, 1, -30);
		Make("DragonChaseTarget", 0, 8, -10, "DragonChaseTarget");

		var waypoints = new AutoWayPoint[4];
		// Corners of a 40 by 20 rectangle at height 10, listed in order round it.
		float[,] corners = { { -20, 30 }, { 20, 30 }, { 20, 50 }, { -20, 50 } };
		for (int i = 0; i < 4; i++) waypoints[i] = Make("Waypoint" + i, corners[i, 0], 10, corners[i, 1]).AddComponent<AutoWayPoint>();
		// Each links to the next and the previous corner: (i + 1) % 4 and (i + 3) % 4 give
		// Waypoint1 and Waypoint3 for Waypoint0, closing the ring.
		for (int i = 0; i < 4; i++) waypoints[i].connected.AddRange(new[] { waypoints[(i + 1) % 4], waypoints[(i + 3) % 4] });

		GameObject textMesh = TextMeshPrefab();
		GameObject explosion = Prefab("Explosion");
		// The scene's dragon and the Prefabs/Dragon copy share tag Dragon and size 2; the small
		// one is tagged DragonSmall at size 1.
		Dragon(Make("Dragon", 0, 10, 40), "Dragon", 2, textMesh);
		Engine.Supply("Prefabs/Dragon", Dragon(Prefab("Dragon"), "Dragon", 2, textMesh));
		Engine.Supply("Prefabs/DragonSmall", Dragon(Prefab("DragonSmall"), "DragonSmall", 1, textMesh));
		Make("DragonSpawn", 10, 10, 45).AddComponent<DragonSpawn>();
		// A trigger slab 100 by 100 wide, centred above the dragon at (0, 30, 40).
		Box("DragonCeiling", 0, 30, 40, 100, 2, 100, "Ceiling").collider.isTrigger = true;

		for (int i = 1; i <= 2; i++)
		{
			// x = -8 + 16 * (i - 1) puts egg 1 at -8 and egg 2 at 8.
			GameObject egg = Body("DragonEgg" + i, -8 + 16 * (i - 1), 0.5f, 10, "DragonEgg", 2);
			DragonEggAI ai = egg.AddComponent<DragonEggAI>();
			ai.canHop = true;
			ai.explosion = explosion;
			egg.AddComponent<ScoreEffect>().textMeshPrefab = textMesh;
			egg.AddComponent<BuoyancyForce>();
		}

		// The bodies stand in a row at z = 5, 3 apart from x = -6 to 9, each with its own tag and
		// mass.
		GameObject stone = Body("Stone", -6, 0.5f, 5, "Stone", 5);
		stone.AddComponent<StoneCollision>();
		stone.AddComponent<ShatterTool>().GenerationLimit = 2;
		stone.AddComponent<ShatterOnCollision>().requiredForce = 10;
		stone.AddComponent<ShatterCleanup>();
		stone.AddComponent<TargetUvMapper>();
		Body("Wood", -3, 0.5f, 5, "Wood", 2).AddComponent<WoodCollision>();
		GameObject ice = Body("Ice", 0, 0.5f, 5, "Ice", 2);
		ice.AddComponent<IceCollision>();
		ice.AddComponent<BuoyancyForce>();
		Body("Glass", 3, 0.5f, 5, "Glass").AddComponent<GlassCollision>();
		GameObject gem = Body("Gem", 6, 0.5f, 5, "Treasure");
		gem.AddComponent<GemCollision>();
		gem.AddComponent<AutoSpin>();
		gem.AddComponent<ScoreEffect>().textMeshPrefab = textMesh;
		GameObject barrel = Body("Barrel", 9, 0.5f, 5, "Barrel", 3);
		barrel.AddComponent<BarrellCollision>();
		barrel.AddComponent<BuoyancyForce>();
		// Water and lava are 6 x 6 trigger pools at x = -15 and 15, z = 15.
		GameObject water = Box("Water", -15, 0.5f, 15, 6, 1, 6, "Water");
		water.collider.isTrigger = true;
		water.AddComponent<Ocean>();
		Box("Lava", 15, 0.5f, 15, 6, 1, 6, "Lava").collider.isTrigger = true;
		Make("APE_Smoke", 0, 10, 40);

		for (int i = 1; i <= 4; i++)
		{
			// The first falls onto the stone at the start; the others rest on the ground for `set` to lift.
			GameObject ball = Body("Projectile" + i, i == 1 ? -6 : -20 - 2 * i, i == 1 ? 6 : 0.51f, i == 1 ? 5 : -5, "Projectile", 2, i > 1);
			ball.AddComponent<ProjectileCollision>().explosion = explosion;
			ball.AddComponent<ProjectileCleanup>();
		}
	}

	// Asset scripts.
	public static void Turret()
	{
		// A 1 x 2 x 1 box centred at y = 1, so it stands on y = 0, 10 ahead of the turret.
		GameObject player = Box("Player", 0, 1, 10, 1, 2, 1);
		GameObject turret = Make("Turret", 0, 0, 0);
		GameObject head = Child(turret, "Head", 0, 1, 0);
		// Turret, Head and EndOfBarrel form a chain, so turning Head as rotatingPart carries the
		// barrel's end, 1 ahead of it.
		GameObject barrel = Child(head, "EndOfBarrel", 0, 0, 1);
		TurretAI ai = turret.AddComponent<TurretAI>();
		ai.attackThese = new[] { player };
		ai.rotatingPart = head.transform;
		ai.endOfBarrel = barrel.transform;
		ai.clipSize = 3;
		ai.hitEffect = Prefab("HitEffect");
		ai.missEffect = Prefab("MissEffect");
		ai.reloadEffect = Prefab("ReloadEffect");
		GameObject projectile = Prefab("TurretProjectile", true);
		// The projectile's collider is a trigger; the prefab field holds its TurretAIProjectile
		// component, not the object.
		projectile.collider.isTrigger = true;
		projectile.AddComponent<Rigidbody>();
		ai.projectilePrefab = projectile.AddComponent<TurretAIProjectile>();
	}

	public static void Plants()
	{
		GameObject viewer = Make("ViewportCamera", 0, 2, 0);
		viewer.AddComponent<Camera>();
		GameObject terrain = Make("Terrain", 0, 0, 0);
		var data = new TerrainData();
		data.size = new Vector3(100, 10, 100);
		terrain.AddComponent<Terrain>().terrainData = data;

		GameObject plants = Make("PlantCreationSystem", 0, 0, 0);
		// Format 0000 names them tree_2d_0001 to tree_2d_0008; all sit at y = -100, below the
		// terrain at y = 0.
		for (int i = 1; i <= 8; i++) Child(plants, "tree_2d_" + i.ToString("0000"), 0, -100, 0).AddComponent<Renderer>();
		for (int i = 1; i <= 16; i++) Child(plants, "wintertree_2d_" + i.ToString("0000"), 0, -100, 0).AddComponent<Renderer>();
		Child(plants, "grass_2d_0001", 0, -100, 0).AddComponent<Renderer>();
		PlantCreationSystem system = plants.AddComponent<PlantCreationSystem>();
		// Trees get columns 0 to 15 of their map and grass columns 16 to 31 of its own.
		system.tree_position_map = Painted("TreeMap", 0, 16);
		system.grass_position_map = Painted("GrassMap", 16, 32);
		system.MAP_X_LEFT = -50;
		system.MAP_X_RIGHT = 50;
		system.MAP_Z_TOP = 50;
		system.MAP_Z_BOTTOM = -50;
		system.using_terrain_engine = false;
		system.terrain = terrain.GetComponent<Terrain>();
		system.generate_trees = true;
		system.generate_grass = true;
		system.MAX_2D_TREES = 20;
		system.MAX_2D_GRASS = 20;
		system.tree_view_distance = 60;
		system.grass_view_distance = 60;
		system.viewport_camera = viewer;
	}

	// A 32 x 32 position map painted in the columns from..to.
	static Texture2D Painted(string name, int from, int to)
	{
		// from is included and to is not: (0, 16) whites x = 0 to 15 in every row; other pixels
		// stay as the new texture has them.
		Texture2D map = Tex(name, 32, 32);
		for (int x = from; x < to; x++)
			for (int y = 0; y < 32; y++) map.SetPixel(x, y, Color.white);
		return map;
	}

	public static void TerrainPaint()
	{
		GameObject terrain = Make("Terrain", 0, 0, 0);
		var data = new TerrainData();
		// Unity's array order is [y, x, layer]: 4 rows, 8 columns and 3 layers, all weights 0,
		// placed at (0, 0).
		data.SetAlphamaps(0, 0, new float[4, 8, 3]);
		terrain.AddComponent<Terrain>().terrainData = data;
		// Index 1 picks the second of those 3 layers.
		terrain.AddComponent<SetTerrainTextureIndex>().terrainTextureIndex = 1;
	}

	public static void FlyCamera()
	{
		GameObject path = Make("Waypoints", 0, 10, 0);
		// Child positions are relative to Waypoints at (0, 10, 0), so the path runs through (40,
		// 10, 0), (40, 10, 40) and (0, 10, 40).
		Child(path, "Waypoint1", 40, 0, 0);
		Child(path, "Waypoint2", 40, 0, 40);
		Child(path, "Waypoint3", 0, 0, 40);
		path.AddComponent<WaypointCam>();
		GameObject cam = Make("FlyCamera", 0, 10, -20);
		cam.AddComponent<Camera>();
		cam.AddComponent<FlyCam>();
	}

	public static void Billboard()
	{
		Make("Pivot", 0, 0, 0, "Pivot");
		GameObject target = Make("Target", 0, 0, -10);
		// Tree and Rotator share (5, 0, 0); the tree's target is Target, 10 along -z from the
		// origin.
		Make("Tree", 5, 0, 0).AddComponent<TreeAI>().target = target.transform;
		Make("Rotator", 5, 0, 0).AddComponent<RotationControllerSimple>();
	}

	public static void Showcase()
	{
		GameObject showcase = Make("Showcase", 0, 0, 0);
		showcase.AddComponent<AudioSource>();
		// global:: again, since the method Showcase hides the class of that name.
		showcase.AddComponent<global::Showcase>().audioClips = new[] { Clip("Sound1"), Clip("Sound2"), Clip("Sound3") };
	}

	// Lines set up with visibility, as Vectrosity does when it draws a line with visibility.
	public static void Lines()
	{
		for (int i = 1; i <= 2; i++)
		{
			// LineHolder1 and 2 sit at x = 5 and 10 with VisibilityControl, the third at x = 15
			// with VisibilityControlAlways.
			GameObject holder = Make("LineHolder" + i, i * 5, 0, 0);
			holder.AddComponent<VisibilityControl>().Setup(LineOf("Line" + i), true);
		}
		Make("LineHolder3", 15, 0, 0).AddComponent<VisibilityControlAlways>().Setup(LineOf("Line3"));
	}

	static VectorLine LineOf(string name)
	{
		// A width-2 line from (0, 0, 0) to (1, 1, 1), white at both points, on a new Material.
		return new VectorLine(name, new[] { Vector3.zero, Vector3.one }, new[] { Color.white, Color.white }, new Material(), 2);
	}
}
