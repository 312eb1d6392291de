/*
 * Drives one row of the mission list. UpdateDisplay reads a mission's unlock and clear state from
 * the save data and mission info. It then picks one of four layouts: locked, cleared, normal
 * progress or puzzle gain, through SetLock, SetClear, SetOpen or SetOpenPuzzle. Each of these
 * switches the lock, normal and clear groups, fills text, gauges and the reward icon, and decides
 * whether hint taps are forwarded. Init should run before the first SetOpen, because it captures
 * the label positions and colour that SetOpen restores; tap handlers forward to the callbacks
 * given to Init.
 */
using UnityEngine;
using SelvanoLib.Unity;
using System;
using System.Collections;
using System.Text.RegularExpressions;

public class View_MissionMansionMissionListItem : UIController {
	// engineオブジェクト
	
	[SerializeField]
	private MODE mode;
	[SerializeField]
	public UISprite mMask;//クリア済み切り替え時のマスク
	[SerializeField]
	public GameObject mNormalParent;								//爆弾表示含む通常表示時のみ
	[SerializeField]
	public UILabel mText;											//通常表示：依頼文表示
	[SerializeField]
	public GameObject mRewardGO;
	[SerializeField]
	public UISprite mRewardSpr;										//通常表示：報酬アイテム表示
	[SerializeField]
	public UISprite mRewardNumSheet;								//通常表示：報酬アイテムののこりメーターシート
	[SerializeField]
	public UILabel mRewardNum;										//通常表示：報酬アイテムの残りメーター表示
	[SerializeField]
	public UISprite mKeySpr;										//通常表示：鍵画像
	[SerializeField]
	public UISprite mKeyNum;										//通常表示：鍵画像部屋数番号
	[SerializeField]
	public GameObject mNormalSet;									//通常表示時：ゲージ等
	[SerializeField]
	public UISprite mGaugeBar;										//通常表示時：ゲージ
	[SerializeField]
	public UISprite mGaugeBarRealTime;								//通常表示時：ゲージ
	[SerializeField]
	public UISprite mGaugeBarBooster;								//通常表示時：ゲージ
	[SerializeField]
	public UILabel mUnitText;										//通常表示時：％表示
	[SerializeField]
	public GameObject mProgressTextGO;								//通常表示時：テキスト表示有効時ON
	[SerializeField]
	public UILabel mProgressText;									//通常表示時：		進捗	表示
	[SerializeField]
	public UILabel mProgressTextMax;								//通常表示時：		進捗最大	表示
	[SerializeField]
	public GameObject mPuzzleProgressTextGO;						//通常表示時：パズル系テキスト表示有効時ON
	[SerializeField]
	public UILabel mPuzzleProgressText;								//通常表示時：パズル系		進捗	表示用
	[SerializeField]
	public UILabel mPuzzleProgressTextBooster;						//通常表示時：パズル系		進捗 ブースター表示用
    [SerializeField]
	public UILabel mRemainText;										//通常表示時：のこり	依頼件数	表示
	[SerializeField]
	public GameObject mClearSet;									//クリア表示時のみ
	[SerializeField]
	public UISprite mIcon;											//依頼アイコン
	[SerializeField]
	public UISprite mClearSpr;										//クリア表示時：クリア画像
	[SerializeField]
	public GameObject mLockParent;									//ロック表示時（空室依頼）
	[SerializeField]
	public GameObject mLockIcon;									//ロック表示時：ロックアイコン
	[SerializeField]
	public UILabel mLockText;										//ロック表示時：説明表示
	
	[SerializeField]
	public GameObject mLuckyGO;
	[SerializeField]
	public UISprite mLuckyButtonON;
	[SerializeField]
	public UISprite mLuckyButtonOFF;
	[SerializeField]
	public UISprite mLuckyBalloon;
	[SerializeField]
	public UILabel mLuckyValueText;
	
	[SerializeField]
	public JellyUIButton mJellyUIButton;
	
	/// <summary>
	/// Toggle state for the lucky offer; seeded from the ON sprite's active state on the first Init
	/// and flipped by each DidTapOffer.
	/// </summary>
	private bool luckyofferON;

	public bool IsLuckyOfferON
	{
		get{ return this.luckyofferON; }
	}
	
