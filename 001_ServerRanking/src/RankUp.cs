/*
 * Plays a ranking overtake animation in a dialog. The player's row rises past a friend's row, the
 * rank badges swap where the rows meet, and then a "rank up" banner and a close button appear. The
 * RankUpDialog Init overloads fill two RankUpItem records, placing the friend at the player's new
 * rank and pushing it one place down. BuildDialog draws the frame and title for the mode. Update
 * waits for mJelly's movement to finish, then starts RankUpEvent, which builds one RankUpEventObj
 * per row, drives the appear, cross and swap steps, and finally moves the state to MAIN, the only
 * state in which cancel or back closes the dialog.
 */
using System;
using System.Collections;
using UnityEngine;


/**
 * ランキング情報を保持するItemクラス
 */
public class RankUpItem{
	public Texture2D	 Icon		{ get; set; }
	public string  		 Gender  	{ get; set; }
	public string  		 Name    	{ get; set; }
    /// <summary>
    /// Ranks are zero-based. Values 0, 1 and 2 get dedicated top-three images, and other values are
    /// drawn as rank + 1. RankOld of -1 means there was no previous rank: the row keeps the plain
    /// badge with no number and gets an up arrow.
    /// </summary>
    public int           RankOld    { get; set; }
    public int           RankNew    { get; set; }
    /// <summary>
    /// The meaning depends on Mode: score in SCORE, star total in STAR, level in LEVEL. The value
    /// also decides the digit count and scale of the drawn number.
    /// </summary>
    public int		     DisplayValue{ get; set; }
    public RankUpDialog.MODE Mode	{ get; set; }
}

/**
 * ランキングEventのオブジェクトを保持するクラス
 */
