/*
 * Covers the in-race pause screens and the finish screen. PauseTests starts level 1 and waits 3.5
 * s in its constructor, so each test begins mid-race. FinishTests reaches the finish by winning,
 * running out of time or calling FinishMenu directly, then checks gold, stars, best times, sound
 * and where each button leads. Both read results from drawn GUI text and buttons, the scene name
 * and LevelProperties.
 */
using UnityEngine;
using Xunit;

public class PauseTests : GameTest
{
	static PlaneController player { get { return LevelProperties.playerPlaneController; } }

	/// <summary>
	/// xUnit builds a new instance for every test, so each one gets its own fresh race.
	/// </summary>
	public PauseTests()
	{
		Race(1);
		Host.Wait(3.5f);
	}

	[Fact]
	public void ThePauseButtonStopsTimeAndResumeRunsItAgain()
	{
		Click("pauseGuiStyle");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(LevelProperties.gamePaused);
		Host.Wait(0.3f);
		Assert.True(Shows(lang.getText("level") + Common.selectedLevel));
		float left = player.gameTime;
		Host.Wait(1f);
		// With timeScale at 0, a further second of waiting must leave the clock untouched.
		Assert.Equal(left, player.gameTime);
		Click("resumeGuiStyle");
		Host.Wait(0.3f);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(HasButton("resumeGuiStyle"));
		// The clock counts down, so once resumed it must drop below the value it held while
		// paused.
		Assert.True(player.gameTime < left);
	}

	[Fact]
	public void AnAppPauseOpensItsButtonsSwitchSoundRestartAndGoHome()
	{
		// Sending the app to the background pauses the race without pressing the pause button.
		Host.Background();
		Assert.True(LevelProperties.gamePaused);
		Host.Wait(0.3f);
		Click("musicGuiStyle");
		Assert.False(SoundUtils.instance.getMusic());
		Click("soundGuiStyle");
		Assert.False(SoundUtils.instance.getFx());
		Assert.True(HasButton("musicOffGuiStyle") && HasButton("soundOffGuiStyle"));
		Click("restartGuiStyle");
		Host.Wait(0.5f);
		Assert.False(LevelProperties.gamePaused);
		// Restart starts the countdown again, so the preparation time is back above 2 s.
		Assert.True(LevelProperties.prepareRaceTime > 2f);
		Host.Background();
		Host.Wait(0.3f);
		Click("homeGuiStyle");
		Host.Wait(0.5f);
		Assert.Equal("level_menu_3d", Scene);
	}
}

public class FinishTests : GameTest
{
	static PlaneController player { get { return LevelProperties.playerPlaneController; } }

	static int Stars(int level)
	{
		return GameData.getLevelValue(level, "stars");
	}

	[Fact]
	public void AWinPaysGoldSavesStarsAndBestTimeUnlocksTheNextLevelAndNextStartsIt()
	{
		Race(1);
		Host.Wait(3f);
		Host.Hold("X", 12f);
		int place = player.positionState;
		// Coins start at 1000, and a win adds the gold for the place reached plus the coins
		// collected on the way.
		Assert.Equal(1000 + LevelProperties.goldForPlace[place] + LevelProperties.collectedCoins, Coins);
		// Stars are 4 minus the place: first gives 3 and third gives 1.
		Assert.Equal(4 - place, Stars(1));
		// The next level goes from -1, which the timeout test still sees, to 0, meaning unlocked
		// with no stars yet.
		Assert.Equal(0, Stars(2));
		Assert.Equal(player.gameTimePassed, GameData.getLevelBestTime(1, 999f), 2);
		Assert.Contains("app event levelFinished level=1", log.ToString());
		// The global music and effects switches are off on the finish screen; the success sound
		// plays at full volume and the crash sound is muted.
		Assert.False(SoundUtils.instance.getMusic() || SoundUtils.instance.getFx());
		Assert.Equal(0f, SoundFX.instance.crash.volume);
		Assert.Equal(1f, SoundFX.instance.successFinish.volume);
		Host.Wait(8f);
		Assert.True(Shows(LevelProperties.goldForPlace[place] + " + " + LevelProperties.collectedCoins));
		Assert.Equal(4 - place, GUI.drawn.FindAll(r => r.texture == "stars_on0").Count);
		Click("nextGuiStyle");
		// The ad request on Next is logged as failing with no ad found, and the scene change still
		// goes ahead.
		Assert.Contains("chartboost AfterRace failed: NoAdFound", log.ToString());
		Host.Wait(0.5f);
		Assert.Equal("level_base", Scene);
		Assert.Equal(2, LevelProperties.levelNo);
		Assert.True(LevelProperties.demoLevelState);
		Assert.True(SoundUtils.instance.getMusic() && SoundUtils.instance.getFx());
	}

