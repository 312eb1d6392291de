/*
 * Drives one room screen of a mission-mansion event. Init offsets every widget's depth and stores
 * the stage callback. UpdateDisplay then picks the room by theme ID, sets up the stage buttons
 * from the room and save data, and refreshes the owner and the lucky-booster controls. Coroutines
 * move Snoopy, play scenario talk line by line against the event dialog's message window, and
 * remove stage hints after three seconds. The animation flag and any open booster or confirm
 * dialog together make up busy, which blocks stage and booster taps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using SelvanoLib.Unity;


/// <summary>
/// MissionMansionルーム
/// </summary>
[RequireComponent(typeof(UIController))]
public class View_MissionMansionRoom : MonoBehaviour
{
	// ***************************************************************
	// メンバー変数

	private SeasonEvent6Dialog mEventDialog;
	private SeasonEvent6DialogInfo mDialogInfo;
	private MissionMansionRoomInfo mRoomInfo;
	private Event6SaveData mSaveData;
	private Dialog_MissionMansionMissionListMini mMissionList;
	[SerializeField]
	UIController mUIController;

	[SerializeField]
	private UISsSprite mSnoopy;
	[SerializeField]
	private UISsSprite mOwner;
	[SerializeField]
	private UISsSprite mCompleteAnime;
	[SerializeField]
	private GameObject mTalkBaloonR;
	[SerializeField]
	private UILabel mTalkTextR;
	[SerializeField]
	private GameObject mTalkBaloonL;
	[SerializeField]
	private UILabel mTalkTextL;
	[SerializeField]
	private GameObject mTalkTap;
	// ルームビュー
	[SerializeField]
	private GameObject mRoomParent;
	// ボタン配置親
	[SerializeField]
	private GameObject mButtonParentGO;
	// ステージボタン
	[SerializeField]
	private UIButton[] mStageButtons;
	// Snoopyのアニメ
	[SerializeField]
	private SsAnimation mSnoopyAnimeWait;
	[SerializeField]
	private SsAnimation mSnoopyAnimeWalk;
	[SerializeField]
	private SsAnimation mSnoopyAnimeClear;
	// ルームクリア報酬イメージGO
	[SerializeField]
	private GameObject mRoomRewardClearGO;
	[SerializeField]
	private GameObject mRoomRewardNotClearGO;
	// ルームクリア報酬アイコン
	[SerializeField]
	private UISprite mRoomRewardIcon;
	// ルームクリア報酬アイコン個数
	[SerializeField]
	private UILabel mRoomRewardIconNum;
	// ラッキーブースターボタン
	[SerializeField]
	private GameObject mLuckyBoostButtonGO;
	// ラッキーブースター残数表示
	[SerializeField]
	private GameObject mLuckyBoostCountGO;
	// iPhoneX用のアンカー
	[SerializeField]
	private UIAnchor[] miPhoneXAdjustAnchors;

	/// <summary>
	/// Depth added to every child widget in Init.
	/// </summary>
	public int mDepthOffset;
	/// <summary>
	/// Snoopy's scene position, captured in Awake. The walk-in animation restarts from it.
	/// </summary>
	public Vector3 mSnoopyInitPos;

	private ConfirmDialog mConfirmDialog;
	private BuyBoosterDialog mBuyBoosterDialog;
	/// <summary>
	/// True while a SnoopyWalk coroutine runs. It feeds both busy and IsAnimation.
	/// </summary>
	private bool animationplaying = false;

	/// <summary>
	/// Receives the stage index and stage info when a stage button is pushed.
	/// </summary>
	private System.Action<int, MissionMansionStageInfo> mPushStageButtonCallBack_ = null;

	public bool busy
	{
		get
		{
			// Either dialog reference stays non-null until that dialog's closed callback clears
			// it, so taps stay blocked while it is open.
			return animationplaying ||
				 mBuyBoosterDialog != null ||
				 mConfirmDialog != null;
		}
	}

	// ***************************************************************
	// UnityEngineデフォルト関数

	public void Awake()
	{
		if(mSnoopy != null)
		{
			mSnoopyInitPos = mSnoopy.transform.localPosition;
			// On the Aspect2_1 screen type, bottom-side anchors move 225 up and top-side anchors
			// move 180 down. Left, right and center sides are left as they are. All of this runs
			// only when mSnoopy is assigned.
			if(Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
			{
				for(int i = 0; i < miPhoneXAdjustAnchors.Length; ++i) {
					UIAnchor anchor = miPhoneXAdjustAnchors[i];
					if(anchor != null) {
						Vector2 offset = anchor.pixelOffset;
						switch(anchor.side) {
						case UIAnchor.Side.BottomLeft:
						case UIAnchor.Side.BottomRight:
						case UIAnchor.Side.Bottom:
							anchor.pixelOffset.Set(offset.x, offset.y + 225f);
							break;

						case UIAnchor.Side.TopLeft:
						case UIAnchor.Side.Top:
						case UIAnchor.Side.TopRight:
							anchor.pixelOffset.Set(offset.x, offset.y - 180f);
							break;
						}
					}
				}
			}
		}
	}

	public void OnDisable()
	{
		EraseRecommend();
		RecommendEraseRoutine = null;
	}

	// Use this for initialization
	void Start()
	{
	}

	//リソースロード　オブジェクト配置
	public void Init(SeasonEvent6Dialog _eventdialog, Dialog_MissionMansionMissionListMini _mlist, int _depthoffset, System.Action<int, MissionMansionStageInfo> _cb)
	{
		mEventDialog = _eventdialog;
		mDepthOffset = _depthoffset;

		// Includes inactive children, and adds to the current depth each time. Calling Init twice
		// therefore offsets twice.
		UIWidget[] mUIWidget = gameObject.GetComponentsInChildren<UIWidget>(true);
		foreach(UIWidget _w in mUIWidget)
		{
			_w.depth += mDepthOffset;
		}
		mPushStageButtonCallBack_ = _cb;
		mMissionList = _mlist;
	}

	//表示
	public void UpdateDisplay(SeasonEvent6DialogInfo _di, MissionMansionRoomInfo _missionMansionRoomInfo, Event6SaveData _e6sd)
	{
		mSaveData = _e6sd;
		mDialogInfo = _di;
		mRoomInfo = _missionMansionRoomInfo;
		// ルーム
		MissionMansionRoom[] _rooms = mRoomParent.GetComponentsInChildren<MissionMansionRoom>(true);
		// The room object is found by name. For example, theme ID 3 gives "Room03", and every
		// other room is deactivated.
		string _roomname = string.Format("Room{0:D2}", _missionMansionRoomInfo.mThemeID);
		for(int i = 0,max = _rooms.Length;i < max;i++)
		{
			MissionMansionRoom _mr = _rooms[i];
			if(_mr.name == _roomname)
			{
				_mr.gameObject.SetActive(true);
			}
			else
			{
				_mr.gameObject.SetActive(false);
			}
		}
		// ステージ
		if(mStageButtons != null)
		{
			int i = 0;
			// mStageButtons must hold at least as many buttons as the room has stage IDs, or
			// indexing throws. The remaining buttons are hidden by the next loop.
			for(int max = mRoomInfo.mPuzzleStageIDs.Count;i < max;i++)
			{
				mStageButtons[i].gameObject.SetActive(true);
				mStageButtons[i].GetComponent<JellyUIButton>().Reset();
				MissionMansionStageButton _msb = mStageButtons[i].gameObject.GetComponent<MissionMansionStageButton>();
				_msb.mMissionMansionStageInfo = _di.GetStageInfo(mRoomInfo.mPuzzleStageIDs[i]);
				_msb.mStageIndex = i;
				// Save data is looked up by room id and stage position. A missing entry counts as
				// not cleared.
				Event6SaveData.StageSaveData _ssd = _e6sd.GetStageSaveData(_missionMansionRoomInfo.id,i);
				if(_ssd != null && _ssd.Clear)
				{
					_msb.SetClear();
				}
				else
				{
					_msb.SetNormal();
				}
			}
			for(int max = mStageButtons.Length;i < max;i++)
			{
				mStageButtons[i].gameObject.SetActive(false);
			}
		}
		// オーナー
        if(mOwner != null)
        {
            MissionMansionOwner _owner = mOwner.GetComponent<MissionMansionOwner>();
            // The owner is shown with its character data and whether the room is fully closed.
            _owner.UpdateDisplay(_di.GetCharacterData(_missionMansionRoomInfo.mCharacterID),_e6sd.IsRoomAllClosed(_missionMansionRoomInfo.id));
        }
		// ラッキーブースターボタン
		UpdateLuckyBooster();
	}

	// 入場時演出
	public void PlayEnterAnime()
	{
		// オーナー
        if(mOwner != null)
        {
            MissionMansionOwner _owner = mOwner.GetComponent<MissionMansionOwner>();
			// Plays the tap animation, then switches the owner to its wait animation when that
			// animation finishes.
			_owner.PlayAnime(_owner.GetAnimeKindTap(), 1, true);
			_owner._sprite.AnimationFinished = (anime)=>{
				_owner.PlayAnime(_owner.GetAnimeKindWait(), 0, false);
			};
		}
	}

	// スヌーピー移動アニメーション
	public void StartSnoopyWalk(bool _in)
	{
		StartCoroutine(SnoopyWalk(_in));
	}

	// アニメーション中かどうか取得するメソッド
	public bool IsAnimation
	{
		get
		{
			return animationplaying;
		}
	}

	// スヌーピー移動アニメーションルーチン
	private IEnumerator SnoopyWalk(bool _in)
	{

		animationplaying = true;

		if(_in)
		{
			float waittime = 0.66f;
			// Walking in starts 200 units left of the initial position and tweens right by 200
			// over 0.66 s, facing forward.
			mSnoopy.transform.localPosition = mSnoopyInitPos;
			mSnoopy.gameObject.transform.localPosition += new Vector3(-200f, 0f, 0f);
			TweenUtil.MoveBy(mSnoopy.gameObject, new Vector3(200f, 0f, 0f), iTween.EaseType.linear, iTween.LoopType.none, waittime);
			mSnoopy.Animation = mSnoopyAnimeWalk;
			mSnoopy.PlayCount = 0;
			mSnoopy.Play();
			mSnoopy.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
			yield return new WaitForSeconds(waittime);
			mSnoopy.Animation = mSnoopyAnimeWait;
			mSnoopy.Play();
		}
		else
		{
			float waittime = 0.66f;
			TweenUtil.MoveBy(mSnoopy.gameObject, new Vector3(-200f, 0f, 0f), iTween.EaseType.linear, iTween.LoopType.none, waittime);
			mSnoopy.Animation = mSnoopyAnimeWalk;
			mSnoopy.PlayCount = 0;
			mSnoopy.Play();
			// Walking out tweens 200 units left and turns Snoopy 180° about Y. The wait animation
			// resumes after 1 s, not after the 0.66 s tween.
			mSnoopy.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
			yield return new WaitForSeconds(1f);
			mSnoopy.Animation = mSnoopyAnimeWait;
			mSnoopy.Play();
		}

		animationplaying = false;

		yield break;

	}

	/// <summary>
	/// ステージボタンPush
	/// </summary>
	/// <param name="_go"></param>
	public void OnStageButtonPushed(GameObject _go)
	{
		if(busy == true)
		{
			return;
		}

		// While the event dialog is busy, taps are accepted only when the reason is the tutorial.
		if(mEventDialog.GetBusy() && !mEventDialog.IsBusyReasonTutorial)
		{
			return;
		}
		MissionMansionStageButton _msb = _go.GetComponent<MissionMansionStageButton>();
		if(mPushStageButtonCallBack_ != null) {
			// The index and info come from what UpdateDisplay stored on the button.
			mPushStageButtonCallBack_.Invoke(_msb.mStageIndex, _msb.mMissionMansionStageInfo);
		}
	}

	public void SetStageButtonCallback(System.Action<int, MissionMansionStageInfo> _cb)
	{
		mPushStageButtonCallBack_ = _cb;
	}




	Coroutine RecommendEraseRoutine = null;

	/// <summary>
	/// 推奨要素の再生
	/// </summary>
	public void PlayRecommend(List<int> _recommendIdx)
	{
		EraseRecommend();
		// Stops the earlier timer so it cannot hide the new hints before their own three seconds
		// are up.
		if(RecommendEraseRoutine != null)
		{
			StopCoroutine(RecommendEraseRoutine);
			RecommendEraseRoutine = null;
		}
		if(_recommendIdx == null)
		{
			return;
		}
		foreach(int _r in _recommendIdx)
		{
			// Indices are 1-based: 1 highlights mStageButtons[0]. Values out of range are skipped.
			if(mStageButtons.Length > _r - 1 && _r - 1 >= 0)
			{
				UIButton _btn = mStageButtons[_r - 1];
				Transform _trans = _btn.transform.Find("Hintlabel");
				if(_trans != null)
				{
					_trans.gameObject.SetActive(true);
					_trans.transform.localScale = Vector3.one;
					// Pulses the hint label between scale 1 and 1.25 in a 0.3 s ping-pong.
					TweenUtil.ScaleTo(_trans.gameObject, new Vector3(1.25f, 1.25f, 1f), iTween.EaseType.linear, iTween.LoopType.pingPong, 0.3f, 0.01f);
				}
			}
		}
		RecommendEraseRoutine = StartCoroutine(RecommendErase());
	}

	/// <summary>
	/// 推奨要素を消す
	/// </summary>
	private void EraseRecommend()
	{
		foreach(UIButton _btn in mStageButtons)
		{
			Transform _trans = _btn.transform.Find("Hintlabel");
			if(_trans != null)
			{
				// Stops the pulse and restores scale 1 before hiding, so a later PlayRecommend
				// starts from a known state.
				TweenUtil.Stop(_trans.gameObject);
				_trans.transform.localScale = Vector3.one;
				_trans.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// 推奨要素を消すルーチン
	/// </summary>
	private IEnumerator RecommendErase()
	{
		yield return new WaitForSeconds(3f);
		EraseRecommend();
		yield break;
	}



	/********************************************/
	// ラッキーブースター

	/// <summary>
	/// ラッキーブースター更新
	/// </summary>
	public void UpdateLuckyBooster()
	{
		// When the player already owns EV6_REQUESTUP boosters, the count replaces the buy button.
		// Otherwise the button is offered and the count is hidden.
		int _boostnum = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.GetBoosterNum(Def.BOOSTER_KIND.EV6_REQUESTUP);
		if(_boostnum > 0)
		{
			SetLuckyButtonActive(false);
			mLuckyBoostCountGO.SetActive(true);
			MissionMansionUseBooster _mmub = mLuckyBoostCountGO.GetComponent<MissionMansionUseBooster>();
			_mmub.UpdateDisplay(_boostnum);
		}
		else
		{
			SetLuckyButtonActive(true);
			mLuckyBoostCountGO.SetActive(false);
		}
	}

	// 使用済みブースター破棄
	public void EraseLuckyBooster()
	{
		SetLuckyButtonActive(false);
		mLuckyBoostCountGO.SetActive(false);
	}

	private void SetLuckyButtonActive(bool active)
	{
		// The button is shown only when the save data allows it. This reads mSaveData, so
		// UpdateDisplay must have run first.
		if(active && !mSaveData.IsDispPreLuckyBooster())
		{
			active = false;
		}
		mLuckyBoostButtonGO.SetActive(active);
		// The JellyUIButton is reset whether the button ends up shown or hidden.
		mLuckyBoostButtonGO.GetComponent<JellyUIButton>().Reset();
	}

	public void OnLuckyBoostButtonPushed(GameObject _go)
	{
		if(busy == true)
		{
			return;
		}

		if(mEventDialog.GetBusy() && !mEventDialog.IsBusyReasonTutorial)
		{
			return;
		}
		// When a request exists that can use the booster, the buy dialog opens. Otherwise a
		// close-only notice opens. In both cases the mission list is hidden until the dialog
		// closes.
		if(mSaveData.IsExistBoosterValidRequest(mDialogInfo))
		{
			// ブースター購入ダイアログ
			mMissionList.gameObject.SetActive(false);
			mBuyBoosterDialog = Util.CreateGameObject("BuyBoosterDialog", transform.parent.gameObject)
				.AddComponent<BuyBoosterDialog>();
			mBuyBoosterDialog.Place = (int)ServerContinueParam.PlaceEnum.EVENT_FIELD;
			mBuyBoosterDialog.SetBaseDepth(100);
			mBuyBoosterDialog.Init(Def.BOOSTER_KIND.EV6_REQUESTUP, false);
			mBuyBoosterDialog.SetClosedCallback(
				(BuyBoosterDialog.SELECT_ITEM i, Def.BOOSTER_KIND k) =>
				{
					// Clearing the reference releases busy. The booster display is refreshed in
					// case a purchase changed the count.
					mBuyBoosterDialog = null;
					UpdateLuckyBooster();
					mMissionList.gameObject.SetActive(true);
				}
			);
		}
		else
		{
			// ブースター購入出来ない通知ダイアログ
			mMissionList.gameObject.SetActive(false);
			ConfirmDialog _cd = Util.CreateGameObject("ConfirmDialog", transform.parent.gameObject).AddComponent<ConfirmDialog>();
			string message = string.Format(Localization.Get("Booster12_CanNotBuyDesc"));
			_cd.Init(
				Localization.Get("Booster12_CanNotBuyTitle"),
				message,
				ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY,
				true
			);
			_cd.SetClosedCallback((ConfirmDialog.SELECT_ITEM item) => {
				mConfirmDialog = null;
				mMissionList.gameObject.SetActive(true);
			});
			_cd.SetBaseDepth(100);
			mConfirmDialog = _cd;
		}
	}



	/********************************************/
	// ストーリー


	/// <summary>
	/// ストーリー再生
	/// </summary>
	public void PlayTalk(MissionMansionScenarioSequence _mmss)
	{
		StartCoroutine(PlayTalkRoutine(_mmss));
	}

	private bool talking = false;
	public bool IsTalking
	{
		get
		{
			return talking;
		}
	}
	private bool talktapped = false;
	/// <summary>
	/// ストーリー再生ルーチン
	/// </summary>
	/// <param name="_mmss"></param>
	/// <returns></returns>
	private IEnumerator PlayTalkRoutine(MissionMansionScenarioSequence _mmss)
	{
		// The owner's finished callback returns it to the wait animation after every one-shot
		// animation.
		List<MissionMansionScenarioInfo>.Enumerator _enumerator = _mmss.words.GetEnumerator();
		MissionMansionOwner owner = mOwner.GetComponent<MissionMansionOwner>();
		SsAnimation _anime = null;
		owner._sprite.AnimationFinished = (anime)=>{
			owner.PlayAnime(owner.GetAnimeKindWait(), 0, false);
		};
		MissionMansionScenarioInfo _mmsi = null;
		// Captured by the finished callback below, which clears it and hides the overlay when the
		// complete animation ends.
		bool completeanime = false;
		mCompleteAnime.AnimationFinished = (anime)=>{
			mCompleteAnime.gameObject.SetActive(false);
			completeanime = false;
		};
		owner._sprite.ZBufferWriteEnable = true;
		owner._sprite.ZTestMode = 0.98f;
		owner._sprite.ZTestModeEffect = false;
		mCompleteAnime.ZBufferWriteEnable = true;
		mCompleteAnime.ZTestMode = 0.99f;
		mCompleteAnime.ZTestModeEffect = false;
		owner._sprite.effectModeFlag = 1 <<(int)SpriteRoot.SHADER_PARAM.ONLY_Z_DEPTH;
		mCompleteAnime.effectModeFlag = 1 <<(int)SpriteRoot.SHADER_PARAM.ONLY_Z_DEPTH;
		while(_enumerator.MoveNext())
		{
			_mmsi = _enumerator.Current;
			// A Walk pre-animation walks Snoopy out and waits for it to finish before the line is
			// shown.
			if(_mmsi.mPreSnoopyAnime == MissionMansionScenarioInfo.SnoopyAnimeKind.Walk)
			{
				StartSnoopyWalk(false);
				while(IsAnimation)
				{
					yield return null;
				}
			}
			// ペット再生
			if(_mmsi.mPostOwnerAnime == MissionMansionScenarioInfo.OwnerAnimeKind.Happy)
			{
				owner.PlayAnime(owner.GetAnimeKindTap(), 1, true);
				completeanime = true;
			}
			else if(_mmsi.mPostOwnerAnime == MissionMansionScenarioInfo.OwnerAnimeKind.Anger)
			{
				owner.PlayAnime(owner.GetAnimeKindSad(), owner.GetLoopnumSad(), false);
				completeanime = false;
			}
			else if(_mmsi.mPostOwnerAnime == MissionMansionScenarioInfo.OwnerAnimeKind.Fun)
			{
				owner.PlayAnime(owner.GetAnimeKindWait(), owner.GetLoopnum2(), true);
				completeanime = false;
			}
			else if(_mmsi.mPostOwnerAnime == MissionMansionScenarioInfo.OwnerAnimeKind.Wait)
			{
				owner.PlayAnime(owner.GetAnimeKindWait(), 0, false);
				completeanime = false;
			}
			if(completeanime)
			{
				mCompleteAnime.gameObject.SetActive(true);
				mCompleteAnime.Play();
			}
			// スヌーピーも再生
			if(_mmsi.mPostSnoopyAnime == MissionMansionScenarioInfo.SnoopyAnimeKind.Walk)
			{
				StartSnoopyWalk(true);
				while(IsAnimation)
				{
					yield return null;
				}
			}
			yield return null;
			// トーキング
			{
				bool left = false;
				// Only the first line waits for the event dialog's message window and its timeline
				// message. Timeline parsing is then switched off until the sequence ends.
				if(talking == false)
				{
					while(!mEventDialog.IsActiveMessageWindow)
					{
						yield return null;
					}
					mEventDialog.SetTimeLineParseFlag(false);
					while(!mEventDialog.IsEndTimeLineWindowMessage)
					{
						yield return null;
					}
				}
				talking = true;
				left = !left;
				string talktext = Localization.Get(_mmsi.Word);
				mTalkBaloonL.SetActive(left);
				mTalkBaloonR.SetActive(!left);
				mTalkTap.SetActive(false);
				UILabel target = left ? mTalkTextL : mTalkTextR;
				target.text = Localization.Get(talktext);
				ITextSound _sound = target.GetComponent<ITextSound>();
				if(_sound != null) {
					_sound.Play();
				}
				// Reading time is 0.055 s per character, so 20 characters give 1.1 s. It runs at
				// GameMain's speed multiple and ends early once talktapped is set.
				float wait = 1.1f * target.text.Length * 0.05f;
				while(wait > 0f)
				{
					if(talktapped)
					{
						break;
					}
					wait -= Time.deltaTime * SingletonMonoBehaviour<GameMain>.Instance.mGameSpeedMultiple;
					yield return null;
				}
				// 早送りスキップ
				talktapped = false;
				while(!Input.GetMouseButtonUp(0))
				{
					if(talktapped)
					{
						break;
					}
					if(target.width < target.text.Length * target.fontSize)
					{
						break;
					}
					else
					{
						break;
					}
				}
				// The tap prompt appears only after the reading time has passed or been skipped.
				mTalkTap.SetActive(true);
				yield return null;
			}
			talktapped = false;
		}
		// Restores timeline parsing and clears talking for the next sequence. Any final walk-in
		// comes after this.
		mEventDialog.SetTimeLineParseFlag(true);
		talking = false;
		if(_mmss.mPostSnoopyAnime == MissionMansionScenarioInfo.SnoopyAnimeKind.Walk)
		{
			StartSnoopyWalk(true);
			while(IsAnimation)
			{
				yield return null;
			}
		}
		yield break;
	}



	/// <summary>
	/// 早送りでトークボタンタップ
	/// </summary>
	private void OnTalkTap()
	{
		// Sets the flag that PlayTalkRoutine polls to cut the current line's reading time short.
		talktapped = true;
	}


	/// <summary>
	/// ステージボタンに吹き出し矢印表示
	/// </summary>
	public void DispTutorialArrow()
	{
		// Needs at least one stage button. The arrow is attached to the first button and its
		// parent.
		SingletonMonoBehaviour<GameMain>.Instance.mTutorial.SetTutorialArrow(mStageButtons[0].transform.parent.gameObject, mStageButtons[0].gameObject, true);
	}

	/// <summary>
	/// 吹き出し矢印を消す
	/// </summary>
	public void DeleteTutorialArrow()
	{
		SingletonMonoBehaviour<GameMain>.Instance.mTutorial.DeleteTutorialArrow();
	}
}