public class RankUpEventObj{
	/// <summary>
	/// Builds the whole row under parent at pos, with the badge, icon frame, name and mode value
	/// all as children of Base, so moving or scaling Base moves the row. depth is the row's lowest
	/// layer and children use up to depth+2, so rows kept at least 3 apart do not interleave; the
	/// dialog uses +5 and +8.
	/// </summary>
	public RankUpEventObj( GameObject parent, UIFont font, string name, int depth, Vector3 pos, RankUpItem item){

		Item = item;
		Depth = depth;
		JALTAROImage atlas = SDGraphics.LoadImage( Res.IMAGE.HUD );
		JALTAROImage atlasLocalize = SDGraphics.LoadImage( Res.IMAGE.LOCALIZEHUD );

		// BASESpriteの作成
		Base = Util.CreateSprite( name, parent, atlas );
		Util.SetSpriteInfo( Base, "319", depth, pos, Vector3.one, false, UIWidget.Pivot.Center );
		// The Advanced type lets the base stretch to the size set below, tiling the left and right
		// edges and slicing the rest.
		Base.type = UIBasicSprite.Type.Advanced;
		Base.leftType = UIBasicSprite.AdvancedType.Tiled;
		Base.rightType = UIBasicSprite.AdvancedType.Tiled;
		Base.topType = UIBasicSprite.AdvancedType.Sliced;
		Base.bottomType = UIBasicSprite.AdvancedType.Sliced;
		Base.centerType = UIBasicSprite.AdvancedType.Sliced;
		Base.SetDimensions( 490, 102 );

		// 順位スプライトの作成
		Rank = Util.CreateSprite( "RankNo", Base.gameObject, atlas );
		// The badge starts as the plain image at 0.8 scale, and the switch below replaces it for
		// the top three. It shows RankOld here; ChangeCurrent later switches it to RankNew.
		Util.SetSpriteInfo( Rank, "324", depth+1, new Vector3(-190, 0, 0), Vector3.one * 0.8f, false, UIWidget.Pivot.Center );
		switch( item.RankOld ){
		case -1:
			break;
		case 0:
			Util.SetSpriteImageName( Rank, "321", Vector3.one, false );
			break;
		case 1:
			Util.SetSpriteImageName( Rank, "322", Vector3.one, false );
			break;
		case 2:
			Util.SetSpriteImageName( Rank, "323", Vector3.one, false );
			break;
		default:
			// Every other value except -1 gets a 4-digit number child showing RankOld + 1, so
			// RankOld 10 shows 11. RankNo stays null in the other cases, and ChangeCurrent checks
			// for that.
			RankNo = Util.CreateGameObject("Number", Rank.gameObject ).AddComponent<NumberImageString>();
			RankNo.Init( 4, item.RankOld + 1, depth+2, 0.9f, UIWidget.Pivot.Center, false, false, 0 );
			RankNo.transform.localPosition = Vector3.zero;
            RankNo.SetColor( Def.DEFAULT_MESSAGE_COLOR );
			break;
		}


		// アイコンスプライトの作成
        float xpos = -25;
        // Score mode moves the icon further left to make room for the name above and the score
        // below.
        if (item.Mode == RankUpDialog.MODE.SCORE) {
            xpos = -85;
        }

		Frame = Util.CreateSprite( "Frame", Base.gameObject, atlas );
        Util.SetSpriteInfo( Frame, "225",  depth+2, new Vector3(xpos, 0, 0), new Vector3(0.65f, 0.65f, 1), false, UIWidget.Pivot.Center );
		// A loaded texture wins over the gender placeholder, so only one of Photo and Icon is ever
		// created.
		if( item.Icon != null ){
			Photo = Util.CreateGameObject( "Icon", Frame.gameObject ).AddComponent<UITexture>();
			Photo.depth = depth+1;
			Photo.transform.localPosition = Vector3.zero;
			Photo.transform.localScale = new Vector3(0.65f, 0.65f, 1);
			Photo.mainTexture = item.Icon;
		}else{
			string iconFrameImageName = "200";
			// Gender is compared ordinally and case-insensitively, so "Male" and "MALE" both
			// match. Any other value keeps the neutral image.
			if( string.Compare( "male", item.Gender, StringComparison.OrdinalIgnoreCase ) == 0 ){
				iconFrameImageName = "175";
			}else if( string.Compare( "female", item.Gender, StringComparison.OrdinalIgnoreCase ) == 0 ){
				iconFrameImageName = "199";
			}
			Icon = Util.CreateSprite( "Icon", Frame.gameObject, atlas );
			Util.SetSpriteInfo( Icon, iconFrameImageName, depth+1, Vector3.zero, new Vector3(0.65f, 0.65f, 1), false, UIWidget.Pivot.Center ); 
		}

        // 表示値を作成
        // ゲーム内容によっては ★数、レベル などの値が入ルから
        // 別途生成すること

        // 名前ラベル
        Name = Util.CreateLabel("Name", Base.gameObject, font);
        Util.SetLabelInfo(Name, item.Name, depth + 1, new Vector3(0, 0, 0), 30, 0, 0, UIWidget.Pivot.Left);
        Name.color = Def.DEFAULT_MESSAGE_COLOR;
        // ShrinkContent scales long names down to fit the dimensions that each mode sets below,
        // instead of letting them overflow the row.
        Name.overflowMethod = UILabel.Overflow.ShrinkContent;

        // Each mode places and sizes the name differently. A Mode outside these three cases leaves
        // the name at the origin and shows no value.
        switch (item.Mode) {
        case RankUpDialog.MODE.SCORE:
            // スコア値
            Name.transform.localPosition = new Vector3(-30, 16, 0);
            Name.SetDimensions(215, 35);

            UILabel scorel = Util.CreateLabel("Name", Base.gameObject, font);
            // The score text comes from the localized format filled with DisplayValue,
            // right-aligned at the row's right side under the name.
            Util.SetLabelInfo(scorel, Util.MakeLText("Ranking_AccumScoreFormat", item.DisplayValue), depth + 1, new Vector3(190, -16, 0), 24, 0, 0, UIWidget.Pivot.Right);
            scorel.color = Def.DEFAULT_MESSAGE_COLOR;
            scorel.overflowMethod = UILabel.Overflow.ShrinkContent;
            scorel.SetDimensions(215, 35);

            break;
        case RankUpDialog.MODE.STAR:
            // ★
            Name.transform.localPosition = new Vector3(20, 0, 0);
            Name.SetDimensions(200, 35);
            UISprite star = Util.CreateSprite("Icon", Base.gameObject, atlasLocalize);
            Util.SetSpriteInfo(star, "77", depth + 1, new Vector3(-110, -3, 0), Vector3.one, false, UIWidget.Pivot.Center);
            NumberImageString starNum = Util.CreateGameObject("Number", star.gameObject).AddComponent<NumberImageString>();
            // Star totals up to 9999 fit 4 digits at 0.8. From 10000 on, the number uses 5 digits
            // at 0.6, and its x scale is then multiplied by 0.8 on top of whatever scale Init
            // left, which narrows the wider number.
            if (item.DisplayValue < 10000) {
                starNum.Init(4, item.DisplayValue, depth + 2, 0.8f, UIWidget.Pivot.Center, false, false, 0);
            } else {
                // 桁数が増えたらフォントサイズを小さくしてＯＫ
                starNum.Init(5, item.DisplayValue, depth + 2, 0.6f, UIWidget.Pivot.Center, false, false, 0);
                Vector3 vs = new Vector3(0.8f, 1, 1);
                vs.Scale(starNum.transform.localScale);
                starNum.transform.localScale = vs;
            }
            starNum.SetColor(Def.DEFAULT_MESSAGE_COLOR);
            starNum.transform.localPosition = new Vector3(0, -10, 0);
            break;
        case RankUpDialog.MODE.LEVEL:
            // レベル
            Name.transform.localPosition = new Vector3(20, 0, 0);
            Name.SetDimensions(200, 35);
            // star and starNum are assigned here, not redeclared: switch sections share one scope,
            // so the locals declared in the STAR section are visible in this one.
            star = Util.CreateSprite("Icon", Base.gameObject, atlasLocalize);
            Util.SetSpriteInfo(star, "76", depth + 1, new Vector3(-110, -10, 0), Vector3.one, false, UIWidget.Pivot.Center);
            starNum = Util.CreateGameObject("Number", star.gameObject).AddComponent<NumberImageString>();
            // Levels up to 999 use 3 digits at 0.8; larger levels use 4 digits at 0.6.
            if (item.DisplayValue < 1000) {
                starNum.Init(3, item.DisplayValue, depth + 2, 0.8f, UIWidget.Pivot.Center, false, false, 0);
            } else {
                // 桁数が増えたらフォントサイズを小さくしてＯＫ
                starNum.Init(4, item.DisplayValue, depth + 2, 0.6f, UIWidget.Pivot.Center, false, false, 0);
            }
            starNum.SetColor(Def.DEFAULT_MESSAGE_COLOR);
            starNum.transform.localPosition = new Vector3(0, -5, 0);
            break;
        }
	}


