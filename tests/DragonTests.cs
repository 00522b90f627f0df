/*
 * Scenario and unit tests for the dragon level: dragon spawning, patrol and attack, hit points and
 * scoring, egg hopping and hatching, breakable and floating props, shattering, launcher steering,
 * the aim path, music, memory warnings and collision volume. Most tests open level scene 1, move
 * objects with "set" commands or Drop projectiles onto them, step time, then check StateManager
 * scores, Global counters and flags, clones, sounds and the output lines. Global state such as
 * DragonState, IsAiming, DragonCount and Time.timeScale is set directly and shared by every later
 * step of the same test.
 */
using System.Linq;
using UnityEngine;
using Vectrosity;
using Xunit;

public class DragonTests : GameTest
{
	[Fact]
	public void DragonsSpawnPatrolAttackShootAndHoldStillWhenRetreating()
	{
		Open("level", 1);
		// The spawner's shot delay must be copied onto the dragon it spawns. The chase target is
		// moved far away so that the dragon keeps patrolling.
		Get<DragonSpawn>("DragonSpawn").dragonWaitToShootAgain = 4;
		Run("set DragonChaseTarget position 0 8 -300");
		Seconds(2.1f);
		Assert.Single(All("Dragon(Clone)"));
		Assert.Equal(9, All("VanishEffect(Clone)")[0].transform.localScale.x);
		Transform dragon = All("Dragon(Clone)")[0].transform;
		Assert.Equal(4, dragon.GetComponent<DragonAI>().waitToShootAgain);
		var passed = new System.Collections.Generic.List<string>();
		// Over 60 half-second steps (30 seconds), the dragon must come within 12 units of at least
		// three different waypoints.
		for (int i = 0; i < 60; i++)
		{
			Seconds(0.5f);
			GameObject near = All("Waypoint").FirstOrDefault(w => Vector3.Distance(w.transform.position, dragon.position) < 12);
			if (near != null && !passed.Contains(near.name)) passed.Add(near.name);
		}
		Assert.True(passed.Count >= 3, string.Join(",", passed));
		Assert.True(Sounds("FlappingWings") > 0);
		// Half the frame time, half the flight of a frame.
		Vector3 from = dragon.position;
		Run("frames 1");
		float step = Vector3.Distance(from, dragon.position);
		Time.timeScale = 0.5f;
		from = dragon.position;
		Run("frames 1");
		// Halving the time scale must roughly halve one frame's travel, which gives a ratio
		// between 0.45 and 0.55.
		Assert.InRange(Vector3.Distance(from, dragon.position) / step, 0.45f, 0.55f);
		Time.timeScale = 1;
		// A target 20 units straight ahead must draw a roar and fireballs within 8 seconds.
		Obj("DragonChaseTarget").transform.position = dragon.position + dragon.forward * 20;
		Seconds(8);
		Assert.True(Sounds("DragonRoar2") >= 1);
		Assert.True(Sounds("FireBall") > 0);
		Assert.True(dragon.GetComponent<DragonAI>().recentlyFiredTime > 2);
		Global.DragonState = DragonState.Retreating;
		Seconds(0.5f);
		Vector3 held = dragon.position;
		Seconds(1);
		// A retreating dragon must stay exactly where it is.
		Assert.Equal(held, dragon.position);
		Run("set Dragon position 0 30 40", "frames 1");
		Assert.True(Obj("Dragon").GetComponent<Animation>().IsPlaying("walk"));
		// Lifted to 30 units, the dragon must switch to the walk animation and fall.
		Assert.True(Obj("Dragon").rigidbody.velocity.y < 0);
	}

