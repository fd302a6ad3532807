/*
 * Tests the contest flow against a local GameServer: the contest appearing on menu entry,
 * registering by login, choosing goals by the player's level, progress from a won fight, paying
 * the reward once, a contest whose time has run out, and progress restored from the server.
 * GiveContest sets the server's contest and end time, and Goal builds one goal entry. EnterMenu
 * loads the menu and returns the contest script from a fixed child path. EnterAsRegistered first
 * adds an activated player to the server and marks this device as registered with that phone.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using CodeStage.AntiCheat.ObscuredTypes;
using SultanServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ContestTests
{
	const string Phone = "9876543210";
	/// <summary>
	/// The position the activated panel is expected at once hidden; shown panels are checked at the
	/// origin or at (960, 0, 0).
	/// </summary>
	static readonly Vector3 Hidden = new Vector3(4825, 0, 0);

	/// <summary>
	/// Sets the contest id and its goals and ends it the given number of minutes from now.
	/// </summary>
	static void GiveContest(GameServer server, int id, string goals, double minutes)
	{
		server.Contest = JsonNode.Parse("{\"contest_id\": " + id + ", \"contest_type\": 0, \"contest_title\": \"Sultan Cup\", \"contest_desc\": \"Fight on\", \"contest_desc_complete\": \"Well fought\", \"reward_desc\": \"500 coins\", \"product_type\": 0, \"count\": 500, \"goals\": [" + goals + "]}").AsObject();
		server.ContestEndsUtc = DateTime.UtcNow.AddMinutes(minutes);
	}

	static string Goal(int from, int to, int levels, int stars, int opponentPercent, int specials)
	{
		return "{\"level_from\": " + from + ", \"level_to\": " + to + ", \"level\": " + levels + ", \"star_value\": " + stars + ", \"op_percentile\": " + opponentPercent + ", \"spl_atk_var\": " + specials + "}";
	}

	static contestScript EnterMenu()
	{
		EngineHost.Run(1f);
		Application.LoadLevel("menuScene");
		EngineHost.Run(2f);
		// The contest script sits at child 1 of child 4 of the main object.
		return GameObject.FindGameObjectWithTag("mainobj").transform.GetChild(4).GetChild(1).GetComponent<contestScript>();
	}

	static contestScript EnterAsRegistered(GameServer server)
	{
		server.Players[Phone] = new Player { Id = Phone, Activated = true, Password = "secret1", UserName = "Sultan" };
		ObscuredPrefs.SetString("contestregid", Phone);
		ObscuredPrefs.SetInt("ContestRegistered", 1);
		return EnterMenu();
	}

	static Text GoalText(contestScript contest, int goal, int child)
	{
		// Child 8, then 0, holds the goal rows. The goal index picks the row and child picks its
		// text field, for example 1 for the description and 4 for the progress.
		return contest.contestGoalsObj.transform.GetChild(8).GetChild(0).GetChild(goal).GetChild(child).GetComponent<Text>();
	}

	[Fact]
	public void EnteringTheMenuPopsTheContestAndANewContestResetsTheOldProgress()
	{
		using (GameServer server = TestGame.StartServer())
		using (new TestGame("startScene", server.Url))
		{
			GiveContest(server, 7, Goal(1, 60, 2, 4, 50, 1), 120);
			contestScript contest = EnterMenu();
			Assert.True(contest.m_isContestExist);
			Assert.Equal(Vector3.zero, contest.contestActivatedObj.transform.localPosition);
			Assert.Equal(7, ObscuredPrefs.GetInt("currentcontest_id"));
			ObscuredPrefs.SetInt("ContestActivated", 1);
			ObscuredPrefs.SetInt("contestLevels", 1);
			// Entering again with the same contest id keeps the saved progress, while a new id
			// resets the levels and the activation.
			EnterMenu();
			Assert.Equal(1, ObscuredPrefs.GetInt("contestLevels"));
			GiveContest(server, 8, Goal(1, 60, 2, 4, 50, 1), 120);
			EnterMenu();
			Assert.Equal(8, ObscuredPrefs.GetInt("currentcontest_id"));
			Assert.Equal(8, ContestManager.Instance.getUserContestId());
			Assert.Equal(0, ObscuredPrefs.GetInt("contestLevels"));
			Assert.Equal(0, ObscuredPrefs.GetInt("ContestActivated"));
			Assert.Equal(Vector3.zero, contest.contestActivatedObj.transform.localPosition);

			// With the server stopped, the leaderboard check calls back with false.
			server.Stop();
			bool? listed = null;
			ContestManager.Instance.isAlreadyAddedToContestLeaderboardList(added => listed = added);
			EngineHost.Run(1f);
			Assert.False(listed);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void AnUnregisteredPlayerRegistersByLoginAndGetsTheGoalsOfTheirLevel()
	{
		using (GameServer server = TestGame.StartServer())
		using (new TestGame("startScene", server.Url))
		{
			// Two goals split the levels at 4 and 5, and with lastunlockedlevel 5 the second one
			// applies. Its range starts at the next level, 6, and covers its 2 levels, giving 6
			// and 7.
			GiveContest(server, 7, Goal(1, 4, 3, 9, 0, 0) + "," + Goal(5, 60, 2, 4, 50, 1), 120);
			server.Players[Phone] = new Player { Id = Phone, Activated = true, Password = "secret1", UserName = "Sultan" };
			contestScript contest = EnterMenu();
			ObscuredPrefs.SetInt("lastunlockedlevel", 5);
			contest.handleActivation();
			EngineHost.Run(1f);
			PlayerRegistrationScript reg = contest.m_playerRegScript;
			Assert.True(reg.m_isRegWindowOpen);
			Assert.Equal(Vector3.zero, reg.m_registrationFormMain.transform.localPosition);
			Assert.Equal(0, ObscuredPrefs.GetInt("ContestActivated"));
			// Registration runs as a form: enter the phone, continue, enter the password, log in.
			reg.m_mailOrNumber.text = Phone;
			reg.m_continueRegistration.Press();
			EngineHost.Run(1f);
			reg.m_passwordInput.text = "secret1";
			reg.m_login.Press();
			EngineHost.Run(1f);
			Assert.Equal(Phone, ObscuredPrefs.GetString("contestregid"));
			Assert.Equal(1, ObscuredPrefs.GetInt("ContestActivated"));
			Assert.Equal(new[] { 2, 6, 4, 4 }, new[] { "Levels", "Opponents", "Stars", "SpecialAttacks" }.Select(g => ObscuredPrefs.GetInt("PlayerTotalContest" + g)));
			Assert.Equal(new[] { 6, 7 }, new[] { 0, 1 }.Select(i => ObscuredPrefs.GetInt("PlayerLevelRange" + i)));
			Assert.Equal(Vector3.zero, contest.contestGoalsObj.transform.localPosition);
			Assert.Equal("Knockout 6 opponents in Contest Levels", GoalText(contest, 1, 1).text);
			Assert.Equal("0/6", GoalText(contest, 1, 4).text);
			// The contest ends 120 minutes after GiveContest, so about two minutes of test time
			// later the remaining time reads 1h 5x m.
			Assert.Matches(@"^1h 5\dm$", contest.contestGoalsObj.transform.GetChild(2).GetChild(1).GetComponent<Text>().text);
			ContestEntry entry = Assert.Single(server.ContestEntries);
			Assert.Equal((Phone, 7, false), (entry.RegId, entry.ContestId, entry.Winner));
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void WinningTheContestLevelsMeetsTheGoalsAndTheRewardIsPaidOnce()
	{
		using (GameServer server = TestGame.StartServer())
		using (new TestGame("startScene", server.Url))
		{
			GiveContest(server, 7, Goal(1, 60, 1, 1, 0, 0), 120);
			ObscuredPrefs.SetInt("lastunlockedlevel", 2);
			contestScript contest = EnterAsRegistered(server);
			contest.handleActivation();
			EngineHost.Run(1f);
			// With lastunlockedlevel 2 and a one-level goal, the contest range starts at level 3.
			Assert.Equal(3, ObscuredPrefs.GetInt("PlayerLevelRange0"));
			TestGame.StartFight(3);
			// Taps until the fight is won, capped at 400 taps.
			for (int i = 0; i < 400 && ObscuredPrefs.GetInt("Wins") == 0; i++) TestGame.Tap();
			Assert.Equal(new[] { 1, 1 }, new[] { "contestLevels", "contestOpponents" }.Select(k => ObscuredPrefs.GetInt(k)));
			Assert.InRange(ObscuredPrefs.GetInt("contestStars"), 1, 3);
			contest = EnterMenu();
			contest.handleActivation();
			EngineHost.Run(1f);
			Assert.Equal(1, ObscuredPrefs.GetInt("goalsCompleted"));
			Assert.True(contest.contestGoalsObj.transform.GetChild(11).gameObject.activeSelf);
			int coins = maingamescript.getTotalCoins();
			// Claiming twice must pay 500 coins only once and mark the single server entry as the
			// winner.
			contest.claimReward();
			contest.claimReward();
			EngineHost.Run(1f);
			Assert.Equal(coins + 500, maingamescript.getTotalCoins());
			Assert.Equal(new Vector3(960, 0, 0), contest.contestCompleteObj.transform.localPosition);
			Assert.True(Assert.Single(server.ContestEntries).Winner);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void AContestWhoseTimeHasRunOutShowsTheOverScreen()
	{
		using (GameServer server = TestGame.StartServer())
		using (new TestGame("startScene", server.Url))
		{
			GiveContest(server, 7, Goal(1, 60, 2, 4, 50, 1), 120);
			contestScript contest = EnterAsRegistered(server);
			contest.handleActivation();
			EngineHost.Run(1f);
			Assert.Equal(1, ObscuredPrefs.GetInt("ContestActivated"));
			// Moves the end into the past, so the next menu entry shows the over panel, hides the
			// activated one and clears the activation.
			server.ContestEndsUtc = DateTime.UtcNow.AddMinutes(-1);
			EnterMenu();
			Assert.Equal(new Vector3(960, 0, 0), contest.contestOverObj.transform.localPosition);
			Assert.Equal(Hidden, contest.contestActivatedObj.transform.localPosition);
			Assert.False(contest.m_isContestExist);
			Assert.Equal(0, ObscuredPrefs.GetInt("ContestActivated"));
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void TheSyncRestoresTheContestProgressTheServerKeeps()
	{
		using (GameServer server = TestGame.StartServer())
		using (new TestGame("startScene", server.Url))
		{
			GiveContest(server, 7, Goal(1, 60, 2, 4, 50, 1), 120);
			// The server keeps progress per registered phone, here marked as a participant with
			// three achieved.
			JsonObject kept = server.Contest.DeepClone().AsObject();
			kept["participant"] = true;
			kept["total_achieved"] = 3L;
			server.ContestProgress[Phone] = kept;
			EnterAsRegistered(server);
			Assert.True(AutoSingletonManager<ContestManager>.Instance.isParticipant());
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
