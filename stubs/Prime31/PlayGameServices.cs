// Stand-in for Prime31's Google Play Games plug-in (PlayGameServices, GPGManager): there is no Play Games
// service here. The host signs the local player in; scores and achievements are kept in memory, the
// leaderboards answer from the kept scores (ranked best first) and every call answers by its event next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	/// <summary>
	/// Keeps each leaderboard as a list sorted best first and reranked on every AddScore, with
	/// unlocked achievements and step counts in memory, until EngineHost resets them. Only SignIn
	/// signs the player in. SubmitScore checks sign-in when it is called, while the loads, unlocks
	/// and increments check it when their answer runs on the next frame, so a SignIn made in
	/// between still counts for them.
	/// </summary>
	public enum GPGLeaderboardTimeScope
	{
		AllTime
	}

	public class GPGPlayerInfo
	{
		public string playerId;
		public string avatarUri;
	}

	public class GPGScore
	{
		public string playerId;
		public string displayName;
		public string formattedScore;
		public long rank;
		internal long value;
	}

	public static class GPGManager
	{
		public static event Action<string> authenticationSucceededEvent, authenticationFailedEvent, profileImageLoadedAtPathEvent, finishedSharingEvent,
			reloadDataForKeyFailedEvent, reloadDataForKeySucceededEvent, revealAchievementSucceededEvent;
		public static event Action licenseCheckFailedEvent, userSignedOutEvent;
		public static event Action<GPGPlayerInfo, string> loadPlayerCompletedEvent;
		public static event Action<string, string> unlockAchievementFailedEvent, incrementAchievementFailedEvent, revealAchievementFailedEvent,
			submitScoreFailedEvent, loadScoresFailedEvent, loadCurrentPlayerLeaderboardScoreFailedEvent;
		public static event Action<string, bool> unlockAchievementSucceededEvent, incrementAchievementSucceededEvent;
		public static event Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
		public static event Action<List<GPGScore>> loadScoresSucceededEvent;
		public static event Action<GPGScore> loadCurrentPlayerLeaderboardScoreSucceededEvent;

		internal static void AuthenticationSucceeded(string playerId) { if (authenticationSucceededEvent != null) authenticationSucceededEvent(playerId); }
		internal static void UnlockAchievementSucceeded(string id, bool newly) { if (unlockAchievementSucceededEvent != null) unlockAchievementSucceededEvent(id, newly); }
		internal static void UnlockAchievementFailed(string id, string error) { if (unlockAchievementFailedEvent != null) unlockAchievementFailedEvent(id, error); }
		internal static void IncrementAchievementSucceeded(string id, bool newly) { if (incrementAchievementSucceededEvent != null) incrementAchievementSucceededEvent(id, newly); }
		internal static void IncrementAchievementFailed(string id, string error) { if (incrementAchievementFailedEvent != null) incrementAchievementFailedEvent(id, error); }
		internal static void SubmitScoreSucceeded(string id, Dictionary<string, object> report) { if (submitScoreSucceededEvent != null) submitScoreSucceededEvent(id, report); }
		internal static void SubmitScoreFailed(string id, string error) { if (submitScoreFailedEvent != null) submitScoreFailedEvent(id, error); }
		internal static void LoadScoresSucceeded(List<GPGScore> scores) { if (loadScoresSucceededEvent != null) loadScoresSucceededEvent(scores); }
		internal static void LoadScoresFailed(string id, string error) { if (loadScoresFailedEvent != null) loadScoresFailedEvent(id, error); }
		internal static void LoadCurrentPlayerScoreSucceeded(GPGScore score) { if (loadCurrentPlayerLeaderboardScoreSucceededEvent != null) loadCurrentPlayerLeaderboardScoreSucceededEvent(score); }
		internal static void LoadCurrentPlayerScoreFailed(string id, string error) { if (loadCurrentPlayerLeaderboardScoreFailedEvent != null) loadCurrentPlayerLeaderboardScoreFailedEvent(id, error); }
	}

	public static class PlayGameServices
	{
		const string NotSignedIn = "Not signed in";
		static bool s_SignedIn;
		static readonly Dictionary<string, List<GPGScore>> s_Boards = new Dictionary<string, List<GPGScore>>();

		/// <summary>The local player that SignIn signs in.</summary>
		public static string PlayerId, PlayerName;
		/// <summary>Achievements unlocked, and steps added to incremental ones, by achievement id.</summary>
		public static readonly HashSet<string> Unlocked = new HashSet<string>();
		public static readonly Dictionary<string, int> Steps = new Dictionary<string, int>();
		/// <summary>The leaderboard id last shown with showLeaderboard (null: none).</summary>
		public static string ShownLeaderboard;

		static PlayGameServices()
		{
			Reset();
			EngineHost.Resetting += Reset;
		}

		static void Reset()
		{
			s_SignedIn = false;
			s_Boards.Clear();
			PlayerId = "g01234567890123456789";
			PlayerName = "Sultan Player";
			Unlocked.Clear();
			Steps.Clear();
			ShownLeaderboard = null;
		}

		/// <summary>Signs the local player in (nothing in the game calls a sign-in); raises authenticationSucceededEvent next frame.</summary>
		public static void SignIn()
		{
			s_SignedIn = true;
			EngineHost.NextFrame(() => GPGManager.AuthenticationSucceeded(PlayerId));
		}

		/// <summary>The local player's score, as the game would submit it: the best one is kept; raises submitScoreSucceededEvent.</summary>
		public static void SubmitScore(string leaderboardId, long score)
		{
			if (!s_SignedIn)
			{
				EngineHost.NextFrame(() => GPGManager.SubmitScoreFailed(leaderboardId, NotSignedIn));
				return;
			}
			AddScore(leaderboardId, PlayerId, PlayerName, score);
			Dictionary<string, object> report = new Dictionary<string, object> { { "leaderboardId", leaderboardId }, { "playerId", PlayerId }, { "score", score } };
			EngineHost.NextFrame(() => GPGManager.SubmitScoreSucceeded(leaderboardId, report));
		}

		/// <summary>Another player's score on a leaderboard (the best one is kept).</summary>
		public static void AddScore(string leaderboardId, string playerId, string displayName, long score)
		{
			List<GPGScore> board;
			if (!s_Boards.TryGetValue(leaderboardId, out board)) s_Boards[leaderboardId] = board = new List<GPGScore>();
			GPGScore entry = board.Find(s => s.playerId == playerId);
			if (entry == null) board.Add(entry = new GPGScore { playerId = playerId, value = long.MinValue });
			entry.displayName = displayName;
			entry.value = Math.Max(entry.value, score);
			entry.formattedScore = entry.value.ToString();
			board.Sort((a, b) => b.value.CompareTo(a.value));
			for (int i = 0; i < board.Count; i++) board[i].rank = i + 1;
		}

		public static bool isSignedIn() { return s_SignedIn; }

		public static GPGPlayerInfo getLocalPlayerInfo()
		{
			return s_SignedIn ? new GPGPlayerInfo { playerId = PlayerId } : new GPGPlayerInfo();
		}

		// The players here have no avatar (avatarUri is null), so there is no image to load.
		public static void loadProfileImageForUri(string uri) { }

		/// <summary>
		/// Only records the id here; the real plug-in opens the leaderboard screen.
		/// </summary>
		public static void showLeaderboard(string leaderboardId) { ShownLeaderboard = leaderboardId; }

		/// <summary>
		/// The time scope and the social flag are ignored here.
		/// </summary>
		public static void loadCurrentPlayerLeaderboardScore(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool isSocial)
		{
			EngineHost.NextFrame(() => {
				List<GPGScore> board;
				GPGScore mine = s_SignedIn && s_Boards.TryGetValue(leaderboardId, out board) ? board.Find(s => s.playerId == PlayerId) : null;
				if (mine == null) GPGManager.LoadCurrentPlayerScoreFailed(leaderboardId, s_SignedIn ? "No score" : NotSignedIn);
				else GPGManager.LoadCurrentPlayerScoreSucceeded(Copy(mine));
			});
		}

		/// <summary>
		/// The time scope and both flags are ignored here: the whole board comes back, not a window
		/// around the player.
		/// </summary>
		public static void loadScoresForLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool isSocial, bool personalWindow)
		{
			EngineHost.NextFrame(() => {
				List<GPGScore> board;
				if (!s_SignedIn) GPGManager.LoadScoresFailed(leaderboardId, NotSignedIn);
				else if (!s_Boards.TryGetValue(leaderboardId, out board)) GPGManager.LoadScoresSucceeded(new List<GPGScore>());
				else GPGManager.LoadScoresSucceeded(board.ConvertAll(Copy));
			});
		}

		/// <summary>
		/// No completion notification is shown here, whatever the flag says.
		/// </summary>
		public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
		{
			EngineHost.NextFrame(() => {
				if (!s_SignedIn) GPGManager.UnlockAchievementFailed(achievementId, NotSignedIn);
				else GPGManager.UnlockAchievementSucceeded(achievementId, Unlocked.Add(achievementId));
			});
		}

		// The stand-in does not know how many steps an achievement needs, so an increment never unlocks it.
		public static void incrementAchievement(string achievementId, int numSteps)
		{
			EngineHost.NextFrame(() => {
				if (!s_SignedIn)
				{
					GPGManager.IncrementAchievementFailed(achievementId, NotSignedIn);
					return;
				}
				int steps;
				Steps.TryGetValue(achievementId, out steps);
				Steps[achievementId] = steps + numSteps;
				GPGManager.IncrementAchievementSucceeded(achievementId, false);
			});
		}

		static GPGScore Copy(GPGScore s)
		{
			return new GPGScore { playerId = s.playerId, displayName = s.displayName, formattedScore = s.formattedScore, rank = s.rank, value = s.value };
		}
	}
}
