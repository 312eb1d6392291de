// Stand-in for the game's servers: answers each request the game sends through its own handler, keeping what it was sent (in a state file when one is given); content files come from the data folder.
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
		public Dictionary<string, long> Totals = new Dictionary<string, long>();
		public HashSet<int> GotRewards = new HashSet<int>();
		public HashSet<string> GotSupport = new HashSet<string>(), GotCampaign = new HashSet<string>(), GotReward = new HashSet<string>();
	}

	public class Gift
	{
		public int Id;
		public string To, FromUuid, FromName;
		public int Category, SubCategory, ItemId, Quantity;
		public long Time;
		public bool Got;
	}

	// What the servers keep between runs.
	public class State
	{
		public List<Player> Players = new List<Player>();
		public List<Gift> Gifts = new List<Gift>();
		// "s<stage>:<uuid>" / "e<stage>:<uuid>" (event stages): best clear score and the stage's metadata.
		public Dictionary<string, int> StageScores = new Dictionary<string, int>();
		public Dictionary<string, byte[]> StageMeta = new Dictionary<string, byte[]>();
		public List<string> Journals = new List<string>();
		// The hive id each device (ud) was given first: the hive server's, whichever uuid the device holds.
		public Dictionary<string, string> Hives = new Dictionary<string, string>();
		public int NextUuid = 100001, NextHive = 2000001, NextGift = 1;
	}

	// One request: its parameters (query and form), uploaded files, JSON body, and the player its device id names.
	public class Call
	{
		public string Key;
		public Dictionary<string, string> P = new Dictionary<string, string>();
		public Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
		public JsonObject Json;
		public Player Me;
		public int Status = 200;
		public string Type = "text/plain; charset=utf-8";

		public string this[string k]
		{
			get { string v; return P.TryGetValue(k, out v) && v != null ? v : ""; }
		}

		public int Int(string k)
		{
			int i;
			return int.TryParse(this[k], out i) ? i : 0;
		}
	}

	public partial class Api
	{
		public string DataDir;
		public string StateFile;
		public State S = new State();
		// Analytics records (cram): "name key=value ...", kept in arrival order.
		public List<string> Analytics = new List<string>();
		// The game's requests by path (the version folder left out), e.g. "app/getEntry.php".
		public readonly Dictionary<string, Func<Call, object>> Handlers = new Dictionary<string, Func<Call, object>>();
		readonly object mLock = new object();
		static readonly JsonSerializerOptions StateJson = new JsonSerializerOptions { IncludeFields = true };
		const string Letters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
		readonly Random mRandom = new Random();

		public Api(string dataDir, string stateFile = null)
		{
			DataDir = dataDir;
			StateFile = stateFile;
			if (stateFile != null && System.IO.File.Exists(stateFile))
			{
				S = JsonSerializer.Deserialize<State>(System.IO.File.ReadAllText(stateFile), StateJson);
			}
			// Rival scores listed in rankings.json stand in for other players.
			foreach (JsonNode r in JsonNode.Parse(DataText("rankings.json"))["rankings"].AsArray())
			{
				foreach (JsonNode s in r["scores"] as JsonArray ?? new JsonArray())
				{
					string uuid = (string)s["uuid"];
					Player pl = S.Players.FirstOrDefault(x => x.Uuid == uuid) ?? NewPlayer(uuid, null);
					pl.Totals[(string)r["ranking_id"]] = (long)s["total_score"];
				}
			}
			Handlers["app/getEntry.php"] = GetEntry;
			Handlers["account/register.php"] = Register;
			Handlers["account/updateHiveid.php"] = Register;
			Handlers["event/getGameInfo.php"] = c => Json(c, Timed(DataText("gameinfo.json")));
			Handlers["event/getEventSchedule.php"] = c => Json(c, Timed(DataText("schedule.json")));
			Handlers["app/setToken.php"] = c => c.Me == null ? "0" : "1";
			Handlers["app/setGameStateCheck.php"] = c => c.Me == null ? "0" : "1";
			Handlers["app/setBackupData.php"] = SetBackup;
			Handlers["app/setForceGameState.php"] = SetBackup;
			Handlers["app/getMetadata.php"] = c => Find(c["tgt_uuid"])?.Meta ?? new byte[0];
			Handlers["app/giveGift.php"] = GiveGift;
			Handlers["app/giveGiftAll.php"] = GiveGift;
			Handlers["app/getGifts.php"] = GetGifts;
			Handlers["app/gotGifts.php"] = GotGifts;
			Handlers["app/getSupport.php"] = c => Given(c, "support.json", c.Me?.GotSupport);
			Handlers["campaign/getCampaignValue.php"] = c => Given(c, "campaign.json", c.Me?.GotCampaign);
			Handlers["reward/getRewardValue.php"] = c => Given(c, "reward.json", c.Me?.GotReward);
			Handlers["app/gotSupport.php"] = c => Got(c, "i", c.Me?.GotSupport);
			Handlers["campaign/gotCampaignValue.php"] = c => Got(c, "i", c.Me?.GotCampaign);
			Handlers["reward/gotRewardValue.php"] = c => Got(c, "sid", c.Me?.GotReward);
			// Purchases: the receipt is never valid here, so nothing is bought through the stand-in.
			Handlers["bijin/malta_iap.php"] = c => "0";
			Handlers["app/setJournal.php"] = c => { S.Journals.Add(c["uuid"] + " " + c["iapid"]); return "1"; };
			Handlers["app/deleteJournal.php"] = c => { S.Journals.RemoveAll(j => j.StartsWith(c["uuid"] + " ")); return "1"; };
			Handlers["app/getFriendListFB.php"] = FriendList;
			Handlers["app/getFriendListGC.php"] = c => Json(c, "[]");
			Handlers["app/getFriendListGP.php"] = c => Json(c, "[]");
			Handlers["app/setStgClearData.php"] = c => SetStageClear(c, "s", c["stg"]);
			Handlers["app/setEvtStgClearData.php"] = c => SetStageClear(c, "e", c["estg"]);
			Handlers["app/getStgRankingDataForUuid.php"] = StageRanking;
			Handlers["app/getStgMetadata.php"] = c => StageMeta(c, "s");
			Handlers["app/getEvtStgMetadata.php"] = c => StageMeta(c, "e");
			Handlers["app/accomplishResult.php"] = c => "1";
			Handlers["transfer/app/setTransfer.php"] = SetTransfer;
			Handlers["transfer/app/getTransfer.php"] = GetTransfer;
			Handlers["app/getBackupData.php"] = c => S.Players.FirstOrDefault(x => x.TransferId != null && x.TransferId == c["transferid"])?.Save ?? new byte[0];
			Handlers["transfer/app/gotTransfer.php"] = GotTransfer;
			Handlers["app/updateTransferStatus.php"] = c => S.Players.Any(x => x.TransferId != null && x.TransferId == c["transferid"]) ? "1" : "0";
			Handlers["transfer/app/logTransfer.php"] = c => { Record("transfer state=" + c["state"]); return "1"; };
			Handlers["transfer/app/clearTransfer.php"] = c => { if (c.Me != null) { c.Me.Password = null; c.Me.TransferId = null; } return "1"; };
			LoadPlayers();
		}

		static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

		public async Task Handle(HttpContext ctx)
		{
			string path = ctx.Request.Path.Value ?? "/";
			Call c = new Call();
			foreach (var q in ctx.Request.Query) c.P[q.Key] = q.Value[0];
			if (HttpMethods.IsPost(ctx.Request.Method))
			{
				string ct = ctx.Request.ContentType ?? "";
				if (ct.StartsWith("application/json"))
				{
					string body = await new StreamReader(ctx.Request.Body, Encoding.UTF8).ReadToEndAsync();
					try { c.Json = JsonNode.Parse(body) as JsonObject; } catch (Exception) { }
					// The game's optional wrapper only adds a hash beside the plain JSON.
					if (c.Json != null && c.Json["original_json"] != null)
					{
						c.Json = JsonNode.Parse((string)c.Json["original_json"]) as JsonObject;
					}
				}
				else if (ctx.Request.HasFormContentType)
				{
					var form = await ctx.Request.ReadFormAsync();
					foreach (var f in form) c.P[f.Key] = f.Value[0];
					foreach (var file in form.Files)
					{
						using (var ms = new MemoryStream())
						{
							await file.CopyToAsync(ms);
							c.Files[file.Name] = ms.ToArray();
						}
					}
				}
			}
			object res;
			lock (mLock)
			{
				res = Route(path, c);
			}
			byte[] bytes = res as byte[] ?? Encoding.UTF8.GetBytes(res as string ?? JsonSerializer.Serialize(res));
			ctx.Response.StatusCode = c.Status;
			ctx.Response.ContentType = c.Type;
			ctx.Response.ContentLength = bytes.Length;
			await ctx.Response.Body.WriteAsync(bytes, 0, bytes.Length);
		}

		object Route(string path, Call c)
		{
			Match m = Regex.Match(path, @"/ranking/([^/]+)/(?:([^/]*)/)?(info|score|rank/reward-multi|reward/get|reward/got)$");
			if (m.Success)
			{
				c.Type = "application/json";
				object r = Ranking(m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value, c.Json ?? new JsonObject());
				SaveState();
				return r;
			}
			// API paths without their version folder: /v1560/app/getEntry.php -> app/getEntry.php
			c.Key = Regex.Replace(path.TrimStart('/'), @"^v\d+/", "");
			Func<Call, object> h;
			if (Handlers.TryGetValue(c.Key, out h))
			{
				c.Me = FindDevice(c);
				object r = h(c);
				SaveState();
				return r;
			}
			m = Regex.Match(c.Key, @"^cram2?/(dau|malta_iap|[a-z]+_([A-Z0-9]+))\.php$");
			if (m.Success)
			{
				// Analytics reports: kept and printed; the game does not read the answer.
				Record((m.Groups[2].Success ? m.Groups[2].Value : m.Groups[1].Value) + " " + string.Join(" ", c.P.Select(kv => kv.Key + "=" + kv.Value)));
				return "1";
			}
			if (c.Key.EndsWith(".php"))
			{
				c.Status = 404;
				return "";
			}
			return File(path, c);
		}

		void Record(string line)
		{
			Analytics.Add(line);
			if (Host.LogRequests) Console.WriteLine("GameServer: analytics " + (line.Length > 150 ? line.Substring(0, 150) + " ..." : line));
		}

		void SaveState()
		{
			if (StateFile == null) return;
			string tmp = StateFile + ".tmp";
			System.IO.File.WriteAllText(tmp, JsonSerializer.Serialize(S, StateJson));
			System.IO.File.Move(tmp, StateFile, true);
		}

		static string Json(Call c, string text)
		{
			c.Type = "application/json";
			return text;
		}

		// ---- accounts ----

		object GetEntry(Call c)
		{
			Player me = c.Me;
			string asked = c["uuid"];
			if (me == null && asked.Length > 0 && asked != "0")
			{
				// A uuid the game already holds (or one listed in rankings.json) is kept.
				me = S.Players.FirstOrDefault(x => x.Uuid == asked && x.Ud == null);
				if (me != null) me.Ud = c["ud"];
				else if (Find(asked) == null) me = NewPlayer(asked, c["ud"]);
			}
			if (me == null)
			{
				while (Find("" + S.NextUuid) != null) S.NextUuid++;
				me = NewPlayer("" + S.NextUuid++, c["ud"]);
			}
			// The service's switches (maintenance, versions, quiz, invites, ads, the server's time) come from entry.json.
			JsonObject o = JsonNode.Parse(Timed(DataText("entry.json"))).AsObject();
			if (o["time"] == null) o["time"] = Now;
			o["uuid"] = me.Uuid;
			o["is_guid"] = 1;
			o["supportid"] = me.SupportId;
			return Json(c, o.ToJsonString());
		}

		object Register(Call c)
		{
			if (c.Me == null) return "0";
			// The hive id belongs to the device: one whose data moved away gets its own back under its new uuid.
			string hive;
			if (S.Hives.TryGetValue(c.Me.Ud, out hive)) c.Me.HiveId = hive;
			else S.Hives[c.Me.Ud] = c.Me.HiveId;
			return new Dictionary<string, object> { { "uid", c.Me.HiveId }, { "name", c.Me.Name }, { "private", 0 }, { "cheater", 0 } };
		}

		Player NewPlayer(string uuid, string ud)
		{
			// The support id is the 6 characters the transfer screen takes; the hive id a number.
			string support;
			do support = Code(6); while (S.Players.Any(x => x.SupportId == support));
			Player pl = new Player { Uuid = uuid, Ud = ud, SupportId = support, HiveId = "" + S.NextHive++, Name = "Player" + uuid };
			S.Players.Add(pl);
			return pl;
		}

		string Code(int n)
		{
			char[] a = new char[n];
			for (int i = 0; i < n; i++) a[i] = Letters[mRandom.Next(Letters.Length)];
			return new string(a);
		}

		Player Find(string uuid)
		{
			return S.Players.FirstOrDefault(x => x.Uuid == uuid);
		}

		Player FindDevice(Call c)
		{
			string ud = c["ud"];
			if (ud.Length == 0) ud = c["udid"];
			return S.Players.FirstOrDefault(x => ud.Length > 0 && x.Ud == ud);
		}

		object SetBackup(Call c)
		{
			if (c.Me == null) return "0";
			byte[] dat;
			if (c.Files.TryGetValue("dat", out dat)) c.Me.Save = dat;
			if (c.Files.TryGetValue("mdat", out dat)) c.Me.Meta = dat;
			return "1";
		}

		// ---- gifts ----

		object GiveGift(Call c)
		{
			List<string> to = new List<string>();
			bool one = c.Key.EndsWith("giveGift.php");
			if (one) to.Add(c["tid"]);
			else for (int i = 0; i < c.Int("t"); i++) to.Add(c["tid" + i]);
			foreach (string t in to)
			{
				S.Gifts.Add(new Gift { Id = S.NextGift++, To = t, FromUuid = c["fuuid"], FromName = c["fname"],
					Category = c.Int("ctg"), SubCategory = c.Int("sctg"), ItemId = c.Int("iid"), Quantity = c.Int("q"), Time = Now });
			}
			return one ? "1" : "" + to.Count;
		}

		object GetGifts(Call c)
		{
			string uuid = c.Me == null ? c["uuid"] : c.Me.Uuid;
			c.Type = "application/json";
			return S.Gifts.Where(g => g.To == uuid && !g.Got).Select(g => new Dictionary<string, object> {
				{ "id", "" + g.Id }, { "fromuuid", g.FromUuid }, { "fromuname", g.FromName }, { "category", g.Category },
				{ "subcategory", g.SubCategory }, { "itemid", g.ItemId }, { "quantity", g.Quantity }, { "ctime", g.Time } }).ToList();
		}

		// The gifts of a data file (support's, message cards among them; campaign's; offer walls' rewards), each given to a player once, dated when sent.
		object Given(Call c, string file, HashSet<string> got)
		{
			JsonArray all = JsonNode.Parse(DataText(file)).AsArray();
			JsonArray res = new JsonArray();
			foreach (JsonNode g in all)
			{
				if (got != null && got.Contains((string)g["id"])) continue;
				JsonNode n = g.DeepClone();
				n["ctime"] = Now;
				res.Add(n);
			}
			return Json(c, res.ToJsonString());
		}

		// The ids (key0, key1...) of a data file's gifts that the player took.
		static object Got(Call c, string key, HashSet<string> got)
		{
			for (int i = 0; i < c.Int("t"); i++) got?.Add(c[key + i]);
			return "1";
		}

		object GotGifts(Call c)
		{
			for (int i = 0; i < c.Int("t"); i++)
			{
				foreach (Gift g in S.Gifts.Where(g => "" + g.Id == c["i" + i])) g.Got = true;
			}
			return "1";
		}

		// ---- stages ----

		object SetStageClear(Call c, string kind, string stage)
		{
			if (c.Me == null) return "0";
			string key = kind + stage + ":" + c.Me.Uuid;
			int score = c.Int("clrscore");
			int old;
			if (!S.StageScores.TryGetValue(key, out old) || score >= old)
			{
				S.StageScores[key] = score;
				byte[] meta;
				if (c.Files.TryGetValue("mdat", out meta)) S.StageMeta[key] = meta;
			}
			return "1";
		}

		object StageRanking(Call c)
		{
			string prefix = (c["is_evt"] == "1" ? "e" : "s") + c["stg"] + ":";
			var list = new List<object>();
			for (int i = 0; i < c.Int("t"); i++)
			{
				Player f = S.Players.FirstOrDefault(x => x.Uuid == c["h" + i] || x.HiveId == c["h" + i]);
				int s;
				if (f != null && S.StageScores.TryGetValue(prefix + f.Uuid, out s))
				{
					list.Add(new Dictionary<string, object> { { "uuid", f.Uuid }, { "hiveid", f.HiveId }, { "clrscore", s }, { "clrtime", 0 }, { "dispname", f.Name }, { "time", Now } });
				}
			}
			c.Type = "application/json";
			return new Dictionary<string, object> { { "count", list.Count }, { "stg", c.Int("stg") }, { "results", list } };
		}

		object StageMeta(Call c, string kind)
		{
			Player f = S.Players.FirstOrDefault(x => x.Uuid == c["fuuid"] || (c["fuuid"].Length == 0 && x.HiveId == c["fhiveid"]));
			byte[] meta;
			return f != null && S.StageMeta.TryGetValue(kind + c["stg"] + ":" + f.Uuid, out meta) ? meta : new byte[0];
		}

		// ---- account transfer ----

		object SetTransfer(Call c)
		{
			c.Type = "application/json";
			if (c.Me == null) return new Dictionary<string, object> { { "code", 400 } };
			int code = 101;
			if (c.Me.Password == null)
			{
				// Shown as four groups of four, as the input screen takes it.
				string p = Code(16);
				c.Me.Password = p.Substring(0, 4) + "-" + p.Substring(4, 4) + "-" + p.Substring(8, 4) + "-" + p.Substring(12, 4);
				code = 100;
			}
			c.Me.TransferId = "T" + c.Me.Uuid;
			return new Dictionary<string, object> { { "code", code }, { "pwd", c.Me.Password }, { "limittime", DateTime.Now.AddDays(30).ToString("yyyy/MM/dd HH:mm") } };
		}

		static string Plain(string password)
		{
			return password.Replace("-", "").Replace(" ", "").ToUpperInvariant();
		}

		object GetTransfer(Call c)
		{
			c.Type = "application/json";
			Player src = S.Players.FirstOrDefault(x => string.Equals(x.SupportId, c["supportid"], StringComparison.OrdinalIgnoreCase) && x.Password != null && Plain(x.Password) == Plain(c["pwd"]));
			if (src == null) return new Dictionary<string, object> { { "code", 211 }, { "title", "Transfer" }, { "msg", "The ID or password is wrong." } };
			if (src.Ud == c["udid"] || src.Ud == c["ud"]) return new Dictionary<string, object> { { "code", 213 } };
			return new Dictionary<string, object> { { "code", 110 }, { "transferid", src.TransferId }, { "transferapp", "asdjp" }, { "old_version_code", "0" } };
		}

		object GotTransfer(Call c)
		{
			Player done = S.Players.FirstOrDefault(x => x.TransferId != null && x.TransferId == c["transferid"]);
			if (done == null) return "0";
			if (c["actionflg"] == "1" && c.Me != null)
			{
				// The new device takes over the old account.
				S.Players.Remove(c.Me);
				done.Ud = c.Me.Ud; done.Password = null; done.TransferId = null;
			}
			return "1";
		}

		// ---- data files ----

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
					if (kv.Value is JsonValue v && v.TryGetValue(out long t) && Regex.IsMatch(kv.Key, "^(etime|st|et|starttime|endtime|StartTimeEpoch|EndTimeEpoch|time)$") && Math.Abs(t) < 100000000)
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

		// The download list, each file's DataSize taken from the file served beside it (DL/<Name>), so a placeholder edited stays downloadable.
		static string DLList(string js)
		{
			JsonNode list = JsonNode.Parse(System.IO.File.ReadAllText(js));
			foreach (JsonNode f in list["DLList"].AsArray())
			{
				string file = Path.Combine(Path.GetDirectoryName(js), "DL", (string)f["Name"]);
				if (System.IO.File.Exists(file)) f["DataSize"] = new FileInfo(file).Length;
			}
			return list.ToJsonString();
		}

		// Content edge: files under data/, "x.dat" served gzip-compressed from "x.json" when only the JSON is kept.
		object File(string path, Call c)
		{
			string rel = Uri.UnescapeDataString(path).TrimStart('/');
			string full = Path.GetFullPath(Path.Combine(DataDir, rel));
			if (!full.StartsWith(Path.GetFullPath(DataDir)) || rel.Contains(".."))
			{
				c.Status = 404;
				return "";
			}
			if (System.IO.File.Exists(full))
			{
				c.Type = full.EndsWith(".json") ? "application/json" : full.EndsWith(".html") ? "text/html; charset=utf-8" : "application/octet-stream";
				return System.IO.File.ReadAllBytes(full);
			}
			string js = Path.ChangeExtension(full, ".json");
			if (full.EndsWith(".dat") && System.IO.File.Exists(js))
			{
				c.Type = "application/octet-stream";
				using (var ms = new MemoryStream())
				{
					using (var gz = new GZipStream(ms, CompressionLevel.Optimal))
					{
						byte[] b = Encoding.UTF8.GetBytes(Path.GetFileName(js) == "DLfilelist.json" ? DLList(js) : Timed(System.IO.File.ReadAllText(js)));
						gz.Write(b, 0, b.Length);
					}
					return ms.ToArray();
				}
			}
			c.Status = 404;
			return "";
		}
	}
}