	/// <summary>
	/// Key sprite names, indexed by the key id taken from the room's mKeys, so only ids 0 and 1 are
	/// in range.
	/// </summary>
	static string[] keytbl 	= new string[]{"282", "283"};		//使用している鍵種類
	/// <summary>
	/// Sprite names for the key room number, indexed directly by the value passed to SetKeyRoomID;
	/// valid indices are 0 to 10.
	/// </summary>
	static string[] numtbl 	= new string[]{"61", "62", "63", "64", "65", "66", "67", "68", "69", "70", "71"};		//部屋数1～
	/**
	 * 依頼表示コントローラ
	 */
	public void Init(Action _pushhintcb, Action _pushOffer=null) {
		this.pushHint = _pushhintcb;
		this.pushOffer = _pushOffer;
		
		// The label positions and colour are captured only on the first call, so later calls, made
		// after SetOpen may have moved or recoloured the labels, do not overwrite the originals.
		if( this.first == true )
		{
			this.luckyofferON = this.mLuckyButtonON.gameObject.activeSelf;
			this.mProgressStartPos = this.mProgressText.transform.localPosition;
			this.mProgressStartColor = this.mProgressText.color;
			this.mProgressMaxStartPos = this.mProgressTextMax.transform.localPosition;
			this.mRemainStartPos = this.mRemainText.transform.localPosition;
			this.first = false;
		}
	}
	
	public void ResetJelly()
	{
		if( this.mJellyUIButton != null )
		{
			this.mJellyUIButton.Reset();
		}
	}
	/// <summary>
	/// Runs each time the row becomes active, so a re-shown row starts with its jelly button back
	/// in its reset state.
	/// </summary>
	private void OnEnable()
	{
		ResetJelly();
	}
	
	/// <summary>
	/// True only after SetOpen; SetLock, SetOpenPuzzle and SetClear clear it, so hint taps reach
	/// the callback only on normal open missions.
	/// </summary>
	private bool pushhintenable;
	private Action pushHint;
	public void DidTapHint()
	{
		if( pushhintenable == true && pushHint != null )
		{
			pushHint();
		}
	}
	
	private Action pushOffer;
	public void DidTapOffer()
	{
		// The toggle and sprite swap happen before the callback, so pushOffer can read the new
		// state through IsLuckyOfferON.
		this.luckyofferON = !this.luckyofferON;
		this.mLuckyButtonON.gameObject.SetActive( this.luckyofferON );
		this.mLuckyButtonOFF.gameObject.SetActive( !this.luckyofferON );
		
		if( this.pushOffer != null )
		{
			this.pushOffer();
		}
	}
	
