/*
 * Scenario tests for the line, turret, messenger, plant, terrain, fly-camera, billboard and
 * sound-showcase scenes, run through the GameTest helpers. Each test either opens a scene or loads
 * it (LoadWith also takes a setup step that edits components), steps frames with Run, Seconds or
 * Engine.Frame, and then checks named objects, drawn GUI entries and played sounds. UPMessenger
 * registrations and Time are static, so a test's listeners and settings stay in place for every
 * later step of that test.
 */
using System.Linq;
using AssemblyCSharp;
using UnityEngine;
using Vectrosity;
using Xunit;

public class AssetTests : GameTest
{
	[Fact]
	public void LinesAreRegisteredDrawnWhenVisibleInactiveWhenHiddenAndRemovedOnDestroy()
	{
		Open("lines");
		Assert.NotNull(Obj("Line1"));
		Assert.NotNull(Obj("Line2"));
		Assert.NotNull(Obj("Line3"));
		VisibilityControl second = Get<VisibilityControl>("LineHolder2");
		// The second holder starts at 1. After the first holder is destroyed it must read 0, so
		// the numbering closes up after a removal. The third holder keeps its own count.
		Assert.Equal(1, second.objectNumber.i);
		Run("set LineHolder1 Renderer.enabled False", "frames 1");
		Assert.False(Obj("Line1").activeSelf);
		Run("set LineHolder1 Renderer.enabled True", "frames 1");
		Assert.True(Obj("Line1").activeSelf);
		Object.Destroy(Obj("LineHolder1"));
		Run("frames 1");
		Assert.Null(Obj("Line1"));
		Assert.Equal(0, second.objectNumber.i);
		Assert.Equal(1, Get<VisibilityControlAlways>("LineHolder3").objectNumber.i);
	}

	[Fact]
	public void TurretEngagesFiresReloadsAndLosesATargetOutOfRange()
	{
		Load("turret");
		Recorder player = Obj("Player").AddComponent<Recorder>();
		UPMessenger.AddListener("TurretSeenPlayer", player, "TurretSeenPlayer");
		// The same listener is added twice, and the "seen" count of 1 below shows that the
		// duplicate is kept only once.
		UPMessenger.AddListener("TurretSeenPlayer", player, "TurretSeenPlayer");
		UPMessenger.AddListener("TurretLostTarget", player, "TurretLostTarget");
		// In 2.5 seconds the turret is expected to spot the player once, fire three times (one hit
		// effect per shot) and reload once.
		Seconds(2.5f);
		Assert.Equal(1, player.got.Count(g => g == "seen"));
		Assert.Equal(3, player.got.Count(g => g == "shot"));
		Assert.Equal(3, All("HitEffect(Clone)").Count);
		Assert.Single(All("ReloadEffect(Clone)"));
		Run("set Player position 10 1 10");
		Seconds(4);
		Transform head = Obj("Head").transform;
		Assert.True(Vector3.Angle(head.forward, Obj("Player").transform.position - head.position) < 2);
		Run("set Player position 0 1 40");
		Seconds(2);
		Assert.Contains("lost", player.got);
		int shots = player.got.Count(g => g == "shot");
		Run("set Turret TurretAI.isAngledProjectile True", "set Player position 0 1 14");
		bool flew = false;
		// The loop runs 120 frames and only needs one frame in which a projectile moves faster
		// than 1 unit a second, which is proof that the angled shot was launched.
		for (int i = 0; i < 120; i++)
		{
			Engine.Frame();
			flew |= All("TurretProjectile(Clone)").Any(p => p.rigidbody.velocity.magnitude > 1);
		}
		Assert.True(flew);
		Assert.True(player.got.Count(g => g == "shot") > shots);
	}

	[Fact]
	public void ListenersAreKeptOncePerComponentAndCallbackAndGoneComponentsAreSkipped()
	{
		Open("turret");
		Recorder first = Obj("Player").AddComponent<Recorder>(), second = Obj("Turret").AddComponent<Recorder>();
		UPMessenger.AddListener("TurretLostTarget", first, "TurretLostTarget");
		UPMessenger.AddListener("TurretLostTarget", first, "TurretLostTarget");
		UPMessenger.AddListener("TurretLostTarget", first, "TurretSeenPlayer");
		UPMessenger.AddListener("TurretLostTarget", second, "TurretLostTarget");
		// The first component gets "lost" and then "seen" from its two distinct callbacks, and its
		// duplicate is dropped. The second component gets only "lost".
		UPMessenger.Broadcast("TurretLostTarget", first);
		Assert.Equal(new[] { "lost", "seen" }, first.got);
		Assert.Equal(new[] { "lost" }, second.got);
		Object.Destroy(second);
		Run("frames 1");
		UPMessenger.Broadcast("TurretLostTarget", first);
		UPMessenger.Broadcast("Nobody", first);
		// Four comes from two entries per broadcast on "TurretLostTarget" across the two
		// broadcasts. "Nobody" has no listeners and adds nothing, and the destroyed second
		// recorder is skipped.
		Assert.Equal(4, first.got.Count);
	}

