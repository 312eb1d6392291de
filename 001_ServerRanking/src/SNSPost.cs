/*
 * Posts a title, description and link to the chosen social network, then reports the outcome
 * through a callback taking a success flag and a reason code. Start looks up the network, and
 * DoSNS either posts at once or, if a login is needed, sets a state. Update turns that state into
 * an asynchronous login followed by a user info request, after which DoSNS is tried one more time.
 * Every path ends in PostEnd, which calls the callback and moves to END.
 */
using System;
using UnityEngine;

public class SNSPost : MonoBehaviour
{
	public enum STATE
	{
		WAIT,
		NETWORK_LOGIN00,
		NETWORK_LOGIN01,
		END
	}

	private BIJSNS mSNS;

	/// <summary>
	/// Counts DoSNS attempts. A second attempt that still needs a login gives up instead of going
	/// round the login again.
	/// </summary>
	private int mSNSCallCount;

	private Action<bool, int> mCallback;

	private SNS mSnsKind;

	private string mTitle;

	private string mDesc;

	private string mLinkURL;

	protected StatusManager<SNSPost.STATE> mState = new StatusManager<SNSPost.STATE>(SNSPost.STATE.WAIT);

	/// <summary>
	/// Must be called before Start, which reads mSnsKind and begins the post. A null or empty title
	/// or description becomes an empty string, while the link is kept as given.
	/// </summary>
	public void Init(SNS snsKind, string title, string desc, string linkURL, Action<bool, int> callback)
	{
		this.mSnsKind = snsKind;
		this.mTitle = title;
		this.mDesc = desc;
		if (string.IsNullOrEmpty(this.mTitle))
		{
			this.mTitle = string.Empty;
		}
		if (string.IsNullOrEmpty(this.mDesc))
		{
			this.mDesc = string.Empty;
		}
		this.mLinkURL = linkURL;
		this.mCallback = callback;
	}

	public void Awake()
	{
	}

	public void Start()
	{
		this.OnSNS(this.mSnsKind);
	}

	public void Update()
	{
		switch (this.mState.GetStatus())
		{
		case SNSPost.STATE.NETWORK_LOGIN00:
		{
			// Switching to WAIT before the asynchronous call keeps later frames from starting a
			// second login while this one is pending.
			this.mState.Change(SNSPost.STATE.WAIT);
			BIJSNS _sns = this.mSNS;
			_sns.Login(delegate(BIJSNS.Response res, object userdata)
			{
				if (res != null && res.result == 0)
				{
					this.mState.Change(SNSPost.STATE.NETWORK_LOGIN01);
				}
				else
				{
					// After a failed login, the stored account options are set to an empty id and
					// name and saved if that changed them. The post then ends with reason 1.
					if (GameMain.UpdateOptions(_sns, string.Empty, string.Empty))
					{
						SingletonMonoBehaviour<GameMain>.Instance.SaveOptions();
					}
					this.PostEnd(false, 1);
				}
			}, null);
			break;
		}
		case SNSPost.STATE.NETWORK_LOGIN01:
		{
			this.mState.Change(SNSPost.STATE.WAIT);
			BIJSNS _sns = this.mSNS;
			_sns.GetUserInfo(null, delegate(BIJSNS.Response res, object userdata)
			{
				// Any exception while handling the user info is swallowed, so DoSNS still runs. It
				// then either posts or, if a login is still needed, ends the post as a failure.
				try
				{
					if (res != null && res.result == 0)
					{
						IBIJSNSUser user = res.detail as IBIJSNSUser;
						JALTAROLog.I(string.Empty + _sns.Kind + " Login: " + user);
						if (GameMain.UpdateOptions(_sns, user.ID, user.Name))
						{
							SingletonMonoBehaviour<GameMain>.Instance.mOptions.LastGetSocialTime = DateTimeUtil.UnitTimeEpoch;
							SingletonMonoBehaviour<GameMain>.Instance.mOptions.LastGetFriendTime = DateTimeUtil.UnitTimeEpoch;
							SingletonMonoBehaviour<GameMain>.Instance.SaveOptions();
						}
						ServerCram.SNSLogin((int)_sns.Kind, user.ID, null);
					}
				}
				catch (Exception)
				{
				}
				this.DoSNS(_sns);
			}, null);
			break;
		}
		}
		this.mState.Update();
	}