	/// <summary>
	/// Chooses the layout in order: locked (LOCK or NEED_OPEN_EFFECT), closed mission, then open
	/// mission. An open mission with _realtimedata can still show as cleared if CheckClear passes;
	/// otherwise _puzzle selects SetOpenPuzzle over SetOpen. The overlay gauges come from
	/// _realtimedata, the base gauge from the stored mission save data, and the booster gauge stays
	/// 0 unless _booster is true.
	/// </summary>
	public void UpdateDisplay( SeasonEvent6DialogInfo _di, Event6SaveData _sd, int _roomid, int _midx, Event6SaveData.MissionSaveData _realtimedata=null, bool _booster = false, bool _hint=true, bool _puzzle=false )
	{
		Event6SaveData.UnlockStatus unlockst = _sd.GetMissionUnlockStatus( _roomid, _midx ); 
		if( unlockst == Event6SaveData.UnlockStatus.LOCK || unlockst == Event6SaveData.UnlockStatus.NEED_OPEN_EFFECT ) {
			// ロック
			MissionMansionMissionInfo _mmmi = _di.GetMissionInfo( _roomid, _midx );
			Res.IMAGE _prizeRes;
			string _prizeImage;
			int _prizenum;
			_mmmi.GetRewardItemIcon( _di, _sd, out _prizeRes, out _prizeImage, out _prizenum );
			MissionMansionRoomInfo _room = _di.GetRoomInfo(_roomid);
			
			bool keyenable = false;
			int keyid = 0;
			int keyroomid = 0;
			// A key is shown only when the mission names an unlock room and that room is still
			// locked; the key id then comes from the room's mKeys at the same mission index.
			if( _mmmi.unlockRoomID > 0 && _sd.GetRoomUnlockStatus( _di, _mmmi.unlockRoomID ) == Event6SaveData.UnlockStatus.LOCK )
			{
				// 鍵が必要である
				keyenable = true;
				keyid = _room.mKeys[_midx];
				keyroomid = _mmmi.unlockRoomID;
			}
			
			// Returns early so none of the open or clear layouts run for a locked mission.
			SetLock( _mmmi.GetLockDecription(), _prizeRes, _prizeImage, _prizenum, keyenable, keyid, keyroomid );
			return;
		}
		
		// ロックではない
		
		MissionMansionMissionInfo _mmmibuff = _di.GetMissionInfo( _roomid, _midx );
		
		// クリアうんぬん調査
		if( _sd.IsMissionClosed( _roomid, _midx ) == true )
		{
			// 依頼人満足クリアー
			SetClear( _mmmibuff.GetIconAtlas(), _mmmibuff.GetIconSpriteNumber(), _mmmibuff.GetDecription(), false );
		}else{
			// 挑戦中の依頼
			Res.IMAGE _prizeRes;
			string _prizeImage;
			int _prizenum;
			_mmmibuff.GetRewardItemIcon( _di, _sd, out _prizeRes, out _prizeImage, out _prizenum );
			MissionMansionRoomInfo _room = _di.GetRoomInfo(_roomid);
			
			if( _realtimedata != null )
			{
				// リアルタイムの進捗あり
				Event6SaveData.MissionSaveData _mmimebuff2 = _sd.GetMissionSaveData( _roomid, _midx );
				
				// Clear is tested against the stored mission save data with the booster flag; when
				// it passes, the row shows the cleared layout instead of progress.
				if( _mmmibuff.CheckClear( _mmimebuff2, true, _booster ) == true )
				{
					// 依頼成功条件を満たしている
					SetClear( _mmmibuff.GetIconAtlas(), _mmmibuff.GetIconSpriteNumber(), _mmmibuff.GetDecription(), false );				
				}else if( _puzzle == false )
				{
					// 通常表示依頼
					string progresstext = _mmmibuff.GetProgressText( _mmimebuff2, 0, true, _booster);
					
					// Both texts are stripped to their digits and subtracted to get the remaining
					// count, e.g. a max text of 12 plus a unit and a progress text of 5 give 7;
					// each text must keep at least one digit, or int.Parse throws.
					string progressMaxText = _mmmibuff.GetProgressMaxText( _mmimebuff2);
					
					// 残り挑戦回数を求める
					int textint = int.Parse(Regex.Replace(progressMaxText,"[^0-9]",string.Empty)) - int.Parse(Regex.Replace(progresstext,"[^0-9]",string.Empty));  
					
					SetOpen( _mmmibuff.GetIconAtlas(), _mmmibuff.GetIconSpriteNumber(), _mmmibuff.GetDecription(), 
						_mmmibuff.GetUnitText(), progresstext, progressMaxText, textint, _mmmibuff.GetProgressGaugeValue( _mmimebuff2, 0.0f ), 
						_prizeRes, _prizeImage, _prizenum, _mmmibuff.GetProgressGaugeValue( _realtimedata, 0.0f, true ), (   _booster == true ) ? _mmmibuff.GetProgressGaugeValue( _realtimedata, 0.0f, true, true ) : 0.0f, _hint );
				}else 
				{
					// パズル系
					int _fulltextint = int.Parse(Regex.Replace(_mmmibuff.GetProgressMaxText(_mmimebuff2),"[^0-9]",string.Empty));
					// Remaining is the max minus realtime progress plus the per-play gain; the
					// booster share is the boosted gain minus the plain gain. E.g. max 20,
					// progress 8, gain 3 and boosted gain 5 give a booster share of 2 and
					// remaining 20 - (8 + 3 + 2) = 7.
					int _gainvalue = _mmmibuff.GetPuzzleGainValue(false);
					int _gainvalue_booster = 0;
					if( _booster == true )
						_gainvalue_booster = _mmmibuff.GetPuzzleGainValue(true) - _mmmibuff.GetPuzzleGainValue(false);
					int _remaintextint = _fulltextint - (_mmmibuff.GetProgressValue(_realtimedata, false) + _gainvalue + _gainvalue_booster) ;  
					
					SetOpenPuzzle( _mmmibuff.GetIconAtlas(), _mmmibuff.GetIconSpriteNumber(), _mmmibuff.GetDecription(), 
						_mmmibuff.GetUnitText(), _gainvalue, _gainvalue_booster, _remaintextint, _mmmibuff.GetProgressGaugeValue( _sd.GetMissionSaveData( _roomid, _midx), 0.0f ), 
						_prizeRes, _prizeImage, _prizenum, _mmmibuff.GetProgressGaugeValue( _realtimedata, 0.0f, true ), (   _booster == true ) ? _mmmibuff.GetProgressGaugeValue( _realtimedata, 0.0f, true, true ) : 0.0f, _hint );
				}
			}else {
				// In the puzzle case without realtime data, gain and remain are passed as 0, so
				// SetRemain shows the cleared-remain text in red.
				if( _puzzle == false )
				{
					// 通常表示依頼
					bool keyenable = false;
					int keyid = 0;
					int keyroomid = 0;
					// Only this path, without realtime data, passes key data on to SetOpen.
					if( _mmmibuff.unlockRoomID > 0 && _sd.GetRoomUnlockStatus( _di, _mmmibuff.unlockRoomID ) == Event6SaveData.UnlockStatus.LOCK )
					{
						// 鍵が必要である
						keyenable = true;
						keyid = _room.mKeys[_midx];
						keyroomid = _mmmibuff.unlockRoomID;
					}
					
					// Progress and gauge come only from stored save data here, and both overlay
					// gauges are passed as 0, so SetOpen hides them.
					string progresstext = _mmmibuff.GetProgressText( _sd.GetMissionSaveData( _roomid, _midx), 0, false, false);
					string progressMaxText = _mmmibuff.GetProgressMaxText( _sd.GetMissionSaveData( _roomid, _midx));
					int textint = int.Parse(Regex.Replace(progressMaxText,"[^0-9]",string.Empty)) - int.Parse(Regex.Replace(progresstext,"[^0-9]",string.Empty));  
					
					SetOpen( _mmmibuff.GetIconAtlas(), _mmmibuff.GetIconSpriteNumber(), _mmmibuff.GetDecription(), 
					_mmmibuff.GetUnitText(), progresstext, 
						progressMaxText, textint, _mmmibuff.GetProgressGaugeValue( _sd.GetMissionSaveData( _roomid, _midx), 0.0f, false, false), 
					_prizeRes, _prizeImage, _prizenum, 0.0f, 0.0f, _hint, keyenable, keyid, keyroomid );
				}else {
					// パズル系
					SetOpenPuzzle( _mmmibuff.GetIconAtlas(), _mmmibuff.GetIconSpriteNumber(), _mmmibuff.GetDecription(), 
					_mmmibuff.GetUnitText(), 0, 0, 0, _mmmibuff.GetProgressGaugeValue( _sd.GetMissionSaveData( _roomid, _midx), 0.0f ), 
					_prizeRes, _prizeImage, _prizenum, 0.0f, 0.0f, _hint );
				}
					
			}
		}
	}
	