	/** Base */
	public UISprite Base{ get; set; }
	
	/** Frame */
	UISprite Frame{ get; set; }
	
	/** Photo */
	UITexture Photo{ get; set; }
	
	/** Icon */
	UISprite Icon{ get; set; }

	/** Nam */
	UILabel Name{ get; set; }
	
	/** Rank */
	UISprite Rank{ get; set; }
	
	/** RankNo */
	NumberImageString RankNo{ get; set; }
	
	/** Item */
	RankUpItem Item{ get; set; }

	/** Depth */
	int Depth{ get; set; }

	/** Arrow */
	public UISprite Arrow{ get; set; }

	/**
	 * 現在の順位に順位を変更
	 */
	public void ChangeCurrent(){
		// Runs when the rows overlap in the animation and swaps the badge from RankOld to RankNew.
		// The top three get their images; others get the plain badge at 0.8 scale, as in the
		// constructor.
		switch( Item.RankNew ){
		case 0:
			Util.SetSpriteImageName( Rank, "321", Vector3.one, false );
			break;
		case 1:
			Util.SetSpriteImageName( Rank, "322", Vector3.one, false );
			break;
		case 2:
			Util.SetSpriteImageName( Rank, "323", Vector3.one, false );
			break;
		default:
			Util.SetSpriteImageName( Rank, "324", Vector3.one * 0.8f, false );
			break;
		}

		// The number child must follow the new image. It is dropped for the top three, created
		// when the old rank had none (top three or -1), and otherwise updated in place. For
		// example, RankOld 10 to RankNew 2 destroys the "11", and RankOld 2 to RankNew 3 creates a
		// "4".
		switch( Item.RankNew ){
		case 0:
		case 1:
		case 2:
			// 順位が高いなら "Rank1.st2.3" という順位数取得の必要はない
			// 数字を破棄
			if( RankNo != null ){
				GameObject.Destroy( RankNo.gameObject );
				RankNo = null;
			}
			break;
		default:
			// 順位が高くないなら
			if( RankNo == null ){
				// 数字を作成
				RankNo = Util.CreateGameObject("Number", Rank.gameObject ).AddComponent<NumberImageString>();
				RankNo.Init( 4, Item.RankNew + 1, Depth+2, 0.9f, UIWidget.Pivot.Center, false, false, 0 );
				RankNo.transform.localPosition = Vector3.zero;
                RankNo.SetColor(Def.DEFAULT_MESSAGE_COLOR);
			}else{
				// あるなら数字の更新
				RankNo.SetNum( Item.RankNew + 1 );
			}
			break;
		}
	}

	/**
	 * 矢印の作成
	 */
	public void CreateArrow(){
		// Arrow stays null until this runs. MoveEventArrow polls for it, so this may run after
		// that coroutine has started, but only once the row is built.
		JALTAROImage atlas = SDGraphics.LoadImage( Res.IMAGE.HUD );

		Arrow = Util.CreateSprite( "Arrow", Base.gameObject, atlas );
		// The arrow points up when there was no old rank or the index got smaller, and down
		// otherwise, including for an unchanged rank. The friend item always has RankNew = RankOld
		// + 1, so it always gets the down arrow.
		if( Item.RankOld < 0 || Item.RankNew < Item.RankOld ){
			Util.SetSpriteInfo( Arrow, "333", Depth+1, new Vector3( 240, 16, 0 ), Vector3.one, false, UIWidget.Pivot.Center );
		}else{
			Util.SetSpriteInfo( Arrow, "334", Depth+1, new Vector3( 240, -16, 0 ), Vector3.one, false, UIWidget.Pivot.Center );
		}
	}
}


