/*
 * Drives the start screen, the pilot and plane menu, the level menu and the music through
 * GameTest's helpers, each test on a freshly booted save folder. Each class's constructor first
 * brings the game to its screen. Tests then click named GUI buttons and let game time pass with
 * Host.Wait, since dialogs, fades and scene changes complete only as time passes. They check saved
 * values in GameData, flags in Common, what GUI.drawn recorded and what was printed to the log.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartScreenTests : GameTest
{
	public StartScreenTests()
	{
		Host.Wait(0.5f);
	}

	[Fact]
	public void SettingsSwitchLanguageMusicAndEffectsAndTheChoiceLasts()
	{
		// The English background is kept so NotSame can show that switching language swaps in a
		// different texture object that is still named startGame.
		StartMenu menu = (StartMenu)Object.FindObjectsOfType(typeof(StartMenu))[0];
		Texture2D english = menu.startGame.normal.background;
		Click("settings");
		Host.Wait(1f);
		Click("flags0");
		Assert.Equal("tr", lang.suffix);
		Assert.NotSame(english, menu.startGame.normal.background);
		Assert.Equal("startGame", menu.startGame.normal.background.name);
		Assert.True(HasButton("flags1"));
		Click("music");
		Click("fx");
		Assert.False(SoundUtils.instance.menuMusic.isPlaying);
		Assert.True(HasButton("music_off") && HasButton("fx_off"));

		// Booting again on the same data folder reloads saved settings, so music and effects must
		// stay off after a restart.
		Host.Boot(data);
		Assert.False(SoundUtils.instance.getMusic());
		Assert.False(SoundUtils.instance.getFx());
		Assert.False(SoundUtils.instance.menuMusic.isPlaying);
	}

	[Fact]
	public void ControllerDialogSavesTheChosenSchemeAndCloses()
	{
		Click("settings");
		Host.Wait(1f);
		Click("controller");
		Host.Wait(0.3f);
		Assert.True(Common.dialogActive);
		// Scheme 0 is drawn selected, so the fourth unselected button is scheme 4.
		Click("selectionBgr", 4);
		Host.Wait(0.3f);
		Assert.Equal(4, GameData.getStatusValue("controller"));
		Assert.False(Common.dialogActive);
		Assert.False(HasButton("selectionBgr"));
		// The closed dialog is reopened by code with a two-step coroutine; one selectionBgr click
		// closes it, and steps reaching 2 shows the coroutine ran through.
		ControllerSelectDialog.instance().show(0.25f, string.Empty, Counting(2));
		Host.Wait(0.3f);
		Click("selectionBgr");
		Host.Wait(0.5f);
		Assert.Equal(2, steps);
	}

	[Fact]
	public void AFadeRunsItsCoroutineToItsEndOnce()
	{
		ScreenEffectsController.instance().fadeIn(0.1f, Counting(2));
		Host.Wait(0.3f);
		Assert.Equal(2, steps);
		Assert.False(ScreenEffectsController.activated());
		steps = 0;
		ScreenEffectsController.instance().fadeOut(0.1f, Counting(100));
		Host.Wait(0.5f);
		// Counting(100) advances a step a frame and cannot finish in 0.5 s, so a count of 20 to 30
		// shows it is still running, neither done at once nor stopped.
		Assert.InRange(steps, 20, 30);
	}

	[Fact]
	public void HelpCreditsAndStartGame()
	{
		// The ad request fails during boot, so its message is in the log before any click.
		Assert.Contains("chartboost AppStart failed: NoAdFound", log.ToString());
		Click("help");
		Assert.Contains("OpenURL http://support.example/", log.ToString());
		Click("credits");
		Host.Wait(0.5f);
		Assert.Equal("credits", Scene);
		Click("backTex");
		Host.Wait(0.5f);
		Click("startGame");
		// startGame switches scene only after half a second, so start_menu is still loaded here.
		Assert.Equal("start_menu", Scene);
		Host.Wait(0.5f);
		Assert.Equal("main_menu", Scene);
	}
}

public class MainMenuTests : GameTest
{
	public MainMenuTests()
	{
		Host.Load("main_menu");
		Host.Wait(1.5f);
	}

	static Transform pivot { get { return GameObject.Find("planePivot").transform; } }

	[Fact]
	public void BuyingALockedPilotTakesItsPriceAndOkSavesIt()
	{
		// One right arrow moves from pilot 0 to pilot 1, which is locked, so okTex is not drawn.
		Click("rightTex");
		Assert.Equal(1, Common.selectedCharId);
		Assert.False(HasButton("okTex"));
		Click("buyTex");
		Host.Wait(0.3f);
		Assert.True(Shows(lang.getText("buyChar")));
		Answer(true);
		Assert.False(GameData.getCharLocked(1));
		// A fresh save holds 1000 coins, so the balance drops by exactly pilot 1's price.
		Assert.Equal(1000 - Settings.getCharPrice(1), Coins);
		Assert.Contains("app event buyChar char=duck", log.ToString());
		// Accepting an opened Dialog must also run its coroutine to the end, two steps here.
		Dialog.instance().show(0.15f, string.Empty, Counting(2));
		Host.Wait(0.3f);
		Answer(true);
		Assert.Equal(2, steps);
		Click("okTex");
		Assert.Equal(1, GameData.getStatusValue("char"));
		Assert.Equal("planeSelect", Common.mainMenuState);
	}

	[Fact]
	public void WithoutEnoughCoinsOrOnDeclineNothingIsBought()
	{
		// Two right arrows reach pilot 2, whose price 1000 coins cannot cover; accepting
		// notEnoughCoin only closes the message.
		Click("rightTex");
		Click("rightTex");
		Click("buyTex");
		Host.Wait(0.3f);
		Assert.True(Shows(lang.getText("notEnoughCoin")));
		Answer(true);
		Assert.True(GameData.getCharLocked(2));
		Click("leftTex");
		Click("buyTex");
		Host.Wait(0.3f);
		Answer(false);
		Assert.True(GameData.getCharLocked(1));
		Assert.Equal(1000, Coins);
	}

	[Fact]
	public void PilotArrowsStopAtTheEndsShowSkillsAndBackLeaves()
	{
		Assert.False(HasButton("leftTex"));
		// Four right arrows take pilot 0 to pilot 4, the last, where rightTex is not drawn, just
		// as leftTex is absent at pilot 0.
		for(int i = 0; i < 4; i++)
		{
			Click("rightTex");
		}
		Assert.Equal(4, Common.selectedCharId);
		Assert.False(HasButton("rightTex"));
		Assert.True(GUI.drawn.Exists(r => r.texture == "propertyTextures" + Settings.getCharSkill(4, 0, "value")));
		Click("backTex");
		Host.Wait(0.5f);
		Assert.Equal("start_menu", Scene);
	}

	[Fact]
	public void EachPlaneDropsInShakesTheBarnAndThePreviousShrinksAway()
	{
		Click("okTex");
		GameObject first = pivot.GetChild(0).gameObject;
		Assert.True(first.transform.localPosition.y < 2f);
		Click("rightTex");
		Assert.Equal(1, Common.selectedPlaneId);
		// Plane 1 is added as child 1 high up; 180 engine steps let it fall, shake the barn by
		// more than 0.05 and play the crash.
		GameObject second = pivot.GetChild(1).gameObject;
		Assert.True(second.transform.localPosition.y > 4f);
		float shake = 0f;
		for(int i = 0; i < 180; i++)
		{
			Engine.Step();
			shake = Mathf.Max(shake, Mathf.Abs(GameObject.Find("barn").transform.localPosition.y));
		}
		Assert.True(shake > 0.05f);
		Assert.True(SoundFX.instance.crash.isPlaying);
		// Assert.False uses the GameObject's bool conversion, false once destroyed, so the first
		// plane is gone and one child remains.
		Assert.False(first);
		Assert.True(second.transform.localPosition.y < 2f);
		Assert.Equal(1, pivot.childCount);
	}

	[Fact]
	public void BuyingAPlaneThenOkSavesItAndOpensTheLevelMenu()
	{
		// Skin 3 is selected beforehand, yet the saved skin after buying plane 1 is 0.
		GameData.setStatusValue("coins", 5000);
		Common.setSelectedPlaneSkinId(3);
		Click("okTex");
		Click("rightTex");
		Host.Wait(2f);
		Click("buyTex");
		Host.Wait(0.3f);
		Answer(true);
		Assert.False(GameData.getPlaneLocked(1));
		Assert.Equal(5000 - Settings.getPlanePrice(1), Coins);
		Assert.Contains("app event buyPlane plane=1", log.ToString());
		Click("okTex");
		Assert.Equal(1, GameData.getStatusValue("plane"));
		Assert.Equal(0, GameData.getStatusValue("skin"));
		Host.Wait(0.5f);
		Assert.Equal("level_menu_3d", Scene);
	}

	[Fact]
	public void CoinsButtonOpensTheStore()
	{
		Click("coinsTex");
		Host.Wait(0.5f);
		Assert.Equal("store_menu", Scene);
	}

	[Fact]
	public void PlaneEditRepaintsBuysASkinAndAnUpgradeAndBackRestoresTheSkin()
	{
		Click("okTex");
		Click("editPlaneTex");
		Assert.Equal("planeEdit", Common.mainMenuState);
		GameObject plane = pivot.GetChild(0).gameObject;
		Click("rightTex");
		Assert.Equal("plane0_skin1", plane.renderer.material.name);
		Assert.Equal("plane0_skin1", plane.transform.GetChild(0).renderer.material.name);
		Click("buyTex");
		Host.Wait(0.3f);
		Answer(true);
		Assert.False(GameData.getPlaneSkinLocked(0, 1));
		Click("upgradeBuyTex");
		Host.Wait(0.3f);
		Answer(true);
		Assert.Equal(1, GameData.getPlaneSkillValue(0, "speed"));
		Assert.Equal(1000 - Settings.getPlaneSkinPrice(0, 1) - 250, Coins);
		Click("rightTex");
		Click("backTex");
		// backTex returns to skin 0, the one selected before editing, even though skin 1 was
		// bought and skin 2 previewed, and repaints both renderers.
		Assert.Equal(0, Common.getSelectedPlaneSkinId());
		Assert.Equal("plane0_skin0", plane.renderer.material.name);
		Assert.Equal("plane0_skin0", plane.transform.GetChild(0).renderer.material.name);
	}

	[Fact]
	public void UpgradePriceRisesWithTheLevelAndStopsAtFive()
	{
		GameData.setStatusValue("coins", 1000);
		// acc starts at 3, and n = 2 picks the second upgradeBuyTex button, which the asserts show
		// is acc's.
		GameData.setPlaneSkillValue(0, "acc", 3);
		Click("okTex");
		Click("editPlaneTex");
		Click("upgradeBuyTex", 2);
		Host.Wait(0.3f);
		Answer(true);
		Assert.Equal(4, GameData.getPlaneSkillValue(0, "acc"));
		Assert.Equal(0, Coins);
		Click("upgradeBuyTex", 2);
		Host.Wait(0.3f);
		Assert.True(Shows(lang.getText("notEnoughCoin")));
		Answer(true);
		GameData.setStatusValue("coins", 5000);
		Click("upgradeBuyTex", 2);
		Host.Wait(0.3f);
		Answer(true);
		Assert.Equal(5, GameData.getPlaneSkillValue(0, "acc"));
		// Level 3 to 4 cost all 1000 coins and 4 to 5 costs 1250, leaving 3750; with speed 0 to 1
		// at 250, the prices fit 250 times (level + 1).
		Assert.Equal(5000 - 1250, Coins);
		// Once acc is at 5 its button is no longer drawn, leaving three.
		Assert.Equal(3, GUI.drawn.Count(r => r.kind == "Button" && r.texture == "upgradeBuyTex"));
	}

	[Fact]
	public void AnIdlePetLooksAroundOnlyAfterItsInterval()
	{
		Animator dog = GameObject.Find("dog").GetComponent<Animator>();
		Animator duck = GameObject.Find("duck").GetComponent<Animator>();
		// The duck already stands in the look state, so it gets no look trigger; the idle dog gets
		// one, but only within 10 seconds, not at once.
		duck.stateName = "Base Layer.look";
		int look = Animator.StringToHash("look");
		Assert.False(dog.GetBool(look));
		Host.Wait(10f);
		Assert.True(dog.GetBool(look));
		Assert.False(duck.GetBool(look));
	}
}

public class LevelMenuTests : GameTest
{
	[Fact]
	public void TappingAnUnlockedBoxSelectsItAndRaceStartsTheDemo()
	{
		// raceTex is absent until a level is chosen; the tap at (480, 280) leaves selectedLevel at
		// 0, and the tap at (320, 280) picks level 1.
		Host.Load("level_menu_3d");
		Host.Wait(0.5f);
		Assert.False(HasButton("raceTex"));
		Host.Tap(480, 280);
		Assert.Equal(0, Common.selectedLevel);
		Host.Tap(320, 280);
		Assert.Equal(1, Common.selectedLevel);
		Click("raceTex");
		Host.Wait(0.5f);
		Assert.Equal("level_base", Scene);
		Assert.True(LevelProperties.demoLevelState);
		Assert.Equal(1, LevelProperties.levelNo);
	}

	[Fact]
	public void BoxesShowSavedStarsAndThePagesEndOnComingSoon()
	{
		// Level 2 saved with 2 stars shows material level2, level 1 with none shows level0, and
		// level 3 is locked.
		GameData.setLevelValue(2, "stars", "2");
		Host.Load("level_menu_3d");
		Host.Wait(0.5f);
		LevelBox[] boxes = Object.FindObjectsOfType(typeof(LevelBox)).Cast<LevelBox>().ToArray();
		Assert.Equal(60, boxes.Length);
		Assert.Equal("level0", boxes.Single(b => b.levelNo == 1).renderer.material.name);
		Assert.Equal("level2", boxes.Single(b => b.levelNo == 2).renderer.material.name);
		Assert.Equal("levelLocked", boxes.Single(b => b.levelNo == 3).renderer.material.name);
		Assert.False(HasButton("leftTex"));
		// Six right arrows reach the last page, where rightTex is gone and stageTexs6 is drawn.
		for(int i = 0; i < 6; i++)
		{
			Click("rightTex");
		}
		Assert.False(HasButton("rightTex"));
		Assert.True(GUI.drawn.Exists(r => r.texture == "stageTexs6"));
		Click("backTex");
		Host.Wait(0.5f);
		Assert.Equal("main_menu", Scene);
	}
}

public class SoundTests : GameTest
{
	[Fact]
	public void MusicFollowsTheScreenAndEffectsOffSilencesTheEffects()
	{
		// With effects off before the race, the crash volume is 0 while game music stays at 1;
		// turning effects on restores 1.
		Assert.True(SoundUtils.instance.menuMusic.isPlaying);
		SoundUtils.instance.setFx(false);
		Race(1);
		Assert.True(SoundUtils.instance.gameMusic.isPlaying);
		Assert.False(SoundUtils.instance.menuMusic.isPlaying);
		Assert.Equal(0f, SoundFX.instance.crash.volume);
		Assert.Equal(1f, SoundUtils.instance.gameMusic.volume);
		SoundUtils.instance.setFx(true);
		Assert.Equal(1f, SoundFX.instance.crash.volume);
		Host.Load("level_menu_3d");
		Assert.True(SoundUtils.instance.menuMusic.isPlaying);
		Assert.False(SoundUtils.instance.gameMusic.isPlaying);
	}
}