	/// <summary>
	/// Captured once by Init; in MINI mode SetOpen restores these when an icon is present and
	/// offsets them by -60 on x when not.
	/// </summary>
	private Vector3 mProgressStartPos;
	private Vector3 mProgressMaxStartPos;
	private Vector3 mRemainStartPos;
	/// <summary>
	/// Starts white so SetOpen has a colour to restore even before Init captures the real one.
	/// </summary>
	private Color mProgressStartColor	= Color.white;
	/// <summary>
	/// Guards Init's one-time capture of the label state.
	/// </summary>
	private bool first		= true;
	
	/**
	 * ロック依頼表示
	 * @param		_text			表示文字
	 * @param		_resimg			アイテムアイコンが格納されている画像
	 * @param		_iconimgNumber	アイテムアイコンの番号
	 * @param		_prisenum		獲得件数
	 * @param		_key			鍵部屋かどうか
	 * (@param		_keyid)			鍵の種類
	 * (@param		_keyroomID)		鍵の部屋の数
	 */
	public void SetLock( string _text, Res.IMAGE _priseResimage, string _priseIconimgNumber, int _prisenum, bool _key=false, int _keyid=0, int _keyroomid=0 ) {
		// Lock layout: the lock group replaces the whole normal group, the reward stays visible,
		// and hint taps and the jelly button are turned off.
		this.mLockParent.gameObject.SetActive(true);
		this.mNormalParent.gameObject.SetActive(false);
		this.mMask.gameObject.SetActive( false );
		this.mRewardGO.SetActive( true );
		this.mRewardSpr.gameObject.SetActive(true);
		this.SetRewardIcon(  _priseResimage, _priseIconimgNumber, _prisenum );
		
		this.mLockText.text = _text;
		
		this.pushhintenable = false;
		JellyUIButton jelly = ( JellyUIButton )base.gameObject.GetComponent<JellyUIButton>();
		if( jelly != null )
			jelly.enabled = false;
		
		if( _key == true ) {
			mKeySpr.gameObject.SetActive(true);
			Util.SetSpriteImageName( mKeySpr, keytbl[_keyid], Vector3.one, false );
			
			this.SetKeyRoomID( _keyroomid );
		} else {
			mKeySpr.gameObject.SetActive(false);
		}
	}
	
