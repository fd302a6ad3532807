// Stand-in for the game's backend, Facebook friends part: social items (energy asked of a friend, and
// sent back), level scores by Facebook id for the friends' leaderboard, and the friends' levels.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SultanServer
{
	// One item: FromId asked ToId for energy (State 0); ToId sent it (1); FromId collected it (2).
	public class SocialItem
	{
		public string ObjId;
		public string FromId;
		public string FromName;
		public string ToId;
		public string ToName;
		public int State;
		public int Count;
		public int Type;
	}

	public partial class GameServer
	{
		public readonly List<SocialItem> SocialItems = new List<SocialItem>();
		/// Facebook id -> level -> the score set (SetLeaderboard's level_scores "level_<n>").
		public readonly Dictionary<string, Dictionary<int, int>> Scores = new Dictionary<string, Dictionary<int, int>>();
		/// Facebook id -> the name it was last sent with.
		public readonly Dictionary<string, string> FacebookNames = new Dictionary<string, string>();

		int m_NextObjId = 1;

		JsonObject RequestSocialItems(JsonObject data)
		{
			string from = Required(data, "fb_id");
			string fromName = Text(data, "fb_name") ?? "";
			List<SocialItem> items = new List<SocialItem>();
			foreach (JsonObject item in Objects(data, "items"))
			{
				string to = Required(item, "id");
				if (to == from)
					throw new Refusal("a request to oneself");
				items.Add(new SocialItem { FromId = from, FromName = fromName, ToId = to, ToName = Text(item, "name") ?? "",
					State = (int)Number(item, "item_state"), Count = (int)Number(item, "count"), Type = (int)Number(item, "type") });
			}
			JsonArray ids = new JsonArray();
			foreach (SocialItem item in items)
			{
				item.ObjId = (m_NextObjId++).ToString();
				SocialItems.Add(item);
				ids.Add(item.ObjId);
			}
			FacebookNames[from] = fromName;
			return new JsonObject { ["obj_ids"] = ids };
		}

		// The player's items not yet collected: those asked of them, and those they asked.
		JsonObject GetMySocialItems(JsonObject data)
		{
			string me = Required(data, "fb_id");
			JsonArray items = new JsonArray();
			foreach (SocialItem item in SocialItems.Where(i => (i.ToId == me || i.FromId == me) && i.State != 2))
			{
				items.Add(new JsonObject {
					["obj_id"] = item.ObjId, ["id"] = item.ToId, ["name"] = item.ToName, ["item_state"] = item.State,
					["count"] = item.Count, ["type"] = item.Type,
					["from"] = new JsonObject { ["fid"] = item.FromId, ["name"] = item.FromName } });
			}
			return new JsonObject { ["items"] = items };
		}

		// {obj_id, item_state}: the one asked answers (1 = sent); {obj_id, flag: 1}: the asker collects a sent item.
		JsonObject UpdateSocialItems(JsonObject data)
		{
			string me = Required(data, "fb_id");
			List<KeyValuePair<SocialItem, int>> changes = new List<KeyValuePair<SocialItem, int>>();
			foreach (JsonObject change in Objects(data, "items"))
			{
				string objId = Required(change, "obj_id");
				SocialItem item = SocialItems.FirstOrDefault(i => i.ObjId == objId);
				if (item == null)
					throw new Refusal("no item " + objId);
				if (change["item_state"] != null)
				{
					int state = (int)Number(change, "item_state");
					if (item.ToId != me || item.State != 0 || state != 1)
						throw new Refusal("item " + objId + " can't be sent by " + me);
					changes.Add(new KeyValuePair<SocialItem, int>(item, state));
				}
				else if (Number(change, "flag") == 1)
				{
					if (item.FromId != me || item.State != 1)
						throw new Refusal("item " + objId + " can't be collected by " + me);
					changes.Add(new KeyValuePair<SocialItem, int>(item, 2));
				}
				else
					throw new Refusal("bad flag");
			}
			foreach (KeyValuePair<SocialItem, int> change in changes)
				change.Key.State = change.Value;
			return null;
		}

		JsonObject SetLeaderboard(JsonObject data)
		{
			string me = Required(data, "fb_id");
			Dictionary<int, int> scores = new Dictionary<int, int>();
			foreach (KeyValuePair<string, JsonNode> entry in Part<JsonObject>(data, "level_scores"))
			{
				int level;
				if (!entry.Key.StartsWith("level_") || !int.TryParse(entry.Key.Substring(6), out level))
					throw new Refusal("bad level " + entry.Key);
				scores[level] = (int)Number(entry.Value, entry.Key);
			}
			if (!Scores.ContainsKey(me))
				Scores[me] = new Dictionary<int, int>();
			foreach (KeyValuePair<int, int> score in scores)
				Scores[me][score.Key] = score.Value;
			FacebookNames[me] = Text(data, "fb_name") ?? "";
			return null;
		}

		int? ScoreOf(string fbId, int level)
		{
			Dictionary<int, int> scores;
			int score;
			if (Scores.TryGetValue(fbId, out scores) && scores.TryGetValue(level, out score))
				return score;
			return null;
		}

		// "scores": the friends' scores for the level (fid, name, score, rank among them and the player),
		// "score": the player's own.
		JsonObject GetLeaderBoard(JsonObject data)
		{
			string me = Required(data, "fb_id");
			int level = (int)Number(data, "level");
			int? mine = ScoreOf(me, level);
			List<KeyValuePair<string, int>> friends = Ids(data, "friend_ids").Distinct().Where(f => f != me && ScoreOf(f, level) != null)
				.Select(f => new KeyValuePair<string, int>(f, ScoreOf(f, level).Value)).OrderByDescending(f => f.Value).ToList();
			JsonArray scores = new JsonArray();
			foreach (KeyValuePair<string, int> friend in friends)
			{
				int rank = 1 + friends.Count(f => f.Value > friend.Value) + (mine > friend.Value ? 1 : 0);
				string name;
				FacebookNames.TryGetValue(friend.Key, out name);
				scores.Add(new JsonObject { ["fid"] = friend.Key, ["name"] = name ?? "", ["score"] = friend.Value, ["rank"] = rank });
			}
			JsonObject reply = new JsonObject { ["scores"] = scores };
			if (mine != null)
				reply["score"] = mine.Value;
			return reply;
		}

		// "friends": {fid: the highest level the friend has a score for}, for the friends with one.
		JsonObject GetFriendsLevelInfo(JsonObject data)
		{
			Required(data, "fb_id");
			JsonObject friends = new JsonObject();
			foreach (string friend in Ids(data, "friend_ids").Distinct())
			{
				Dictionary<int, int> scores;
				if (Scores.TryGetValue(friend, out scores) && scores.Any(s => s.Value > 0))
					friends[friend] = scores.Where(s => s.Value > 0).Max(s => s.Key);
			}
			return new JsonObject { ["friends"] = friends };
		}
	}
}
