// Stand-in for the Facebook SDK (Facebook.Unity): never signed in; a login ends cancelled, graph calls end with an error.
using System;
using System.Collections.Generic;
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
		public AccessToken AccessToken { get { return null; } }
		public Texture2D Texture { get { return null; } }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get { return null; } }
		public string TokenString { get; private set; }
	}

	public static class FB
	{
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return false; } }

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			Result r = new Result { Cancelled = true, RawResult = "{\"cancelled\":true}", ResultDictionary = new Dictionary<string, object> { { "cancelled", true } } };
			if (callback != null) PluginNextFrame.Post(() => callback(r));
		}

		public static void LogOut() {}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			Result r = new Result { Error = "Not logged in", RawResult = string.Empty };
			if (callback != null) PluginNextFrame.Post(() => callback(r));
		}
	}
}