	/**
	 * ロックを外した時に呼ばれるロック開放エフェクト
	 */
	public void LockBroken() {
		StartCoroutine( LockBrokenRoutine() );
	}
	
	/// <summary>
	/// Grows the lock icon to twice its size over 0.5 s, then fades it to transparent over another
	/// 0.5 s; the icon stays active and is hidden only by its alpha reaching 0.
	/// </summary>
	private IEnumerator LockBrokenRoutine() {
		 TweenUtil.ScaleTo(this.mLockIcon.gameObject, new Vector3( 2.0f, 2.0f, 1.0f ), iTween.EaseType.easeOutBack, iTween.LoopType.none, 0.5f );
		yield return new WaitForSeconds( 0.5f );
		TweenAlpha.Begin( this.mLockIcon.gameObject, 0.5f, 0.0f );
		yield return new WaitForSeconds( 0.5f );
	}
	
	/**
	 * 通常表示依頼
	 * @param		_resimg					アイコンが格納されている画像
	 * @param		_iconimgNumber			アイコンの番号
	 * @param		_text					依頼文章
	 * @param		_unittext				ゲージの単位文章（%　個　など）
	 * @param		_progress				数値進捗分子（表示上進捗）
	 * @param		_progressmax			数値進捗分母（表示上達成度合を目指す数）
	 * @param		_remain					あと残り挑戦回数（表演出上残り◯回）
	 * @param		_fillamount				0.0～1.0までのゲージの進捗
	 * @param		_priseResimage			獲得賞品のアイコン画像
	 * @param		_priseIconImageNumber	獲得賞品のアイコン画像番号（文字列仕様）
	 * @param		_prize					成功報酬件数
	 * @param		_realtimefillamount		0.0～1.0までのゲージの進捗（と人体運動中）
	 */
	public void SetOpen( Res.IMAGE _resimage, int _iconimgNumber, string _text, string _unittext, string _progress, string _progressmax, int _remain, float _fillamount, Res.IMAGE _priseResimage, string _priseIconimgNumber, int _prisenum,
		float _realtimefillamount=0.0f, float _realtimefillamount_boost=0.0f, bool _hint=true, bool _key=false, int _keyid=0, int _keyroomid=0 
		) {
		// The icon result (false for image number 0) decides the MINI label offset further down.
		bool hasicon = this.SetIcon( _resimage, _iconimgNumber );
		this.pushhintenable = true;
		// Hint taps and the jelly button are enabled only in this layout.
		JellyUIButton jelly = ( JellyUIButton )base.gameObject.GetComponent<JellyUIButton>();
		if( jelly != null )
			jelly.enabled = true;
		
		this.mLockParent.gameObject.SetActive(false);
		this.mNormalParent.gameObject.SetActive(true);
		this.mNormalSet.gameObject.SetActive(true);
		this.mClearSet.gameObject.SetActive(false);
		this.mText.text = _text;
		this.mUnitText.text = _unittext;
		
		if( _key == true ) {
			mKeySpr.gameObject.SetActive(true);
			Util.SetSpriteImageName( mKeySpr, keytbl[_keyid], Vector3.one, false );
			
			this.SetKeyRoomID( _keyroomid );
		} else {
			mKeySpr.gameObject.SetActive(false);
		}
		
		this.mProgressTextGO.SetActive(true);
		this.mPuzzleProgressTextGO.SetActive(false);
		this.mProgressText.text = _progress;
		
		// Resets any colour applied by SetProgressFeatureValue.
		this.mProgressText.color = this.mProgressStartColor; // 色情報の初期化
		
		this.mProgressTextMax.text = _progressmax;
		this.SetRemain( _remain );
		
		// MINI only: with no icon the three labels move 60 units left of their captured start,
		// e.g. a start x of 100 becomes 40; with an icon they return to the start, undoing an
		// earlier shift.
		if( this.mode == MODE.MINI )
		{
			if( hasicon == true )
			{
				// 位置情報初期化
				this.mProgressText.transform.localPosition = this.mProgressStartPos;
				this.mProgressTextMax.transform.localPosition = this.mProgressMaxStartPos;
				this.mRemainText.transform.localPosition = this.mRemainStartPos;
			}else{
				this.mProgressText.transform.localPosition = this.mProgressStartPos + new Vector3( -60.0f, 0.0f, 0.0f );
				this.mProgressTextMax.transform.localPosition = this.mProgressMaxStartPos + new Vector3( -60.0f, 0.0f, 0.0f );
				this.mRemainText.transform.localPosition = this.mRemainStartPos + new Vector3( -60.0f, 0.0f, 0.0f );
			}
		}
		
		this.mGaugeBar.fillAmount = _fillamount;
		
		// 人体運動数値表示
		if( this.mGaugeBarRealTime != null )
		{
			// Each overlay gauge is shown only when its value is positive, so a 0 from
			// UpdateDisplay hides it; an unassigned sprite is skipped.
			if( _realtimefillamount > 0.0f ) {
				this.mGaugeBarRealTime.gameObject.SetActive(true);
				this.mGaugeBarRealTime.fillAmount = _realtimefillamount;
			} else {
				this.mGaugeBarRealTime.gameObject.SetActive(false);
			}
		}
		// 人体運動数値表示
		if( this.mGaugeBarBooster != null )
		{
			if( _realtimefillamount_boost > 0.0f ) {
				this.mGaugeBarBooster.gameObject.SetActive(true);
				this.mGaugeBarBooster.fillAmount = _realtimefillamount_boost;
			} else {
				this.mGaugeBarBooster.gameObject.SetActive(false);
			}
		}
		
				
		this.mRewardGO.SetActive( true );
		this.mRewardSpr.gameObject.SetActive(true);
		this.SetRewardIcon(  _priseResimage, _priseIconimgNumber, _prisenum );
		// Hides the clear mask so a row previously shown as cleared no longer looks cleared.
		this.mMask.gameObject.SetActive( false );
	}
	