	[Fact]
	public void ProjectilesWoundAndThenKillTheDragonForScoreAndRewardShots()
	{
		Open("level", 1);
		Global.DragonState = DragonState.Retreating;
		Run("set Dragon position -15 0.5 15", "frames 1");
		// Placing the dragon at -15, 0.5, 15 puts it in water, which gives one splash.
		Assert.Equal(1, Sounds("Splash"));
		Run("set Dragon position 0 10 40");
		Drop("Projectile2", "Dragon", 3);
		Seconds(1);
		DragonCollision dragon = Get<DragonCollision>("Dragon");
		Assert.InRange(dragon.dragonHitPoints, 90, 99.9f);
		// A wounding hit scores 250. The later kill adds 10000, so the score reaches 10250, and
		// DragonCount drops by one.
		Assert.Equal(250, StateManager.Instance.visibleScore);
		Assert.Equal(1, Sounds("DragonScreech"));
		dragon.dragonHitPoints = 1;
		int dragons = Global.DragonCount;
		Drop("Projectile3", "Dragon", 3);
		Seconds(1);
		Assert.Equal(10250, StateManager.Instance.visibleScore);
		Assert.Contains(All("ScoreText(Clone)"), t => t.GetComponent<TextMesh>().text == "+10000");
		Assert.Single(All("Detonator-Upwards(Clone)"));
		Assert.False(Obj("Dragon").activeSelf);
		Assert.Equal(dragons - 1, Global.DragonCount);
		Assert.Equal(new[] { 0, 1, 2, 0, 0, 0 }, Get<CannonBallTypes>("launcher").cannonBallTypes);
	}

	[Fact]
	public void EggsHopWarnAndHatchASmallDragonOnTheNextLanding()
	{
		Open("level", 1);
		DragonEggAI egg = Get<DragonEggAI>("DragonEgg1");
		// The first egg hatches after 1 hop and the second after 5. In 6 seconds both crack
		// audibly, and the second turns orange as a warning.
		egg.hatchOnHops = 1;
		Get<DragonEggAI>("DragonEgg2").hatchOnHops = 5;
		Seconds(6);
		Assert.True(Sounds("EggCracking") >= 2);
		Assert.Equal(new Color(1, 0.7f, 0).ToString(), Obj("DragonEgg2").renderer.material.color.ToString());
		Seconds(6);
		Assert.Single(All("DragonSmall(Clone)"));
		Assert.False(Obj("DragonEgg1").activeSelf);
		Get<DragonEggAI>("DragonEgg2").OnComplete();
		Seconds(1);
		// After the second egg completes, the status box lists 0 eggs and 1 small dragon. The
		// level is complete only once that small dragon is killed.
		Assert.Contains(Drawn, d => d.StartsWith("box Eggs: 0    Small Dragons: 1 "));
		Assert.False(Global.LevelComplete);
		Global.DragonState = DragonState.Retreating;
		Get<DragonCollision>("DragonSmall(Clone)").dragonHitPoints = 1;
		Drop("Projectile2", "DragonSmall(Clone)", 2);
		Seconds(1);
		Assert.True(Global.LevelComplete);
	}

	[Fact]
	public void EggsSmashForMoreByAProjectileAndStopHoppingInWater()
	{
		Open("level", 1);
		// Hopping is turned off and the smash force is set to 1, so any projectile hit breaks an
		// egg.
		foreach (DragonEggAI ai in Object.FindObjectsOfType(typeof(DragonEggAI))) { ai.canHop = false; ai.requiredCollisionForce = 1; }
		Drop("Projectile2", "DragonEgg1", 3);
		Seconds(1);
		Assert.Equal(500, StateManager.Instance.visibleScore);
		Assert.Contains(All("ScoreText(Clone)"), t => t.GetComponent<TextMesh>().text == "+500");
		Assert.Contains(All("Explosion(Clone)"), e => Vector3.Distance(e.transform.position, new Vector3(-8, 0.5f, 10)) < 0.1f);
		Assert.Equal(1, Global.ActiveEggs);
		Run("set DragonEgg2 position 8 3 10");
		Seconds(1);
		// The first egg scores 500, with an explosion at its spot. Moving the second egg scores
		// another 100, taking the total to 600 and the active eggs to 0.
		Assert.Equal(600, StateManager.Instance.visibleScore);
		Assert.Equal(0, Global.ActiveEggs);
	}

