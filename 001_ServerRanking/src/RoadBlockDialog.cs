using UnityEngine;
using System;

public class RoadBlockDialog : DialogBase
{
	public enum SELECT_ITEM
	{
		CLEAR = 0,
		CANCEL,
		OPEN = CLEAR,
	}

	public enum STATE
	{
		MAIN = 0,
		WAIT,
		NETWORK_LOGIN00,
		NETWORK_LOGIN01,
		NETWORK_FRIEND_00,
		NETWORK_FRIEND_01,
		NETWORK_FRIEND_02,
	};

	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);
	private SELECT_ITEM mSelectItem = SELECT_ITEM.CANCEL;
	private MapPageData mData;
	private int mFriendNum;
	private int mStarNum;
	public delegate void OnDialogClosed(SELECT_ITEM i);
	private OnDialogClosed mCallback = null;
	private BIJSNS mSNS;
	private ConfirmDialog mConfirmDialog = null;
	private int mSNSCallCount;
	private FriendManager mFriendManager = null;

	//--------------
	long lastbetweenSec;
	UILabel mDayImageNum;
	UILabel mHour0ImageNum;
	UILabel mHour00ImageNum;
	UILabel mMinute0ImageNum;
	UILabel mMinute00ImageNum;
	int mLastDay;
	int mLastHour0;
	int mLastHour00;
	int mLastMinute0;
	int mLastMinute00;

	//----------
	bool mbIsTutorial = false;
	UIImageButton mTicketButton;
	UILabel mJemNumLabel;
	UILabel mTicketNumLabel;

	bool IsRoadBlock = false;
	bool IsCanOpen = false;
	bool IsFreeOpen = false;
	DailyCampaignEntry mDailyCampaignFreeRoadBlock;

	UISprite mTutoFilter;

	public RoadBlockDialog()
	{
	}

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();

		if (GetBusy())
		{
			mState.Update();
			return;
		}
		switch (mState.GetStatus())
		{
		case STATE.MAIN:
			if(mbIsTutorial)
				break;

			if (IsRoadBlock == true) 
			{
				if (IsFreeOpen == true)
				{
					FreeUnlock();
					break;
				}

				long betweenSec32;

				DateTime startdt = mGame.mPlayer.LastReachRoadBlockOpenDate;
				betweenSec32 = DateTimeUtil.BetweenSeconds(DateTime.Now, startdt);
				if (betweenSec32 <= 0)
				{
					betweenSec32 = 0;

					if(IsCanOpen == true)
						TimeUnlock();
				}
				if (lastbetweenSec != betweenSec32)
				{
					int daynum = 0;
					int hournum0 = 0;
					int hournum00 = 0;
					int minutenum0 = 0;
					int minutenum00 = 0;
					GetTimeNum(betweenSec32, ref daynum, ref hournum0, ref hournum00, ref minutenum0, ref minutenum00);

					if (mLastDay != daynum)
					{
						mDayImageNum.text = daynum.ToString();
					}
					if (mLastHour0 != hournum0)
					{
						mHour0ImageNum.text = hournum0.ToString();
					}
					if (mLastHour00 != hournum00)
					{
						mHour00ImageNum.text = hournum00.ToString();
					}
					if (mLastMinute0 != minutenum0)
					{
						mMinute0ImageNum.text = minutenum0.ToString();
					}
					if (mLastMinute00 != minutenum00)
					{
						mMinute00ImageNum.text = minutenum00.ToString();
					}

					mLastDay = daynum;
					mLastHour0 = hournum0;
					mLastHour00 = hournum00;
					mLastMinute0 = minutenum0;
					mLastMinute00 = minutenum00;
					lastbetweenSec = betweenSec32;
				}
			}
			
			break;
		case STATE.WAIT:
			break;
		case STATE.NETWORK_LOGIN00:
			{
				mState.Change(STATE.WAIT);
				BIJSNS _sns = mSNS;
				_sns.Login(delegate(BIJSNS.Response res, object userdata)
				{
					if (res != null && res.result == BIJSNS.ResultCode.SUCCEED)
					{
						mState.Change(STATE.NETWORK_LOGIN01);
					}
					else
					{
						if (GameMain.UpdateOptions(_sns, string.Empty, string.Empty))
						{
							mGame.SaveOptions();
						}
						SNSError(_sns);
					}
				}, null);
			}
			break;
		case STATE.NETWORK_LOGIN01:
			{
				mState.Change(STATE.WAIT);
				BIJSNS _sns = mSNS;
				_sns.GetUserInfo(null, delegate(BIJSNS.Response res, object userdata)
				{
					try
					{
						if (res != null && res.result == BIJSNS.ResultCode.SUCCEED)
						{
							IBIJSNSUser user = res.detail as IBIJSNSUser;
							JALTAROLog.I(string.Empty + _sns.Kind + " Login: " + user);
							if (GameMain.UpdateOptions(_sns, user.ID, user.Name))
							{
								mGame.mOptions.LastGetSocialTime = DateTimeUtil.UnitTimeEpoch;
								mGame.mOptions.LastGetFriendTime = DateTimeUtil.UnitTimeEpoch;
								mGame.SaveOptions();
							}
							ServerCram.SNSLogin((int)_sns.Kind, user.ID);
						}
					}
					catch (Exception)
					{
					}
					mState.Change(STATE.NETWORK_FRIEND_00);
				}, null);
			}
			break;
		case STATE.NETWORK_FRIEND_00:
			mFriendManager = new FriendManager(mGame);
			if (mFriendManager.Start() == false)
			{
				mState.Change(STATE.NETWORK_FRIEND_02);
			}
			else
			{
				Server.ManualConnecting = true;
				mState.Change(STATE.NETWORK_FRIEND_01);
			}
			break;
		case STATE.NETWORK_FRIEND_01:
			if (mFriendManager == null || mFriendManager.IsFinished())
			{
				mState.Change(STATE.NETWORK_FRIEND_02);
			}
			else
			{
				mFriendManager.Update();
			}
			break;
		case STATE.NETWORK_FRIEND_02:
			{
				BIJSNS sns = mSNS;
				if (mFriendManager != null)
				{
					if (mFriendManager.IsDataModified)
					{
						mGame.SaveOptions();
						mGame.Save();
					}
					if (mFriendManager.NewAddedGameFriendCount > 0)
					{
						int num = mFriendManager.NewAddedGameFriendCount;
						ServerCram.SNSFriendAdd(1, num);
					}
				}
				Server.ManualConnecting = false;
				DoSNS(sns);
			}
			break;
		}
		mState.Update();
	}

	public void Init(MapPageData data)
	{
		mData = data;
	}
	public override void BuildDialog()
	{
		{
			//-------------더 이상 해금할 수 있는 로드 블록이 없을 때.
			if(mData.roadBlockLevel >= mGame.mPlayer.MaxLevel)
			{
				JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
				UIFont font = SDGraphics.LoadFont();

				string title = Localization.Get("RoadBlock_TitleMax");
				InitDialogFrame(DIALOG_SIZE.LARGE, DIALOG_STYLE.TITLED, title, 0.0f, "61");

				UISprite sprite = null;
				UILabel label = null;

				//------------
				sprite = Util.CreateSprite("Snoopy", this.gameObject, atlas);
				Util.SetSpriteInfo(sprite, "106", mBaseDepth + 3, new Vector3(0, -200, 0), Vector3.one, false);

				//------------
				label = Util.CreateLabel("Desc", this.gameObject, font);
				Util.SetLabelInfo(label, Localization.Get("RoadBlock_MaxDesc"), mBaseDepth + 4, new Vector3(0, -380, 0), 28, 0, 0, UIWidget.Pivot.Center);
				DialogBase.SetDialogLabelEffect(label);
			}
			else
			{
				IsRoadBlock = true;
				DateTime roadblockreachtimedt = mGame.mPlayer.RoadblockReachTime.AddSeconds(GameMain.GetRoadBlockOpenSecond());
				if (roadblockreachtimedt < mGame.mPlayer.LastReachRoadBlockOpenDate)
				{
					mGame.mPlayer.LastReachRoadBlockOpenDate = roadblockreachtimedt;
				}
				mGame.Save();

				NumberImageString nis = null;
				nis = Util.CreateGameObject("Num1", this.gameObject).AddComponent<NumberImageString>();
				nis.Init(1, 1, this.mBaseDepth + 3, 1.0f, UIWidget.Pivot.Center, false, false, 0); //center
				nis.transform.localPosition = new Vector3(-218.0f, -164.0f, 0.0f);
				nis.SetColor(Color.white);

				nis = Util.CreateGameObject("Num2", this.gameObject).AddComponent<NumberImageString>();
				nis.Init(1, 2, this.mBaseDepth + 3, 1.0f, UIWidget.Pivot.Center, false, false, 0);  //center, 기본값
				nis.transform.localPosition = new Vector3(-218.0f, -304.5f, 0.0f);
				nis.SetColor(Color.white);

				nis = Util.CreateGameObject("Num3", this.gameObject).AddComponent<NumberImageString>();
				nis.Init(1, 3, this.mBaseDepth + 3, 1.0f, UIWidget.Pivot.Center, false, false, 0);  //center, 기본값
				nis.transform.localPosition = new Vector3(-218.0f, -438.0f, 0.0f);
				nis.SetColor(Color.white);

				nis = Util.CreateGameObject("Num4", this.gameObject).AddComponent<NumberImageString>();
				nis.Init(1, 4, this.mBaseDepth + 3, 1.0f, UIWidget.Pivot.Center, false, false, 0);  //center, 기본값
				nis.transform.localPosition = new Vector3(-218.0f, -567.0f, 0.0f);
				nis.SetColor(Color.white);

				JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
				JALTAROImage localizeAtlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
				UIFont font = SDGraphics.LoadFont();
				string title = null;
				UISprite sprite = null;
				UILabel label = null;
				title = Localization.Get("RoadBlock_Title");
				InitDialogFrame(DIALOG_SIZE.XLARGE, DIALOG_STYLE.TITLED, title, 0.0f, "61");

				float firstStartY = -161.0f;
				float secondStartY = firstStartY - 142;
				float firstMsgBoxStartY = secondStartY - 133;

				//--------------시간으로 해금하기.
				//box
#if UNITY_INFINITY || SMART_PHONE_SMALL_S_PORTRAIT || TABLET_SMALL_S_PORTRAIT
				sprite = Util.CreateSprite("InnerBackGround", this.gameObject, atlas);
				Util.SetSpriteInfo(sprite, "429", mBaseDepth + 2, new Vector3(0, firstMsgBoxStartY, 0), Vector3.one, false);
				sprite.type = UIBasicSprite.Type.Sliced;
				sprite.SetDimensions(mDialogFrame.width - 50, 152);
				sprite.color = new Color(147 / 255.0f, 89 / 255.0f, 76 / 255.0f);
#else
				sprite = Util.CreateSprite("InnerBackGround", this.gameObject, atlas);
				Util.SetSpriteInfo(sprite, "429", mBaseDepth + 2, new Vector3(0, firstMsgBoxStartY, 0), Vector3.one, false);
				sprite.type = UIBasicSprite.Type.Sliced;
				sprite.SetDimensions(mDialogFrame.width - 50, 122);
				sprite.color = new Color(147 / 255.0f, 89 / 255.0f, 76 / 255.0f);
#endif
				//label
				label = Util.CreateLabel("RoadBlock_AnyOne_Info", this.gameObject, font);
				Util.SetLabelInfo(label, Localization.Get("RoadBlock_AnyOne_Info"), mBaseDepth + 3, new Vector3(0, -71f, 0),  30, 0, 0, UIWidget.Pivot.Center);
				SetDialogLabelEffect(label);
				label.color = Color.white;

				label = Util.CreateLabel("Desc", this.gameObject, font);
				Util.SetLabelInfo(label, Localization.Get("RoadBlock_CountDown_Info"), mBaseDepth + 3, new Vector3(-91, firstMsgBoxStartY+37f, 0), 26, 0, 0, UIWidget.Pivot.Center);
				SetDialogLabelEffect(label);
				label.color = Color.white;

				int daynum = 0;
				int hournum0 = 0;
				int hournum00 = 0;
				int minutenum0 = 0;
				int minutenum00 = 0;
				long betweenSec;
				DateTime startdt = mGame.mPlayer.LastReachRoadBlockOpenDate;
				betweenSec = DateTimeUtil.BetweenSeconds(DateTime.Now, startdt);
				lastbetweenSec = betweenSec;
				GetTimeNum(betweenSec, ref daynum, ref hournum0, ref hournum00, ref minutenum0, ref minutenum00);
				mLastDay = daynum;
				mLastHour0 = hournum0;
				mLastHour00 = hournum00;
				mLastMinute0 = minutenum0;
				mLastMinute00 = minutenum00;

				GameObject numberObject = Util.CreateGameObject("timeParent", this.gameObject);
				numberObject.transform.localPosition = new Vector3(0, firstMsgBoxStartY, 0);
				numberObject.transform.localScale = new Vector3(0.76f, 0.76f, 1.0f);

				//Day
				sprite = Util.CreateSprite("DayBG", numberObject, atlas);
				Util.SetSpriteInfo(sprite, "412", mBaseDepth + 3, new Vector3(-184, -18f, 0), Vector3.one, false);
				label = Util.CreateLabel("daynum", sprite.gameObject, font);
				Util.SetLabelInfo(label, daynum.ToString(), mBaseDepth + 4, new Vector3(0, 0, 0), 52, 0, 0, UIWidget.Pivot.Center);
				SetDialogLabelEffect(label);
				label.color = Def.DEFAULT_MESSAGE_COLOR;
				mDayImageNum = label;

				label = Util.CreateLabel("Day", numberObject, font);
				Util.SetLabelInfo(label, Localization.Get("RoadBlock_CountDown_Day"), mBaseDepth + 3, new Vector3(-133, -45f, 0), 28, 0, 0, UIWidget.Pivot.Center);
				SetDialogLabelEffect(label);
				label.color = Color.white;

				//Hour
				sprite = Util.CreateSprite("HourBG00", numberObject, atlas);
				Util.SetSpriteInfo(sprite, "412", mBaseDepth + 3, new Vector3(-80, -18f, 0), Vector3.one, false);
				label = Util.CreateLabel("hournum00", sprite.gameObject, font);
				Util.SetLabelInfo(label, hournum00.ToString(), mBaseDepth + 4, new Vector3(0, 0, 0), 52, 0, 0, UIWidget.Pivot.Center);
				SetDialogLabelEffect(label);
				label.color = Def.DEFAULT_MESSAGE_COLOR;
				mHour00ImageNum = label;


				sprite = Util.CreateSprite("HourBG0", numberObject, atlas);
				Util.SetSpriteInfo(sprite, "412", mBaseDepth + 3, new Vector3(-13, -18f, 0), Vector3.one, false);
				label = Util.CreateLabel("hournum0", sprite.gameObject, font);
				Util.SetLabelInfo(label, hournum0.ToString(), mBaseDepth + 4, new Vector3(0, 0, 0), 52, 0, 0, UIWidget.Pivot.Center);
				SetDialogLabelEffect(label);
				label.color = Def.DEFAULT_MESSAGE_COLOR;
				mHour0ImageNum = label;

				label = Util.CreateLabel("Hour", numberObject, font);
				Util.SetLabelInfo(label, Localization.Get("RoadBlock_CountDown_Hour"), mBaseDepth + 3, new Vector3(46, -45f, 0), 28, 0, 0, UIWidget.Pivot.Center);
				SetDialogLabelEffect(label);
				label.color = Color.white;

				//Minutes
				sprite = Util.CreateSprite("MinutesBG00", numberObject, atlas);
				Util.SetSpriteInfo(sprite, "412", mBaseDepth + 3, new Vector3(110, -18f, 0), Vector3.one, false);
				label = Util.CreateLabel("minutenum00", sprite.gameObject, font);
				Util.SetLabelInfo(label, minutenum00.ToString(), mBaseDepth + 4, new Vector3(0, 0, 0), 52, 0, 0, UIWidget.Pivot.Center);
				SetDialogLabelEffect(label);
				label.color = Def.DEFAULT_MESSAGE_COLOR;
				mMinute00ImageNum = label;

				sprite = Util.CreateSprite("MinutesBG0", numberObject, atlas);
				Util.SetSpriteInfo(sprite, "412", mBaseDepth + 3, new Vector3(177, -18f, 0), Vector3.one, false);
				label = Util.CreateLabel("minutenum0", sprite.gameObject, font);
				Util.SetLabelInfo(label, minutenum0.ToString(), mBaseDepth + 4, new Vector3(0, 0, 0), 52, 0, 0, UIWidget.Pivot.Center);
				SetDialogLabelEffect(label);
				label.color = Def.DEFAULT_MESSAGE_COLOR;
				mMinute0ImageNum = label;

				label = Util.CreateLabel("Minute", numberObject, font);
				Util.SetLabelInfo(label, Localization.Get("RoadBlock_CountDown_Minitue"), mBaseDepth + 3, new Vector3(228, -45f, 0), 28, 0, 0, UIWidget.Pivot.Center);
				SetDialogLabelEffect(label);
				label.color = Color.white;

				//----------------젬으로 해금하기
				//box
#if UNITY_INFINITY || SMART_PHONE_SMALL_S_PORTRAIT || TABLET_SMALL_S_PORTRAIT
				sprite = Util.CreateSprite("InnerBackGround", this.gameObject, atlas);
				Util.SetSpriteInfo(sprite, "429", mBaseDepth + 2, new Vector3(0, firstStartY, 0), Vector3.one, false);
				sprite.type = UIBasicSprite.Type.Sliced;
				sprite.SetDimensions(mDialogFrame.width - 50, 156);
				sprite.color = new Color(147 / 255.0f, 89 / 255.0f, 76 / 255.0f);

				//button
				UIImageButton  button = Util.CreateJellyImageButton("SDUnlock", this.gameObject, localizeAtlas);
				Util.SetImageButtonInfo(button, "51", "51", "51", mBaseDepth + 3, new Vector3(110 - 140, firstStartY - 21, 0), Vector3.one);
				Util.AddImageButtonMessage(button, this.gameObject, "OnSDUnlockPushed", UIButtonMessage.Trigger.OnClick);

				//label
				label = Util.CreateLabel("Price", button.gameObject, font);
				Util.SetLabelInfo(label, "" + mData.roadBlockSD, mBaseDepth + 4, new Vector3(136, 0, 0), 28, 0, 0, UIWidget.Pivot.Center);
				SetDialogLabelEffect(label);
				if (mData.roadBlockSD > mGame.mPlayer.Dollar)
				{
					label.color = new Color(1.0f, 0.1f, 0.1f);
				}
				else
				{
					label.color = Def.DEFAULT_MESSAGE_COLOR;
				}
				mJemNumLabel = label;

				//----------------------티켓으로 해금하기.
				sprite = Util.CreateSprite("InnerBackGround", this.gameObject, atlas);
				Util.SetSpriteInfo(sprite, "429", mBaseDepth + 2, new Vector3(0, secondStartY, 0), Vector3.one, false);
				sprite.type = UIBasicSprite.Type.Sliced;
				sprite.SetDimensions(mDialogFrame.width - 50, 156);
				sprite.color = new Color(147 / 255.0f, 89 / 255.0f, 76 / 255.0f);

				//button
				button = Util.CreateJellyImageButton("LoadBlockTicketUnlock", this.gameObject, localizeAtlas);
				Util.SetImageButtonInfo(button, "72", "72", "72", mBaseDepth + 3, new Vector3(110 - 140, secondStartY - 4.5f, 0), Vector3.one);
				Util.AddImageButtonMessage(button, this.gameObject, "OnRBTUnlockPushed", UIButtonMessage.Trigger.OnClick);

				mTicketButton = button;

				//label
				label = Util.CreateLabel("Price", button.gameObject, font);
				Util.SetLabelInfo(label, "" + mData.roadBlockRBT, mBaseDepth + 4, new Vector3(136, 0, 0), 28, 0, 0, UIWidget.Pivot.Center);
				SetDialogLabelEffect(label);
				if (mData.roadBlockRBT > mGame.mPlayer.RoadBlockTicket)
				{
					label.color = new Color(1.0f, 0.1f, 0.1f);
				}
				else
				{
					label.color = Def.DEFAULT_MESSAGE_COLOR;
				}
				mTicketNumLabel = label;
#else
				sprite = Util.CreateSprite("InnerBackGround", this.gameObject, atlas);
				Util.SetSpriteInfo(sprite, "429", mBaseDepth + 2, new Vector3(-1.59f, firstStartY, 0), Vector3.one, false);
				sprite.type = UIBasicSprite.Type.Sliced;
				sprite.SetDimensions(mDialogFrame.width - 50, 138);
				sprite.color = new Color(147 / 255.0f, 89 / 255.0f, 76 / 255.0f);

				//button
				UIImageButton  button = Util.CreateJellyImageButton("SDUnlock", this.gameObject, localizeAtlas);
				Util.SetImageButtonInfo(button, "51", "51", "51", mBaseDepth + 3, new Vector3(110 - 84, firstStartY - 7.5f, 0), Vector3.one);
				Util.AddImageButtonMessage(button, this.gameObject, "OnSDUnlockPushed", UIButtonMessage.Trigger.OnClick);

				//label
				label = Util.CreateLabel("Price", button.gameObject, font);
				Util.SetLabelInfo(label, "" + mData.roadBlockSD, mBaseDepth + 4, new Vector3(136, 0, 0), 28, 0, 0, UIWidget.Pivot.Center);
				SetDialogLabelEffect(label);
				if (mData.roadBlockSD > mGame.mPlayer.Dollar)
				{
					label.color = new Color(1.0f, 0.1f, 0.1f);
				}
				else
				{
					label.color = Def.DEFAULT_MESSAGE_COLOR;
				}
				mJemNumLabel = label;

				//----------------------티켓으로 해금하기.
				sprite = Util.CreateSprite("InnerBackGround", this.gameObject, atlas);
				
				Util.SetSpriteInfo(sprite, "429", mBaseDepth + 2, new Vector3(-1.59f, secondStartY, 0), Vector3.one, false);
				sprite.type = UIBasicSprite.Type.Sliced;
				sprite.SetDimensions(mDialogFrame.width - 50, 138);
				sprite.color = new Color(147 / 255.0f, 89 / 255.0f, 76 / 255.0f);

				//button
				button = Util.CreateJellyImageButton("LoadBlockTicketUnlock", this.gameObject, localizeAtlas);
				Util.SetImageButtonInfo(button, "72", "72", "72", mBaseDepth + 3, new Vector3(110 - 84, secondStartY - 4.5f, 0), Vector3.one);
				Util.AddImageButtonMessage(button, this.gameObject, "OnRBTUnlockPushed", UIButtonMessage.Trigger.OnClick);

				mTicketButton = button;

				//label
				label = Util.CreateLabel("Price", button.gameObject, font);
				Util.SetLabelInfo(label, "" + mData.roadBlockRBT, mBaseDepth + 4, new Vector3(136, 0, 0), 28, 0, 0, UIWidget.Pivot.Center);
				SetDialogLabelEffect(label);
				if (mData.roadBlockRBT > mGame.mPlayer.RoadBlockTicket)
				{
					label.color = new Color(1.0f, 0.1f, 0.1f);
				}
				else
				{
					label.color = Def.DEFAULT_MESSAGE_COLOR;
				}
				mTicketNumLabel = label;
#endif
				//-------------------------스타로 해금하기.
				mStarNum = mGame.mPlayer.GotMapStars(mData.roadBlockLevel);

				//---------------------------페이스북 도움 해금하기
				float firstFriendPositionY = -647;
				if (GameMain.USE_FACEBOOK)
				{
					//label
					label = Util.CreateLabel("FriendDesc", this.gameObject, font);
					Util.SetLabelInfo(label, string.Format(Localization.Get("RoadBlock_CountDown_Desc"), mData.roadBlockFriend), mBaseDepth + 3, new Vector3(10, firstFriendPositionY, 0), 22, 0, 0, UIWidget.Pivot.Center);
					SetDialogLabelEffect(label);
					label.color = Color.white;

					//anounce icon
					sprite = Util.CreateSprite("HelperFriend", this.gameObject, localizeAtlas);
					Util.SetSpriteInfo(sprite, "99", mBaseDepth + 3, new Vector3(-119, firstFriendPositionY-64, 0), Vector3.one, false);

#if UNITY_INFINITY || SMART_PHONE_SMALL_S_PORTRAIT || TABLET_SMALL_S_PORTRAIT
					sprite = Util.CreateSprite("InnerBackGround_Friend", this.gameObject, atlas);
					Util.SetSpriteInfo(sprite, "429", mBaseDepth + 2, new Vector3(0, firstFriendPositionY+17, 0), Vector3.one, false);
					sprite.type = UIBasicSprite.Type.Sliced;
					sprite.SetDimensions(mDialogFrame.width - 50, 322);
					sprite.color = new Color(147 / 255.0f, 89 / 255.0f, 76 / 255.0f);
#else
					//BG
					sprite = Util.CreateSprite("InnerBackGround_Friend", this.gameObject, atlas);
					Util.SetSpriteInfo(sprite, "429", mBaseDepth + 2, new Vector3(0, firstFriendPositionY + 17, 0), Vector3.one, false);
					sprite.type = UIBasicSprite.Type.Sliced;
					sprite.SetDimensions(mDialogFrame.width - 50, 262);
					sprite.color = new Color(147 / 255.0f, 89 / 255.0f, 76 / 255.0f);
#endif
					//Border

					sprite = Util.CreateSprite("Border", this.gameObject, atlas);
#if UNITY_INFINITY || SMART_PHONE_SMALL_S_PORTRAIT || TABLET_SMALL_S_PORTRAIT
					Util.SetSpriteInfo(sprite, "413", mBaseDepth + 3, new Vector3(0, -547f, 0), Vector3.one, false);
#else
					Util.SetSpriteInfo(sprite, "413", mBaseDepth + 3, new Vector3(0, firstFriendPositionY - 91, 0), Vector3.one, false);
#endif
					//Button
					button = Util.CreateJellyImageButton("FriendUnlock", this.gameObject, localizeAtlas);
					Util.SetImageButtonInfo(button, "52", "52", "52", mBaseDepth + 3, new Vector3(110 - 84, firstFriendPositionY + 75, 0), Vector3.one);
					Util.AddImageButtonMessage(button, this.gameObject, "OnFriendUnlockPushed", UIButtonMessage.Trigger.OnClick);

					mFriendNum = 0;
					{
						if (mGame.mPlayer.Gifts.Count > 0)
						{
							foreach (GiftItem gift in mGame.mPlayer.Gifts.Values)
							{
								if (gift.GiftKind == GiftKind.ITEM &&
									gift.ItemKind == 4 &&
									gift.ItemID == mData.roadBlockLevel)
								{
									mFriendNum += gift.Quantity;
								}
							}
						}
					}

					Vector3 iconScale = new Vector3(0.5f, 0.5f, 1);
					int iconNum = Mathf.Min(mData.roadBlockFriend, 6);
					if (iconNum > 0)
					{
						Vector3[] tmpPos = new Vector3[iconNum];
						float subx = 60;
						float suby = 60;
						float offx = 62;
						int icon_cul = 3;
						int icon_row = (iconNum - 1) / icon_cul + 1;

						for (int i = 0; i < icon_cul; ++i)
						{
							for (int j = 0; j < icon_row; ++j)
							{
								int pos = icon_cul * j + i;
								if (pos >= tmpPos.Length)
								{
									continue;
								}
								tmpPos[pos] = new Vector3(offx + subx * i, firstFriendPositionY - 55 + suby * ((icon_row - 1) * 0.5f - j), 0);
							}
						}

						///IconFrame
						for (int i = 0; i < iconNum; ++i)
						{
							sprite = Util.CreateSprite("FriendFrame" + i, this.gameObject, atlas);
							Util.SetSpriteInfo(sprite, "225", mBaseDepth + 5, tmpPos[i], iconScale, false);
						}

						int fillCount = 0;
						if (mGame.mPlayer.Gifts.Count > 0)
						{
							foreach (GiftItem gift in mGame.mPlayer.Gifts.Values)
							{
								if (gift == null)
								{
									continue;
								}
								if (gift.GiftKind == GiftKind.ITEM &&
									gift.ItemKind == 4 &&
									gift.ItemID == mData.roadBlockLevel)
								{
									MyFriend friend = null;
									mGame.mOptions.Friends.TryGetValue(gift.FromID, out friend);
									for (int i = 0; i < gift.Quantity; ++i)
									{
										bool isTextureIcon = false;
										if (friend != null && friend.Icon != null)
										{
											UITexture tex = Util.CreateGameObject("Icon", this.gameObject).AddComponent<UITexture>();
											tex.depth = mBaseDepth + 4;
											tex.transform.localPosition = tmpPos[fillCount];
											tex.transform.localScale = iconScale;

											tex.mainTexture = friend.Icon;
											isTextureIcon = true;

										}
										if (isTextureIcon == false)
										{
											sprite = Util.CreateSprite("Icon", this.gameObject, atlas);
											if (gift.GiftSource == GiftSource.SUPPORT || gift.GiftSource == GiftSource.CAMPAIGN)
											{
												Util.SetSpriteInfo(sprite, "223", mBaseDepth + 4, tmpPos[fillCount], iconScale, false);
											}
											else
											{
												Util.SetSpriteInfo(sprite, "175", mBaseDepth + 4, tmpPos[fillCount], iconScale, false);
											}
										}
										++fillCount;
										if (fillCount >= iconNum)
										{
											break;
										}
									}
									if (fillCount >= iconNum)
									{
										break;
									}
								}
							}
						}
						for (int i = fillCount; i < iconNum; ++i)
						{
							sprite = Util.CreateSprite("Icon", this.gameObject, atlas);
							Util.SetSpriteInfo(sprite, "430", mBaseDepth + 4, tmpPos[i], iconScale, false);
						}
					}
				}
			}

			CreateCancelButton("OnCancelPushed");
		}
	}

	private void TutorialStartSub_Message(Def.TUTORIAL_INDEX index)
	{
		mbIsTutorial = true;

		mGame.mTutorial.TutorialStart(index);

		if (Def.TUTORIAL_START_DATA[(int)index].messageDisp == true)
		{
			TutorialMessageDialog dialog = Util.CreateGameObject("TutMessageDialog", this.transform.parent.gameObject).AddComponent<TutorialMessageDialog>();
			dialog.Init(index, 0.0f, -90, Def.TUTORIAL_START_DATA[(int)index].showSkip,
				Def.TUTORIAL_START_DATA[(int)index].isNext(), false);
			dialog.SetDarkFilterFlag(false);
			dialog.SetBaseDepth(mBaseDepth + 10);
			dialog.SetClosedCallback(OnTutorialFinished);

			if (mTutoFilter == null)
			{
				//Filter
				JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.FADE);
				mTutoFilter = Util.CreateSprite("Filter", this.gameObject, atlas);
				Util.SetSpriteInfo(mTutoFilter, "2", mBaseDepth + 9, Vector3.zero, Vector3.one, false);
				mTutoFilter.type = UIBasicSprite.Type.Sliced;
				mTutoFilter.SetDimensions(3000, 3000);
				mTutoFilter.color = new Color(0.0f, 0.0f, 0.0f, 0.65f);
				NGUITools.AddWidgetCollider(mTutoFilter.gameObject);
			}
		}

		switch (index)
		{
		case Def.TUTORIAL_INDEX.ROADBLOCK_RENEW_MAP2_0:
		case Def.TUTORIAL_INDEX.ROADBLOCK_RENEW_MAP4_0:
		case Def.TUTORIAL_INDEX.ROADBLOCK_RENEW_MAP6_0:
		case Def.TUTORIAL_INDEX.ROADBLOCK_RENEW_MAP8B_0:
			mGame.mPlayer.AddRoadBlockTicket(1);
			UpdateRBTicketLabel();
			break;

		case Def.TUTORIAL_INDEX.ROADBLOCK_RENEW_MAP2_3:
		case Def.TUTORIAL_INDEX.ROADBLOCK_RENEW_MAP4_1:
		case Def.TUTORIAL_INDEX.ROADBLOCK_RENEW_MAP6_1:
		case Def.TUTORIAL_INDEX.ROADBLOCK_RENEW_MAP8B_4:
			mGame.mTutorial.SetTutorialFinger(this.gameObject, mTicketButton.gameObject, Def.DIR.NONE);
			if (mTutoFilter != null)
			{
				Destroy(mTutoFilter.gameObject);
				mTutoFilter = null;
			}
			break;
		}

	}

	public void OnTutorialFinished(Def.TUTORIAL_INDEX index, TutorialMessageDialog.SELECT_ITEM selectItem)
	{
		mGame.mTutorial.TutorialComplete(index);

		mGame.mTutorial.DeleteTutorialArrow();
		mGame.mTutorial.DeleteTutorialAllow2();
		mGame.mTutorial.DeleteTutorialFinger();
		mGame.mTutorial.DeleteTutorialFinger2();

		if (selectItem == TutorialMessageDialog.SELECT_ITEM.SKIP)
		{
			index = mGame.mTutorial.TutorialSkip(index);
		}

		if (Def.TUTORIAL_START_DATA[(int)index].nextIndex == Def.TUTORIAL_INDEX.NONE)
		{
			if (mTutoFilter != null)
			{
				Destroy(mTutoFilter.gameObject);
				mTutoFilter = null;
			}

			if(IsRoadBlock)
				IsCanOpen = true;

			mbIsTutorial = false;
		}
		else
		{
			TutorialStartSub_Message(Def.TUTORIAL_START_DATA[(int)index].nextIndex);
		}
	}
	//------------
	public override void OnOpenFinished()
	{
		if (mData.roadBlockLevel != mGame.mPlayer.MaxLevel)
		{
			int tutorialpassedLevel = mGame.mPlayer.LastDispedRoadBlockTutorialLevel;
			if (mGame.mPlayer.LastDispedRoadBlockTutorialLevel < mData.roadBlockLevel)
			{
				mGame.mPlayer.LastDispedRoadBlockTutorialLevel = mData.roadBlockLevel;
			}

			//------------------
			DailyCampaignEntry freeRoadBlock = mGame.GetDailyCampaignFreeRB();
			if (mData.pageIndex == 1 &&
				mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.ROADBLOCK_RENEW_MAP2_0))
			{
				TutorialStart(Def.TUTORIAL_INDEX.ROADBLOCK_RENEW_MAP2_0);
			}
			else if (mData.pageIndex == 3 &&
					mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.ROADBLOCK_RENEW_MAP4_0))
			{
				TutorialStart(Def.TUTORIAL_INDEX.ROADBLOCK_RENEW_MAP4_0);
			}
			else if (mData.pageIndex == 5 &&
					mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.ROADBLOCK_RENEW_MAP6_0))
			{
				TutorialStart(Def.TUTORIAL_INDEX.ROADBLOCK_RENEW_MAP6_0);
			}
			else if (mData.pageIndex == 7 &&
					mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.ROADBLOCK_RENEW_MAP8B_0))
			{
				TutorialStart(Def.TUTORIAL_INDEX.ROADBLOCK_RENEW_MAP8B_0);
			}
			else if (freeRoadBlock != null)
			{
				TutorialStart(Def.TUTORIAL_INDEX.ROADBLOCK_FREE_OPNE_0);
				IsFreeOpen = true;
				mDailyCampaignFreeRoadBlock = freeRoadBlock;
			}
			else if (tutorialpassedLevel < mData.roadBlockLevel)
			{
				TutorialStart(Def.TUTORIAL_INDEX.ROADBLOCK_GENERAL_0);
			}
			else if (IsRoadBlock == true)
			{
				IsCanOpen = true;
				if (lastbetweenSec <= 0)
				{
					TimeUnlock();
				}
			}
		}
	}
	private void TutorialStart(Def.TUTORIAL_INDEX index)
	{
		TutorialStartSub_Message(index);
	}
	public override void OnCloseFinished()
	{
		if (mCallback != null)
		{
			mCallback(mSelectItem);
		}
		UnityEngine.GameObject.Destroy(base.gameObject);
	}

	public override void OnBackKeyPress()
	{
		OnCancelPushed(null);
	}

	public void OnRewardPushed()
	{
		if (GetBusy())
		{
			return;
		}

		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		if(mbIsTutorial == true)
		{
			return;
		}

		RoadBlockRewardDialog dialog = Util.CreateGameObject("RoadBlockRewardDialog", this.transform.parent.gameObject).AddComponent<RoadBlockRewardDialog>();
		dialog.Init(mData, OnRoadBlockRewardDialogClosed);
		dialog.SetBaseDepth(this.mBaseDepth + 10);
		mState.Reset(STATE.WAIT, true);
	}

	private void UpdateRBTicketLabel()
	{
		if (mTicketNumLabel != null)
		{
			if (mData.roadBlockRBT > mGame.mPlayer.RoadBlockTicket)
			{
				mTicketNumLabel.color = new Color(1.0f, 0.1f, 0.1f);
			}
			else
			{
				mTicketNumLabel.color = Def.DEFAULT_MESSAGE_COLOR;
			}
		}
	}

	public void OnRoadBlockRewardDialogClosed()
	{
		mState.Change(STATE.MAIN);
		if (mTicketNumLabel != null)
		{
			UpdateRBTicketLabel();
		}

		if (mJemNumLabel != null)
		{
			if (mData.roadBlockSD > mGame.mPlayer.Dollar)
			{
				mJemNumLabel.color = new Color(1.0f, 0.1f, 0.1f);
			}
			else
			{
				mJemNumLabel.color = Def.DEFAULT_MESSAGE_COLOR;
			}
		}
	}

	public void OnSDPushed(GameObject go)
	{
		if (GetBusy())
		{
			return;
		}

		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		if(mbIsTutorial == true)
		{
			return;
		}

		PurchaseDialog dialog = Util.CreateGameObject("PurchasDialog", this.transform.parent.gameObject).AddComponent<PurchaseDialog>();
		dialog.SetBaseDepth(70);
		dialog.SetClosedCallback(OnPurchaseDialogClosed);
		mState.Reset(STATE.WAIT, true);
	}
	public void OnPurchaseDialogClosed()
	{
		UILabel label = null;
		label = mJemNumLabel;
		if (label != null)
		{
			if (mData.roadBlockSD > mGame.mPlayer.Dollar)
			{
				label.color = new Color(1.0f, 0.1f, 0.1f);
			}
			else
			{
				label.color = Def.DEFAULT_MESSAGE_COLOR;
			}
		}
		mState.Change(STATE.MAIN);
	}

	public void OnSDUnlockPushed()
	{
		if (GetBusy())
		{
			return;
		}

		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		if(mbIsTutorial == true)
		{
			return;
		}

		if (mData.roadBlockSD > mGame.mPlayer.Dollar)
		{
			ConfirmDialog dialog = Util.CreateGameObject("ConfirmDialog", this.transform.parent.gameObject).AddComponent<ConfirmDialog>();
			dialog.Init(Localization.Get("NoMoreSD_Title"), Localization.Get("NoMoreSD_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO);
			dialog.SetClosedCallback(OnSDConfirmClosed);
			dialog.SetBaseDepth(this.mBaseDepth + 10);
			mState.Reset(STATE.WAIT, true);
		}
		else
		{
			int beforeCharge = mGame.mPlayer.MasterCurrency;
			mGame.mPlayer.SubDollar(mData.roadBlockSD);

			// market報告
			int rlevel = mData.roadBlockLevel;
			string place = "RoadblockUnlock." + rlevel;
			SingletonMonoBehaviour<Marketing>.Instance.Spend(place, "Gem", 1, mData.roadBlockSD);
			mGame.CramSpendGem(Def.GEM_SPEND_KIND.ROADBLOCK_OPEN, beforeCharge, mData.roadBlockSD);

			mSelectItem = SELECT_ITEM.CLEAR;
			Close();
		}
	}
	public void OnSDConfirmClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if (item == ConfirmDialog.SELECT_ITEM.YES)
		{
			PurchaseDialog dialog = Util.CreateGameObject("PurchasDialog", this.transform.parent.gameObject).AddComponent<PurchaseDialog>();
			dialog.SetBaseDepth(mBaseDepth + 10);
			dialog.SetClosedCallback(OnPurchaseDialogClosed);
		}
		else
		{
			mState.Change(STATE.MAIN);
		}
	}

	//티켓으로 해금하기
	public void OnRBTUnlockPushed()
	{
		if (GetBusy())
		{
			return;
		}

		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		bool IsRoadblockTutorial = false;

		if(mbIsTutorial == true)
		{
			switch(mGame.mTutorial.mCurrentTutorial)
			{
			case Def.TUTORIAL_INDEX.ROADBLOCK_RENEW_MAP2_3:
			case Def.TUTORIAL_INDEX.ROADBLOCK_RENEW_MAP4_1:
			case Def.TUTORIAL_INDEX.ROADBLOCK_RENEW_MAP6_1:
			case Def.TUTORIAL_INDEX.ROADBLOCK_RENEW_MAP8B_4:
				IsRoadblockTutorial = true;
				break;
			}

			if(IsRoadblockTutorial == false)
				return;
		}

		if (mData.roadBlockRBT > mGame.mPlayer.RoadBlockTicket)
		{
			ConfirmDialog dialog = Util.CreateGameObject("ConfirmDialog", this.transform.parent.gameObject).AddComponent<ConfirmDialog>();
			dialog.Init(Localization.Get("NoMoreRBT_Title"), Localization.Get("NoMoreRBT_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, DIALOG_SIZE.MEDIUM);
			dialog.SetClosedCallback(OnRBTConfirmClosed);
			dialog.SetBaseDepth(this.mBaseDepth + 10);
			mState.Reset(STATE.WAIT, true);
		}
		else
		{
			mGame.mPlayer.SubRoadBlockTicket(mData.roadBlockRBT);
			mSelectItem = SELECT_ITEM.CLEAR;
			if (IsRoadblockTutorial == true)
			{
				OnTutorialFinished(mGame.mTutorial.mCurrentTutorial, TutorialMessageDialog.SELECT_ITEM.TAP);
			}

			Close();
		}
	}
	public void OnRBTConfirmClosed(ConfirmDialog.SELECT_ITEM item)
	{
		mState.Change(STATE.MAIN);
	}

	//--------------------------------도움 해금하기
	public void OnFriendUnlockPushed()
	{
		if (GetBusy())
		{
			return;
		}

		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		if(mbIsTutorial == true)
		{
			return;
		}

		if (mData.roadBlockFriend > mFriendNum)
		{
			ShowRoadBlockHelpDialog();
		}
		else
		{
			mSelectItem = SELECT_ITEM.CLEAR;
			Close();
		}
	}

	public void ShowRoadBlockHelpDialog()
	{
		BIJSNS sns = SocialManager.Instance[SNS.Facebook];
		if (sns != null)
		{
			mSNSCallCount = 0;
			DoSNS(sns);
		}
		else
		{
			JALTAROLog.W("Unknown SNS selected: " + SNS.Facebook);
		}
	}

	private void DoSNS(BIJSNS _sns)
	{
		mSNSCallCount++;
		try
		{
			mState.Reset(STATE.WAIT, true);
			mSNS = _sns;
			if (GameMain.IsSNSNeedLogin(_sns))
			{
				if (mSNSCallCount > 1)
				{
					SNSError(_sns);
				}
				else
				{
					JALTAROLog.W("Logged in firstly: " + _sns);
					mState.Change(STATE.NETWORK_LOGIN00);
				}
				return;
			}
			RoadBlockHelpDialog dlg = Util.CreateGameObject("RoadBlockHelpDialog", this.transform.parent.gameObject).AddComponent<RoadBlockHelpDialog>();
			dlg.SetBaseDepth(70);
			dlg.Init(mData);
			dlg.SetClosedCallback(OnRoadBlockHelpDialogClosed);
		}
		catch (Exception e)
		{
			JALTAROLog.W("Login failed by: " + _sns, e);
			mState.Change(STATE.MAIN);
		}
	}

	public void OnRoadBlockHelpDialogClosed()
	{
		mState.Change(STATE.MAIN);
	}

	private bool SNSError(BIJSNS _sns)
	{
		mState.Change(STATE.WAIT);

		GameObject parent = this.gameObject.transform.parent.gameObject;
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", parent).AddComponent<ConfirmDialog>();
		object[] forms = new object[1];
		forms[0] = Localization.Get("SNS_" + _sns.Kind);
		string desc = string.Format(Localization.Get("SNS_Login_Error_Desc"), forms);
		mConfirmDialog.Init(Localization.Get("SNS_Login_Error_Title"), desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY);
		mConfirmDialog.SetClosedCallback(OnSNSErrorDialogClosed);
		mConfirmDialog.SetBaseDepth(this.mBaseDepth + 70);
		return true;
	}

	private void OnSNSErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		mConfirmDialog = null;
		mState.Change(STATE.MAIN);
	}

	//--------시간으로 해금하기.
	public void TimeUnlock()
	{
		ConfirmDialog dialog = Util.CreateGameObject("ConfirmDialog", this.transform.parent.gameObject).AddComponent<ConfirmDialog>();
		dialog.Init(Localization.Get("RoadBlock_CountDown_Unlock_Title"), Localization.Get("RoadBlock_CountDown_Unlock_Message"), ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY);
		dialog.SetClosedCallback(OnTimeUnlockConfirmClosed);
		dialog.SetBaseDepth(this.mBaseDepth + 10);
		mState.Reset(STATE.WAIT, true);
	}

	public void OnTimeUnlockConfirmClosed(ConfirmDialog.SELECT_ITEM item)
	{
		mSelectItem = SELECT_ITEM.CLEAR;
		Close();
	}

	//-------------
	public void FreeUnlock()
	{
		mGame.mPlayer.DailyCampaignSaveData.AddNum(mDailyCampaignFreeRoadBlock.ID);
		ServerCram.UseDailyCampaign(mDailyCampaignFreeRoadBlock.ID, mGame.mPlayer.DailyCampaignSaveData.GetNum(mDailyCampaignFreeRoadBlock.ID), 9999, mDailyCampaignFreeRoadBlock.Value, mGame.mPlayer.mPurchaseSegment, mGame.mPlayer.CurrentEventID, mGame.mPlayer.CurrentLevel);

		mSelectItem = SELECT_ITEM.CLEAR;
		Close();
	}

	//-------------
	//별
	//-------------
	public void OnStarUnlockPushed()
	{
		if (GetBusy())
		{
			return;
		}

		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		if(mbIsTutorial == true)
		{
			return;
		}

		if (mData.roadBlockStar > mStarNum)
		{
			ConfirmDialog dialog = Util.CreateGameObject("ConfirmDialog", this.transform.parent.gameObject).AddComponent<ConfirmDialog>();
			dialog.Init(Localization.Get("RoadBlockStar_NgTitle"), Localization.Get("RoadBlockStar_NgDesc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY);
			dialog.SetClosedCallback(OnStarConfirmClosed);
			dialog.SetBaseDepth(this.mBaseDepth + 10);
			mState.Reset(STATE.WAIT, true);
		}
		else
		{
			mSelectItem = SELECT_ITEM.CLEAR;
			Close();
		}
	}
	public void OnStarConfirmClosed(ConfirmDialog.SELECT_ITEM item)
	{
		mState.Change(STATE.MAIN);
	}
	//-------------
	public void OnCancelPushed(GameObject go)
	{
		if (GetBusy())
		{
			return;
		}

		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		if(mbIsTutorial == true)
		{
			return;
		}

		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
		mSelectItem = SELECT_ITEM.CANCEL;
		Close();
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}

	public void GetTimeNum(long betweenSec, ref int daynum, ref int hournum0, ref int hournum00, ref int minutenum0, ref int minutenum00)
	{
		if (betweenSec <= 0) //1초 이상이면 올림 처리가 되어버리니 
		{
			betweenSec = 0;
		}
		else if (betweenSec % 60 > 0)
		{
			betweenSec += (60 - (betweenSec % 60));
		}

		TimeSpan elapsed = TimeSpan.FromSeconds(betweenSec);
		daynum = elapsed.Days % 10;

		int timeHour = elapsed.Hours;
		hournum0 = timeHour % 10;
		hournum00 = (timeHour / 10) % 10;

		int timeMinute = elapsed.Minutes;
		minutenum0 = timeMinute % 10;
		minutenum00 = (timeMinute / 10) % 10;
	}

	private bool IsCanGetItem(MapPageData mapData)
	{
		int got_star = mGame.mPlayer.GotMapStars(mapData);
		if (got_star >= mapData.roadBlockReward1Stars && mGame.mPlayer.IsGetedRoadBlockReward(mapData.pageIndex, 0) == false)
		{
			return true;
		}

		if (got_star >= mapData.roadBlockReward2Stars && mGame.mPlayer.IsGetedRoadBlockReward(mapData.pageIndex, 1) == false)
		{
			return true;
		}

		if (got_star >= mapData.roadBlockReward3Stars && mGame.mPlayer.IsGetedRoadBlockReward(mapData.pageIndex, 2) == false)
		{
			return true;
		}

		return false;
	}
}