	/**
	 * 鍵部屋依頼の時に現在鍵を回収できる部屋数と挑戦できる回数を合わせて部屋数を表示させます
	 */
	private void SetKeyRoomID( int _roomid )
	{
		// Skipped when the sprite is not assigned; _roomid indexes numtbl directly.
		if( this.mKeyNum != null ) {
			Util.SetSpriteImageName( this.mKeyNum, numtbl[_roomid], Vector3.one, false  );
		}
	}
	
	/**
	 * 通常表示依頼
	 * @param		_resimg					アイコンが格納されている画像
	 * @param		_iconimgNumber			アイコンの番号
	 * @param		_text					依頼文章
	 * @param		_unittext				ゲージの単位文章（%　個　など）
	 * @param		_gainvalue				数値進捗分子
	 * @param		_remain					あと残り挑戦回数（表演出上残り◯回）
	 * @param		_fillamount				0.0～1.0までのゲージの進捗
	 * @param		_priseResimage			獲得賞品のアイコン画像
	 * @param		_priseIconImageNumber	獲得賞品のアイコン画像番号（文字列仕様）
	 * @param		_prize					成功報酬件数
	 * @param		_realtimefillamount		0.0～1.0までのゲージの進捗（と人体運動中）
	 */
	public void SetOpenPuzzle( Res.IMAGE _resimage, int _iconimgNumber, string _text, string _unittext, int _gainvalue, int _boostergainvalue, int _remain, float _fillamount, Res.IMAGE _priseResimage, string _priseIconimgNumber, int _prisenum,
		float _realtimefillamount=0.0f, float _realtimefillamount_boost=0.0f, bool _hint=true 
		) {
		// The icon result is not needed here because the puzzle layout has no MINI offset step.
		this.SetIcon( _resimage, _iconimgNumber );
		this.pushhintenable = false;
		
		JellyUIButton jelly = ( JellyUIButton )base.gameObject.GetComponent<JellyUIButton>();
		if( jelly != null )
		{
			// パズル系ではジェリーボタンを止めます
			jelly.enabled = false;
		}
		
		this.mLockParent.gameObject.SetActive(false);
		this.mNormalParent.gameObject.SetActive(true);
		this.mNormalSet.gameObject.SetActive(true);
		this.mClearSet.gameObject.SetActive(false);
		this.mText.text = _text;
		this.mUnitText.text = _unittext;
		
		// Swaps to the puzzle label pair: the gain shows as "+n", e.g. 3 shows +3, and the booster
		// label appears only when the booster gain is above 0.
		this.mProgressTextGO.SetActive( false );
		this.mPuzzleProgressTextGO.SetActive( true );
		this.mPuzzleProgressText.text = "+" + _gainvalue;
		
		// ブースター
		if( _boostergainvalue > 0 ) {
			this.mPuzzleProgressTextBooster.gameObject.SetActive( true );
			this.mPuzzleProgressTextBooster.text = "+" + _boostergainvalue;
		} else {
			// 特にブースターなしの場合
			this.mPuzzleProgressTextBooster.gameObject.SetActive( false );
		}
		
		this.SetRemain( _remain );
		
		this.mGaugeBar.fillAmount = _fillamount;
		
		// 人体運動数値表示
		if( this.mGaugeBarRealTime != null )
		{
			if( _realtimefillamount > 0.0f ) {
				this.mGaugeBarRealTime.gameObject.SetActive(true);
				this.mGaugeBarRealTime.fillAmount = _realtimefillamount;
			} else {
				this.mGaugeBarRealTime.gameObject.SetActive(false);
			}
		}
		
		// 人体運動数値表示
		if( this.mGaugeBarBooster != null )
		{
			if( _realtimefillamount_boost > 0.0f ) {
				this.mGaugeBarBooster.gameObject.SetActive(true);
				this.mGaugeBarBooster.fillAmount = _realtimefillamount_boost;
			} else {
				this.mGaugeBarBooster.gameObject.SetActive(false);
			}
		}
				
		this.mRewardGO.SetActive( true );
		this.mRewardSpr.gameObject.SetActive(true);

		this.SetRewardIcon(  _priseResimage, _priseIconimgNumber, _prisenum );
		this.mMask.gameObject.SetActive( false );
	}
	
