/*
 * Plays whole fights through the test engine host and checks what the game logic, HUD, fighters,
 * tutorial, camera and sound report. Each test opens a TestGame on the start scene and reaches a
 * fight in one of two ways: Fight starts it directly, and GoToFight runs the real scene load with
 * the level stored in prefs. It then feeds taps, swipes, holds and button handlers while game time
 * advances. Random.InitState seeds Unity's generator with the level number, so runs of the same
 * level draw the same random sequence. Most tests end by asserting that the host recorded no
 * exception.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FightTests
{
	/// <summary>
	/// Each accessor calls TestGame.Find on every use instead of caching the result, so a lookup
	/// made after a scene load or a rematch finds whatever object carries that name at that moment.
	/// </summary>
	static logicScript Logic { get { return TestGame.Find<logicScript>("logic"); } }
	static hudScript Hud { get { return TestGame.Find<hudScript>("hud"); } }
	static spriteAnimScript Player { get { return TestGame.Find<spriteAnimScript>("Player"); } }
	static spriteAnimScript Opponent { get { return TestGame.Find<spriteAnimScript>("opponent"); } }
	static tutorialScript Tutorial { get { return TestGame.Find<tutorialScript>("tutorial"); } }
	static maingamescript Main { get { return TestGame.Find<maingamescript>("mainobj"); } }
	static soundScript Sound { get { return TestGame.Find<soundScript>("soundobj"); } }

	/// <summary>
	/// Reads the Animator state of the fighter's render object, which tests compare with state
	/// names such as bodyblock, attack3 or specialattack3_hurt3.
	/// </summary>
	static string Anim(spriteAnimScript fighter) { return fighter.renderObj.GetComponent<Animator>().currentState; }

	/// <summary>
	/// Seeds the generator with the level, then hands the level to TestGame.StartFight to enter its
	/// fight directly, with no scene-loading path.
	/// </summary>
	static void Fight(int level)
	{
		Random.InitState(level);
		TestGame.StartFight(level);
	}

	/// <summary>
	/// Lets the start scene run for a second before storing currlevel, then loads mainScene and
	/// runs one more second. The intro and game start are left for the caller to wait on.
	/// </summary>
	static void GoToFight(int level)
	{
		Random.InitState(level);
		EngineHost.Run(1f);
		ObscuredPrefs.SetInt("currlevel", level);
		Application.LoadLevel("mainScene");
		EngineHost.Run(1f);
	}

	// Taps, pressing each special button as it lights up, until the fight is over and its result shows.
	static void WinByTaps()
	{
		// The 300-tap bound makes a fight that never ends fail the assert below instead of
		// looping. Specials 1 to 3 are tried on every pass; the combo test shows that an unlit
		// special does not start an attack.
		for (int i = 0; i < 300 && !Logic.getGameOverStatus(); i++)
		{
			TestGame.Tap();
			for (int special = 1; special <= 3; special++) Hud.triggerSpecialAttack(special);
		}
		Assert.True(Logic.getGameOverStatus());
		// Six seconds after game over the result screen is up, and callers read it straight away.
		EngineHost.Run(6f);
	}

	/// <summary>
	/// Applies input at most 30 times, checking the condition before each one, then returns its
	/// final value. A condition that is never reached gives false for the caller's Assert.
	/// </summary>
	static bool Until(System.Func<bool> done, System.Action input)
	{
		for (int i = 0; i < 30 && !done(); i++) input();
		return done();
	}

	/// <summary>
	/// Each row gives the level, the opponent name the HUD shows, the stored AI upgrade index, the
	/// opponent's total health and the expected tutorial status.
	/// </summary>
	[Theory]
	[InlineData(1, "Cain Johnson", 1, 100f, 1)]
	[InlineData(5, "Tyron", 2, 110f, 0)]
	public void LevelStartLoadsTheLevelsRoundsAndAIAndTheIntroCameraHandsOver(int level, string opponent, int aiUpgrade, float opponentHealth, int tutorial)
	{
		using (new TestGame("startScene"))
		{
			GoToFight(level);
			// Before the start the camera's level object is visible and the field of view is 60.
			// After the start the object is hidden and the view narrows into 20 to 40.
			camScript cam = Camera.main.GetComponent<camScript>();
			Assert.True(cam.levelObj.activeSelf);
			Assert.Equal(60f, Camera.main.fieldOfView, 1);
			Assert.False(Logic.getGameStartStatus());

			// Waits up to ten seconds of game time for the intro to hand over, then one more
			// second for the camera to settle.
			Assert.True(EngineHost.RunUntil(Logic.getGameStartStatus, 10f));
			EngineHost.Run(1f);
			Assert.False(cam.levelObj.activeSelf);
			Assert.InRange(Camera.main.fieldOfView, 20f, 40f);
			Assert.Equal(1, Logic.getTotalRound());
			Assert.Equal(1, Opponent.getAILevel());
			Assert.Equal(aiUpgrade, ObscuredPrefs.GetInt("AIUPGINDEX"));
			Assert.Equal(opponent, Hud.oppAINameText.text);
			Assert.Equal(opponentHealth, Opponent.getTotalHealth());
			Assert.Equal("opponentRender", Opponent.renderObj.name);
			Assert.Equal("playerRender", Player.renderObj.name);
			Assert.Equal(100f, Player.getTotalHealth());
			Assert.Equal(tutorial, Logic.getTutorialStatus());
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void TapsPunchSwipesKickHoldsBlockAndTheAIFightsBackAndCombosFireTheSpecial()
	{
		using (new TestGame("startScene"))
		{
			// On level 6 the fight opens with special buttons 1 and 2 shown and 3 hidden.
			Fight(6);
			Assert.Equal(new[] { true, true, false }, new[] { Hud.comboSpecial1.activeSelf, Hud.comboSpecial2.activeSelf, Hud.comboSpecial3.activeSelf });
			float health = Opponent.getHealth();
			// Taps until the player's attack counter moves. The opponent health lost over that
			// span is the punch baseline that the kick and the special must beat.
			Assert.True(Until(() => Player.getAttackCount() > 0, TestGame.Tap));
			float punch = health - Opponent.getHealth();
			Assert.True(punch > 0);

			// Holding the mouse at the centre, rather than tapping, makes the player block.
			// Releasing it clears the block status within one frame.
			Input.SetMouse(TestGame.Centre, true);
			Assert.True(EngineHost.RunUntil(Player.getBlockStatus, 2f));
			Assert.Equal("bodyblock", Anim(Player));
			Input.SetMouse(TestGame.Centre, false);
			EngineHost.Frame();
			Assert.False(Player.getBlockStatus());

			health = Opponent.getHealth();
			// Swipes until attack3 plays, and its damage must exceed one punch.
			Assert.True(Until(() => Anim(Player) == "attack3", TestGame.Swipe));
			Assert.True(health - Opponent.getHealth() > punch);

			Image fill = Hud.comboFill.GetComponent<Image>();
			Image special = Hud.comboSpecial1.GetComponent<Image>();
			// Taps fill the combo meter, and the loop stops once special 1 is fully opaque, with
			// 20 taps as the bound. A full meter shows as fillAmount 1 and alpha 1.
			for (int i = 0; i < 20 && special.color.a < 1f; i++) TestGame.Tap();
			Assert.Equal(1f, fill.fillAmount);
			Assert.Equal(1f, special.color.a);
			health = Opponent.getHealth();
			// Special 2 is not lit, so triggering it must not start a special. Special 1 then
			// starts one: it shows its effect object, puts the opponent into its hurt animation,
			// empties the meter to 0 and deals more than a punch.
			Hud.triggerSpecialAttack(2);
			Assert.False(Player.getSpecialAttackStatus());
			Hud.triggerSpecialAttack(1);
			Assert.True(Player.getSpecialAttackStatus());
			Assert.True(Hud.toofaniSpecialObj.activeSelf);
			Assert.Equal("specialattack3_hurt3", Anim(Opponent));
			Assert.Equal(0f, fill.fillAmount);
			Assert.True(health - Opponent.getHealth() > punch);

			// Taps until the opponent has blocked at least once and the player has taken damage.
			// aiBlocked is ORed on each pass because block status holds only while the block
			// lasts.
			bool aiBlocked = false;
			for (int i = 0; i < 40 && !(aiBlocked && Player.getHealth() < Player.getTotalHealth()); i++)
			{
				TestGame.Tap();
				aiBlocked |= Opponent.getBlockStatus();
			}
			Assert.True(aiBlocked);
			Assert.True(Player.getHealth() < Player.getTotalHealth());
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void HoldingBlockPastTheCutoffLetsTheAISpecialHurtOnce()
	{
		using (new TestGame("startScene"))
		{
			Fight(6);
			// Block is held for the whole loop. Frames are counted only once the AI has logged
			// disabling its block, and the player's health must drop in exactly one of the 90
			// frames after that.
			Input.SetMouse(TestGame.Centre, true);
			int hurts = 0, afterCut = 0;
			float health = Player.getHealth();
			for (int i = 0; i < 600 && afterCut < 90; i++)
			{
				EngineHost.Frame();
				// Exists scans the whole log, so once the message appears every later frame
				// counts.
				if (EngineHost.Logs.Exists(l => l.StartsWith("AI - disable block")))
				{
					afterCut++;
					if (Player.getHealth() < health) hurts++;
				}
				// Health is read again each frame, so hurts counts drops rather than frames spent
				// below the starting health.
				health = Player.getHealth();
			}
			Input.SetMouse(TestGame.Centre, false);
			Assert.Equal(90, afterCut);
			Assert.Equal(1, hurts);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void AWonFightPaysAndUnlocksTheNextLevelALostOneUnlocksNothing()
	{
		using (new TestGame("startScene"))
		{
			Fight(3);
			WinByTaps();
			Assert.True(Hud.can_result.gameObject.activeSelf);
			Assert.Equal("VICTORY!", Hud.resultText.GetComponent<Text>().text);
			int coins = int.Parse(Hud.result_coinsText.text);
			Assert.True(coins > 0);
			// The result screen shows the coins earned. The total must be 20 plus those coins; the
			// loss case below shows 20 as the balance when nothing is paid.
			Assert.Equal(20 + coins, maingamescript.getTotalCoins());
			Assert.InRange(ObscuredPrefs.GetInt("starcomplete3"), 1, 3);
			// Two seconds later the first result star's scale animation has reached 1.
			EngineHost.Run(2f);
			Assert.Equal(1f, Hud.result_star1Obj.transform.localScale.x, 2);
			Assert.True(ObscuredPrefs.GetInt("Level3Score") > 0);
			// Winning level 3 marks it complete and moves both the last unlocked level and the
			// current level to 4.
			Assert.Equal(1, ObscuredPrefs.GetInt("levelcomplete3"));
			Assert.Equal(4, ObscuredPrefs.GetInt("lastunlockedlevel"));
			Assert.Equal(4, ObscuredPrefs.GetInt("currlevel"));
			Assert.Empty(EngineHost.Exceptions);
		}
		// With no input at all, the AI takes the player's health to 0 within 120 seconds.
		using (new TestGame("startScene"))
		{
			Fight(3);
			Assert.True(EngineHost.RunUntil(Logic.getGameOverStatus, 120f));
			EngineHost.Run(6f);
			Assert.Equal(0f, Player.getHealth());
			Assert.Equal("DEFEAT", Hud.resultText.GetComponent<Text>().text);
			// After a loss the camera widens to 70, no coins are paid and both level keys stay at
			// 3.
			Assert.Equal(70f, Camera.main.fieldOfView, 0);
			Assert.Equal(20, maingamescript.getTotalCoins());
			Assert.Equal(0, ObscuredPrefs.GetInt("levelcomplete3"));
			Assert.Equal(3, ObscuredPrefs.GetInt("lastunlockedlevel"));
			Assert.Equal(3, ObscuredPrefs.GetInt("currlevel"));
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void RematchPaysFuelAndReplaysOutOfFuelShowsThePanelNextAndRestartLeave()
	{
		using (new TestGame("startScene"))
		{
			Fight(3);
			WinByTaps();
			// A win leaves fuel at 10. A rematch spends one unit, restarts the fight with the
			// result screen hidden and returns the opponent to full health.
			Assert.Equal(10, Main.getFuelCount());
			Logic.handleRematchButton();
			EngineHost.Frame();
			Assert.Equal(9, ObscuredPrefs.GetInt("TotalFuel"));
			Assert.False(Logic.getGameOverStatus());
			Assert.False(Hud.can_result.gameObject.activeSelf);
			Assert.Equal(Opponent.getTotalHealth(), Opponent.getHealth());
			Assert.True(EngineHost.RunUntil(Logic.getGameStartStatus, 5f));

			WinByTaps();
			// With fuel forced to 0, a rematch can't be paid. The out-of-stamina panel moves to x
			// 0, the game stays over and fuel stays 0. Closing the panel moves it off 0 again and
			// brings back the result screen.
			Main.setFuelCount(0);
			Transform panel = Logic.outofstaminaObj.transform;
			Assert.NotEqual(0f, panel.localPosition.x);
			Logic.handleRematchButton();
			EngineHost.Run(1f);
			Assert.Equal(0f, panel.localPosition.x);
			Assert.False(Hud.can_result.gameObject.activeSelf);
			Assert.True(Logic.getGameOverStatus());
			Assert.Equal(0, ObscuredPrefs.GetInt("TotalFuel"));
			Logic.handleStaminaClose();
			EngineHost.Run(1f);
			Assert.NotEqual(0f, panel.localPosition.x);
			Assert.True(Hud.can_result.gameObject.activeSelf);

			// Next loads the map. Restart, tried in a fresh game, loads the upgrade scene.
			Logic.handleNextButton();
			EngineHost.Run(1f);
			Assert.Equal("mapScene", Application.loadedLevelName);
			Assert.Empty(EngineHost.Exceptions);
		}
		using (new TestGame("startScene"))
		{
			Fight(3);
			WinByTaps();
			Logic.handleRestartButton();
			EngineHost.Run(1f);
			Assert.Equal("upgradeScene", Application.loadedLevelName);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void Level1TutorialAdvancesOnTheTapSwipeAndHoldItAsksForLevel2OnTheSpecial()
	{
		using (new TestGame("startScene"))
		{
			GoToFight(1);
			// Tutorial 1 waits at state 3 until the player taps; the extra two seconds check that
			// it does not advance on its own.
			Assert.True(EngineHost.RunUntil(() => Tutorial.getTutorial1State() == 3, 20f));
			EngineHost.Run(2f);
			Assert.Equal(3, Tutorial.getTutorial1State());
			TestGame.Tap();
			Assert.Equal(4, Tutorial.getTutorial1State());
			Assert.True(Until(() => Tutorial.getTutorial1State() == 5, TestGame.Tap));

			// At state 7 a tap changes nothing, because the tutorial waits for swipes, which take
			// it through 8 to 9.
			Assert.True(EngineHost.RunUntil(() => Tutorial.getTutorial1State() == 7, 10f));
			TestGame.Tap();
			Assert.Equal(7, Tutorial.getTutorial1State());
			Assert.True(Until(() => Tutorial.getTutorial1State() == 8, TestGame.Swipe));
			Assert.True(Until(() => Tutorial.getTutorial1State() == 9, TestGame.Swipe));

			// States 11 to 13 advance on half-second holds. The tutorial status then drops to 0,
			// TUTORIAL1 is stored as 1 and the player has taken no damage.
			Assert.True(EngineHost.RunUntil(() => Tutorial.getTutorial1State() == 11, 10f));
			Assert.True(Until(() => Tutorial.getTutorial1State() == 12, () => TestGame.Hold(0.5f)));
			Assert.True(Until(() => Tutorial.getTutorial1State() == 13, () => TestGame.Hold(0.5f)));
			Assert.True(EngineHost.RunUntil(() => Logic.getTutorialStatus() == 0, 10f));
			Assert.Equal(1, ObscuredPrefs.GetInt("TUTORIAL1"));
			Assert.Equal(Player.getTotalHealth(), Player.getHealth());
			Assert.Empty(EngineHost.Exceptions);
		}
		using (new TestGame("startScene"))
		{
			// Level 2's tutorial waits at state 2 for special 1, which moves it to 3. Once the
			// button is fully lit again, a second trigger moves it to 5.
			GoToFight(2);
			Assert.True(EngineHost.RunUntil(() => Tutorial.getTutorial2State() == 2, 20f));
			Hud.triggerSpecialAttack(1);
			Assert.Equal(3, Tutorial.getTutorial2State());
			Assert.True(EngineHost.RunUntil(() => Hud.comboSpecial1.GetComponent<Image>().color.a == 1f, 10f));
			Hud.triggerSpecialAttack(1);
			Assert.Equal(5, Tutorial.getTutorial2State());
			Assert.True(EngineHost.RunUntil(() => Logic.getTutorialStatus() == 0, 20f));
			Assert.Equal(1, ObscuredPrefs.GetInt("TUTORIAL2"));
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void PauseStopsTheFightResumeGoesOnEscapeTogglesQuitGoesToTheMap()
	{
		using (new TestGame("startScene"))
		{
			Fight(3);
			TestGame.Tap();
			Logic.handlePauseButton();
			EngineHost.Frame();
			Assert.True(Hud.can_pause.gameObject.activeSelf);
			Assert.True(Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().enabled);
			// Snapshots both healths and the session time. Twenty taps while paused must change
			// none of them.
			float player = Player.getHealth(), opponent = Opponent.getHealth(), session = Logic.gamesessionTime;
			for (int i = 0; i < 20; i++) TestGame.Tap();
			Assert.Equal(session, Logic.gamesessionTime);
			Assert.Equal(player, Player.getHealth());
			Assert.Equal(opponent, Opponent.getHealth());

			Logic.handlePauseResume();
			EngineHost.Frame();
			Assert.False(Hud.can_pause.gameObject.activeSelf);
			// After resuming, taps damage the opponent again.
			Assert.True(Until(() => Opponent.getHealth() < opponent, TestGame.Tap));

			// Each Escape press toggles the pause, checked one frame after the press.
			Input.PressKey(KeyCode.Escape);
			EngineHost.Frame();
			Assert.True(Logic.getPauseStatus());
			Assert.True(Hud.can_pause.gameObject.activeSelf);
			Input.PressKey(KeyCode.Escape);
			EngineHost.Frame();
			Assert.False(Logic.getPauseStatus());

			// Quit is pressed from the paused state and loads the map.
			Logic.handlePauseButton();
			Logic.handlePauseQuit();
			EngineHost.Run(1f);
			Assert.Equal("mapScene", Application.loadedLevelName);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void CameraAndSoundFollowTheFightSoundsOnlyWithSFXOn()
	{
		using (new TestGame("startScene"))
		{
			Fight(6);
			// The play count on the player's audio source, read before and after, shows whether a
			// sound played.
			int sounds = Sound.audio_player.playCount;
			Assert.True(Until(() => Player.getAttackCount() > 0, TestGame.Tap));
			Assert.True(Sound.audio_player.playCount > sounds);

			Input.SetMouse(TestGame.Centre, true);
			Assert.True(EngineHost.RunUntil(Player.getBlockStatus, 2f));
			EngineHost.Run(1f);
			// While the player blocks, the view widens past 40 within a second; after release it
			// falls back under 40.
			Assert.True(Camera.main.fieldOfView > 40f);
			Input.SetMouse(TestGame.Centre, false);
			EngineHost.Run(1f);
			Assert.True(Camera.main.fieldOfView < 40f);

			// With SFX stored as 0, taps still land but neither the player's nor the opponent's
			// source plays. The 12-tap loop stops early once special 1 is lit.
			Logic.handleSFX();
			Assert.Equal(0, ObscuredPrefs.GetInt("SETTINGSFX"));
			sounds = Sound.audio_player.playCount;
			int opponentSounds = Sound.audio_opponent.playCount, attacks = Player.getAttackCount();
			for (int i = 0; i < 12 && Hud.comboSpecial1.GetComponent<Image>().color.a < 1f; i++) TestGame.Tap();
			Assert.True(Player.getAttackCount() > attacks);
			Assert.Equal(sounds, Sound.audio_player.playCount);
			Assert.Equal(opponentSounds, Sound.audio_opponent.playCount);

			Hud.triggerSpecialAttack(1);
			Assert.True(Player.getSpecialAttackStatus());
			EngineHost.Run(0.5f);
			// Half a second into the special the view has narrowed below 30.
			Assert.True(Camera.main.fieldOfView < 30f);
			EngineHost.Run(2f);

			// After a win the view settles at 70 and the victory music is playing.
			WinByTaps();
			Assert.Equal(70f, Camera.main.fieldOfView, 0);
			Assert.True(Sound.audio_victorymusic.isPlaying);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
