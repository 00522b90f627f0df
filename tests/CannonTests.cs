/*
 * Scenario and unit tests for the cannon game: the title screen, a timed round, targets, shells,
 * the firing and charging controls, the round clock and the statistics object. Most tests load the
 * cannon scene, change LevelLogic or prefab fields before stepping frames, then check spawned
 * clones, drawn GUI entries, sounds, Time.timeScale and cursor state. Time.timeScale is global, so
 * pausing in one step slows every later Seconds call of the same test.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CannonTests : GameTest
{
	[Fact]
	public void TitleSpawnsTargetsAndBallsAndThePlayButtonStartsTheRound()
	{
		Open("title");
		Seconds(5);
		// After 5 seconds there must be between 4 and 20 targets, and every cannonball must be
		// resting at or above y = -0.2.
		Assert.InRange(All("Target(Clone)").Count, 4, 20);
		Assert.NotEmpty(All("Cannonball(Clone)"));
		Assert.True(All("Cannonball(Clone)").TrueForAll(b => b.transform.position.y >= -0.2f));
		Assert.NotNull(Camera.main.GetComponent<SmoothLookAt>().target);
		// The mouse moves twice over the Play button but the hover sound plays once, so hovering
		// sounds only on entry.
		Run("move 900 60", "move 910 60");
		Assert.True(DrawnStarts("texture playOver 812 20"));
		Assert.Equal(1, Sounds("overSound"));
		Run("click 900 60");
		Assert.Equal(1, Sounds("clickSound"));
		Assert.True(Screen.lockCursor);
		Assert.Contains("load 1", Output);
	}

	[Fact]
	public void RoundFiresRechargesSpawnsTargetsPausesAndEnds()
	{
		Load("cannon");
		LevelLogic logic = Get<LevelLogic>("Cannon-Controller");
		// A 25-second round with frequent target spawns keeps the later timings short.
		logic.roundTime = 25;
		logic.targetSpawnSpeed = 5;
		Engine.Frame();
		Run("hold Space 30");
		Assert.True(DrawnStarts("texture firebarScale"));
		Run("frames 1");
		// Holding Space for 30 frames charges the shot, and the release frame fires it with the
		// "fire 4" sound and one shell.
		Assert.Equal(1, Sounds("fire 4"));
		Assert.Single(All("Shell(Clone)"));
		Assert.True(DrawnStarts("texture rechargebarBottom"));
		Run("hold Space 2");
		Assert.True(DrawnStarts("texture notYetRecharged"));
		// The round started at 25 seconds and roughly 34 frames have passed, so about 24.4 seconds
		// remain and the clock shows 0:24.
		Assert.Contains("label 0:24", Drawn);
		Seconds(6);
		Assert.True(Sounds("beep") > 0);
		Assert.True(DrawnStarts("texture radarTarget"));
		Run("key P");
		Assert.Equal(0, Time.timeScale);
		Assert.True(DrawnStarts("texture pauseTexture") && DrawnStarts("texture resume") && DrawnStarts("texture restart"));
		// Clicking at 500, 350 must hit the resume button and restore a time scale of 1.
		Run("click 500 350");
		Assert.Equal(1, Time.timeScale);
		Seconds(20);
		Assert.True(logic.IsOver());
		Assert.True(DrawnStarts("texture gameOver") && DrawnStarts("texture playAgain"));
		Assert.Contains("label 100%", Drawn);
		Run("click 500 600");
		Assert.Contains("load 1", Output);
	}

	[Fact]
	public void TargetShowsLateCountsDownBlinksAndRaisesStateChangeAtTheEndOfItsLife()
	{
		Load("cannon");
		LevelLogic logic = Get<LevelLogic>("Cannon-Controller");
		// A targetsLimit of 0 stops further spawns. The two targets are instantiated by hand, one
		// with a fixed 3-second life and one with a life between 10 and 12 seconds.
		logic.targetsLimit = 0;
		TargetSpawnScript prefab = logic.targetPrefab.GetComponent<TargetSpawnScript>();
		prefab.minimumTargetLifeTime = prefab.maximumTargetLifeTime = 3;
		var target = ((Transform)Object.Instantiate(logic.targetPrefab)).GetComponent<TargetSpawnScript>();
		var ranged = ((Transform)Object.Instantiate(logic.targetPrefab)).GetComponent<TargetSpawnScript>();
		ranged.minimumTargetLifeTime = 10;
		ranged.maximumTargetLifeTime = 12;
		GameObject raised = null;
		target.StateChange += g => raised = g;
		Run("frames 2");
		Assert.InRange(Field<float>(ranged, "lifeTime"), 10, 12);
		// A fresh target starts hidden and is shown within half a second, showing a countdown of
		// 2.
		Assert.False(target.renderer.enabled);
		Seconds(0.5f);
		Assert.True(target.renderer.enabled && target.transform.Find("Face").renderer.enabled);
		Assert.Equal("2", target.GetComponentInChildren<TextMesh>().text);
		Assert.True(target.IsHot());
		Seconds(2.1f);
		bool shown = target.renderer.enabled;
		Run("frames 1");
		// Near the end of its life the target blinks, so its renderer flips between two
		// consecutive frames.
		Assert.NotEqual(shown, target.renderer.enabled);
		Seconds(0.5f);
		Assert.Same(target.gameObject, raised);
		// Unity-style equality makes a destroyed target compare equal to null.
		Assert.True(target == null);
	}

	[Fact]
	public void ShellOnATargetScoresItsDistanceAsHotAndOnGroundLeavesACrater()
	{
		Load("cannon");
		LevelLogic logic = Get<LevelLogic>("Cannon-Controller");
		logic.targetsLimit = 1;
		logic.targetSpawnSpeed = 1000;
		Run("frames 2");
		GameObject target = All("Target(Clone)")[0];
		int points = logic.GetTargets()[target];
		// A target's worth is its distance to the cannon truncated to an int. For example, 37.8
		// units gives 37 points.
		Assert.Equal((int)Vector3.Distance(target.transform.position, Obj("Cannon").transform.position), points);
		logic.targetSpawnSpeed = 0;
		Transform shell = Get<FireScript>("Cannon-Controller").shell;
		// The shell is dropped 4 units above the target. The hit must remove the target, score its
		// points and log one shot in category 1, and the shell then goes on to leave a crater.
		Object.Instantiate(shell, target.transform.position + Vector3.up * 4, Quaternion.identity);
		Seconds(1);
		Assert.True(target == null);
		Assert.Empty(logic.GetTargets());
		Assert.Single(All("Dust(Clone)"));
		Assert.Equal(points, logic.GetStatistics().GetScore());
		Assert.Equal(1, Field<List<CannonShot>>(logic.GetStatistics(), "shots")[0].category);
		Seconds(1);
		Assert.Single(All("TerrainCrater(Clone)"));
		Assert.Equal(1, Sounds("terrainCollision"));
	}

	[Fact]
	public void PauseResumeAndGameOverStopTimeAsTheRoundRequires()
	{
		Load("cannon");
		LevelLogic logic = Get<LevelLogic>("Cannon-Controller");
		logic.roundTime = 1;
		Engine.Frame();
		logic.PauseGame();
		Assert.True(logic.IsPaused() && Time.timeScale == 0 && !Screen.lockCursor && Screen.showCursor && Camera.main.depth == 2);
		// With the time scale at 0, two seconds of frames do not use up a 1-second round.
		Seconds(2);
		Assert.False(logic.IsOver());
		logic.ResumeGame();
		// A second ResumeGame call must leave the game unpaused rather than toggling it back.
		logic.ResumeGame();
		Assert.False(logic.IsPaused());
		Assert.Equal(1, Time.timeScale);
		Seconds(1.1f);
		// Once the round runs out, the game is over and paused with 0 seconds left, and P no
		// longer resumes it.
		Assert.True(logic.IsOver() && logic.IsPaused());
		Assert.Equal(0, logic.GetRemainingTime());
		Run("key P");
		Assert.True(logic.IsPaused());
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void FireScriptScalesTheForceAndRefusesUntilRecharged()
	{
		Open("cannon");
		FireScript fire = Get<FireScript>("Cannon-Controller");
		Assert.True(fire.IsReady());
		Assert.True(fire.Fire(0.5f));
		Rigidbody shell = All("Shell(Clone)")[0].rigidbody;
		Vector3 direction = (Obj("Muzzle").transform.position - Obj("Cannon").transform.position).normalized;
		// A half-strength shot is expected to leave at 13500 / 20 / 60 = 11.25 units a second
		// along the barrel, from cannon to muzzle.
		Assert.Equal(13500f / 20 / 60, shell.velocity.magnitude, 3);
		Assert.True(Vector3.Angle(direction, shell.velocity) < 0.1f);
		Assert.False(fire.Fire(1));
		Seconds(0.5f);
		// A quarter of the recharge is done after 0.5 seconds, so a full recharge takes about 2
		// seconds and the cannon is ready again by 2.1 seconds.
		Assert.InRange(fire.GetRechargeState(), 0.24f, 0.26f);
		Seconds(1.6f);
		Assert.True(fire.IsReady());
	}

	[Fact]
	public void KeyControlChargesWhileHeldClampsAndFiresOnReleaseButNotWhilePaused()
	{
		Open("cannon");
		KeyControl keys = Get<KeyControl>("Cannon-Controller");
		Run("hold Space 60");
		// Sixty held frames charge to 0.5. With the multiplier doubled, the next 60 frames would
		// add 1.0, giving 1.5, which is clamped to 1. The release frame fires and resets the
		// charge to 0.
		Assert.Equal(0.5f, keys.GetForceScale(), 3);
		keys.powerIncreaseMultiplier = 2;
		Run("hold Space 60");
		Assert.Equal(1, keys.GetForceScale());
		Run("frames 1");
		Assert.Equal(0, keys.GetForceScale());
		// A full-strength shot expects 21000 / 20 / 60 = 17.5 units a second.
		Assert.Equal(21000f / 20 / 60, All("Shell(Clone)")[0].rigidbody.velocity.magnitude, 1);
		Seconds(3);
		Run("key P", "hold Space 30");
		Assert.Equal(0, keys.GetForceScale());
	}

	[Fact]
	public void TimeShowsAsMinutesAndSecondsAndTurnsRedWithABeepEachSecondWhenLow()
	{
		Load("cannon");
		Get<LevelLogic>("Cannon-Controller").roundTime = 245;
		Engine.Frame();
		GUIScript gui = Get<GUIScript>("Cannon-Controller");
		// 245 seconds less one frame is just under 245, and the whole seconds are truncated, so
		// the clock shows 4:04 and is not yet red.
		Assert.Contains("label 4:04", Drawn);
		Assert.NotEqual(Color.red, gui.timeStyle.normal.textColor);
		Assert.Equal(0, Sounds("beep"));
		Load("cannon");
		Get<LevelLogic>("Cannon-Controller").roundTime = 15;
		Engine.Frame();
		Seconds(3);
		// 15 seconds less one frame and 3 seconds is about 11.98, which shows as 0:11. One beep
		// per second in the low range gives 3 beeps.
		Assert.Contains("label 0:11", Drawn);
		Assert.Equal(Color.red, Get<GUIScript>("Cannon-Controller").timeStyle.normal.textColor);
		Assert.Equal(3, Sounds("beep"));
	}

	[Fact]
	public void AccuracyIsHitsOverShotsAndZeroBeforeAnyShot()
	{
		GameStatistics stats = ScriptableObject.CreateInstance<GameStatistics>();
		Assert.Equal(0, stats.GetAccuracy());
		for (int i = 0; i < 4; i++) stats.ShotMade();
		stats.HitTarget(30, 30, 0);
		stats.HitTarget(12, 12, 1);
		// Accuracy is hits over shots, 2 / 4 = 0.5, and the score sums the points, 30 + 12 = 42.
		// Both read 0 with no shots and again after Reset.
		Assert.Equal(0.5f, stats.GetAccuracy());
		Assert.Equal(42, stats.GetScore());
		stats.Reset();
		Assert.Equal(0, stats.GetAccuracy());
		Assert.Equal(0, stats.GetScore());
	}
}