/**
 * ランキング上昇イベント画面クラス
 */
public class RankUpDialog : DialogBase
{
	// モード
	public enum MODE
	{
		SCORE = 0, 			// 獲得スコア
        /// <summary>
        /// LEVEL takes the value 1 implicitly, between SCORE at 0 and STAR at 2.
        /// </summary>
        LEVEL,              // チャレンジレベル
		STAR = 2, 			// 獲得スター
	}
	
	// 高さ
	private static Vector3 UPPER_LEVEL_POS = new Vector3( 0, -230, 0 );
	// 低さ
	private static Vector3 LOW_LEVEL_POS = new Vector3( 0, -380, 0 );
	// クロスする高さ
	private static Vector3 CROSS_POS = new Vector3( 0, UPPER_LEVEL_POS.y + (LOW_LEVEL_POS.y - UPPER_LEVEL_POS.y)/2, 0 );

	// モード
	private MODE mMode;
	// ステージ番号
	int mStageNumber = 0;
	/** 自分のアイテム */
	RankUpItem mMyselfItem;
	/** 友達のアイテム */
	RankUpItem mFriendItem;
	/** 自分のイベント挙動用Object */
	RankUpEventObj mMyselfObj;
	/** 友達のイベント挙動用Object */
	RankUpEventObj mFriendObj;
	/** Timer */
	float mTimer = 0;
	
	/** Delegate */
	public delegate void OnDialogClosed();

	/** CloseGachaCallback */
	private OnDialogClosed mCloseDialogCallback = null;
	
	/** State */
	public new enum STATE
	{
    	/// <summary>
    	/// EVENT_READY waits for the opening motion, EVENT runs the animation, and MAIN allows
    	/// closing. WAIT has no handling in Update.
    	/// </summary>
    	EVENT_READY = 0,
		EVENT,
		MAIN,
		WAIT,
	}
	
