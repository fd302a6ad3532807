/*
 * Drives the game's social features end to end against a local game server and Facebook, Play
 * Games, Twitter and Apsalar objects that the tests fill and read back. Each test starts the
 * server, opens the start scene through TestGame, and then calls the game's public methods and
 * advances engine time with EngineHost so coroutines and server replies finish before the asserts.
 * The tests cover the Play Games leaderboard, Facebook login and logout, friend paging, energy
 * requests, the gift inbox, friends' high scores, and sharing. State moves between steps through
 * ObscuredPrefs keys, the server's SocialItems and Scores, and the recorded events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Prime31;
using SultanServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SocialTests
{
	const string Board = "CgkIn-fEjPYfEAIQIQ";
	/// <summary>
	/// The Facebook id the player gets on login; the tests compare stored prefs and server items
	/// against it.
	/// </summary>
	const string Me = "100000000000001";

	/// <summary>
	/// Looked up by tag on each use, so after a scene load it returns the object in the current
	/// scene.
	/// </summary>
	static maingamescript Main { get { return TestGame.Find<maingamescript>("mainobj"); } }

	static string TextOf(Transform row, int child)
	{
		return row.GetChild(child).GetComponent<Text>().text;
	}

	/// <summary>
	/// Reads each friends high-score row as "rank name score" from children 0, 3 and 4, for example
	/// "2 ME 300".
	/// </summary>
	static string[] HighScores()
	{
		Transform rows = TestGame.Find<maingamescript>("mainobj").highScoreFriendsPanel.transform;
		return Enumerable.Range(0, rows.childCount).Select(i => TextOf(rows.GetChild(i), 0) + " " + TextOf(rows.GetChild(i), 3) + " " + TextOf(rows.GetChild(i), 4)).ToArray();
	}

	/// <summary>
	/// Ids follow list order, so Ann, Bob and Cid become f1, f2 and f3, which the server data and
	/// asserts depend on.
	/// </summary>
	static void Friends(params string[] names)
	{
		for (int i = 0; i < names.Length; i++)
			Facebook.Friends.Add(new KeyValuePair<string, string>("f" + (i + 1), names[i]));
	}

	/// <summary>
	/// The first six seconds let startup finish before login is called. The last two seconds let
	/// the login callbacks and server calls complete.
	/// </summary>
	static void Login()
	{
		EngineHost.Run(6f);
		Main.loginFacebook();
		EngineHost.Run(2f);
	}

	[Fact]
	public void SignInLoadsThePlayersScoreAndTheLeaderboardRows()
	{
		using (var server = TestGame.StartServer())
		using (new TestGame("startScene", server.Url))
		{
			EngineHost.Run(1f);
			// With scores of 900 and 100 already on the board, the player's 500 lands in the
			// middle. That gives rank 2 and three rows, with Third 100 last at rank 3.
			PlayGameServices.AddScore(Board, "g2", "Rival", 900);
			PlayGameServices.AddScore(Board, "g3", "Third", 100);
			PlayGameServices.SignIn();
			PlayGameServices.SubmitScore(Board, 500);
			EngineHost.Run(1f);
			leaderboardScript board = Main.mLeaderboard;
			Assert.Equal(new[] { "2", "Sultan Player", "500" }, new[] { board.mMyRankTxt.text, board.mMyNameTxt.text, board.mMyScoreTxt.text });
			Transform rows = board.mContentObj.transform;
			Assert.Equal(3, rows.childCount);
			leaderboardCellScript last = rows.GetChild(2).GetComponent<leaderboardCellScript>();
			Assert.Equal(new[] { "3", "Third", "100" }, new[] { last.mRankTxt.text, last.mNameTxt.text, last.mScoreTxt.text });

			// Showing the leaderboard again keeps three rows, so it does not add the same rows
			// twice.
			Main.DisplayLeaderboard();
			EngineHost.Run(1f);
			Assert.Equal(3, rows.childCount);
			Assert.Equal(Vector3.zero, Main.leaderboardObj.transform.localPosition);
			Main.HideGPGSLeaderboard();
			EngineHost.Run(1f);
			// Hiding moves the panel from zero to x 4825 and clears the showing flag.
			Assert.Equal(4825f, Main.leaderboardObj.transform.localPosition.x);
			Assert.False(Main.isShowingGPGSLeaderBoard);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void FacebookLoginStoresTheProfilePaysOnceAndLogsOut()
	{
		using (var server = TestGame.StartServer())
		using (new TestGame("startScene", server.Url))
		{
			// The first login fails, so no FB_ID is stored. The retry below then checks that a
			// failure leaves nothing behind.
			FacebookCombo.FailNextLogin = true;
			Login();
			Assert.False(Main.getFbLoginSuccess());
			Assert.False(ObscuredPrefs.HasKey("FB_ID"));
			maingamescript.loginsuccesspopup = false;
			Main.loginFacebook();
			EngineHost.Run(2f);
			Assert.True(Main.getFbLoginSuccess());
			Assert.Equal(Me, ObscuredPrefs.GetString("FB_ID"));
			Assert.Equal("Sultan Player", ObscuredPrefs.GetString("FB_NAME"));
			Assert.True(maingamescript.loginsuccesspopup);
			// Handling the success popup brings the total coins to 70.
			Main.handleLoginSucessFacebookMenu();
			Assert.Equal(70, maingamescript.getTotalCoins());

			// Calling login while the session is valid logs out instead: the session ends and
			// FB_ID is removed.
			Main.loginFacebook();
			Assert.False(FacebookCombo.isSessionValid());
			Assert.False(ObscuredPrefs.HasKey("FB_ID"));
			maingamescript.loginsuccesspopup = false;
			Main.loginFacebook();
			EngineHost.Run(2f);
			Assert.Equal(Me, ObscuredPrefs.GetString("FB_ID"));
			// The popup flag stays false after the second login, and only one fblogin_50 event is
			// recorded, so the login reward is paid once.
			Assert.False(maingamescript.loginsuccesspopup);
			Assert.Single(Apsalar.Events, e => e.Args.ContainsKey("fblogin_50"));
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void FriendPagesFillTheListAndTheirLevelsComeFromTheServer()
	{
		using (var server = TestGame.StartServer())
		using (new TestGame("startScene", server.Url))
		{
			Friends("Ann", "Bob", "Cid");
			// With two friends per page and three friends, login must fetch two pages and join
			// them into one list of f1, f2, f3.
			Facebook.FriendsPageSize = 2;
			// Only f3 has scores on the server, so exactly one friend level is stored. That level
			// is "4", the higher of the levels 1 and 4 it has scores for.
			server.Scores["f3"] = new Dictionary<int, int> { { 1, 200 }, { 4, 300 } };
			Login();
			Assert.Equal(new[] { "f1", "f2", "f3" }, Main.friendIDs);
			Assert.Equal(new[] { "Ann", "Bob", "Cid" }, Main.friendNames);
			Assert.Equal(3, ObscuredPrefs.GetInt("friendIndex"));
			Assert.Equal(1, ObscuredPrefs.GetInt("TotalFriends"));
			Assert.Equal("f3", ObscuredPrefs.GetString("FriendID1"));
			Assert.Equal("4", ObscuredPrefs.GetString("FriendLevel1"));
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void AskingFriendsForEnergySendsARequestPerTickedFriendOnceADay()
	{
		using (var server = TestGame.StartServer())
		using (new TestGame("startScene", server.Url))
		{
			Friends("Ann", "Bob", "Cid");
			Login();
			Main.showAskFriends();
			Transform list = Main.friendContentPanel.transform;
			Assert.Equal(3, list.childCount);
			Assert.Equal("Bob", TextOf(list.GetChild(1), 1));
			// Pressing the tick buttons on Bob's and Cid's rows leaves only Ann to be asked. The
			// server then holds one item to f1 in state 0.
			list.GetChild(1).GetChild(4).GetComponent<Button>().Press();
			list.GetChild(2).GetChild(4).GetComponent<Button>().Press();
			Main.sendStamina();
			EngineHost.Run(1f);
			SocialItem asked = Assert.Single(server.SocialItems);
			Assert.Equal(new[] { Me, "Sultan Player", "f1", "Ann", "0" }, new[] { asked.FromId, asked.FromName, asked.ToId, asked.ToName, asked.State.ToString() });
			// The sent request is also written to socialItems.json, which is what keeps Ann out of
			// the list when it is next shown.
			string kept = File.ReadAllText(Path.Combine(Application.persistentDataPath, "socialItems.json"));
			Assert.Contains("\"f1\"", kept);

			Main.showAskFriends();
			Assert.Equal(2, list.childCount);
			// After the two tickAll calls both remaining rows are ticked, as the requests to f2
			// and f3 show.
			Main.tickAll();
			Main.tickAll();
			Main.sendStamina();
			EngineHost.Run(1f);
			Assert.Equal(new[] { "f2:Bob", "f3:Cid" }, server.SocialItems.Skip(1).Select(i => i.ToId + ":" + i.ToName));
			// Setting Ann's last-request time to two days ago brings her back. Bob and Cid were
			// asked today, so she is the only row.
			ObscuredPrefs.SetString("LRf1", DateTime.UtcNow.AddDays(-2).ToString());
			Main.showAskFriends();
			Assert.Equal("Ann", TextOf(Assert.Single(list.Cast<Transform>()), 1));

			// Argument 1 selects f2, the second friend id, and adds a fourth server item from the
			// player.
			Main.requestGift(1);
			EngineHost.Run(1f);
			Assert.Equal(new[] { Me, "Sultan Player", "f2" }, new[] { server.SocialItems[3].FromId, server.SocialItems[3].FromName, server.SocialItems[3].ToId });
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void AcceptedGiftsAddEnergyAndAreMarkedOnTheServer()
	{
		using (var server = TestGame.StartServer())
		using (new TestGame("startScene", server.Url))
		{
			Friends("Ann", "Bob");
			// Item a is Ann asking the player for energy. Item b is the player's request that Bob
			// answered, in state 1, and shows as Bob sending energy. Item c is the player's own
			// request to Ann, still in state 0, and is not listed. That leaves two inbox rows.
			server.SocialItems.Add(new SocialItem { ObjId = "a", FromId = "f1", FromName = "Ann", ToId = Me, ToName = "Sultan Player" });
			server.SocialItems.Add(new SocialItem { ObjId = "b", FromId = Me, FromName = "Sultan Player", ToId = "f2", ToName = "Bob", State = 1 });
			server.SocialItems.Add(new SocialItem { ObjId = "c", FromId = Me, FromName = "Sultan Player", ToId = "f1", ToName = "Ann" });
			Login();
			Transform inbox = Main.giftPanel.transform;
			Assert.Equal(2, inbox.childCount);
			Assert.Equal("ANN NEEDS ENERGY TO PLAY.", TextOf(inbox.GetChild(0), 2));
			Assert.Equal("BOB SENT YOU ENERGY.", TextOf(inbox.GetChild(1), 2));
			int fuel = Main.getFuelCount();
			Main.handleFBMessagesNotification();
			Main.acceptGifts();
			// Loading the map scene and running a second lets the accept calls reach the server.
			// The result is fuel plus one, states 1, 2 and 0 for a, b and c, and no gifts counted
			// as left.
			Application.LoadLevel("mapScene");
			EngineHost.Run(1f);
			Assert.Equal(fuel + 1, Main.getFuelCount());
			Assert.Equal(new[] { 1, 2, 0 }, server.SocialItems.Select(i => i.State));
			Assert.Equal(0, ObscuredPrefs.GetInt("TotalGifts"));
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void GiftsLeftInTheInboxAreTickedAndAcceptedByTheirOwnRows()
	{
		using (var server = TestGame.StartServer())
		using (new TestGame("startScene", server.Url))
		{
			Friends("Ann", "Bob", "Cid");
			server.SocialItems.Add(new SocialItem { ObjId = "a", FromId = "f1", FromName = "Ann", ToId = Me, ToName = "Sultan Player" });
			server.SocialItems.Add(new SocialItem { ObjId = "b", FromId = Me, FromName = "Sultan Player", ToId = "f2", ToName = "Bob", State = 1 });
			server.SocialItems.Add(new SocialItem { ObjId = "c", FromId = "f3", FromName = "Cid", ToId = Me, ToName = "Sultan Player" });
			Login();
			Transform[] rows = Main.giftPanel.transform.Cast<Transform>().ToArray();
			Assert.Equal("CID NEEDS ENERGY TO PLAY.", TextOf(rows[2], 2));
			int fuel = Main.getFuelCount();
			Main.handleFBMessagesNotification();
			// Pressing the tick buttons of Bob's and Cid's rows leaves only Ann's request accepted
			// in the first pass (a goes to 1). Bob's item stays at 1 and Cid's at 0.
			rows[1].GetChild(5).GetComponent<Button>().Press();
			rows[2].GetChild(5).GetComponent<Button>().Press();
			Main.acceptGifts();
			EngineHost.Run(1f);
			Assert.Equal(new[] { 1, 1, 0 }, server.SocialItems.Select(i => i.State));

			Main.handleFBMessagesNotification();
			// This second pass marks Cid's request, so all three items end in state 1. Fuel is
			// unchanged because Bob's gift stays unaccepted, and TotalGifts counts that one gift.
			rows[1].GetChild(5).GetComponent<Button>().Press();
			Main.acceptGifts();
			EngineHost.Run(1f);
			Assert.Equal(new[] { 1, 1, 1 }, server.SocialItems.Select(i => i.State));
			Assert.Equal(fuel, Main.getFuelCount());
			Assert.Equal(1, ObscuredPrefs.GetInt("TotalGifts"));
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void FriendsHighScoresShowThePlayerAmongThem()
	{
		using (var server = TestGame.StartServer())
		using (new TestGame("startScene", server.Url))
		{
			Friends("Ann", "Bob");
			server.Scores["f1"] = new Dictionary<int, int> { { 1, 500 } };
			server.Scores["f2"] = new Dictionary<int, int> { { 1, 100 } };
			server.FacebookNames["f1"] = "Ann";
			server.FacebookNames["f2"] = "Bob";
			Login();
			ObscuredPrefs.SetInt("lastunlockedlevel", 3);
			ObscuredPrefs.SetInt("currlevel", 1);
			ObscuredPrefs.SetInt("Level1Score", 300);
			// Uploads the level 1 score of 300 under the player's id on the server.
			Main.setLeaderBoard();
			EngineHost.Run(1f);
			Assert.Equal(300, server.Scores[Me][1]);
			Main.getLeaderBoard();
			EngineHost.Run(1f);
			// Rows are ranked by score, highest first, and the player appears as ME between Ann's
			// 500 and Bob's 100.
			Assert.Equal(new[] { "1 Ann 500", "2 ME 300", "3 Bob 100" }, HighScores());

			// Only the local score changes here, with no new upload. The next fetch still ranks
			// the player at 50, below Bob.
			ObscuredPrefs.SetInt("Level1Score", 50);
			Main.getLeaderBoard();
			EngineHost.Run(1f);
			Assert.Equal(new[] { "1 Ann 500", "2 Bob 100", "3 ME 50" }, HighScores());

			Main.showFBHighScores();
			EngineHost.Run(1f);
			Assert.Equal(Vector3.zero, Main.fbHighScoresObj.transform.localPosition);
			Main.hideFBHighScores();
			EngineHost.Run(1f);
			// Hiding slides this panel down to y -400 rather than sideways.
			Assert.Equal(-400f, Main.fbHighScoresObj.transform.localPosition.y);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void ShareInviteAndTweetReachTheirDialogsAndTheInvitePays()
	{
		using (var server = TestGame.StartServer())
		using (new TestGame("startScene", server.Url))
		{
			Login();
			// With currlevel set to 4, the share texts below read "Level 3 Complete!".
			ObscuredPrefs.SetInt("currlevel", 4);
			Main.invitePlayers();
			EngineHost.Run(1f);
			Assert.Single(FacebookCombo.InvitesShown);
			Assert.Equal(Vector3.zero, Main.fbInviteSuccessObj.transform.localPosition);
			Main.handleBackFromFacebookShareMenu();
			// Going back from the invite success screen brings the total coins to 70, so sending
			// the invite pays.
			Assert.Equal(70, maingamescript.getTotalCoins());
			EngineHost.Run(1f);

			maingamescript.postFB();
			EngineHost.Run(1f);
			Assert.Equal("Level 3 Complete! On my way to MMA stardom in Sultan: The Game.", Assert.Single(FacebookCombo.SharesShown)["description"]);
			// The count of 2 includes the invite as well as the post, since both fall under the
			// Facebook shares event.
			Assert.Equal(2, Apsalar.Events.Count(e => e.Name == "VR - Facebook shares"));
			Assert.Equal(4825f, Main.fbInviteSuccessObj.transform.localPosition.x);

			maingamescript.tweetTwitter();
			// The tweet gets three seconds, longer than the other steps, before its single post
			// and event are checked.
			EngineHost.Run(3f);
			Assert.StartsWith("Level 3 Complete!", Assert.Single(TwitterCombo.Posts));
			Assert.Single(Apsalar.Events, e => e.Name == "VR - Twitter shares");
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
