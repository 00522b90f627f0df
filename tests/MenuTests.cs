/*
 * Checks the menu, tutorial and level screens, and the saved progress behind them. Each test opens
 * a scene, clicks the centre of drawn elements and advances time through the harness commands.
 * Every test starts with fresh statics, an empty save folder of its own and a StateManager rebuilt
 * on first use, so it sees only what it saves itself. Restart followed by Load is the round trip
 * that shows a value reached the save file and not only memory. Assertions read the last frame's
 * drawn list, the captured output for sounds and loads, and the error stream.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	// The splash lasts 2.5 s of real time, on a timer of its own.
	void SplashEnds()
	{
		Run("wait 2.5");
		// Polls in 0.1 s steps, at most 40 times (4 s more), until the main menu's Help button is
		// drawn, so the tests don't depend on the exact frame that ends the splash.
		for (int i = 0; i < 40 && !DrawnStarts("button Help"); i++) Run("wait 0.1");
	}

	[Fact]
	public void MainMenuLeadsFromTheSplashToCreditsDifficultyAndTheLevelPicker()
	{
		Open("menu");
		// The splash texture is drawn in the first frame, and its sound has played exactly once.
		Assert.True(DrawnStarts("texture AlvoTroLabs-600x150"));
		Assert.Equal(1, Sounds("CylonAlvotro"));
		SplashEnds();
		Assert.True(DrawnStarts("button Help") && DrawnStarts("button info") && DrawnStarts("button Gear"));
		ClickOn("button info");
		Assert.Contains("label Credits", Drawn);
		ClickOn("button Close");
		ClickOn("button Gear");
		Assert.Contains("label Choose Level of Difficulty", Drawn);
		Assert.Contains("toggle on Enable advanced physics", Drawn);
		// Choosing Hard returns to the main menu, and the Restart and Load that follow read the
		// difficulty back from disk, where Hard is stored as 2 and Easy as 0.
		ClickOn("texture Hard");
		Assert.True(DrawnStarts("button Help"));
		Restart();
		StateManager.Instance.Load();
		Assert.Equal(2, StateManager.Instance.DifficultyLevel);
		ClickOn("texture Play");
		// With no level finished yet, fourteen level buttons are drawn as locked and 01 is
		// offered.
		Assert.Equal(14, Drawn.Count(d => d.StartsWith("button Locked")));
		Assert.True(DrawnStarts("texture LevelNoStars") && DrawnStarts("button 01"));
		// Left leaves the picker, after which Help starts the tutorial, seen as a load line in the
		// output.
		ClickOn("button Left");
		ClickOn("button Help");
		Assert.Contains("load Tutorial", Output);
		// One Menu sound per click: info, Close, Gear, Hard, Play, Left and Help make seven.
		Assert.Equal(7, Sounds("Menu"));
	}

	[Fact]
	public void PlayOpensTheDifficultyWindowTheFirstTimeThenALevelLoads()
	{
		Open("menu");
		SplashEnds();
		// The first Play opens the difficulty window, not the picker; after Easy the picker
		// appears and 01 loads level 1.
		ClickOn("texture Play");
		ClickOn("texture Easy");
		Assert.Equal(0, StateManager.Instance.DifficultyLevel);
		ClickOn("button 01");
		Assert.Contains("label Loading...", Drawn);
		Assert.Contains("load 1", Output);
		Assert.Equal(1, Global.CurrentLevel);
	}

	[Fact]
	public void TutorialTurnsThreePagesThenLoadsTheFirstLevelAndReloadsTheSavedState()
	{
		Saved(2, true);
		Open("Tutorial");
		// The difficulty in memory changes after the save, so the final check shows that finishing
		// the tutorial reloaded the saved 2 rather than keeping 0.
		StateManager.Instance.DifficultyLevel = 0;
		ClickOn("button Tutorial01");
		Assert.True(DrawnStarts("button Tutorial02"));
		ClickOn("button Tutorial02");
		ClickOn("button Tutorial03");
		Assert.Contains("load 1", Output);
		Assert.DoesNotContain("Exception", Errors);
		Assert.Equal(2, StateManager.Instance.DifficultyLevel);
	}

	[Fact]
	public void ProgressSurvivesARestartKeepingTheBestScoreAndStars()
	{
		// Loads index 3 of the dragon levels with no build action, so the stars set below are
		// stored for level 3, as GetLevelStars(3) shows after the reload.
		Engine.SetLevels(Scenes.DragonLevels, i => { });
		Engine.LoadNow(3);
		StateManager state = StateManager.Instance;
		state.Load();
		state.DifficultyLevelWindowVisited = 1;
		state.HighestLevelAchieved = 4;
		state.IncrementScore(700);
		state.IncrementScore(300);
		// IncrementScore adds up: 700 + 300 gives a visible score of 1000.
		Assert.Equal(1000, state.visibleScore);
		state.Stars = 2;
		Saved(0, false);
		Restart();
		state = StateManager.Instance;
		state.Load();
		// After the reload the best score of 1000 is the high score, level 3 has 2 stars and the
		// running Score starts again at 0.
		Assert.Equal(new object[] { 0, 1, false, 4, 1000, 2, 0 }, new object[] { state.DifficultyLevel, state.DifficultyLevelWindowVisited, state.AdvancedDetailsMode, state.HighestLevelAchieved, state.HighScore, state.GetLevelStars(3), state.Score });
		state.IncrementScore(200);
		state.Stars = 3;
		state.Save();
		Restart();
		StateManager.Instance.Load();
		// A later run of 200 points leaves the high score at 1000 while stars rise to 3; a level
		// never played reports 0 stars.
		Assert.Equal(1000, StateManager.Instance.HighScore);
		Assert.Equal(3, StateManager.Instance.GetLevelStars(3));
		Assert.Equal(0, StateManager.Instance.GetLevelStars(9));
	}

	[Fact]
	public void WithoutASaveFileLoadKeepsTheDefaults()
	{
		// With no file in the fresh save folder, Load puts back the defaults (difficulty 1,
		// advanced physics on, no level reached), overwriting the 2 set here, and creates no file.
		StateManager.Instance.DifficultyLevel = 2;
		StateManager.Instance.Load();
		Assert.Equal(1, StateManager.Instance.DifficultyLevel);
		Assert.True(StateManager.Instance.AdvancedDetailsMode);
		Assert.Equal(0, StateManager.Instance.HighestLevelAchieved);
		Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "StateData.xml")));
	}

	[Fact]
	public void LevelDataIsKeptByKeyAndTheBestScoreAndStarsRiseSeparately()
	{
		var data = new StateData1(2);
		Assert.NotNull(data.CurrentLevel);
		var first = new LevelData();
		// AddLevel with a key already present keeps the first entry and writes the key into it,
		// while SetLevel replaces it; an unknown key gives index -1 and a null level.
		data.AddLevel(5, first);
		data.AddLevel(5, new LevelData { BestScore = 9 });
		Assert.Equal(0, data.GetLevel(5).BestScore);
		Assert.Equal(5, first.key);
		data.SetLevel(5, new LevelData { key = 5, BestScore = 7 });
		Assert.Equal(7, data.GetLevel(5).BestScore);
		Assert.Equal(-1, data.GetLevelIndexByKey(8));
		Assert.Null(data.GetLevel(8));
		data.Score = 300;
		data.Stars = 1;
		// Score 300 with 1 star, then 100 with 3 stars, leaves high score 300 and best stars 3:
		// each maximum rises on its own.
		data.UpdateBestScore();
		data.Score = 100;
		data.Stars = 3;
		data.UpdateBestScore();
		Assert.Equal(300, data.HighScore);
		Assert.Equal(3, data.CurrentLevel.BestStars);
	}

	[Fact]
	public void LevelScreenCountsEggsPausesAndClearsWithStarsAndSavedProgress()
	{
		Open("level", 2);
		Assert.Equal(2, Global.ActiveEggs);
		Assert.Contains(Drawn, d => d.StartsWith("box Eggs: 2") && d.EndsWith("Score: 0  High Score: 0"));
		// The shot strip is drawn 162 wide at the start and 54 wide once currentBall is 2 and a
		// frame has run.
		Assert.Contains("texture 0 672 162 96", Drawn);
		Get<CannonBallTypes>("launcher").currentBall = 2;
		Run("frames 1");
		Assert.Contains("texture 0 672 54 96", Drawn);
		Seconds(1.2f);
		Assert.True(AudioController.IsPlaying("LevelMusic"));
		// Pausing sets timeScale to 0 and stops the level music; Play2 resumes at 1.
		ClickOn("button pause");
		Assert.Equal(0, Time.timeScale);
		Assert.False(AudioController.IsPlaying("LevelMusic"));
		Assert.Contains("label Game Paused", Drawn);
		Assert.True(DrawnStarts("texture Levels") && DrawnStarts("texture Refresh"));
		ClickOn("texture Play2");
		Assert.Equal(1, Time.timeScale);
		foreach (GameObject egg in GameObject.FindGameObjectsWithTag("DragonEgg")) Object.Destroy(egg);
		Seconds(5.1f);
		Assert.Contains("label Level Cleared!", Drawn);
		Assert.Equal(9, All("VanishEffect(Clone)")[0].transform.localScale.x);
		// One of the two dragons flies off, once.
		Assert.Single(GameObject.FindGameObjectsWithTag("Dragon"));
		Seconds(1);
		Assert.True(DrawnStarts("texture star"));
		// Clearing with score 0 earns one star, and both the reached level 2 and its stars are on
		// disk, as Restart and Load show.
		Assert.Equal(1, StateManager.Instance.Stars);
		Restart();
		StateManager.Instance.Load();
		Assert.Equal(2, StateManager.Instance.HighestLevelAchieved);
		Assert.Equal(1, StateManager.Instance.GetLevelStars(2));
		ClickOn("texture Play2");
		Seconds(0.1f);
		Assert.Contains("load 3", Output);
	}

	[Fact]
	public void StarsFollowTheThresholdsAndABetterScoreIsANewHighscore()
	{
		Open("level", 4);
		// 10000 points beat the stored high score of 0, so the highscore label shows, and after
		// 150 frames all three stars are drawn.
		StateManager.Instance.IncrementScore(10000);
		foreach (GameObject egg in GameObject.FindGameObjectsWithTag("DragonEgg")) Object.Destroy(egg);
		Seconds(5.1f);
		Assert.Contains("label NEW HIGHSCORE!", Drawn);
		Run("frames 150");
		Assert.Equal(3, StateManager.Instance.Stars);
		Assert.Equal(3, Drawn.Count(d => d.StartsWith("texture star")));
	}

	[Fact]
	public void OutOfShotsTheLevelFailsOnceTheSceneIsAtRestAndARefreshCountsDragonsAfresh()
	{
		Open("level", 1);
		Seconds(2);
		// Level 1 starts with 4 shots and currentBall 2 leaves 2, so currentBall 4 leaves none.
		Get<CannonBallTypes>("launcher").currentBall = 4;
		// The scene is at rest once no body but dragons, eggs and treasure moves.
		Rigidbody wood = Obj("Wood").rigidbody;
		// The wood keeps moving sideways with gravity off, holding back the fail label; once its
		// velocity is zeroed the label appears about 3 s later.
		wood.WakeUp();
		wood.useGravity = false;
		wood.velocity = new Vector3(0, 0, -10);
		Seconds(4);
		Assert.Equal(0, Global.RemainingShots);
		Assert.DoesNotContain("label Failed to Clear Level", Drawn);
		wood.velocity = Vector3.zero;
		Seconds(3.1f);
		Assert.Contains("label Failed to Clear Level", Drawn);
		// One dragon is left at failure; after Refresh reloads level 1 and a frame runs,
		// DragonCount is 1 again, counted afresh.
		Assert.Single(GameObject.FindGameObjectsWithTag("Dragon"));
		ClickOn("texture Refresh");
		Assert.Contains("load 1", Output);
		Run("frames 1");
		Assert.Equal(1, Global.DragonCount);
	}

	[Fact]
	public void ClearingLevelFifteenShowsTheVictoryWindowAndCloseTheMainMenu()
	{
		// MaxAchievedLevel 15 lets the picker open level 15, whose clearing shows Victory, and
		// Close then returns to the main menu.
		Global.MaxAchievedLevel = 15;
		Open("level", 3);
		foreach (GameObject egg in GameObject.FindGameObjectsWithTag("DragonEgg")) Object.Destroy(egg);
		Seconds(5.1f);
		Assert.Contains("label Level Cleared!", Drawn);
		ClickOn("texture Levels");
		ClickOn("button 15");
		Run("frames 1");
		foreach (GameObject egg in GameObject.FindGameObjectsWithTag("DragonEgg")) Object.Destroy(egg);
		Seconds(5.1f);
		Assert.Contains("label Victory!", Drawn);
		ClickOn("button Close");
		Assert.True(DrawnStarts("texture MainMenu1"));
	}

	[Fact]
	public void RemainingShotsFollowTheLauncher()
	{
		Open("level", 1);
		Assert.Equal(4, Global.RemainingShots);
		Get<CannonBallTypes>("launcher").currentBall = 2;
		Run("frames 1");
		Assert.Equal(2, Global.RemainingShots);
	}

	[Fact]
	public void EasyWithoutAdvancedPhysicsTamesTheLevelAndSuperHeroShowsTheFrameRate()
	{
		// Easy without advanced physics untags the launcher, stops hatching and turns off the
		// heavy effects while buoyancy stays on; SuperHeroMode shows the frame rate, 60 after a
		// second.
		Saved(0, false);
		Global.SuperHeroMode = true;
		Open("level", 1);
		Assert.Equal("Untagged", Obj("launcher").tag);
		Assert.Equal("DragonShootTarget", Obj("EasyModeDragonShootTarget").tag);
		DragonEggAI egg = Get<DragonEggAI>("DragonEgg1");
		Assert.False(egg.canHatch);
		Assert.Equal(1, egg.maxDragons);
		Assert.Equal(3, Get<LauncherCollision>("launcher").damagePerHit);
		Assert.Equal(5, Get<DragonSpawn>("DragonSpawn").dragonWaitToShootAgain);
		Assert.False(Get<ShatterOnCollision>("Stone").enabled || Get<ShatterTool>("Stone").enabled || Get<ShatterCleanup>("Stone").enabled || Get<TargetUvMapper>("Stone").enabled);
		Assert.False(Get<AutoSpin>("Gem").enabled || Get<Ocean>("Water").enabled);
		Assert.True(Get<BuoyancyForce>("Barrel").enabled);
		Assert.False(Obj("APE_Smoke").activeSelf);
		Assert.True(Camera.main.GetComponent<FPS_DragonFrenzy>().enabled);
		Seconds(1);
		Assert.Contains("label FPS: 60", Drawn);
	}

	[Fact]
	public void HardAndMediumMakeDragonsQuickerAndEggsHatchMore()
	{
		// Hard gives 3 dragons per egg, damage 60 and a 1.5 s wait; after saving Medium, opening
		// again gives 2, 40 and 3 s.
		Saved(2, true);
		Open("level", 1);
		Assert.Equal(3, Get<DragonEggAI>("DragonEgg2").maxDragons);
		Assert.Equal(60, Get<LauncherCollision>("launcher").damagePerHit);
		Assert.Equal(1.5f, Get<DragonSpawn>("DragonSpawn").dragonWaitToShootAgain);
		Assert.True(Get<ShatterOnCollision>("Stone").enabled);
		Assert.Equal("DragonShootTarget", Obj("launcher").tag);
		Saved(1, true);
		Open("level", 1);
		Assert.Equal(2, Get<DragonEggAI>("DragonEgg2").maxDragons);
		Assert.Equal(40, Get<LauncherCollision>("launcher").damagePerHit);
		Assert.Equal(3, Get<DragonSpawn>("DragonSpawn").dragonWaitToShootAgain);
	}
}
