// Stand-in for the game's servers, social part: the players of data/players.json (other players who signed in with the
// sign-in stand-in, which reads the same file), their best stage scores for the stage rankings, and the friend list by sign-in id.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Api
	{
		readonly Dictionary<string, JsonNode> mSignedIn = new Dictionary<string, JsonNode>();

		void LoadPlayers()
		{
			if (!System.IO.File.Exists(System.IO.Path.Combine(DataDir, "players.json"))) return;
			foreach (JsonNode s in JsonNode.Parse(DataText("players.json"))["players"].AsArray())
			{
				string uuid = (string)s["uuid"];
				Player pl = Find(uuid) ?? NewPlayer(uuid, null);
				pl.Name = (string)s["name"];
				foreach (var st in s["stages"].AsObject())
				{
					int old;
					if (!S.StageScores.TryGetValue("s" + st.Key + ":" + uuid, out old) || (int)st.Value > old) S.StageScores["s" + st.Key + ":" + uuid] = (int)st.Value;
				}
				mSignedIn[(string)s["fbid"]] = s;
			}
		}

		// getFriendListFB: of the asked sign-in ids (s0..s(t-1)), those of players, with their progress.
		object FriendList(Call c)
		{
			var list = new List<object>();
			for (int i = 0; i < c.Int("t"); i++)
			{
				JsonNode s;
				if (!mSignedIn.TryGetValue(c["s" + i], out s)) continue;
				Player pl = Find((string)s["uuid"]);
				list.Add(new Dictionary<string, object> {
					{ "uuid", pl.Uuid }, { "hiveid", pl.HiveId }, { "fbid", (string)s["fbid"] }, { "lvl", (int)s["lvl"] }, { "xp", (int)s["xp"] },
					{ "time", Now }, { "tscore", (long)s["tscore"] }, { "tstar", (long)s["tstar"] } });
			}
			c.Type = "application/json";
			return new Dictionary<string, object> { { "count", list.Count }, { "results", list } };
		}
	}
}