	/// <summary>
	/// Positive counts go through the localized format string; 0 or less shows the cleared text and
	/// turns the label red.
	/// </summary>
	public void SetRemain( int _remain )
	{
		this.mRemainText.gameObject.SetActive(true);
		
		if( _remain > 0 ) {
			this.mRemainText.text = string.Format(Localization.Get("SeasonEvent6_Request_RemainDesc"), _remain);
		} else {
			this.mRemainText.text = Localization.Get("SeasonEvent6_Request_RemainClearDesc");
			this.mRemainText.color = Color.red;
		}
	}
	
	/**
	 *	クリア報酬獲得済み
	 * @param		_resimg					獲得賞品のアイコン画像
	 * @param		_iconimgNumber			獲得賞品のアイコン画像番号（文字列仕様）
	 */
	public void SetClear( Res.IMAGE _resimage, int _iconimgNumber, string _text, bool _prize=false  ) {
		// Cleared layout: the progress set and reward are hidden, the clear set and mask are
		// shown, and hint taps and the jelly button are disabled.
		this.pushhintenable = false;
		JellyUIButton jelly = ( JellyUIButton )base.gameObject.GetComponent<JellyUIButton>();
		if( jelly != null )
			jelly.enabled = false;
		
		this.SetIcon( _resimage, _iconimgNumber );
		
		this.mLockParent.gameObject.SetActive(false);
		this.mNormalParent.gameObject.SetActive(true);
		this.mNormalSet.gameObject.SetActive(false);
		this.mClearSet.gameObject.SetActive(true);
		this.mText.text = _text;
		
		this.mRewardGO.SetActive( false );
		this.mRewardSpr.gameObject.SetActive(false);
		this.mMask.gameObject.SetActive( true );
	}
	