	[Fact]
	public void AnEggInWaterSplashesOnceAndHopsNoMoreAndHatchingNeedsCanHatchAndFewDragons()
	{
		Open("level", 1);
		DragonEggAI egg = Get<DragonEggAI>("DragonEgg2");
		// The egg enters the water twice but splashes only once, and it stops hopping.
		Run("set DragonEgg2 position -15 0.5 15", "frames 1", "set DragonEgg2 position 8 0.5 10", "frames 1", "set DragonEgg2 position -15 0.5 15", "frames 1");
		Assert.Equal(1, Sounds("Splash"));
		Assert.False(egg.canHop);
		Assert.False(Get<BuoyancyForce>("DragonEgg2").buoyancyDisabledUntilWet);
		DragonEggAI first = Get<DragonEggAI>("DragonEgg1");
		first.hatchOnHops = 1;
		first.canHatch = false;
		Seconds(12);
		Assert.Empty(All("DragonSmall(Clone)"));
		first.canHatch = true;
		Global.DragonCount = 5;
		Seconds(12);
		// A first egg set to hatch after one hop must stay unhatched while canHatch is false, and
		// again when DragonCount is 5.
		Assert.Empty(All("DragonSmall(Clone)"));
		Assert.True(Obj("DragonEgg1").activeSelf);
	}

	[Fact]
	public void BarrelsBlastGemsPayAndLavaBurnsWood()
	{
		Open("level", 1);
		Vector3 camera = Camera.main.transform.position;
		Drop("Projectile2", "Barrel", 4);
		Drop("Projectile3", "Gem", 3);
		Run("set Wood position 15 0.5 15");
		float highest = 0;
		for (int i = 0; i < 60; i++)
		{
			Engine.Frame();
			highest = System.Math.Max(highest, Obj("Barrel").transform.position.y);
		}
		Assert.True(highest > 0.52f);
		// The barrel must be thrown above 0.52 within 60 frames. Gem, barrel and wood together
		// score 5010, and the gem is collected with one coin sound.
		Assert.Equal(5010, StateManager.Instance.visibleScore);
		Assert.NotNull(Camera.main.GetComponent<ThinksquirrelSoftware.Utilities.CameraShake>());
		// Camera shake is attached but the camera must end where it started.
		Assert.Equal(camera, Camera.main.transform.position);
		Assert.Null(Obj("Gem"));
		Assert.Equal(1, Sounds("CoinSound"));
		Assert.True(Sounds("Splash") >= 1 && Sounds("IgniteFire") == 1);
		// Wood set on lava ignites once and gets a flames child. It burns away within 6.5 seconds,
		// as the barrel also disappears.
		Assert.NotNull(Obj("Wood").transform.Find("Flames(Clone)"));
		Seconds(6.5f);
		Assert.Null(Obj("Barrel"));
		Assert.Null(Obj("Wood"));
	}

	[Fact]
	public void BreakablesSoundTheirImpactsAndWaterWetsThem()
	{
		Open("level", 1);
		Drop("Projectile2", "Glass", 3);
		Drop("Projectile3", "Ice", 3);
		Run("set Wood position -3 2.5 5", "set Stone position -30 3 -30");
		Seconds(1.5f);
		Assert.Equal(1, Output.Split('\n').Count(l => l.StartsWith("sound GlassSmash0")));
		Assert.Equal(2, Sounds("ImpactIce"));
		// Sound lines read "sound <name> <volume>", so the third space-separated field is the
		// volume, parsed with the invariant culture.
		float volume = float.Parse(Output.Split('\n').First(l => l.StartsWith("sound ImpactWood ")).Split(' ')[2], System.Globalization.CultureInfo.InvariantCulture);
		Assert.InRange(volume, 0.1f, 0.99f);
		Assert.True(Output.Split('\n').Count(l => l.StartsWith("sound Crumble0")) >= 1);
		Run("set Ice position -15 0.5 15", "frames 1");
		Assert.False(Get<BuoyancyForce>("Ice").buoyancyDisabledUntilWet);
		// Moving the ice into water turns its buoyancy on and splashes.
		Assert.True(Sounds("Splash") >= 1);
	}

