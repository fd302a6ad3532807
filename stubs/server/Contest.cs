// Stand-in for the game's backend, contest part: the contest it is given, with the time left counted
// down to ContestEndsUtc; who joined it and who won it; each player's contest progress.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace SultanServer
{
	public class ContestEntry
	{
		public string RegId;
		public int ContestId;
		public bool Winner;
	}

	public partial class GameServer
	{
		/// The running contest, as the game reads it: contest_id, contest_type, goals [{level_from, level_to,
		/// level, star_value, op_percentile, spl_atk_var}], contest_title, contest_desc, contest_desc_complete,
		/// reward_desc, product_type, count, contest_level_interval. remaining_time is added from ContestEndsUtc.
		public JsonObject Contest;
		public DateTime ContestEndsUtc;
		/// The contest leaderboard list: who joined which contest, and who won it.
		public readonly List<ContestEntry> ContestEntries = new List<ContestEntry>();
		/// reg id -> the contest details kept as that player's progress (total_achieved counts its goals met).
		public readonly Dictionary<string, JsonObject> ContestProgress = new Dictionary<string, JsonObject>();

		JsonObject RunningContest()
		{
			if (Contest == null)
				throw new Refusal("no contest");
			JsonObject contest = Contest.DeepClone().AsObject();
			contest["remaining_time"] = Math.Max(0, (int)Math.Ceiling((ContestEndsUtc - DateTime.UtcNow).TotalMinutes));
			return contest;
		}

		int ContestId()
		{
			if (Contest == null)
				throw new Refusal("no contest");
			return (int)Number(Contest, "contest_id");
		}

		JsonObject GetContestDetails()
		{
			return new JsonObject { ["contest"] = RunningContest() };
		}

		// The request carries only the reg id: what is kept is the contest as the player joined it.
		JsonObject SaveContestProgress(JsonObject data)
		{
			string regId = Required(data, "reg_id");
			JsonObject progress;
			if (!ContestProgress.TryGetValue(regId, out progress) || Number(progress, "contest_id") != ContestId())
				ContestProgress[regId] = RunningContest();
			return null;
		}

		JsonObject GetContestProgress(JsonObject data)
		{
			JsonObject progress;
			string regId = Required(data, "reg_id");
			if (!ContestProgress.TryGetValue(regId, out progress))
				throw new Refusal("no contest progress for " + regId);
			return new JsonObject { ["contest_details"] = progress.DeepClone() };
		}

		JsonObject GetContestTotalAchieved(JsonObject data)
		{
			JsonObject progress;
			long achieved = 0;
			if (ContestProgress.TryGetValue(Required(data, "reg_id"), out progress) && progress["total_achieved"] != null)
				achieved = Number(progress, "total_achieved");
			return new JsonObject { ["total_achieved"] = achieved };
		}

		ContestEntry Entry(string regId, int contestId)
		{
			return ContestEntries.FirstOrDefault(e => e.RegId == regId && e.ContestId == contestId);
		}

		JsonObject IsExistInContestLeaderBoardList(JsonObject data)
		{
			return new JsonObject { ["available"] = Entry(Required(data, "reg_id"), (int)Number(data, "contest_id")) != null };
		}

		// Joins the player to the running contest, or (is_winner) marks them a winner of it.
		JsonObject AddToContestLeaderBoardList(JsonObject data)
		{
			string regId = Required(data, "reg_id");
			int contestId = (int)Number(data, "contest_id");
			bool winner = Flag(data, "is_winner");
			if (contestId != ContestId())
				throw new Refusal("contest " + contestId + " is not running");
			Player player;
			if (!Players.TryGetValue(regId, out player) || !player.Registered)
				throw new Refusal(regId + " is not registered");
			ContestEntry entry = Entry(regId, contestId);
			if (entry == null)
				ContestEntries.Add(entry = new ContestEntry { RegId = regId, ContestId = contestId });
			entry.Winner |= winner;
			return null;
		}
	}
}
