// Stand-in for the Noah ad/offer-wall SDK (NoahUnity.Noah): nothing to show; a connect is answered as failed to the "Noah" handler object.
using System;
using UnityEngine;

namespace NoahUnity
{
	public class Noah : MonoBehaviour
	{
		public enum ResultState { SUCCESS, OK, PROGRESS, FAILURE, CANCEL, NO_DATA, UPDATE }
		public enum BannerSize { IPHONE_320x100_SIZE }
		public enum Orientation { PORTRAIT }
		public enum BannerEffect { RANDOM }
		public enum RewardEffect { DEFAULT }

		static Noah sInstance;

		public static Noah Instance
		{
			get
			{
				if (sInstance == null) {
					GameObject go = new GameObject("NoahUnity");
					DontDestroyOnLoad(go);
					sInstance = go.AddComponent<Noah>();
				}
				return sInstance;
			}
		}

		public static ResultState ConvertResultState(int value)
		{
			return Enum.IsDefined(typeof(ResultState), value) ? (ResultState)value : ResultState.FAILURE;
		}

		public void SetDebugMode(bool debug) {}
		public void Suspend() {}
		public void Resume() {}
		public void Close() {}
		public void SetGUID(string guid) {}

		public void Connect(string consumerKey, string secretKey) { Connect(consumerKey, secretKey, null); }

		public void Connect(string consumerKey, string secretKey, string actionId)
		{
			// Connect here contacts no service and only reports FAILURE, as JSON, to OnConnect on
			// an object named Noah.
			string arg = "{\"result\":\"" + (int)ResultState.FAILURE + "\"}";
			PluginNextFrame.Post(() => {
				GameObject go = GameObject.Find("Noah");
				if (go != null) go.SendMessage("OnConnect", arg, SendMessageOptions.DontRequireReceiver);
			});
		}

		public bool GetBannerFlag() { return false; }
		public bool GetRewardFlag() { return false; }
		public bool GetOfferFlag() { return false; }
		public int GetRewardNum() { return 0; }
		public Vector2 GetBannerSize(BannerSize size) { return new Vector2(320f, 100f); }
		public void SetBannerEffect(BannerEffect effect) {}
		public void ShowBannerView(BannerSize size, int x, float y) {}
		public void CloseBanner() {}
		public void SetRewardEffect(RewardEffect effect) {}
		public void GetRewardView(int x, int y) {}
		public void Offer(string guid, Orientation orientation) {}
		public void CloseOffer() {}
	}
}