	/** State */
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.EVENT_READY);

	public RankUpDialog()
	{
	}
	
	/**
	 * Awake
	 */
	public override void Awake()
	{
		// mGame is set before base.Awake runs. The Init overloads and BuildDialog read player,
		// option and sound data through it.
		mGame = SingletonMonoBehaviour<GameMain>.Instance;
		base.Awake();
	}
	
	/**
	 * Update
	 */
	public override void Update(){
		base.Update();
		
		switch( mState.GetStatus() ){
		case STATE.EVENT_READY:
			// Jellyが終了してから
			if( !mJelly.IsMoveFinished() ){
				return;
			}
			// 遅延だけしたいので
			StartCoroutine( RankUpEvent() );
		
			// Leaving EVENT_READY right away stops the coroutine from being started again on the
			// next frame.
			mState.Change( STATE.EVENT );
			break;

		case STATE.EVENT:
			// timeを超えたら強制終了
			mTimer += Time.deltaTime;
			// This is a fallback for when the state has not reached MAIN within 30 seconds. The
			// normal run takes about 2.95 s (0.2 + 0.2 + 1.4 + 0.8 + 0.05 + 0.3). It shows the
			// banner and the button and enters MAIN, so the dialog can still be closed.
			if( mTimer >= 30.0f ){
				StopCoroutine( RankUpEvent() );
				
				// だだ加算するだけの処理 0.5秒
				StartCoroutine( RankUpEffect() );
    			
				// ボタンの生成
				CreateButton();
    			
				mState.Change( STATE.MAIN );
			}
			break;
			
		case STATE.MAIN:
			break;
			
		case STATE.WAIT:
			break;
			
		}
		
		mState.Update();
		
	}

	/**
	 * 初期化
	 * デバッグ用なので使用しないこと
	 */
	public void Init(){
		// Fills both rows with fixed sample values and no mode or social data. mMode is not set
		// here, so BuildDialog keeps whatever value the field already holds.
		mMyselfItem = new RankUpItem();
		mMyselfItem.Icon = mGame.mPlayer.Icon;
		mMyselfItem.Gender = "male";
		mMyselfItem.Name = "MYSELF";
		mMyselfItem.RankOld = 10;
		mMyselfItem.RankNew = 2;
		mMyselfItem.DisplayValue = 1;
		mMyselfItem.Mode = MODE.SCORE;

		mFriendItem = new RankUpItem();
		mFriendItem.Icon = null;
		mFriendItem.Gender = "female";
		mFriendItem.Name = "FRIEND";
		mFriendItem.RankOld = 2;
		mFriendItem.RankNew = 3;
		mFriendItem.DisplayValue = 1;
		mFriendItem.Mode = MODE.SCORE;
	}
	
	///  スコアランキング用
	public void Init(int newRank, int oldRank, int displayStageNumber, int ownScore, StageRankingData targetData )
	{
		mStageNumber = displayStageNumber;
		MyFriend friend;
		// The target must be in the options' friend table under its uuid. If it is not, the method
		// logs and returns without calling _Init, leaving both items unset.
		if( mGame.mOptions.Friends.TryGetValue( targetData.uuid, out friend ) == true ){
			// データが見つかった
			_Init( newRank, oldRank, ownScore, mGame.mOptions.Friends[targetData.uuid], targetData, MODE.SCORE );
		}else{
			// データが見つからなかった
			JALTAROLog.I( "ERROR" );
			return;
		}
	}

	/// ★ランキング、レベル用
	public void Init(int newRank, int oldRank, MyFriend targetFriend, MODE mode ){
		// This overload passes null ranking data, so it serves LEVEL and STAR. Any mode other than
		// LEVEL takes the player's total stars, cast to int, as the value.
		if (mode == MODE.LEVEL) {
			_Init( newRank, oldRank, mGame.mPlayer.Level, targetFriend, null, mode);
		} else {
			_Init( newRank, oldRank, (int)mGame.mPlayer.GetRankingTotalStar(), targetFriend, null, mode);
		}
	}

	/**
	 * 初期化
	 */
	public void _Init( int newRank, int oldRank, int dislpayValue, MyFriend targetFriend, StageRankingData targetData, MODE mode )
	{
		// Debug
		JALTAROLog.I( "RankUpDialog oldRank:" + oldRank + " newRank:" + newRank );
		
		// モード
        mMode = mode;

		// データの登録
		BIJSNS facebook = SocialManager.Instance[ SNS.Facebook ];
		// Without a social login, the player row shows the localized "You" and the male
		// placeholder instead of the profile picture.
		bool sns_logined = GameMain.IsSNSLogined( facebook );
		mMyselfItem = new RankUpItem();
		if ( sns_logined ){
			mMyselfItem.Icon = mGame.mPlayer.Icon;
			mMyselfItem.Gender = mGame.mOptions.Gender;
			mMyselfItem.Name = mGame.mOptions.FbName;
		}else{
			mMyselfItem.Name = Localization.Get( "You" );
			mMyselfItem.Icon = null;
			mMyselfItem.Gender = "male";
		}
		mMyselfItem.RankOld = oldRank;
		mMyselfItem.RankNew = newRank;
        mMyselfItem.Mode = mMode;
        mMyselfItem.DisplayValue = dislpayValue;

		mFriendItem = new RankUpItem();
		mFriendItem.Icon = targetFriend.Icon;
		mFriendItem.Gender = targetFriend.Gender;
		mFriendItem.Name = targetFriend.Name;
		// The friend is the row being overtaken: it starts at the player's new rank and ends one
		// place lower. With oldRank 10 and newRank 2, the player shows 11 to 3 and the friend 3 to
		// 4.
		mFriendItem.RankOld = newRank;
		mFriendItem.RankNew = newRank+1;
        mFriendItem.Mode = mMode;
        // SCORE reads the friend's score from targetData, so it needs the overload that passes
        // ranking data. STAR and LEVEL read the friend record instead.
        switch (mode) {
        case MODE.SCORE:
            mFriendItem.DisplayValue = targetData.clrscore;
            break;
        case MODE.STAR:
            mFriendItem.DisplayValue = (int)targetFriend.TotalStars;
            break;
        case MODE.LEVEL:
            mFriendItem.DisplayValue = targetFriend.Level;
            break;
        }
    }
	
	/**
	 * ダイアログの構築
	 */
	public override void BuildDialog() {

		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		
		base.BuildDialog();
		
		InitDialogFrame(DIALOG_SIZE.LARGE, DIALOG_STYLE.NONTITLED, "", 0, "61");

		string titleImageName = "81";
		// The layout depends on mMode and mStageNumber from an Init overload. With the field
		// defaults, this builds the SCORE layout for stage 0.
		switch (mMode) {
		case MODE.SCORE:
			titleImageName = "81";
			// 「ステージ数値」
			NumberImageString num = Util.CreateGameObject ("Number", this.gameObject).AddComponent<NumberImageString> ();
			// Stage numbers up to 999 use 3 digits at full size; larger ones use 4 digits at 0.6
			// scale.
			if	(mStageNumber < 1000){
				num.Init (3, mStageNumber, mBaseDepth + 3, 1.0f, UIWidget.Pivot.Center, false, false, 0);
			}else{
				num.Init (4, mStageNumber, mBaseDepth + 3, 0.6f, UIWidget.Pivot.Center, false, false, 0);
			}
			num.transform.localPosition = new Vector3(0, -58, 0);
			break;
		case MODE.LEVEL:
			titleImageName = "75";
			mDialogFrame.color = new Color(0.1882353f, 0.4f, 0.11372549f);
			break;
		case MODE.STAR:
			titleImageName = "74";
			mDialogFrame.color = new Color(0.6784314f, 0.13333334f, 0.13333334f);
			break;
		}
		// 「ステージ」　の文言部分
		UISprite stage = Util.CreateSprite("Title", gameObject, atlas);
		Util.SetSpriteInfo(stage, titleImageName, mBaseDepth + 2, new Vector3(0, -65, 0), Vector3.one, false, UIWidget.Pivot.Center);

		// フェード部分 操作不能にさせたいから下手で作成する
		JALTAROImage atlas2 = SDGraphics.LoadImage(Res.IMAGE.FADE);
		UISprite filter = Util.CreateSprite("Filter", gameObject, atlas2);
		// The filter sits at mBaseDepth, below every other part of the dialog, and is sized far
		// beyond the screen.
		Util.SetSpriteInfo(filter, "2", mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		filter.type = UIBasicSprite.Type.Sliced;
		filter.SetDimensions(3000, 3000);
		// The filter is nearly transparent except in LEVEL mode, but the collider added next still
		// makes it catch touches over its whole area.
		filter.color = new Color(0,0,0, mMode == MODE.LEVEL? 0.35f :0.01f);
        NGUITools.AddWidgetCollider(filter.gameObject);
    }


	/**
	 * 閉じたらCloseDialogCallbackを呼ぶ
	 */
	public void SetClosedCallback( OnDialogClosed callback ){
		mCloseDialogCallback = callback;
	}
	
	/**
	 * ダイアログが完全に閉じたらDestroyしてCallbackを呼ぶ
	 */
	public override void OnCloseFinished(){
		// 報酬取得Callback
		if( mCloseDialogCallback != null ){
			// The callback runs before the object is destroyed, so the dialog still exists while
			// it runs.
			mCloseDialogCallback();
		}
		
		// 存在を消す
		GameObject.Destroy( this.gameObject );
	}

	/** Androidのバックキーから呼ばれる */
	public override void OnBackKeyPress(){
		// The back key goes through the same checks as the close button, so it is ignored while
		// busy or during the animation.
		OnCancelPushed(null);
	}
	
	/**
	 * Cancelボタンを押した
	 */
	public void OnCancelPushed( GameObject go ){
		// 通信中だったら操作不可
		if( GetBusy() )return;
		
		// ステートと矛盾していたらスルー
		if( mState.GetStatus() != STATE.MAIN )return;
		
		// Getting here requires no pending communication and the MAIN state, which is set only
		// once the close button has been created.
		PlaySE( Res.SOUND_INDEX.SE_NEGATIVE, Res.SE_CHANNEL.AUTO );

		Close();
	}

	/**
	 * SEの再生
	 */
	private void PlaySE( Res.SOUND_INDEX index, Res.SE_CHANNEL cannel = Res.SE_CHANNEL.AUTO, float vol = 1.0f ){
		// The channel enum is passed on as its int value.
		mGame.Sound.PlaySe( index, (int)cannel, vol );
	}
	
	/**
	 * ランキングイベント
	 */
	private IEnumerator RankUpEvent(){
		// フォント
		UIFont font = SDGraphics.LoadFont();

		// 演出開始まで待つ
		yield return new WaitForSeconds(0.2f);
		
		// Friend
		mFriendObj = new RankUpEventObj( this.gameObject, font, "Friend", mBaseDepth + 5, UPPER_LEVEL_POS, mFriendItem );
		// The friend row is built first, at the upper position with depth base+5. The player's row
		// gets base+8, so it draws over the friend where they meet.
		StartCoroutine( AppearEvent( mFriendObj.Base, 1.2f ) );
		// The arrow coroutine starts before CreateArrow and waits until Arrow exists.
		StartCoroutine( MoveEventArrow( mFriendObj, true ) );
		yield return new WaitForSeconds(0.2f);

		// 自分
		mMyselfObj = new RankUpEventObj( this.gameObject, font, "Myself", mBaseDepth + 8, LOW_LEVEL_POS, mMyselfItem );
		StartCoroutine( AppearEvent( mMyselfObj.Base, 1.2f ) );
		StartCoroutine( MoveEventArrow( mMyselfObj, false ) );

		// Both arrows are created only once both rows exist.
		mFriendObj.CreateArrow();
		mMyselfObj.CreateArrow();

		// 上昇があがるのを待つ
		yield return new WaitForSeconds(1.4f);

		// ランクアップ! SE
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_RANKUP, 2, 1.0f);

		// クロス
		StartCoroutine( MoveEvent( mFriendObj.Base, UPPER_LEVEL_POS, CROSS_POS, 0.8f ) );
		// Both rows move to CROSS_POS over 0.8 s, and the wait below matches that time, so the
		// badges change exactly when the rows overlap.
		StartCoroutine( MoveEvent( mMyselfObj.Base, LOW_LEVEL_POS, CROSS_POS, 0.8f ) );

		yield return new WaitForSeconds(0.8f);

		// 順位変更
		mFriendObj.ChangeCurrent();
		// The badges swap at the overlap, then the rows finish crossing into each other's former
		// positions over 0.2 s.
		mMyselfObj.ChangeCurrent();
		yield return new WaitForSeconds(0.05f);

		// クロス
		StartCoroutine( MoveEvent( mFriendObj.Base, CROSS_POS, LOW_LEVEL_POS, 0.2f ) );
		StartCoroutine( MoveEvent( mMyselfObj.Base, CROSS_POS, UPPER_LEVEL_POS, 0.2f ) );

		yield return new WaitForSeconds(0.3f);

		// ボタンの生成
		CreateButton();

		StartCoroutine( RankUpEffect() );

		// Resetting to MAIN is what enables closing; it happens about 2.95 s after the coroutine
		// starts.
		mState.Reset( STATE.MAIN, true );
	}

	/**
	 * 出現演出
	 */
	private IEnumerator AppearEvent( UISprite sprite, float time ){

		float timer = 0;
		while( timer < time ){
			// Scale
			float scale_angle = 65 + 180 * timer;
			// The angle starts at 65° and reaches 180° at about 0.64 s. Scale = 1 + 1.2 sin gives
			// about 2.09 at the start and peaks at 2.2 at 90°, near 0.14 s, then shrinks back to
			// 1.
			if( scale_angle > 180 ) scale_angle = 180;
			sprite.transform.localScale = Vector3.one * ( 1 + 1.2f * Mathf.Sin( scale_angle * Mathf.Deg2Rad ) );

			// alpha
			float alpha_angle = 180 * timer;
			// Alpha follows sin of an angle growing 180°/s, capped at 90°, so the row is fully
			// opaque from 0.5 s on.
			if( alpha_angle > 90 ) alpha_angle = 90;
			sprite.color = new Color(1, 1, 1, Mathf.Sin( alpha_angle * Mathf.Deg2Rad ));

			yield return null;
			// timer advances after the yield, so the first frame is drawn with timer 0.
			timer += Time.deltaTime;
		}
		// The final scale and color are set exactly, since the last frame rarely lands precisely
		// on time.
		sprite.transform.localScale = Vector3.one;
		sprite.color = Color.white;
	}

	/**
	 * 移動演出
	 */
	private IEnumerator MoveEvent( UISprite sprite, Vector3 start_pos, Vector3 end_pos, float time ){

		float timer = 0;
		Vector3 move_vec = end_pos - start_pos;
		while( timer < time ){
			// This is a linear interpolation by elapsed fraction; the end position is set exactly
			// after the loop.
			sprite.transform.localPosition = start_pos + move_vec*(timer/time);
			
			yield return null;
			timer += Time.deltaTime;
		}
		sprite.transform.localPosition = end_pos;
	}

	/**
	 * 移動の矢印演出
	 */
	private IEnumerator MoveEventArrow( RankUpEventObj eventObj, bool flip ){
		
		// Arrow生成まで
		while( eventObj.Arrow == null ){
			yield return 0;
		}
		
		Vector3 pos = eventObj.Arrow.gameObject.transform.localPosition;
		float angle = 0;
		// Runs until the coroutine is stopped or its object is destroyed; nothing inside ends the
		// loop.
		while( true ){
			angle += Time.deltaTime * 180;
			// The angle wraps at 180°, so height goes 0 to 20 and back to 0 every second. flip
			// makes the friend's arrow bob downward and the player's upward.
			if( angle > 180 ) angle -= 180;
			float height = Mathf.Sin( angle * Mathf.Deg2Rad ) * 20;
			if( flip){
				height *= -1;
			}
			eventObj.Arrow.gameObject.transform.localPosition = new Vector3( pos.x, pos.y + height, pos.z );
			yield return 0;
		}
	}
	
	/**
	 * 「RankUp」演出
	 */
	private IEnumerator RankUpEffect(){
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		UISprite sprite = Util.CreateSprite("RankUp", this.gameObject, atlas);
		// The banner starts at twice its size, tilted 5°, and fully transparent.
		Util.SetSpriteInfo(sprite, "82", mBaseDepth + 10, new Vector3(0, -300, 0), Vector3.one, false, UIWidget.Pivot.Center);
		sprite.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 5));
		sprite.transform.localScale = new Vector3(2, 2, 1);
		sprite.color = new Color(1,1,1,0);
		
		yield return 0;
		
		// scale 拡縮
		float scaleAngle = 0;
		// The angle grows 240°/s up to 95°, taking about 0.4 s. Scale = 1 + 2 cos goes from 3, to
		// 1 at 90°, to about 0.83 at 95°. Alpha = 1 - cos goes from 0, to 1 at 90°, to slightly
		// over 1 at 95°.
		while( scaleAngle < 95 ){
			scaleAngle += Time.deltaTime * 240;
			if( scaleAngle > 95 ) scaleAngle = 95;
			
			// scale
			float scale = 1f + (float)(Mathf.Cos( scaleAngle * Mathf.Deg2Rad )*2);

			sprite.transform.localScale = new Vector3(scale, scale, 1f);
			
			// alpha
			float alpha = 1f - Mathf.Cos( scaleAngle * Mathf.Deg2Rad );
			sprite.color = new Color(1, 1, 1, alpha);
			
			yield return 0;
		}
		
		yield return 0;
		// scaleを初期化して「RankUp」を貼り直す

		sprite.transform.localScale = Vector3.one;
		// A second copy sits one depth below the first at half alpha, as a burst behind the
		// settled banner.
		sprite = Util.CreateSprite("RankUpEffect", this.gameObject, atlas);
		Util.SetSpriteInfo(sprite, "82", mBaseDepth + 9, new Vector3(0, -300, 0), Vector3.one, false, UIWidget.Pivot.Center);
		sprite.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 5));
		sprite.color = new Color(1,1,1,0.5f);

		StartCoroutine( RankUpLightEffect() );
		
		yield return 0;
		
		// scale 拡縮
		scaleAngle = 0;
		// Over 0.5 s the copy grows to 3x (1 + 2 sin) while its alpha, (1 - sin) * 0.5, fades to
		// 0. The faded sprite is left in place afterwards.
		while( scaleAngle < 90 ){
			scaleAngle += Time.deltaTime * 180;
			if( scaleAngle > 90 ) scaleAngle = 90;
			
			// scale
			float scale = 1f + (float)(Mathf.Sin( scaleAngle * Mathf.Deg2Rad )*2);
			
			sprite.transform.localScale = new Vector3(scale, scale, 1f);
			
			// alpha
			float alpha = ( 1 - Mathf.Sin( scaleAngle * Mathf.Deg2Rad ) ) * 0.5f;
			sprite.color = new Color(1, 1, 1, alpha);
			
			yield return 0;
		}
		
		yield return 0;
	}

	/**
	 * 「RankUp」演出２
	 */
	private IEnumerator RankUpLightEffect(){
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		UISprite sprite = Util.CreateSprite("RankUpLight", this.gameObject, atlas);
		// The light sits at base+2, behind both banner sprites and the rows.
		Util.SetSpriteInfo(sprite, "229", mBaseDepth + 2, new Vector3(0, -310, 0), Vector3.one, false, UIWidget.Pivot.Center);
		
		float angle = 0;
		float scale = 0;
		while( true ){
			// Rotates 90°/s without end, while the scale grows 10/s and stops at 6 after 0.6 s.
			angle += Time.deltaTime * 90;
			scale += Time.deltaTime * 10;
			if( scale > 6 ) scale = 6;
			
			sprite.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));
			sprite.transform.localScale = new Vector3(scale, scale, 1f);
			
			yield return 0;
		}
	}
	
	/**
	 * 「とじる」ボタンの生成
	 */
	private void CreateButton(){
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		
		// とじるボタンの作成
		UIImageButton cancelButton = Util.CreateJellyImageButton("ButtonCancel", this.gameObject, atlas);
		// All three button states use the same image, and the button sits at the dialog's bottom.
		Util.SetImageButtonInfo(cancelButton, "7", "7", "7", mBaseDepth + 2, new Vector3(0, -505, 0), Vector3.one );
		// Clicks are sent by name to OnCancelPushed, which closes the dialog only in MAIN.
		Util.AddImageButtonMessage(cancelButton, this.gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
		
	}
}