	/// <summary>
	/// Sets the icon sprite, then shrinks it so its longer side is at most 60 while keeping the
	/// aspect ratio. For example, 120x80 becomes 60x40 and 40x120 becomes 20x60; sprites within 60
	/// keep their size. Returns false only for image number 0.
	/// </summary>
	private bool SetIcon( Res.IMAGE _resimage, int _imgNumber ) {
		Util.SetSpriteAtlas( this.mIcon, _resimage );
		Util.SetSpriteImageName( this.mIcon, ""+_imgNumber, Vector3.one, false );
		
		float maxLength = 60.0f;
		if( this.mIcon.width >= this.mIcon.height && this.mIcon.width > maxLength )
		{
			float setx = maxLength / this.mIcon.width;
			int dimx = (int)maxLength;
			int dimy = (int)(this.mIcon.height * setx);
			this.mIcon.SetDimensions( dimx, dimy );
		}else if( this.mIcon.height >= this.mIcon.width && this.mIcon.height > maxLength )
		{
			float setx = maxLength / this.mIcon.height;
			int dimy = (int)maxLength;
			int dimx = (int)(this.mIcon.width * setx);
			this.mIcon.SetDimensions( dimx, dimy );
		}
		
		return ( _imgNumber != 0 );
	}
	
	/// <summary>
	/// Same fit as SetIcon but to 50, e.g. 100x80 becomes 50x40; the count badge appears only for
	/// counts above 1. Returns false only for an empty image name.
	/// </summary>
	private bool SetRewardIcon( Res.IMAGE _resimage, string _imgNumber, int _num ) {
		Util.SetSpriteAtlas( this.mRewardSpr, _resimage );
		Util.SetSpriteImageName( this.mRewardSpr, _imgNumber, Vector3.one, false );
		
		float maxLength = 50.0f;
		if( this.mRewardSpr.width >= this.mRewardSpr.height && this.mRewardSpr.width > maxLength )
		{
			float setx = maxLength / this.mRewardSpr.width;
			int dimx = (int)maxLength;
			int dimy = (int)(this.mRewardSpr.height * setx);
			this.mRewardSpr.SetDimensions( dimx, dimy );
		}else if( this.mRewardSpr.height >= this.mRewardSpr.width && this.mRewardSpr.height > maxLength )
		{
			float setx = maxLength / this.mRewardSpr.height;
			int dimy = (int)maxLength;
			int dimx = (int)(this.mRewardSpr.width * setx);
			this.mRewardSpr.SetDimensions( dimx, dimy );
		}
		
		if( _num > 1 ) {
			this.mRewardNumSheet.gameObject.SetActive(true);
			this.mRewardNum.text = ""+_num;
		} else {
			this.mRewardNumSheet.gameObject.SetActive(false);
		}
		
		
		return ( _imgNumber != string.Empty );
	}
	
	/// <summary>
	/// Overrides the progress text and colour: orange for an offer, blue otherwise; the next
	/// SetOpen restores the captured colour.
	/// </summary>
	public void SetProgressFeatureValue( string _progresstext, bool _offer )
	{
		this.mProgressText.text = _progresstext;
		this.mProgressText.color = (_offer == true)? new Color32( 255,111,0,255):Color.blue;
	}
	
	/// <summary>
	/// Shows the lucky group, with the balloon only when _offer is true; EraseOfferConfirmDisplay
	/// hides the whole group.
	/// </summary>
	public void SetOfferConfirmDisplay( bool _offer ) {
		this.mLuckyGO.SetActive( true );
		this.mLuckyBalloon.gameObject.SetActive( _offer );
	}
	
	public void EraseOfferConfirmDisplay(){
		this.mLuckyGO.SetActive( false );
	}
	
	/// <summary>
	/// Only MINI changes behaviour, through SetOpen's label offset.
	/// </summary>
	public enum MODE{
		NORMAL,
		MINI
	}
}