	[Fact]
	public void PlantsGrowWherePaintedWithinViewFacingTheCameraYaw()
	{
		Open("plants");
		var trees = All("tree_2d_").Where(t => t.name.EndsWith("(Clone)")).ToList();
		var grass = All("grass_2d_0001(Clone)");
		Assert.NotEmpty(trees);
		Assert.NotEmpty(grass);
		// Painted trees sit on the x <= 0 half and within 60 units of (0, 2, 0). Grass sits on the
		// x >= 0 half. The winter tree is never placed.
		Assert.True(trees.All(t => t.transform.position.x <= 0 && Vector3.Distance(t.transform.position, Vector3.up * 2) < 60));
		Assert.True(grass.All(g => g.transform.position.x >= 0));
		Assert.Null(Obj("wintertree_2d_0001"));
		Obj("ViewportCamera").transform.rotation = Quaternion.Euler(0, 30, 0);
		Run("frames 1");
		// After the camera turns to a yaw of 30 degrees, every tree must match that yaw within
		// 0.01 degrees after one frame.
		Assert.True(trees.All(t => Mathf.Abs(t.transform.eulerAngles.y - 30) < 0.01f));
		Run("set ViewportCamera position 500 0 500", "frames 1");
		Assert.DoesNotContain(All("tree_2d_"), t => t.name.EndsWith("(Clone)"));
		// Half of the tree map painted half transparent is painted too.
		LoadWith(Scenes.Plants, () =>
		{
			Texture2D map = Get<PlantCreationSystem>("PlantCreationSystem").tree_position_map;
			// The setup repaints columns 0 to 7 of rows 0 to 31 at alpha 0.5. Trees must then
			// appear beyond x = -25, so a half-transparent pixel still counts as painted.
			for (int x = 0; x < 8; x++)
				for (int y = 0; y < 32; y++) map.SetPixel(x, y, new Color(1, 1, 1, 0.5f));
		});
		Engine.Frame();
		Assert.Contains(Field<Vector3[]>(Get<PlantCreationSystem>("PlantCreationSystem"), "tree_pos"), p => p.x < -25);
	}

	[Fact]
	public void PlantSetupChecksLogAndStopOrSwitchGenerationOff()
	{
		LoadWith(Scenes.Plants, () => Get<PlantCreationSystem>("PlantCreationSystem").tree_position_map = null);
		Engine.Frame();
		// A missing position map logs and removes the PlantCreationSystem object. A missing camera
		// only logs.
		Assert.Contains("Missing tree_position_map", Errors);
		Assert.Null(Obj("PlantCreationSystem"));
		LoadWith(Scenes.Plants, () => Get<PlantCreationSystem>("PlantCreationSystem").viewport_camera = null);
		Engine.Frame();
		Assert.Contains("Missing Viewport_position_object", Errors);
		LoadWith(Scenes.Plants, () => Get<PlantCreationSystem>("PlantCreationSystem").MAX_2D_TREES = 0);
		Engine.Frame();
		Assert.Contains("max_trees is set to 0", Errors);
		// With MAX_2D_TREES at 0, tree generation is switched off, no tree clones appear, and
		// grass still grows.
		Assert.False(Get<PlantCreationSystem>("PlantCreationSystem").generate_trees);
		Assert.DoesNotContain(All("tree_2d_"), t => t.name.EndsWith("(Clone)"));
		Assert.NotEmpty(All("grass_2d_0001(Clone)"));
	}

	[Fact]
	public void TerrainIsPaintedWithTheChosenLayerOverTheWholeAlphamap()
	{
		Open("terrain");
		// GetAlphamaps is indexed as [y, x, layer]. Every cell of the 8 by 4 block must carry
		// weight 1 on layer 1 and 0 on the other two layers.
		float[,,] map = Get<Terrain>("Terrain").terrainData.GetAlphamaps(0, 0, 8, 4);
		for (int y = 0; y < 4; y++)
			for (int x = 0; x < 8; x++)
				Assert.Equal(new float[] { 0, 1, 0 }, new[] { map[y, x, 0], map[y, x, 1], map[y, x, 2] });
	}

	[Fact]
	public void FlyCameraFliesThroughTheWaypointsInALoop()
	{
		Open("flycam");
		FlyCam cam = Get<FlyCam>("FlyCamera");
		var visited = new System.Collections.Generic.List<int> { 0 };
		// The loop stops after at most 3600 frames, or earlier once six distinct waypoints in a
		// row have been recorded.
		for (int i = 0; i < 60 * 60 && visited.Count < 6; i++)
		{
			Engine.Frame();
			int current = Field<int>(cam, "currentWaypoint");
			if (current != visited[visited.Count - 1]) visited.Add(current);
		}
		// The sequence 0, 1, 2, 3, 0, 1 shows the camera passing four waypoints and wrapping back
		// to the first.
		Assert.Equal(new[] { 0, 1, 2, 3, 0, 1 }, visited);
	}

	[Fact]
	public void BillboardTurnsItsBackToTheTargetAndThePivotControllerTurnsByTheAxis()
	{
		Open("billboard");
		Transform tree = Obj("Tree").transform, rotator = Obj("Rotator").transform;
		Assert.True(Vector3.Dot(tree.forward, Obj("Target").transform.position - tree.position) < -0.99f);
		Vector3 start = rotator.position;
		Run("hold RightArrow 30");
		// Thirty frames of RightArrow must turn the rotator 60 degrees around the origin (2
		// degrees a frame) while it stays 5 units out.
		Assert.Equal(5, rotator.position.magnitude, 3);
		Assert.Equal(60, Vector3.Angle(start, rotator.position), 1);
	}

	[Fact]
	public void ShowcaseCyclesTheSoundsWithWrapAndPlaysTheChosenClip()
	{
		Open("showcase");
		Assert.Contains("label Sound: 1", Drawn);
		ClickOn("button Next");
		Assert.Contains("label Sound: 2", Drawn);
		// Sound 2, Back goes to 1, and a second Back wraps to 3. Next from 3 then wraps to 1, and
		// one more Back returns to 3, which is the clip that Play sounds.
		ClickOn("button Back");
		ClickOn("button Back");
		Assert.Contains("label Sound: 3", Drawn);
		ClickOn("button Next");
		Assert.Contains("label Sound: 1", Drawn);
		ClickOn("button Back");
		ClickOn("button Play");
		Assert.Equal(1, Sounds("Sound3"));
	}
}