	[Fact]
	public void StarsOnlyGoUpTheNextLevelUnlocksOnceAndTheBestTimeIsKept()
	{
		Race(1);
		GameData.setLevelValue(1, "stars", "2");
		GameData.setLevelValue(2, "stars", "1");
		GameData.getLevelBestTime(1, 30f);
		FinishMenu.instance().show(0.1f, 3, 3, 40f, false, 2);
		// The gold for place 3 is paid but level 1 keeps its 2 stars, so a worse result never
		// lowers them, and level 2 keeps its 1.
		Assert.Equal(2, Stars(1));
		Assert.Equal(1, Stars(2));
		Assert.Equal(1000 + LevelProperties.goldForPlace[3] + LevelProperties.collectedCoins, Coins);
		// getLevelBestTime returns the best time kept: 50 is slower than 30 and is ignored, while
		// 20 replaces it.
		Assert.Equal(30f, GameData.getLevelBestTime(1, 50f));
		Assert.Equal(20f, GameData.getLevelBestTime(1, 20f));
		// Level 60 is the last, so next goes back to the level menu.
		Common.selectedLevel = 60;
		Host.Wait(0.3f);
		Click("nextGuiStyle");
		Host.Wait(0.5f);
		Assert.Equal("level_menu_3d", Scene);
		Assert.Equal(60, Common.selectedLevel);
	}

	[Fact]
	public void ATimeOutPaysNothingShowsAdviceAndUpgradeOpensPilotSelect()
	{
		Race(1);
		Host.Wait(3f);
		// 0.2 s left runs out within the next wait and ends the race as a failure.
		player.gameTime = 0.2f;
		Host.Wait(3f);
		Assert.True(GUI.drawn.Exists(r => r.texture == "ribbonFailed"));
		Assert.True(Shows(lang.getText("failAdviceLine1")) && Shows("0"));
		Assert.False(HasButton("nextGuiStyle") || HasButton("fbShareGuiStyle"));
		Assert.Equal(1000, Coins);
		// Failing leaves the next level locked at -1.
		Assert.Equal(-1, Stars(2));
		// Setting a different menu state first proves that the upgrade button is what switches it
		// to pilot selection.
		Common.mainMenuState = "planeSelect";
		Click("charUpgradeGuiStyle");
		Host.Wait(0.5f);
		Assert.Equal("main_menu", Scene);
		Assert.Equal("pilotSelect", Common.mainMenuState);
	}

	[Fact]
	public void ShareAsksToLogInAndTheSignInStandInRefuses()
	{
		Race(1);
		Host.Wait(3f);
		Host.Hold("X", 12f);
		Host.Wait(1f);
		Click("fbShareGuiStyle");
		Host.Wait(0.3f);
		Assert.True(Shows(lang.getText("needToFacebookLogin")));
		// Declining the login prompt must log nothing from the sign-in service.
		Answer(false);
		Assert.DoesNotContain("FB:", log.ToString());
		Click("fbShareGuiStyle");
		Host.Wait(0.3f);
		Answer(true);
		Assert.Contains("FB: login is not available here", log.ToString());
	}
}
