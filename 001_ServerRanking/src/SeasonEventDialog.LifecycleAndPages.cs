/*
 * Runs the season event bingo dialog. Init turns the save's last-play data into one-shot
 * presentation flags, then clears those markers and saves, and Start loads the atlases, font and
 * theme animations. Update drives a state machine: it fades the music, builds the sheet for the
 * selected page and enters it. At EVENT_ROOT it picks the highest-priority pending presentation
 * and runs it as a coroutine while the state waits in EVENT_PLAY. In MAIN, a horizontal drag turns
 * pages through UpdatePageNo, MAP_CHANGE and ChangeMap, and ChangeMap returns to EVENT_ROOT. The
 * lamp and blink coroutines find cells by the name CellButton_ plus an index, add temporary
 * sprites and fade them, sharing mSave, mDialogInfo, mSelectPageNo and the flag fields with the
 * other paths.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class SeasonEventDialog : DialogBase
{
	/// <summary>
	/// ビンゴのランプ枠の生成
	/// </summary>
	IEnumerator CreateBingoLampFrame(LAMP_FRAME type, int num, int size)
	{
		// Every sprite built below goes into Frames and is destroyed at the end of the blink
		// animation.
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.EVENT);

		//ビンゴシートの大きさと各マスの中心間の距離
		int LAMP_FRAME_EDGE_SIZE = 42;
		// The frame sprite is made of 42-pixel edge pieces with 30-pixel tiles between them, so
		// its drawn size must be 84 plus a whole multiple of 30.
		int LAMP_FRAME_REPEAT_SIZE = 30;
		// The sheet span and the cell span are each widened by one tile of 30, and the sheet span
		// also drops both outer cell gaps (mCellDivWidth).
		int bingo_size = mBingoWidth + LAMP_FRAME_REPEAT_SIZE - mCellDivWidth * 2;
		int cell_size = mCellWidth + LAMP_FRAME_REPEAT_SIZE;
		// This rounds down to the nearest size the tiles fill exactly: a cell_size of 130 gives
		// (130 - 84) / 30 = 1 tile, so 84 + 30 = 114.
		int dim_cell_size = LAMP_FRAME_EDGE_SIZE * 2 + LAMP_FRAME_REPEAT_SIZE * ((cell_size - LAMP_FRAME_EDGE_SIZE * 2) / LAMP_FRAME_REPEAT_SIZE);
		// The scale stretches the tile-exact size back to the real span, so in the same example
		// 130 / 114 is about 1.14 and whole tiles cover the cell.
		float cell_scale = (float)(cell_size) / (float)(dim_cell_size);
		// The whole sheet gets the same rounding and scaling, for the row, column and full-sheet
		// frames.
		int dim_bingo_size = LAMP_FRAME_EDGE_SIZE * 2 + LAMP_FRAME_REPEAT_SIZE * ((bingo_size - LAMP_FRAME_EDGE_SIZE * 2) / LAMP_FRAME_REPEAT_SIZE);
		float bingo_scale = (float)(bingo_size) / (float)(dim_bingo_size);

		List<UISprite> Frames = new List<UISprite>();
		// Each branch adds its lamp sprites and per-cell blink sprites to Frames, and the shared
		// loop after the switch fades all of them together.
		switch (type) {
		case LAMP_FRAME.HORIZONTAL:
		case LAMP_FRAME.VERTICAL:
			//親を探す
			GameObject paret = GameObject.Find("CellButton_" + num);
			// Without the reference cell there is nothing to position against, so the coroutine
			// ends at once with no sound or animation.
			if (paret == null) {
				yield break;
			}
			// The lamp is parented to the cell's parent, so its localPosition is in the same space
			// as the cells' localPosition values read below.
			UISprite LampFrame = Util.CreateSprite("LampFrame", paret.transform.parent.gameObject, atlas);
			Util.SetSpriteInfo(LampFrame, mDialogInfo.skin[EvSkin.BINGO_LAMP], mBaseDepth + 3, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
			// A line frame is long on one axis and one cell wide on the other, but it gets a
			// single uniform scale, so the smaller factor is used to keep both axes within their
			// real spans.
			float min = Mathf.Min(bingo_scale, cell_scale);
			LampFrame.transform.localScale = Vector3.one * min;
			// A row frame spans the sheet at the row's y and is centred at x 0. A column frame
			// takes the column's x and a y of half the sheet width below the origin.
			if (type == LAMP_FRAME.HORIZONTAL) {
				LampFrame.SetDimensions(dim_bingo_size, dim_cell_size);
				LampFrame.transform.localPosition = new Vector3(0, paret.transform.localPosition.y, 0);
			} else {
				LampFrame.SetDimensions(dim_cell_size, dim_bingo_size);
				LampFrame.transform.localPosition = new Vector3(paret.transform.localPosition.x, -mBingoWidth / 2f, 0);
			}
			// An Advanced sprite with an invisible centre draws only the tiled border, so the
			// cells underneath stay visible.
			LampFrame.type = UIBasicSprite.Type.Advanced;
			LampFrame.centerType = UIBasicSprite.AdvancedType.Invisible;
			LampFrame.leftType = UIBasicSprite.AdvancedType.Tiled;
			LampFrame.topType = UIBasicSprite.AdvancedType.Tiled;
			LampFrame.rightType = UIBasicSprite.AdvancedType.Tiled;
			LampFrame.bottomType = UIBasicSprite.AdvancedType.Tiled;
			Frames.Add(LampFrame);

			//リーチのポケモンブロックの点滅
			for (int i = 0; i < size; ++i) {
				// Cells are numbered row by row, three to a row. A row uses num - num % 3 + i (num
				// 4 gives 3, 4, 5), and a column uses num % 3 + i * 3 (num 4 gives 1, 4, 7).
				int TeamNum = i;
				if (type == LAMP_FRAME.HORIZONTAL) {
					TeamNum = num - (num % 3) + i;
				} else {
					TeamNum = (num % 3) + i * 3;
				}
				GameObject cell = GameObject.Find("CellButton_" + TeamNum);
				if (cell == null) {
					// A missing cell ends the coroutine here, before the blink loop runs.
					yield break;
				}
				UISprite BlinkFrame = Util.CreateSprite("BlinkFrame", cell, atlas);
				Util.SetSpriteInfo(BlinkFrame, mDialogInfo.skin[EvSkin.CELL_BLINK], mBaseDepth + 3, Vector3.zero, new Vector3(1f, 1f, 1f), false, UIWidget.Pivot.Center);
				Frames.Add(BlinkFrame);
			}
			break;
		case LAMP_FRAME.RIGHT_UP:
		case LAMP_FRAME.LEFT_UP:
			//斜めのリーチラインの点滅
			for (int i = 0; i < size; ++i) {
				// LEFT_UP walks i + size * i, from top-left to bottom-right (0, 4, 8 for size 3).
				// RIGHT_UP walks i + size * (size - i - 1), giving 6, 4, 2 for size 3.
				int TeamNum;
				if (type == LAMP_FRAME.LEFT_UP) {
					TeamNum = i + size * i;
				} else {
					TeamNum = i + size * (size - i - 1);
				}
				GameObject paret2 = GameObject.Find("CellButton_" + TeamNum);
				if (paret2 == null) {
					// Unlike in the row and column case, a missing diagonal cell is only skipped,
					// and the rest of the line still lights up.
					continue;
				}
				// One axis-aligned frame cannot cover a diagonal, so each diagonal cell gets its
				// own cell-sized lamp frame, scaled by cell_scale and placed at that cell.
				UISprite LampFrame2 = Util.CreateSprite("LampFrame", paret2.transform.parent.gameObject, atlas);
				Util.SetSpriteInfo(LampFrame2, mDialogInfo.skin[EvSkin.BINGO_LAMP], mBaseDepth + 3, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
				LampFrame2.transform.localScale = Vector3.one * cell_scale;
				LampFrame2.transform.localPosition = paret2.transform.localPosition;
				LampFrame2.SetDimensions(dim_cell_size, dim_cell_size);
				LampFrame2.type = UIBasicSprite.Type.Advanced;
				LampFrame2.centerType = UIBasicSprite.AdvancedType.Invisible;
				LampFrame2.leftType = UIBasicSprite.AdvancedType.Tiled;
				LampFrame2.topType = UIBasicSprite.AdvancedType.Tiled;
				LampFrame2.rightType = UIBasicSprite.AdvancedType.Tiled;
				LampFrame2.bottomType = UIBasicSprite.AdvancedType.Tiled;
				Frames.Add(LampFrame2);

				//リーチのポケモンブロックの点滅
				UISprite BlinkFrame = Util.CreateSprite("BlinkFrame", paret2, atlas);
				Util.SetSpriteInfo(BlinkFrame, mDialogInfo.skin[EvSkin.CELL_BLINK], mBaseDepth + 3, Vector3.zero, new Vector3(1f, 1f, 1f), false, UIWidget.Pivot.Center);
				Frames.Add(BlinkFrame);
			}
			break;
		case LAMP_FRAME.ALL:
			// The middle cell index anchors the full-sheet frame. With 9 stages, 9 / 2 = 4, which
			// is the centre of a 3 by 3 sheet.
			int centerNum = mDialogInfo.GetStageNum(mSelectPageNo) / 2;
			GameObject paret3 = GameObject.Find("CellButton_" + centerNum);
			if (paret3 == null) {
				yield break;
			}
			UISprite LampFrame3 = Util.CreateSprite("LampFrame", paret3.transform.parent.gameObject, atlas);
			Util.SetSpriteInfo(LampFrame3, mDialogInfo.skin[EvSkin.BINGO_LAMP], mBaseDepth + 3, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
			LampFrame3.transform.localScale = Vector3.one * bingo_scale;
			LampFrame3.transform.localPosition = paret3.transform.localPosition;
			LampFrame3.SetDimensions(dim_bingo_size, dim_bingo_size);
			LampFrame3.type = UIBasicSprite.Type.Advanced;
			LampFrame3.centerType = UIBasicSprite.AdvancedType.Invisible;
			LampFrame3.leftType = UIBasicSprite.AdvancedType.Tiled;
			LampFrame3.topType = UIBasicSprite.AdvancedType.Tiled;
			LampFrame3.rightType = UIBasicSprite.AdvancedType.Tiled;
			LampFrame3.bottomType = UIBasicSprite.AdvancedType.Tiled;
			Frames.Add(LampFrame3);

			//ビンゴシートのポケモンブロックの点滅
			for (int i = 0; i < size * size; ++i) {
				// Every cell from 0 to size * size - 1 gets a blink sprite, and a missing one ends
				// the coroutine.
				GameObject cell = GameObject.Find("CellButton_" + i);
				if (cell == null) {
					yield break;
				}
				UISprite BlinkFrame = Util.CreateSprite("BlinkFrame", cell, atlas);
				Util.SetSpriteInfo(BlinkFrame, mDialogInfo.skin[EvSkin.CELL_BLINK], mBaseDepth + 3, Vector3.zero, new Vector3(1f, 1f, 1f), false, UIWidget.Pivot.Center);
				Frames.Add(BlinkFrame);
			}
			break;
		}

		// The effect runs two cycles of 0.75 seconds each, and all lamp and blink sprites share
		// one alpha value.
		int kaisu = 2;
		for (int kc = 0; kc < kaisu; ++kc) {
			float time = 0;
			bool se_flag = false;
			PlaySE(Res.SOUND_INDEX.SE_BINGO_LAMP);
			while (time < 0.75f) {
				// The absolute sine over one full turn peaks at 0.1875 and 0.5625 seconds and is
				// zero at 0, 0.375 and 0.75, so each cycle shows two flashes.
				float alpha = Mathf.Sin(360f * time / 0.75f * Mathf.Deg2Rad);
				if (alpha < 0f) {
					alpha = -alpha;
				}
				// A second sound plays once time passes 0.375, so each cycle plays it twice and
				// the whole effect plays it four times.
				if (!se_flag && time > 0.75f / 2f) {
					PlaySE(Res.SOUND_INDEX.SE_BINGO_LAMP);
					se_flag = true;
				}
				foreach (UISprite BlinkFrame in Frames) {
					BlinkFrame.color = new Color(1f, 1f, 1f, alpha);
				}
				// time advances after the yield, so the first frame of each cycle draws alpha 0,
				// and the last drawn frame can fall just short of 0.75.
				yield return null;
				time += Time.deltaTime;
			}
		}

		foreach (UISprite go in Frames) {
			Destroy(go.gameObject);
		}
	}

	/// <summary>
	/// ビンゴ行のリーチ予告の点滅
	/// </summary>
	IEnumerator BingoReachCellBlink(List<List<int>> reach_data)
	{
		// Lines are shown one after another. Within a line, each cell blink starts 0.05 seconds
		// after the previous one, and the next line waits until every blink in this line has
		// finished.
		foreach (List<int> line in reach_data) {
			List<Coroutine> CoroutineList = new List<Coroutine>();
			foreach (int index in line) {
				Coroutine coru = StartCoroutine(CreateCellBlink(index));
				CoroutineList.Add(coru);
				yield return new WaitForSeconds(0.05f);
			}
			foreach (Coroutine coru in CoroutineList) {
				yield return coru;
			}
		}
	}

	/// <summary>
	/// ビンゴコンプリートのセルの点滅
	/// </summary>
	IEnumerator StartBingoCompleteCellBlink(int _stageNum)
	{
		// The list is cleared first so that WaitBingoCompleteCellBlink waits only for the blinks
		// started by this call.
		CellCoroutineList.Clear();

		// Cells start blinking 0.08 seconds apart, so with 9 cells the ninth starts after 0.64
		// seconds.
		for (int i = 0; i < _stageNum; ++i) {
			Coroutine coru = StartCoroutine(CreateCellBlink(i));
			CellCoroutineList.Add(coru);
			yield return new WaitForSeconds(0.08f);
		}
	}

	/// <summary>
	/// セルの点滅終了を待つ
	/// </summary>
	IEnumerator WaitBingoCompleteCellBlink()
	{
		// Yielding each stored Coroutine in turn resumes only after that blink ends, so the loop
		// finishes after all of them. If StartBingoCompleteCellBlink was not called first, the
		// list is empty and nothing is waited for.
		for (int i = 0; i < CellCoroutineList.Count; ++i) {
			Coroutine coru = CellCoroutineList[i];
			yield return coru;
		}
		CellCoroutineList.Clear();
	}

	private bool isCollabo { get { return false; } }
	
	/// <summary>
	/// Must run before Start and the first Update. It stores the data that Start and the state
	/// machine read, derives the presentation flags from the save's last-play markers, and then
	/// clears those markers.
	/// </summary>
	public void Init(SeasonEventInfo ev, SeasonEventDialogInfo sedi, EventSaveData esd, List<GiftItem> gi_list, bool immediateOpen, bool firstPlay)
	{
		mEventInfo = ev;
		mDialogInfo = sedi;
		mSave = esd;
		mGiftItemList = gi_list;
		mFirstPlay = firstPlay;
		// On first launch the tutorial is queued and the save's lottery state is reset against
		// this dialog info.
		if (mFirstPlay) {
			//初回起動
			mTutorial = true;
			mFirstPlay = false;
			mSave.ResetLottery(sedi);
		}
		//セルを開けるフラグ
		if (mSave.LastPlayLevel >= 0 && mSave.LastPlayPage >= 0 && mSave.LastOpenflag && mSave.StageData[mSave.LastPlayPage][mSave.LastPlayLevel].Open) {
			mCellOpenFlag = true;
		}

		//ビンゴ数の考慮
		int bingoNum = mSave.GetAllBingoNum();
		// Pages beyond PlayablePage unlock once the total bingo count reaches their OpenNum. With
		// 5 bingos, a page needing 4 is updated and a page needing 6 is not.
		for (int i = mSave.PlayablePage + 1; i < mSave.StageData.Count; i++) {
			if (bingoNum >= mDialogInfo.StageInfoList[i].OpenNum) {
				mSave.UpdatePlayData(i);
			}
		}

		//各演出のフラグの判定

		if (mCellOpenFlag) {
			//ビンゴラインフラグ
			List<int> bingoLine = mSave.GetBingoLine(mSave.LastPlayPage, mSave.LastPlayLevel);
			// A completed line queues both the bingo line and the stamp presentations, and a
			// LastBingoNum of 0 also queues the first-bingo tutorial.
			if (bingoLine.Count != 0) {
				mBingoFlag = true;
				mStampFlag = true;
				if (mSave.LastBingoNum == 0) {
					mFirstBingoFlag = true;
				}
			}
			//リーチフラグ
			List<List<int>> reachLine = mSave.GetReachLine(mSave.LastPlayPage, mSave.LastPlayLevel);
			if (reachLine.Count != 0) {
				mReachFlag = true;
			}

			//初勝利チュートリアルフラグ
			int winNum = 0;
			mSave.StageData.ForEach(delegate(List<EventCellSaveData> ecsd_list) {
				ecsd_list.ForEach(delegate(EventCellSaveData ecsd) {
					if (ecsd.Open) {
						++winNum;
					}
				});
			});
			if (winNum == 1) {
				mFirstWinFlag = true;
			}

			//ビンゴ完成フラグ
			mAllOpenFlag = true;
			mSave.StageData[mSave.LastPlayPage].ForEach(delegate(EventCellSaveData ecsd) {
				mAllOpenFlag = mAllOpenFlag && ecsd.Open;
			});
			if (mAllOpenFlag) {
				int CompleteSheet = mSave.GetCompleteSheet();
				if (CompleteSheet == 1) {
					mFirstAllOpenFlag = true;
				}
				else {
					mFirstAllOpenFlag = false;
				}
			}

			//一つ目のビンゴシートを開封したとき
			if (mSave.GetAllBingoNum() >= mDialogInfo.StageInfoList[1].OpenNum && !mSave.IsLotteryStageDecided(1)) {
				// The first sheet unlock is flagged when the bingo total reaches the second page's
				// OpenNum and that page's lottery stage is still undecided. This reads
				// StageInfoList[1], so the dialog info needs at least two pages.
				mFirstSheetOpenFlag = true;
			}
		}

		mSelectPageNo = mSave.LastPlayPage;

		//初期の自動くじ引きフラグ
		if (IsFreeLottery(mSelectPageNo)) {
			// IsFreeLottery is false only when the page's lottery stage is decided but not yet
			// open. In the free case an auto lottery is queued if IsLottery allows it, and
			// otherwise the first-lose tutorial is considered instead.
			if (IsLottery()) {
				mAutoLotteryFlag = true;
			}
		}
		else {
			//最初の一回失敗チュートリアル
			if (mSave.LastPlayResult == EventSaveData.PLAY_RESULT.LOST && !mSave.IsTutorialCompleted(EventSaveData.TUTORIAL_INDEX.FIRSTLOSE)) {
				mFirstLoseFlag = true;
			}
		}
		//チュートリアル時は自動くじ引きしない
		if (mTutorial) {
			// The tutorial takes over the first open, so the auto lottery is dropped even if it
			// was set above.
			mAutoLotteryFlag = false;
		}

		// Star completion plays only on the transition: the save had not recorded it at the last
		// play, the last played page now reports it, and a play has just happened.
		if (!mSave.LastStarCompFlag && mSave.GetStarCompFlag(mSave.LastPlayPage) && mSave.LastPlayFlag) {
			mStarCompFlag = true;
		}

		//シート数が増えた際の初回チュートリアルフラグ
		if (mSave.LastPlayFlag) {
			if (mSave.LastPlayPage == 1 && !mSave.IsTutorialCompleted(EventSaveData.TUTORIAL_INDEX.SHEETSELECT)) {
				mSheetSelectFlag = true;
			}
		}

		// Item get is queued only when no stamp or star completion presentation is pending.
		mbItemGet = mGiftItemList.Count > 0 && !mStampFlag && !mStarCompFlag;

		mImmediateOpen = immediateOpen;
		//終わったら落とす
		mSave.ResetLastOpenFlag();
		// Clearing these markers and saving at once keeps the flags derived from them from firing
		// again when the dialog is reopened without a new play.
		mSave.ResetLastPlayFlag();

		GameMain game = SingletonMonoBehaviour<GameMain>.Instance;
		game.Save();

		// An immediate open places the dialog on screen at x 0. Otherwise it starts off screen at
		// x -1024, the same position MAP_LEAVE slides it back to.
		if (immediateOpen) {
			gameObject.transform.localPosition = new Vector3(0, 230f, 0f);
		}
		else {
			gameObject.transform.localPosition = new Vector3(-1024, 230f, 0f);
		}
	}

	/// <summary>
	/// パートナー報酬に応じたスプライト名を取得
	/// </summary>
	private string GetPartnerSpriteName(int bingoNum)
	{
		// The default is "121", and the method returns "122" as soon as any line reward up to
		// bingoNum is a partner reward.
		string spriteName = "121";
		int index = 0;
		for (int i = mDialogInfo.LineRewardList[mDialogInfo.LineRewardList.Count - 1].lineNum, itr = 1; itr <= i; itr++) {
			if (mDialogInfo.LineRewardList.Count <= index) {
				break;
			}
			if (mDialogInfo.LineRewardList[index].lineNum == itr) {
				LineRewardInfo lineRewardInfo = mDialogInfo.LineRewardList[index];
				if (mDialogInfo.RewardList.ContainsKey(lineRewardInfo.RewardIndex) && mDialogInfo.RewardList[lineRewardInfo.RewardIndex].IsPartner && bingoNum >= itr) {
					spriteName = "122";
					break;
				}
				index++;
			}
		}

		return spriteName;
	}

	/// <summary>
	/// 破棄
	/// </summary>
	private void OnDestroy()
	{
		//セルの点滅を落とす
		EndCellBlinkAlWays();

		// Releases the event images and the animation cache filled in Start.
		SDGraphics.UnloadImages(Res.IMAGE.EVENT);
		AnimCache.Clear();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Start()
	{
		// Reads mEventInfo, which Init must already have set.
		EventThemeData data = SingletonMonoBehaviour<GameMain>.Instance.GetEventThemeData(mEventInfo.eventBaseInfo);

		// The atlas path is built from the theme name, so a theme named X loads
		// Animation/X/XAtlas.
		string animPath = string.Format("Animation/{0}/{1}Atlas", data.Name, data.Name);
		atlas = SDGraphics.LoadImage(Res.IMAGE.EVENT, animPath, true);
		atlas_fade = SDGraphics.LoadImage(Res.IMAGE.FADE);
		atlas_lh = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		atlas_hud = SDGraphics.LoadImage(Res.IMAGE.HUD);
		font = SDGraphics.LoadFont();
		// Every EVENT1_ANIM_INDEX value is loaded up front from the theme data.
		var kv = System.Enum.GetValues(typeof(EVENT1_ANIM_INDEX)) as EVENT1_ANIM_INDEX[];
		for (int i = 0; i < kv.Length; i++) {
			LoadAnimation(kv[i], data);
		}
		// MAIN uses this camera to convert touch positions to world space for the flick check.
		mCamera = GameObject.Find("Camera").GetComponent<Camera>();
		base.Start();
	}

	private void Awake()
	{
		mLogScreen = Util.LogScreenSize();
	}

	/// <summary>
	/// 更新
	/// </summary>
	public override void Update()
	{
		base.Update();
		// Waiting states break without changing anything, and mState.Update runs at the end of
		// every frame except when HOWTO_READY returns early.
		switch (mState.GetStatus()) {
		case STATE.INIT:
			// The music fades over 0.5 seconds for a sliding open and stops at once for an
			// immediate open. The start time is kept so that INIT_SOUND can wait out the fade.
			if (!mImmediateOpen) {
				mGame.Sound.StopMusic(0, 0.5f);
			}
			else {
				mGame.Sound.StopMusic(0, 0.0f);
			}
			mBgmWaitTime = Time.realtimeSinceStartup;
			mGame.mNeedReplayBGMAtMap = true;
			mState.Change(STATE.MAP_READY);
			break;
		case STATE.INIT_SOUND:
			// Event music starts only after 0.5 seconds of real time, so the fade has finished
			// first.
			if (!mImmediateOpen && Time.realtimeSinceStartup - mBgmWaitTime < 0.5f) {
				break;
			}
			bool bgm = true;
			if (mImmediateOpen) {
				// An immediate open skips the entry animation and goes straight to dispatch, first
				// starting the constant lottery cell blink if the page needs it.
				if (IsBlink()) {
					CreateCellBlinkAlWays(mSelectPageNo, 0);
				}
				mState.Change(STATE.EVENT_ROOT);
			}
			else {
				if (mTutorial && isCollabo) {
					mState.Change(STATE.EVENT_FIRSTSTORY);
					bgm = false;
				}
				else {
					mState.Change(STATE.MAP_ENTER);
				}
			}
			if (bgm) {
				mGame.Sound.PlayMusic("Sound/event1.mp3", 0, true, true);
				mGame.Sound.SetMusicVolume(1f, 0);
			}
			break;


		case STATE.EVENT_ROOT:
			// The first pending flag in this fixed order wins. With none pending, the dialog moves
			// to MAIN and accepts input.
			if (mTutorial) {
				mState.Change(STATE.EVENT_FIRSTTUTORIAL);
			}
			else if (mCellOpenFlag) {
				mState.Change(STATE.EVENT_OPEN);
			}
			else if (mFirstWinFlag) {
				mState.Change(STATE.EVENT_FIRSTWINTUTORIAL);
			}
			else if (mFirstLoseFlag) {
				mState.Change(STATE.EVENT_FIRSTLOSETUTORIAL);
			}
			else if (mBingoFlag) {
				mState.Change(STATE.EVENT_BINGOLINE);
			}
			else if (mStampFlag) {
				mState.Change(STATE.EVENT_STAMP);
			}
			else if (mAllOpenFlag) {
				mState.Change(STATE.EVENT_ALLOPEN);
			}
			else if (mFirstAllOpenFlag) {
				mState.Change(STATE.EVENT_FIRSTALLOPEN);
			}
			else if (mStarCompFlag) {
				mState.Change(STATE.EVENT_STAR_COMP);
			}
			else if (mbItemGet) {
				mState.Change(STATE.EVENT_ITEM_GET);
			}
			else if (mReachFlag) {
				mState.Change(STATE.EVENT_REACH);
			}
			else if (mFirstBingoFlag) {
				mState.Change(STATE.EVENT_FIRSTBINGOTUTORIAL);
			}
			else if (mFirstSheetOpenFlag) {
				mState.Change(STATE.EVENT_FIRSTSHEETOPENTUTORIAL);
			}
			else if (mSheetSelectFlag) {
				mState.Change(STATE.EVENT_SHEETSELECTTUTORIAL);
			}
			else if (mAutoLotteryFlag) {
				mState.Change(STATE.EVENT_AUTOLOTTERY);
			}
			else {
				mState.Change(STATE.MAIN);
			}
			break;

		case STATE.EVENT_FIRSTSTORY:
			// Switching to EVENT_PLAY before starting the coroutine keeps later frames from
			// starting it again. Every EVENT_ case below follows the same pattern.
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(StartStoryEvent());
			break;

		case STATE.EVENT_FIRSTTUTORIAL:
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(StartTutorialEvent());
			break;

		case STATE.EVENT_FIRSTWINTUTORIAL:
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(FirstWinTutorialEvent());
			break;

		case STATE.EVENT_FIRSTLOSETUTORIAL:
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(FirstLoseTutorialEvent());
			break;

		case STATE.EVENT_FIRSTBINGOTUTORIAL:
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(FirstBingoTutorial());
			break;

		case STATE.EVENT_OPEN:
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(ClearEvent());
			break;

		case STATE.EVENT_BINGOLINE:
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(BingoEvent());
			break;

		case STATE.EVENT_ALLOPEN:
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(BingoCompleteEvent());
			break;

		case STATE.EVENT_FIRSTALLOPEN:
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(FirstBingoCompleteEvent());
			break;

		case STATE.EVENT_REACH:
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(ReachEvent());
			break;

		case STATE.EVENT_STAR_COMP:
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(StarCompleteEvent());
			break;

		case STATE.EVENT_ITEM_GET:
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(ItemGetEvent());
			break;

		case STATE.EVENT_STAMP:
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(StampEvent());
			break;

		case STATE.EVENT_FIRSTSHEETOPENTUTORIAL:
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(FirstSheetOpenEvent());
			break;

		case STATE.EVENT_SHEETSELECTTUTORIAL:
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(SheetSelectEvent());
			break;

		case STATE.EVENT_AUTOLOTTERY:
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(AutoLotteryEvent());
			break;

		// Idles while a presentation coroutine controls the dialog.
		case STATE.EVENT_PLAY:
			break;

		case STATE.MAIN:
			mSpecialSaleUpdateEnable = false;
			// While dragging, horizontal movement accumulates into mFlickAngle at 0.05 per pixel
			// with the sign reversed, so a 100-pixel leftward drag adds 5. Releasing the drag
			// resets it to 0.
			if (mGame.mTouchWasDrag) {
				Vector2 delta = mGame.mTouchPos - mGame.mTouchPosOld;
				mFlickAngle -= delta.x * 0.05f;
				Vector3 pos = mCamera.ScreenToWorldPoint(mGame.mTouchPos);
				Vector3 posOld = mCamera.ScreenToWorldPoint(mGame.mTouchPosOld);
				Vector3 limit = mBingoButton.gameObject.transform.position;
				// A drag can turn the page only if both its current and previous points lie above
				// the bingo button's world y. Passing the negative threshold goes back, and
				// passing the positive threshold goes forward.
				if (pos.y > limit.y && posOld.y > limit.y) {
					if (mFlickAngle < -mFlickAngleThreshold && mSelectPageNo > 0) {
						UpdatePageNo(CHANGE_TYPE.PREV);
					}
					else if (mFlickAngle > mFlickAngleThreshold && mSelectPageNo < mDialogInfo.GetPageMax()) {
						UpdatePageNo(CHANGE_TYPE.NEXT);
					}
				}
			}
			else {
				mFlickAngle = 0f;
			}
			mSpecialSaleUpdateEnable = true;
			break;

		case STATE.MAP_CHANGE:
			// Starts the page change coroutine once and parks in MAP_CHANGING, which idles until
			// ChangeMap sets EVENT_ROOT.
			switch (mChangeType) {
			case CHANGE_TYPE.PREV:
				StartCoroutine(ChangeMap(CHANGE_TYPE.PREV));
				break;
			case CHANGE_TYPE.NEXT:
				StartCoroutine(ChangeMap(CHANGE_TYPE.NEXT));
				break;
			}
			mState.Change(STATE.MAP_CHANGING);
			break;

		case STATE.WAIT:
			break;

		case STATE.STAGE_READY_WS_OUT:
		case STATE.STAGE_READY:
		case STATE.STAGE_READY_WS_IN:
		case STATE.MAP_CHANGING:
		case STATE.REWARD:
			break;

		case STATE.MAP_READY:
			// The selected page's sheet is rebuilt from scratch, with mMapBase nulled before it is
			// replaced.
			GameObjectDestroy(ref mMapBase);
			mMapBase = CreateBingoSheet(mSelectPageNo);
			CreatePageBall();
			mState.Change(STATE.INIT_SOUND);
			break;

		case STATE.MAP_ENTER:
			// IsChanged is true only on the first frame in this state, so the angle is reset once
			// on entry.
			if (mState.IsChanged()) {
				mEnterAngle = 0f;
			}
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(MapEnterEvent());
			break;

		case STATE.MAP_ENTER_DUMMY_SHEET:
			if (mState.IsChanged()) {
				// The left dummy sheet and arrow appear only when a previous page exists, and the
				// right ones only when a later page exists.
				if (mSelectPageNo != 0) {
					NGUITools.SetActive(mDummySheetL, true);
					NGUITools.SetActive(mArrowL.gameObject, true);
				}
				if (mSelectPageNo + 1 < mDialogInfo.GetPageMax()) {
					NGUITools.SetActive(mDummySheetR, true);
					NGUITools.SetActive(mArrowR.gameObject, true);
				}
				mEnterAngle = 0f;
			}
			// The angle rises 360 degrees per second and stops at 90, so the unfold takes 0.25
			// seconds.
			mEnterAngle += Time.deltaTime * 360f;
			if (mEnterAngle >= 90f) {
				mEnterAngle = 90f;
				if (IsBlink()) {
					CreateCellBlinkAlWays(mSelectPageNo, 0);
				}
				mState.Change(STATE.EVENT_ROOT);
			}
			// The sine becomes the horizontal scale, about 0.71 at 45 degrees. The final frame
			// still applies 1 after the state has changed.
			float val = Mathf.Sin(mEnterAngle * Mathf.Deg2Rad);

			Vector3 dummySheetScale = new Vector3(val * DUMMY_SHEET_SCALE, DUMMY_SHEET_SCALE, 1f);
			Vector3 dummyArrowScale = new Vector3(val * 1f, 1f, 1f);
			if (mDummySheetL.activeSelf) {
				mDummySheetL.transform.localScale = dummySheetScale;
			}
			if (mArrowL.gameObject.activeSelf) {
				mArrowL.transform.localScale = dummyArrowScale;
			}
			if (mDummySheetR.activeSelf) {
				mDummySheetR.transform.localScale = dummySheetScale;
			}
			if (mArrowR.gameObject.activeSelf) {
				mArrowR.transform.localScale = dummyArrowScale;
			}
			break;

		case STATE.MAP_LEAVE:
			if (mState.IsChanged()) {
				mEnterAngle = 90f;
			}
			// Leaving runs at 180 degrees per second from 90 down to 0, which takes half a second.
			// x = (1 - sin) * -1024 slides from 0 to -1024, so at 30 degrees the sine is 0.5 and x
			// is -512.
			mEnterAngle -= Time.deltaTime * 180f;
			if (mEnterAngle <= 0f) {
				mEnterAngle = 0f;
				mState.Reset(STATE.MAIN, true);
				Close();
			}
			float val2 = Mathf.Sin(mEnterAngle * Mathf.Deg2Rad);
			float x = (1.0f - val2) * -1024;

			gameObject.transform.localPosition = new Vector3(x, 230f, 0.1f);
			break;

		case STATE.HOWTO_READY:
			// With no how-to dialog the state goes back to MAIN. Otherwise it waits, returning
			// before mState.Update, until the dialog reports it is open, and then opens the web
			// view.
			if (mHowToDialog == null) {
				mState.Reset(STATE.MAIN, true);
			}
			else {
				if (!mHowToDialog.IsOpend) {
					return;
				}
				OnHowToWebView();
				mState.Reset(STATE.HOWTO_WATCH, true);
			}
			break;

		case STATE.HOWTO_WATCH:
		case STATE.HOWTO_ERROR:
			break;

		case STATE.LOTTERY:
		case STATE.AFTERLOTTERY:
			break;

		case STATE.TERM_WAIT:
			break;
		case STATE.TERM:
			// Closing mirrors INIT: the music fades over 0.5 seconds, TERM_SOUND waits that long,
			// and TERM_END calls the close callback if one is set and destroys the dialog.
			mGame.Sound.StopMusic(0, 0.5f);
			mBgmWaitTime = Time.realtimeSinceStartup;
			mGame.mNeedReplayBGMAtMap = true;
			mState.Change(STATE.TERM_SOUND);
			break;
		case STATE.TERM_SOUND:
			if (Time.realtimeSinceStartup - mBgmWaitTime < 0.5f) {
				break;
			}
			mState.Change(STATE.TERM_END);
			break;
		case STATE.TERM_END:
			if (mCloseDialogCallback != null) {
				mCloseDialogCallback();
			}
			Destroy(gameObject);
			break;
		}
		mState.Update();
	}

	private bool IsLotteryStageOpen(int page)
	{
		// True when the page's lottery stage cell is open, using the index the save reports for
		// that page.
		return mSave.StageData[page][mSave.GetLotteryStageIndex(page)].Open;
	}

	private bool IsBlink()
	{
		// A page blinks only while it is a lottery sheet whose lottery stage is not yet open.
		if (!mSave.IsLottterySheet(mSelectPageNo)) {
			return false;
		}

		//済
		if (IsLotteryStageOpen(mSelectPageNo)) {
			return false;
		}

		return true;

	}

	/// <summary>
	/// 無料抽選かどうか
	/// </summary>
	private bool IsFreeLottery(int page)
	{
		//非抽選・済
		return !(mSave.IsLotteryStageDecided(page) && !IsLotteryStageOpen(page));
	}

	/// <summary>
	/// ページ番号の更新
	/// </summary>
	private bool UpdatePageNo(CHANGE_TYPE type)
	{
		// Stores the direction for MAP_CHANGE and clears the flick, so one drag turns one page. At
		// the first or last page the method returns false without a state change.
		mChangeType = type;
		mFlickAngle = 0f;
		switch (mChangeType) {
		case CHANGE_TYPE.PREV:
			if (mSelectPageNo > 0) {
				mSelectPageNo--;
			}
			else {
				mSelectPageNo = 0;
				return false;
			}
			break;

		case CHANGE_TYPE.NEXT:
			if (mSelectPageNo < mSave.StageData.Count - 1) {
				mSelectPageNo++;
			}
			else {
				mSelectPageNo = mSave.StageData.Count - 1;
				return false;
			}
			break;
		}
		mState.Reset(STATE.MAP_CHANGE, true);
		return true;
	}

	/// <summary>
	/// GameObjectの破棄
	/// </summary>
	private void GameObjectDestroy(ref GameObject go)
	{
		// Nulling through ref clears the caller's field, so checks such as mMapBase == null in
		// ChangeMap treat the destroyed sheet as missing.
		SDGraphics.SafeDestroy(go);
		go = null;
	}

	/// <summary>
	/// マップを変更する時のイベント
	/// </summary>
	private IEnumerator ChangeMap(CHANGE_TYPE type)
	{
		// With no sheet built there is nothing to animate, so the state goes straight back to
		// dispatch.
		if (mMapBase == null) {
			mState.Change(STATE.EVENT_ROOT);
			yield break;
		}

		yield return StartCoroutine(MapChangeEvent(type));

		// After the transition, the constant blink is restarted for the newly shown page if it
		// needs one.
		if (IsBlink()) {
			CreateCellBlinkAlWays(mSelectPageNo, 0);
		}
		// The rest of this coroutine runs in the same frame without yielding, so the auto lottery
		// flag below is already set when Update next dispatches from EVENT_ROOT.
		mState.Change(STATE.EVENT_ROOT);

		// A sheet that is not yet open gets no auto lottery.
		if (!mSave.IsOpenSheet(mSelectPageNo)) {
			yield break;
		}

		if (!mSave.IsLotteryStageDecided(mSelectPageNo) || IsFreeLottery(mSelectPageNo)) {
			if (IsLottery()) {
				mAutoLotteryFlag = true;
			}
		}
	}
}