	[Fact]
	public void ProjectilesExplodeOnImpactAndFadeAwayOnTheGround()
	{
		Open("level", 1);
		Seconds(1.2f);
		Assert.True(Sounds("CannonBallSmash") >= 1);
		GameObject explosion = All("Explosion(Clone)")[0];
		// The first explosion must appear near ground height, between 0.4 and 1.6.
		Assert.InRange(explosion.transform.position.y, 0.4f, 1.6f);
		Assert.NotNull(Obj("Projectile1").GetComponent<iTween>());
		Obj("Projectile2").tag = "EnemyProjectile";
		Obj("Projectile3").rigidbody.useGravity = false;
		Drop("Projectile2", "Projectile3", 3);
		Seconds(1);
		// A projectile tagged EnemyProjectile that hits one without gravity turns that one's
		// gravity on.
		Assert.True(Obj("Projectile3").rigidbody.useGravity);
		Seconds(3.2f);
		// The fallen first projectile fades out and is gone within about 5.4 seconds.
		Assert.Null(Obj("Projectile1"));
	}

	[Fact]
	public void ScoreEffectRisesAndFadesTowardTheCameraOnMessageOrMouseDown()
	{
		Open("level", 1);
		Run("send Gem PlayScoreEffect +5", "frames 1");
		var texts = All("ScoreText(Clone)");
		Assert.Equal(2, texts.Count);
		// The message makes two score texts, both reading "+5". The unparented one is checked
		// below.
		Assert.True(texts.All(t => t.GetComponent<TextMesh>().text == "+5"));
		GameObject shadow = texts.First(t => t.transform.parent == null);
		Vector3 toCamera = Camera.main.transform.position - shadow.transform.position;
		Assert.True(Vector3.Dot(shadow.transform.forward, toCamera) < 0);
		float y = shadow.transform.position.y;
		Seconds(4.5f);
		// The text rises 9 units in 4.5 seconds (2 a second) and fades to alpha 0.1, and both
		// texts are gone 0.6 seconds later.
		Assert.Equal(y + 9, shadow.transform.position.y, 1);
		Assert.Equal(0.1f, shadow.renderer.material.color.a, 2);
		Seconds(0.6f);
		Assert.Empty(All("ScoreText(Clone)"));
		Transform cam = Camera.main.transform;
		Vector3 d = Quaternion.Inverse(cam.rotation) * (Obj("Gem").transform.position - cam.position);
		float tan = Mathf.Sin(30 * Mathf.Deg2Rad) / Mathf.Cos(30 * Mathf.Deg2Rad);
		// The gem is projected onto a 1024 by 768 screen with a 60 degree vertical view: x = (d.x
		// / d.z / (tan 30 * 1024 / 768) + 1) / 2 * 1024. y is flipped, because the click takes
		// top-left coordinates.
		float x = (d.x / d.z / (tan * 1024 / 768) + 1) / 2 * 1024, yy = 768 - (d.y / d.z / tan + 1) / 2 * 768;
		Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "click {0} {1}", x, yy));
		Assert.Equal(2, All("ScoreText(Clone)").Count);
	}

	[Fact]
	public void ShardsPastTheGenerationLimitFadeGlassAtOnceOthersAtRest()
	{
		Open("level", 1);
		Seconds(1.2f);
		var shards = All("Stone(Clone)");
		Assert.Equal(2, shards.Count);
		// The stone splits into two shards at generation 2. Normal shards are still there after 4
		// seconds and gone after 9.
		Assert.True(shards.All(s => s.GetComponent<ShatterTool>().Generation == 2));
		Seconds(4);
		Assert.True(shards.All(s => s != null));
		Seconds(5);
		Assert.True(shards.All(s => s == null));
		Open("level", 1);
		Obj("Stone").tag = "Glass";
		Seconds(1.2f);
		shards = All("Stone(Clone)");
		Assert.Equal(2, shards.Count);
		Seconds(2);
		// The same split tagged as Glass removes the shards within 2 seconds.
		Assert.True(shards.All(s => s == null));
		// A moving piece at the head of the queue that goes some other way lets the next one fade.
		Open("level", 1);
		Seconds(1.2f);
		Rigidbody wood = Obj("Wood").rigidbody;
		wood.WakeUp();
		wood.useGravity = false;
		wood.velocity = Vector3.up;
		All("Stone(Clone)")[0].SendMessage("PostSplit", new[] { Obj("Wood"), Obj("Ice") });
		Object.Destroy(Obj("Wood"));
		Run("frames 2");
		Assert.NotNull(Obj("Ice").GetComponent<iTween>());
	}

	[Fact]
	public void LauncherTurnsByKeysAndDragAroundThePivotButHoldsWhileAimingOrPaused()
	{
		Open("level", 1);
		Transform launcher = Obj("launcher").transform, pivot = Obj("Pivot").transform;
		float radius = Vector3.Distance(launcher.position, pivot.position);
		Run("hold LeftArrow 10");
		// Ten frames of LeftArrow turn the launcher 5 degrees (0.5 a frame) around the pivot,
		// keeping its distance to the pivot.
		Assert.Equal(5, launcher.eulerAngles.y, 2);
		Assert.Equal(radius, Vector3.Distance(launcher.position, pivot.position), 3);
		Run("press 100 300", "drag 200 300", "drag 300 300");
		Assert.True(DrawnStarts("texture joystickBackground") && DrawnStarts("texture joystick "));
		Run("drag 100 300", "frames 60");
		float eased = launcher.eulerAngles.y;
		Run("frames 10");
		// With the drag back at its start, the turn eases to a stop, so ten more frames change
		// nothing.
		Assert.Equal(eased, launcher.eulerAngles.y, 2);
		Run("release");
		Assert.NotEqual(5, launcher.eulerAngles.y, 2);
		float turned = launcher.eulerAngles.y;
		Run("touch 100 650", "touch 140 650", "touch 180 650");
		// A touch swipe rightward along the bottom must lower the yaw by more than half a degree.
		Assert.True(launcher.eulerAngles.y < turned - 0.5f);
		turned = launcher.eulerAngles.y;
		Global.IsAiming = true;
		Run("hold LeftArrow 10");
		Global.IsAiming = false;
		Time.timeScale = 0;
		Run("hold LeftArrow 10");
		// Keys do nothing while aiming, or while the time scale is 0.
		Assert.Equal(turned, launcher.eulerAngles.y);
		Assert.True(DrawnStarts("texture joystickArea"));
	}

	[Fact]
	public void FourCornerTouchesUnlockSuperHeroModeButTwoInOneCornerDoNot()
	{
		Open("level", 1);
		// Points are x, y pairs on the 1024 by 768 screen. Here two points sit in the top-left
		// corner and none in the bottom-left, so the mode stays locked. The next line touches all
		// four corners.
		Run("touch 10 10 20 20 1014 10 1014 758");
		Assert.False(Global.SuperHeroMode);
		Run("touch 10 10 10 758 1014 10 1014 758");
		Assert.True(Global.SuperHeroMode);
		Assert.Equal(1, Sounds("Powerup_8"));
		Assert.True(Camera.main.GetComponent<FPS_DragonFrenzy>().enabled);
		ClickOn("button pause");
		ClickOn("texture Levels");
		// Super hero mode unlocks every level, so no Locked button is drawn.
		Assert.DoesNotContain(Drawn, d => d.StartsWith("button Locked"));
	}

	[Fact]
	public void AimPathDrawsShrinkingFadingDotsAPulseAndTheImpactThenHides()
	{
		Open("level", 1);
		Run("send launcher simulatePath 0.02", "frames 1");
		VectorObject dots = Get<VectorObject>("Dots");
		Assert.Equal(23, dots.points.Length);
		// One simulation step draws 23 dots that narrow and lose green from start to end, a pulse
		// dot, and an impact dot on the last dot, where the path hits Ground.
		Assert.True(dots.widths[0] > dots.widths[10] && dots.widths[10] > dots.widths[22]);
		Assert.True(dots.colors[1].g > dots.colors[20].g);
		Assert.NotNull(Obj("Pulsedot"));
		Assert.Equal(Get<VectorObject>("Impactdot").points[0], dots.points[22]);
		Assert.Equal("Ground", Get<TrajectorySimulation>("launcher").hitObject.name);
		Assert.Equal(Color.white.ToString(), dots.colors[0].ToString());
		Run("send launcher simulatePath 0.02", "send launcher simulatePath 0.02", "frames 1");
		// After two further steps the pulse dot sits on dot 1.
		Assert.Equal(Get<VectorObject>("Dots").points[1], Get<VectorObject>("Pulsedot").points[0]);
		Run("send launcher HidePath", "frames 1");
		Assert.Null(Obj("Dots"));
		Assert.Null(Obj("Pulsedot"));
		Assert.Null(Obj("Impactdot"));
		Get<TrajectorySimulation>("launcher").sightLine = null;
		Run("send launcher simulatePath 0.02", "send launcher simulatePath 0.02", "frames 1");
		// Without a sight line, repeated steps must still leave exactly one pulse dot and one
		// impact dot.
		Assert.Single(All("Pulsedot"));
		Assert.Single(All("Impactdot"));
	}

	[Fact]
	public void MusicPlaysAfterItsDelayAndAnEmptyNamePlaysNothing()
	{
		Open("level", 1);
		Seconds(0.9f);
		Assert.Equal(0, Sounds("LevelMusic"));
		Seconds(0.2f);
		// Music starts between 0.9 and 1.1 seconds after opening.
		Assert.Equal(1, Sounds("LevelMusic"));
		Load("level", 1);
		Get<BackgroundSound>("BackgroundSound").backgroundSoundName = "";
		BackgroundSound effect = Obj("BackgroundSound").AddComponent<BackgroundSound>();
		effect.backgroundSoundName = "Effect";
		effect.IsMusic = false;
		AudioController.EnableMusic(false);
		Seconds(2);
		Assert.Equal(1, Sounds("LevelMusic"));
		// An empty sound name plays nothing, while a non-music sound still plays with music
		// disabled.
		Assert.Equal(1, Sounds("Effect"));
	}

	[Fact]
	public void MemoryWarningListsLoadedAssetsThenUnloadsThem()
	{
		Open("level", 1);
		Run("send MemoryManager ReceivedMemoryWarning");
		Assert.Contains("RECEIVED LOW MEMORY WARNING", Errors);
		Assert.Contains(". CannonBallIcon1x", Errors);
		Assert.Contains("Game Objects", Errors);
		// FindObjectsOfTypeAll lists only objects still in Object.all, so the icon texture must
		// have been removed from it.
		Assert.DoesNotContain(Resources.FindObjectsOfTypeAll(typeof(Texture)), t => t.name == "CannonBallIcon1x");
	}

	[Fact]
	public void SmallBehavioursSleepSpinUntilGroundedAndLookAt()
	{
		Open("level", 1);
		Assert.True(Obj("Projectile2").rigidbody.IsSleeping());
		Seconds(1);
		// The gem spins about 60 degrees in its first second, and at 6, 2, 5 it stops turning.
		Assert.InRange(Obj("Gem").transform.eulerAngles.y, 55, 65);
		Run("set Gem position 6 2 5");
		Seconds(1);
		float spun = Obj("Gem").transform.eulerAngles.y;
		Seconds(1);
		Assert.Equal(spun, Obj("Gem").transform.eulerAngles.y);
		Open("title");
		SmoothLookAt look = Camera.main.GetComponent<SmoothLookAt>();
		GameObject target = Scenes.Make("LookTarget", 30, 15, -60);
		look.target = target.transform;
		Run("frames 1");
		float eased = Camera.main.transform.eulerAngles.y;
		// Smooth look-at turns only part of the way in one frame. With smoothing off and flipY on,
		// the camera must face a yaw of 270.
		Assert.InRange(eased, 5, 20);
		look.smooth = false;
		look.flipY = true;
		Run("frames 1");
		Assert.Equal(270, Camera.main.transform.eulerAngles.y, 1);
	}

	[Fact]
	public void CollisionVolumeIsSilentThenLinearThenFull()
	{
		Assert.Equal(0, Global.CalculateCollisionVolume(5, 5, 15));
		// Volume rises linearly from the minimum to the maximum, so 10 gives (10 - 5) / (15 - 5) =
		// 0.5. At 5 or below it is 0, and at 15 or above it is 1.
		Assert.Equal(0.5f, Global.CalculateCollisionVolume(10, 5, 15));
		Assert.Equal(1, Global.CalculateCollisionVolume(15, 5, 15));
		Assert.Equal(1, Global.CalculateCollisionVolume(40, 5, 15));
	}
}
