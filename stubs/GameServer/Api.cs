// Stand-in for the game's servers: answers each request the game sends, keeping what it was sent in memory; content files come from the data folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace GameServer
{
	public class Player
	{
		public string Uuid, Ud, SupportId, HiveId, Name, Password, TransferId;
		public byte[] Save, Meta;
		public long TotalScore;
		public Dictionary<string, long> Totals = new Dictionary<string, long>();
		public HashSet<int> GotRewards = new HashSet<int>();
	}

	public class Gift
	{
		public int Id;
		public string To, FromUuid, FromName;
		public int Category, SubCategory, ItemId, Quantity;
		public long Time;
		public bool Got;
	}

	public class Api
	{
		public string DataDir;
		readonly object mLock = new object();
		readonly List<Player> mPlayers = new List<Player>();
		readonly List<Gift> mGifts = new List<Gift>();
		readonly Dictionary<string, int> mStageScores = new Dictionary<string, int>();
		int mNextUuid = 100001, mNextGift = 1;

		public Api(string dataDir)
		{
			DataDir = dataDir;
			// Rival scores listed in rankings.json stand in for other players.
			foreach (JsonNode r in JsonNode.Parse(DataText("rankings.json"))["rankings"].AsArray())
			{
				foreach (JsonNode s in r["scores"] as JsonArray ?? new JsonArray())
				{
					string uuid = (string)s["uuid"];
					Player pl = mPlayers.FirstOrDefault(x => x.Uuid == uuid);
					if (pl == null) pl = NewPlayer(uuid, null);
					pl.Totals[(string)r["ranking_id"]] = (long)s["total_score"];
				}
			}
		}

		static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

		public async Task Handle(HttpContext ctx)
		{
			string path = ctx.Request.Path.Value ?? "/";
			Dictionary<string, string> p = new Dictionary<string, string>();
			Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
			JsonObject json = null;
			foreach (var q in ctx.Request.Query) p[q.Key] = q.Value[0];
			if (HttpMethods.IsPost(ctx.Request.Method))
			{
				string ct = ctx.Request.ContentType ?? "";
				if (ct.StartsWith("application/json"))
				{
					string body = await new StreamReader(ctx.Request.Body, Encoding.UTF8).ReadToEndAsync();
					try { json = JsonNode.Parse(body) as JsonObject; } catch (Exception) { }
					// The game's optional wrapper only adds a hash beside the plain JSON.
					if (json != null && json["original_json"] != null)
					{
						json = JsonNode.Parse((string)json["original_json"]) as JsonObject;
					}
				}
				else if (ctx.Request.HasFormContentType)
				{
					var form = await ctx.Request.ReadFormAsync();
					foreach (var f in form) p[f.Key] = f.Value[0];
					foreach (var file in form.Files)
					{
						using (var ms = new MemoryStream())
						{
							await file.CopyToAsync(ms);
							files[file.Name] = ms.ToArray();
						}
					}
				}
			}
			int status = 200;
			string type = "text/plain; charset=utf-8";
			object res;
			lock (mLock)
			{
				res = Route(path, p, files, json, ref status, ref type);
			}
			byte[] bytes = res as byte[] ?? Encoding.UTF8.GetBytes(res as string ?? JsonSerializer.Serialize(res));
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = type;
			ctx.Response.ContentLength = bytes.Length;
			await ctx.Response.Body.WriteAsync(bytes, 0, bytes.Length);
		}

		object Route(string path, Dictionary<string, string> p, Dictionary<string, byte[]> files, JsonObject json, ref int status, ref string type)
		{
			Match m = Regex.Match(path, @"/ranking/([^/]+)/(?:([^/]*)/)?(info|score|rank/reward-multi|reward/get|reward/got)$");
			if (m.Success)
			{
				type = "application/json";
				return Ranking(m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value, json ?? new JsonObject());
			}
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (!name.EndsWith(".php"))
			{
				return File(path, ref status, ref type);
			}
			Player me = Find(p);
			switch (name)
			{
			case "getEntry.php":
				string asked = Get(p, "uuid");
				if (me == null && asked.Length > 0 && asked != "0")
				{
					// A uuid the game already holds (or one listed in rankings.json) is kept.
					me = mPlayers.FirstOrDefault(x => x.Uuid == asked && x.Ud == null);
					if (me != null) me.Ud = Get(p, "ud");
					else if (!mPlayers.Any(x => x.Uuid == asked)) me = NewPlayer(asked, Get(p, "ud"));
				}
				if (me == null)
				{
					while (mPlayers.Any(x => x.Uuid == "" + mNextUuid)) mNextUuid++;
					me = NewPlayer("" + mNextUuid++, Get(p, "ud"));
				}
				return new Dictionary<string, object> {
					{ "time", Now }, { "uuid", me.Uuid }, { "is_guid", 1 }, { "supportid", me.SupportId },
					{ "av", 1560 }, { "iv", 1560 }, { "afu", 0 }, { "asto", 0 }, { "arck", 1 },
					{ "gifrq", 60 }, { "rkr_frq", 60 }, { "sptfrq", 60 }, { "log", 2 }, { "mnt_mode", 0 },
					{ "trans_flag", 1 }, { "trans_mode", 1 }, { "ranking_flag", 1 }, { "admov_enable", 0 }, { "quiz_gem", 0 },
				};
			case "register.php":
			case "updateHiveid.php":
				if (me == null) return "0";
				return new Dictionary<string, object> { { "uid", me.HiveId }, { "name", me.Name }, { "private", 0 }, { "cheater", 0 } };
			case "getGameInfo.php":
				type = "application/json";
				return Timed(DataText("gameinfo.json"));
			case "getEventSchedule.php":
				type = "application/json";
				return Timed(DataText("schedule.json"));
			case "setBackupData.php":
			case "setForceGameState.php":
				if (me == null) return "0";
				byte[] dat;
				if (files.TryGetValue("dat", out dat)) me.Save = dat;
				if (files.TryGetValue("mdat", out dat)) me.Meta = dat;
				return "1";
			case "getMetadata.php":
				Player tgt = mPlayers.FirstOrDefault(x => x.Uuid == Get(p, "tgt_uuid"));
				return tgt == null || tgt.Meta == null ? new byte[0] : tgt.Meta;
			case "giveGift.php":
			case "giveGiftAll.php":
				List<string> to = new List<string>();
				if (name == "giveGift.php") to.Add(Get(p, "tid"));
				else for (int i = 0; i < Int(Get(p, "t")); i++) to.Add(Get(p, "tid" + i));
				foreach (string t in to)
				{
					mGifts.Add(new Gift { Id = mNextGift++, To = t, FromUuid = Get(p, "fuuid"), FromName = Get(p, "fname"),
						Category = Int(Get(p, "ctg")), SubCategory = Int(Get(p, "sctg")), ItemId = Int(Get(p, "iid")), Quantity = Int(Get(p, "q")), Time = Now });
				}
				return name == "giveGift.php" ? "1" : "" + to.Count;
			case "getGifts.php":
				type = "application/json";
				string uuid = me == null ? Get(p, "uuid") : me.Uuid;
				return mGifts.Where(g => g.To == uuid && !g.Got).Select(g => new Dictionary<string, object> {
					{ "id", "" + g.Id }, { "fromuuid", g.FromUuid }, { "fromuname", g.FromName }, { "category", g.Category },
					{ "subcategory", g.SubCategory }, { "itemid", g.ItemId }, { "quantity", g.Quantity }, { "ctime", g.Time } }).ToList();
			case "getSupport.php":
			case "getCampaignValue.php":
			case "getRewardValue.php":
			case "getFriendListFB.php":
			case "getFriendListGC.php":
			case "getFriendListGP.php":
				type = "application/json";
				return "[]";
			case "gotGifts.php":
				for (int i = 0; i < Int(Get(p, "t")); i++)
				{
					foreach (Gift g in mGifts.Where(g => "" + g.Id == Get(p, "i" + i))) g.Got = true;
				}
				return "1";
			case "malta_iap.php":
			case "setJournal.php":
				// Purchases: the receipt is never valid here, so nothing is bought through the stand-in.
				return "0";
			case "setStgClearData.php":
			case "setEvtStgClearData.php":
				if (me == null) return "0";
				string key = (name == "setStgClearData.php" ? "s" : "e") + Get(p, name == "setStgClearData.php" ? "stg" : "estg") + ":" + me.Uuid;
				int score = Int(Get(p, "clrscore"));
				int old;
				if (!mStageScores.TryGetValue(key, out old) || score > old) mStageScores[key] = score;
				return "1";
			case "getStgRankingDataForUuid.php":
				type = "application/json";
				string prefix = (Get(p, "is_evt") == "1" ? "e" : "s") + Get(p, "stg") + ":";
				var list = new List<object>();
				for (int i = 0; i < Int(Get(p, "t")); i++)
				{
					Player f = mPlayers.FirstOrDefault(x => x.Uuid == Get(p, "h" + i) || x.HiveId == Get(p, "h" + i));
					int s;
					if (f != null && mStageScores.TryGetValue(prefix + f.Uuid, out s))
					{
						list.Add(new Dictionary<string, object> { { "uuid", f.Uuid }, { "hiveid", f.HiveId }, { "clrscore", s }, { "clrtime", 0 }, { "dispname", f.Name }, { "time", Now } });
					}
				}
				return new Dictionary<string, object> { { "count", list.Count }, { "stg", Int(Get(p, "stg")) }, { "results", list } };
			case "getStgMetadata.php":
			case "getEvtStgMetadata.php":
				return new byte[0];
			case "setTransfer.php":
				type = "application/json";
				if (me == null) return new Dictionary<string, object> { { "code", 400 } };
				if (me.Password == null) me.Password = "" + (10000000 + new Random().Next(90000000));
				me.TransferId = "T" + me.Uuid;
				return new Dictionary<string, object> { { "code", 100 }, { "pwd", me.Password }, { "limittime", DateTime.Now.AddDays(30).ToString("yyyy/MM/dd HH:mm") } };
			case "getTransfer.php":
				type = "application/json";
				Player src = mPlayers.FirstOrDefault(x => x.SupportId == Get(p, "supportid") && x.Password != null && x.Password == Get(p, "pwd"));
				if (src == null) return new Dictionary<string, object> { { "code", 211 }, { "title", "Transfer" }, { "msg", "The ID or password is wrong." } };
				if (src.Ud == Get(p, "udid") || src.Ud == Get(p, "ud")) return new Dictionary<string, object> { { "code", 213 } };
				return new Dictionary<string, object> { { "code", 110 }, { "transferid", src.TransferId }, { "transferapp", "asdjp" }, { "old_version_code", "0" } };
			case "getBackupData.php":
				Player from = mPlayers.FirstOrDefault(x => x.TransferId != null && x.TransferId == Get(p, "transferid"));
				return from == null || from.Save == null ? new byte[0] : from.Save;
			case "gotTransfer.php":
				Player done = mPlayers.FirstOrDefault(x => x.TransferId != null && x.TransferId == Get(p, "transferid"));
				if (done == null) return "0";
				if (Get(p, "actionflg") == "1" && me != null)
				{
					// The new device takes over the old account.
					mPlayers.Remove(me);
					done.Ud = me.Ud; done.Password = null; done.TransferId = null;
				}
				return "1";
			case "clearTransfer.php":
				if (me != null) { me.Password = null; me.TransferId = null; }
				return "1";
			default:
				// setToken, setGameStateCheck, deleteJournal, updateTransferStatus, logTransfer, accomplishResult and the analytics records.
				return "1";
			}
		}

		Player NewPlayer(string uuid, string ud)
		{
			Player pl = new Player { Uuid = uuid, Ud = ud, SupportId = "S" + uuid, HiveId = "H" + uuid, Name = "Player" + uuid };
			mPlayers.Add(pl);
			return pl;
		}

		Player Find(Dictionary<string, string> p)
		{
			string ud = Get(p, "ud");
			if (ud.Length == 0) ud = Get(p, "udid");
			return mPlayers.FirstOrDefault(x => ud.Length > 0 && x.Ud == ud);
		}

		static string Get(Dictionary<string, string> p, string k)
		{
			string v;
			return p.TryGetValue(k, out v) && v != null ? v : "";
		}

		static int Int(string s)
		{
			int i;
			return int.TryParse(s, out i) ? i : 0;
		}

		string DataText(string name)
		{
			return System.IO.File.ReadAllText(Path.Combine(DataDir, name));
		}

		// Times in the data files below 100000000 are offsets from now (seconds), so the shipped event is always running.
		static string Timed(string text)
		{
			JsonNode n = JsonNode.Parse(text);
			Shift(n);
			return n.ToJsonString();
		}

		static void Shift(JsonNode n)
		{
			if (n is JsonObject o)
			{
				foreach (var kv in o.ToList())
				{
					if (kv.Value is JsonValue v && v.TryGetValue(out long t) && Regex.IsMatch(kv.Key, "^(etime|st|et|starttime|endtime|StartTimeEpoch|EndTimeEpoch)$") && Math.Abs(t) < 100000000)
					{
						o[kv.Key] = Now + t;
					}
					else
					{
						Shift(kv.Value);
					}
				}
			}
			else if (n is JsonArray a)
			{
				foreach (JsonNode c in a) Shift(c);
			}
		}

		// Content edge: files under data/, "x.dat" served gzip-compressed from "x.json" when only the JSON is kept.
		object File(string path, ref int status, ref string type)
		{
			string rel = Uri.UnescapeDataString(path).TrimStart('/');
			string full = Path.GetFullPath(Path.Combine(DataDir, rel));
			if (!full.StartsWith(Path.GetFullPath(DataDir)) || rel.Contains(".."))
			{
				status = 404;
				return "";
			}
			if (System.IO.File.Exists(full))
			{
				type = full.EndsWith(".json") ? "application/json" : full.EndsWith(".html") ? "text/html; charset=utf-8" : "application/octet-stream";
				return System.IO.File.ReadAllBytes(full);
			}
			string js = Path.ChangeExtension(full, ".json");
			if (full.EndsWith(".dat") && System.IO.File.Exists(js))
			{
				type = "application/octet-stream";
				using (var ms = new MemoryStream())
				{
					using (var gz = new GZipStream(ms, CompressionLevel.Optimal))
					{
						byte[] b = Encoding.UTF8.GetBytes(Timed(System.IO.File.ReadAllText(js)));
						gz.Write(b, 0, b.Length);
					}
					return ms.ToArray();
				}
			}
			status = 404;
			return "";
		}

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
			Player me = mPlayers.FirstOrDefault(x => x.Uuid == uuid);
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
				int rank = 1 + mPlayers.Count(x => x != me && x.Totals.TryGetValue(id, out long o) && o > mine);
				return new JsonObject { ["total_score"] = "" + mine, ["rank"] = rank, ["grade"] = Grade(data, rank), ["grade_info"] = data["grade_info"].DeepClone(), ["code"] = 0 };
			case "reward/get":
				var list = new JsonArray();
				int rewardId = index + 1;
				if (st >= 4 && me.Totals.ContainsKey(id) && !me.GotRewards.Contains(rewardId))
				{
					int r = 1 + mPlayers.Count(x => x != me && x.Totals.TryGetValue(id, out long o) && o > mine);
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