	private void OnSNS(SNS _kind)
	{
		BIJSNS bIJSNS = SocialManager.Instance[_kind];
		if (bIJSNS == null)
		{
			JALTAROLog.W("Unknown SNS selected: " + _kind);
			this.PostEnd(false, 1);
			return;
		}
		this.mSNSCallCount = 0;
		this.DoSNS(bIJSNS);
	}

	private static string ToSS(object obj)
	{
		// Null becomes an empty string instead of throwing.
		return (obj != null) ? obj.ToString() : string.Empty;
	}

	private static string ToPostfix(object obj)
	{
		// Returns the text on a new line, or an empty string for null or empty text, so it can be
		// appended without a stray line break.
		return (obj != null && !string.Empty.Equals(obj.ToString())) ? ("\n" + obj.ToString()) : string.Empty;
	}

	private IBIJSNSPostData GetPartnerSharePostData(BIJSNS _sns)
	{
		BIJSNSPostData bIJSNSPostData = new BIJSNSPostData();
		string text = string.Empty;
		// Only the Twitter kind gets the link URL; for other kinds LinkURL stays empty.
		switch (_sns.Kind)
		{
		case SNS.Twitter:
			text = this.mLinkURL;
			break;
		}
		string text2 = string.Empty;
		string fileName = "SnoopyDrops.png";
		bIJSNSPostData.ImageURL = text2;
		bIJSNSPostData.Title = this.mTitle;
		bIJSNSPostData.Message = this.mDesc;
		bIJSNSPostData.LinkURL = text;
		bIJSNSPostData.FileName = fileName;
		JALTAROLog.I("PostData => " + bIJSNSPostData);
		return bIJSNSPostData;
	}

	private void DoSNS(BIJSNS _sns)
	{
		this.mSNSCallCount++;
		try
		{
			// Resetting to WAIT clears any login state left from an earlier pass before deciding
			// again.
			this.mState.Reset(SNSPost.STATE.WAIT, true);
			this.mSNS = _sns;
			if (GameMain.IsSNSNeedLogin(_sns))
			{
				if (this.mSNSCallCount > 1)
				{
					this.PostEnd(false, 1);
					return;
				}
				JALTAROLog.W("Logged in firstly: " + _sns);
				this.mState.Change(SNSPost.STATE.NETWORK_LOGIN00);
			}
			else
			{
				IBIJSNSPostData postData = this.GetPartnerSharePostData(_sns);
				_sns.PostMessage(postData, delegate(BIJSNS.Response _res, object _userdata)
				{
					bool postSucess = false;
					// Result 0 counts as success and is reported to the server. Result 3 and other
					// failures end with their own result code, and a null response ends with 1.
					if (_res != null && _res.result == 0)
					{
						ServerCram.SNSPost((int)_sns.Kind, null);
						postSucess = true;
					}
					else
					{
						if (_res != null && _res.result == 3)
						{
							JALTAROLog.W("Invite error no app: " + _res);
							this.PostEnd(false, _res.result);
							return;
						}
						JALTAROLog.W("Post error: " + _res);
						this.PostEnd(false, (_res != null) ? _res.result : 1);
						return;
					}
					this.PostEnd(postSucess, 0);
				}, null);
			}
		}
		catch (Exception e)
		{
			JALTAROLog.W("Post failed by: " + _sns, e);
			this.PostEnd(false, 1);
		}
	}

	private bool SNSError(BIJSNS _sns)
	{
		return true;
	}

	/// <summary>
	/// The callback is called before the switch to END, and the component itself is not removed
	/// here.
	/// </summary>
	private void PostEnd(bool postSucess, int _bijsns_reason)
	{
		if (this.mCallback != null)
		{
			this.mCallback(postSucess, _bijsns_reason);
		}
		this.mState.Change(SNSPost.STATE.END);
	}
}
