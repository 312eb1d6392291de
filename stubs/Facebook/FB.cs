// Stand-in for the Facebook SDK (Facebook.Unity): a plain sign-in. A login signs in a local user, whose id and name are made once
// and kept in the data folder with the session; graph calls answer that user and its friends, the players listed in the game
// server stand-in's data file (stubs/GameServer/data/players.json, which the server also knows); pictures are blank.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.MiniJSON {}

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result);

	public enum HttpMethod { GET, POST, DELETE }

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}
	public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
	public interface IGraphResult : IResult { Texture2D Texture { get; } }

	class Result : ILoginResult, IGraphResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public string RawResult { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public AccessToken AccessToken { get; set; }
		public Texture2D Texture { get; set; }

		public static Result Of(Dictionary<string, object> dict)
		{
			return new Result { ResultDictionary = dict, RawResult = JsonSerializer.Serialize(dict) };
		}
	}

	/// <summary>
	/// Only the token string exists here; the SDK's token also carries the user id, the granted
	/// permissions and the expiry time.
	/// </summary>
	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get { return FB.Session.Token == "" ? null : new AccessToken { TokenString = FB.Session.Token }; } }
		public string TokenString { get; private set; }
	}

	public static class FB
	{
		// Stand-in setting: the next login is cancelled by the user (host command `cancel-login`).
		public static bool CancelNextLogin;

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return Session.Token != ""; } }

		/// <summary>
		/// Here onHideUnity and authResponse are ignored and onInitComplete runs at once inside
		/// Init, whereas the SDK calls onHideUnity when its own screens cover or uncover the game.
		/// </summary>
		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete();
		}

		/// <summary>
		/// The permissions are ignored and no dialog opens, whereas the SDK shows Facebook's login
		/// screen and grants only what the user accepts.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			Result r;
			if (CancelNextLogin) {
				CancelNextLogin = false;
				r = new Result { Cancelled = true, RawResult = "" };
			} else {
				LocalUser s = Session;
				if (s.Id == null) {
					s.Id = "10" + new System.Random().NextInt64(1000000000000, 9999999999999);
					s.Name = "User " + s.Id.Substring(s.Id.Length - 4);
				}
				if (s.Token == "") s.Token = Guid.NewGuid().ToString("N");
				s.Save();
				r = new Result { RawResult = "", AccessToken = AccessToken.CurrentAccessToken };
			}
			if (callback != null) PluginNextFrame.Post(() => callback(r));
		}

		public static void LogOut()
		{
			if (Session.Id == null) return;
			Session.Token = "";
			Session.Save();
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			Result r = Graph(query, method, formData ?? new Dictionary<string, string>());
			if (callback != null) PluginNextFrame.Post(() => callback(r));
		}

		// The graph: me, a user, a user's friends and picture, and the revoking of the app's permissions.
		static Result Graph(string query, HttpMethod method, IDictionary<string, string> form)
		{
			string token;
			if (!IsLoggedIn || (form.TryGetValue("access_token", out token) && token != "" && token != Session.Token)) {
				return new Result { Error = "not signed in with this token", RawResult = "" };
			}
			// Anything after '?' in the query is dropped, so fields, sizes and limits count only
			// when they come in formData, whereas the SDK sends the query string on to the Graph
			// API.
			string[] path = query.Split('?')[0].Trim('/').Split('/');
			Dictionary<string, object> me = new Dictionary<string, object> { { "id", Session.Id }, { "name", Session.Name } };
			List<Dictionary<string, object>> friends = Players();
			Dictionary<string, object> user = path[0] == "me" || path[0] == Session.Id ? me : friends.FirstOrDefault(f => (string)f["id"] == path[0]);
			if (user == null || path.Length > 2) {
				return new Result { Error = "no user " + query, RawResult = "" };
			}
			string edge = path.Length > 1 ? path[1] : "";
			if (edge == "permissions" && method == HttpMethod.DELETE && user == me) {
				LogOut();
				return Result.Of(new Dictionary<string, object>());
			}
			if (edge == "picture") {
				int w, h;
				form.TryGetValue("width", out token);
				w = int.TryParse(token, out w) ? w : 50;
				form.TryGetValue("height", out token);
				h = int.TryParse(token, out h) ? h : 50;
				return new Result { RawResult = "", Texture = new Texture2D(w, h) };
			}
			if (edge == "friends" && user == me) {
				int limit;
				form.TryGetValue("limit", out token);
				// The answer holds only data, without the paging and summary blocks that the Graph
				// API adds.
				List<object> data = friends.Take(int.TryParse(token, out limit) && limit > 0 ? limit : friends.Count).Cast<object>().ToList();
				return Result.Of(new Dictionary<string, object> { { "data", data } });
			}
			if (edge == "" && method == HttpMethod.GET) {
				string[] fields = form.TryGetValue("fields", out token) ? token.Split(',') : new[] { "id", "name" };
				return Result.Of(user.Where(kv => kv.Key == "id" || fields.Contains(kv.Key)).ToDictionary(kv => kv.Key, kv => kv.Value));
			}
			return new Result { Error = "nothing answers " + method + " " + query, RawResult = "" };
		}

		// Each player of the data file as the graph gives a user: id, name, gender.
		static List<Dictionary<string, object>> Players()
		{
			// the file that the game server stand-in also reads
			string file = FindUp(Directory.GetCurrentDirectory()) ?? FindUp(AppContext.BaseDirectory);
			List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
			if (file == null) return list;
			foreach (JsonElement p in JsonDocument.Parse(File.ReadAllText(file)).RootElement.GetProperty("players").EnumerateArray()) {
				Dictionary<string, object> u = new Dictionary<string, object> { { "id", p.GetProperty("fbid").GetString() }, { "name", p.GetProperty("name").GetString() } };
				JsonElement g;
				if (p.TryGetProperty("gender", out g)) u["gender"] = g.GetString();
				list.Add(u);
			}
			return list;
		}

		static string FindUp(string dir)
		{
			for (; !string.IsNullOrEmpty(dir); dir = Path.GetDirectoryName(dir)) {
				string p = Path.Combine(dir, "stubs", "GameServer", "data", "players.json");
				if (File.Exists(p)) return p;
			}
			return null;
		}

		// The local user of this data folder: made at its first login, kept in facebook.txt (id, name, session token).
		internal class LocalUser
		{
			public string Folder, Id, Name, Token = "";
			public void Save() { Directory.CreateDirectory(Folder); File.WriteAllLines(Path.Combine(Folder, "facebook.txt"), new[] { Id, Name, Token }); }
		}
		static LocalUser sUser;
		internal static LocalUser Session
		{
			get
			{
				if (sUser != null && sUser.Folder == EnginePlayer.DataFolder) return sUser;
				sUser = new LocalUser { Folder = EnginePlayer.DataFolder };
				string file = Path.Combine(sUser.Folder, "facebook.txt");
				string[] l = File.Exists(file) ? File.ReadAllLines(file) : new string[0];
				if (l.Length >= 2) {
					sUser.Id = l[0]; sUser.Name = l[1]; sUser.Token = l.Length > 2 ? l[2] : "";
				}
				return sUser;
			}
		}
	}
}
