// Stand-in for the game's ranking server: status, scores, ranks with grades, and rewards of decided rankings (rankings.json).
using System;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Api
	{
		// Ranking server. code 0 = ok, 404 = unknown ranking, 2 = ranking no longer takes scores.
		object Ranking(string id, string uuid, string op, JsonObject req)
		{
			JsonObject data = JsonNode.Parse(Timed(DataText("rankings.json"))).AsObject();
			JsonArray all = data["rankings"].AsArray();
			int index = all.ToList().FindIndex(r => (string)r["ranking_id"] == id);
			JsonNode rk = index < 0 ? null : all[index];
			if (op == "info")
			{
				var results = new JsonArray();
				if (rk != null) results.Add(new JsonObject { ["ranking_id"] = id, ["starttime"] = rk["starttime"].DeepClone(), ["endtime"] = rk["endtime"].DeepClone(), ["status"] = rk["status"].DeepClone() });
				return new JsonObject { ["results"] = results, ["code"] = 0 };
			}
			if (rk == null)
			{
				return new JsonObject { ["code"] = 404 };
			}
			int st = (int)rk["status"];
			Player me = S.Players.FirstOrDefault(x => x.Uuid == uuid);
			if (me == null)
			{
				me = NewPlayer(uuid, null);
			}
			long mine;
			me.Totals.TryGetValue(id, out mine);
			switch (op)
			{
			case "score":
				if (st >= 4) return new JsonObject { ["code"] = 2 };
				me.Totals[id] = Math.Max(mine, Math.Max(Num(req["total_score"]), Num(req["score"])));
				return new JsonObject { ["code"] = 0 };
			case "rank/reward-multi":
				if (st < 4) me.Totals[id] = mine = Math.Max(mine, Num(req["total_score"]));
				int rank = 1 + S.Players.Count(x => x != me && x.Totals.TryGetValue(id, out long o) && o > mine);
				return new JsonObject { ["total_score"] = "" + mine, ["rank"] = rank, ["grade"] = Grade(data, rank), ["grade_info"] = data["grade_info"].DeepClone(), ["code"] = 0 };
			case "reward/get":
				var list = new JsonArray();
				int rewardId = index + 1;
				if (st >= 4 && me.Totals.ContainsKey(id) && !me.GotRewards.Contains(rewardId))
				{
					int r = 1 + S.Players.Count(x => x != me && x.Totals.TryGetValue(id, out long o) && o > mine);
					JsonNode g = data["grade_info"].AsArray().FirstOrDefault(x => (int)x["grade"] == Grade(data, r));
					foreach (JsonNode ri in g == null ? new JsonArray() : g["reward_infos"].AsArray())
					{
						list.Add(new JsonObject { ["id"] = rewardId, ["category"] = ri["category"].DeepClone(), ["sub_category"] = ri["sub_category"].DeepClone(),
							["ranking_id"] = id, ["itemid"] = ri["itemid"].DeepClone(), ["quantity"] = ri["quantity"].DeepClone(), ["message"] = "Ranking reward" });
					}
				}
				return new JsonObject { ["results"] = list, ["code"] = 0 };
			default:
				foreach (JsonNode t in req["targets"] as JsonArray ?? new JsonArray()) me.GotRewards.Add((int)Num(t["id"]));
				return new JsonObject { ["code"] = 0 };
			}
		}

		static long Num(JsonNode n)
		{
			double d;
			return n != null && double.TryParse(n.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (long)d : 0;
		}

		static int Grade(JsonObject data, int rank)
		{
			foreach (JsonNode g in data["grade_info"].AsArray())
			{
				if (rank >= (int)g["upper_limit"] && rank <= (int)g["lower_limit"]) return (int)g["grade"];
			}
			return 0;
		}
	}
}
