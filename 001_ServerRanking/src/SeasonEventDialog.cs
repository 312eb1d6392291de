/*
 * Builds and animates the bingo sheets of a weekly bingo event dialog: it lays out the cell grid,
 * the greyed side sheets, the lock cover for unopened pages, and the shine and blink effects on
 * cells. The read-only data comes from mEventInfo and mDialogInfo, the per-cell state (open,
 * stars, lottery pick) comes from mSave, and sprites come from atlas, all drawn relative to
 * mBaseDepth. CreateBingoSheet names each cell button "CellButton_<index>" under a child called
 * "Bingo". CellChange and CreateCellBlinkAlWays find cells again through that same path, so the
 * naming must stay in step with those lookups. The one-shot coroutines find their targets by
 * global object name, while the looping blink keeps its sprite and coroutine in fields so that
 * EndCellBlinkAlWays can stop them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// ------------------------------------------
/// シーズンイベントダイアログ画面
/// ※毎週内容の変わるビンゴゲームのイベント
/// ------------------------------------------
public partial class SeasonEventDialog : DialogBase
{
    // ダイアログのサイズ
    private const int DLG_HEIGHT = 565;
    /// <summary>
    /// Every sheet background and the lock board are sized DLG_WIDTH by DLG_HEIGHT, and the lock
    /// board's collider uses the same 520 x 565 literally.
    /// </summary>
    private const int DLG_WIDTH = 520;
    /// <summary>
    /// Vertical offset of each sheet background from the sheet origin, shared by the main sheet,
    /// the dummy sheets and the lock board.
    /// </summary>
    private const float DLG_POSY = -270f;
    /// <summary>
    /// Y position of the page label created by CreatePage.
    /// </summary>
    private const float PAGENO_Y = -35f;
    
    // ビンゴの画像サイズ
    private const int BINGO_SIZE = 480;

    // ビンゴを構成するセルのサイズ
    private const int CELL_DIV_WIDTH = 10;      // セルの区切りのサイズ
    private const int CELL_SIZE = 130;
    private const int STAR_DIV_WIDTH = 6;       // 星の区切りのサイズ
    private const int STAR_SIZE = 36;
    /// <summary>
    /// Added to every cell's Y position in CreateBingoSheet, nudging the whole grid upward by 4
    /// units.
    /// </summary>
    private const float CELL_OFFSET = 4f;       // 画像の左上と右下のオフセット補正

    private Camera mCamera;
    /// <summary>
    /// Public, so Unity serializes it and it can be tuned per instance in the inspector.
    /// </summary>
    public float mFlickAngleThreshold = 5f;

    /// <summary>
    /// The dialog's state machine, which starts in STATE.INIT.
    /// </summary>
    private StatusManager<STATE> mState = new StatusManager<STATE>(STATE.INIT);
    private int mSelectPageNo = 0;
    private bool mTmpInfiniteLife;
    /// <summary>
    /// Local anchor of the main sheet; the dummy sheets are positioned as offsets from it.
    /// </summary>
    private Vector3 BASE_POS = new Vector3(0f, 170f, 0f);
    
    // 遊び方ページ
    private WebViewDialog mHowToDialog = null;

    // ツイート確認ダイアログ
    private ConfirmDialog mConfirmDialog = null;


    // マップベースオブジェクト
    private GameObject mMapBase = null;
    /// <summary>
    /// Offset of the "Bingo" cell container inside a sheet.
    /// </summary>
    private Vector3 MAP_BASE_POS = new Vector3(0, -65f, 0);

    // 背景アニメ
    UISsSprite mBGAnim;
    /// <summary>
    /// The same local position field pattern is used for the background machine sprite below.
    /// </summary>
    Vector3 mBGAnimPos = new Vector3(170f, -480f, 0f);

    // 背景機器
    UISprite mBGMachine;
    Vector3 mBGMachinePos = new Vector3(300f, -428f, 0f);
    
    // シーズンイベントマスタ(表示用のイベント情報)
    private SeasonEventInfo mEventInfo;

    // シーズンイベントダイアログ情報(表示用のデータ)
    private SeasonEventDialogInfo mDialogInfo;

    // セーブデータ
    // ビンゴシートの状態を保持
    private EventSaveData mSave;

    // フォント
    private UIFont font;

    // セルを開けたかフラグ
    private bool mCellOpenFlag = false;

    // セルを開けてビンゴしたかフラグ
    private bool mBingoFlag = false;

    // 最初にビンゴしたかフラグ
    private bool mFirstBingoFlag = false;

    // 最初にシートを開けたかフラグ
    private bool mFirstSheetOpenFlag = false;

    // シートを開けて選択したかフラグ
    private bool mSheetSelectFlag = false;

    // ステージをすべて開けたかフラグ
    private bool mAllOpenFlag = false;

    // ステージをすべて開けたかフラグ(初回のみ)
    private bool mFirstAllOpenFlag = false;

    // リーチを開けたかフラグ
    private bool mReachFlag = false;

    // ★が3つ揃ったかフラグ
    private bool mStarCompFlag = false;

    // 開けたセルがアイテム開放だったフラグ
    private bool mbItemGet = false;

    // チュートリアルフラグ
    private bool mTutorial = false;

    // 初回プレイでビンゴしたかフラグ
    private bool mFirstWinFlag = false;

    // 初回プレイで5ビンゴで終わったかフラグ
    private bool mFirstLoseFlag = false;

    // オートくじタップしたかフラグ
    private bool mAutoLotteryFlag = false;

    // X2スタンプ押したかフラグ
    private bool mStampFlag = false;

    /// <summary>
    /// Flag holding whether the special sale display may be updated.
    /// </summary>
    private bool mSpecialSaleUpdateEnable;


    //セル矩形サイズ
    private int mCellWidth = 0;
    //ビンゴ全体の領域サイズ
    private int mBingoWidth = 0;
    // セルを区切るサイズ
    private int mCellDivWidth = 0;

    /// <summary>
    /// UI references for paging between sheets: page indicator balls, arrow buttons and the two
    /// side dummy sheets.
    /// </summary>
    private List<UISprite> PageBallList;
    private UIImageButton mArrowL;
    private UIImageButton mArrowR;
    private GameObject mDummySheetL;
    private GameObject mDummySheetR;
    private bool mFirstPlay;
    private JALTAROImage atlas;
    private JALTAROImage atlas_fade;
    private JALTAROImage atlas_lh;
    private JALTAROImage atlas_hud;
    private float mFlickAngle;
    private bool mImmediateOpen;
    private float mBgmWaitTime;
    private const int BGM_CHANNEL = 0;
    private bool mEventWait;
    private float mEnterAngle;
    private UIPanel mFrontPanel;
    private BingoEventAnimation m_bingoAnim;
    private UIImageButton mSkipButton;
    private CHANGE_TYPE mChangeType;
    private const float cPageChangeTime = 0.4f;
    private const int TIME_WIDTH = 490;
    private const int TIME_HEIGHT = 40;
    private const float TIME_POS_Y = -662f;
    private const int REWARD_WIDTH = 490;
    private const int REWARD_HEIGHT = 50;
    private const float HOWTO_POS_X = -120f;
    private const float HOWTO_POS_Y = -745f;
    private const float CLOSE_POS_X = 120f;
    private const float DUMMY_PAGE_L_X = 95f;
    private const float DUMMY_PAGE_R_X = -95f;
    private const float DUMMY_PAGE_DIFF_Y = -55f;
    private const float DUMMY_SHEET_SCALE = 0.75f;
    private const float MAIN_SHEET_SCALE = 0.9f;
    private OnDialogClosed mCloseDialogCallback;
    private CreateStageDialog mCreateStageDialogCallback;
    private LevelInfoDialog.OnDialogClosed mStageDialogClosedCallback;
    private const float REWARD_POS_Y = -40f;
    private const float SkipFrame = 130f;
    private const float START_EXTEND_BUTTUON_X = 320f;
    private const float START_EXTEND_BUTTUON_Y = 314f;
    /// <summary>
    /// Created empty so callers can add and stop cell coroutines without a null check.
    /// </summary>
    private List<Coroutine> CellCoroutineList = new List<Coroutine>();
    private Vector2 mLogScreen = Vector2.zero;
    private List<GiftItem> mGiftItemList = new List<GiftItem>();

    /// <summary>
    /// 表示する文字を返す
    /// </summary>
    /// <param name="pageName"> マップ</param>
    /// <param name="index"> 何セル目か </param>
    private string GetCellSpriteName(int pageName, int index, bool checkSelect)
    {
        // Precedence is select, then open, then closed, and the select sprite appears only for an
        // unopened lottery cell when the caller asks for it.
        if (checkSelect && mSave.IsRotteryStage(pageName, index) && !mSave.StageData[pageName][index].Open)
        {
            return mDialogInfo.skin[EvSkin.CELL_SELECT];             // 閉じている
        }
        if (mSave.StageData[pageName][index].Open)
        {
            return mDialogInfo.skin[EvSkin.CELL_OPEN];               // 開いている
        }

        return mDialogInfo.skin[EvSkin.CELL_CLOSE];                  // 閉じている
    }
    /// <summary>
    /// The cell's ImageName is parsed as an integer index into three parallel difficulty sprite
    /// tables (select, open, closed), following the same state precedence as GetCellSpriteName.
    /// </summary>
    private string GetCellDiffiName(int pageName, int index, bool checkSelect)
    {
        int selectStage = 0;
        // A non-numeric ImageName falls through to the final return "0".
        if (int.TryParse(mEventInfo.bingoSheetInfo[pageName].BingoLevelInfoList[index].ImageName, out selectStage))
        {
            // An index past the end of DifficultyOpenTbl also yields sprite "0" instead of reading
            // the table.
            if (selectStage >= DifficultyOpenTbl.Length) return "0";

            if (checkSelect && mSave.IsRotteryStage(pageName, index) && !mSave.StageData[pageName][index].Open)
            {
                return DifficultySelectTbl[selectStage];             // 閉じている
            }
            if (mSave.StageData[pageName][index].Open)
            {
                return DifficultyOpenTbl[selectStage];               // 開いている
            }

            return DifficultyCloseTbl[selectStage];                  // 閉じている
        }

        return "0";
    }

    /// <summary>
    /// 指定したページのシートを作成する
    /// </summary>
    private GameObject CreateBingoSheet(int page)
    {
        // ゲームオブジェクト生成
        GameObject Sheet = new GameObject("Sheet");
        // The sheet is parented under the dialog and put on its layer so it renders with the
        // dialog's camera.
        Sheet.transform.parent = gameObject.transform;                      // 親のtransformに設定する
        Sheet.layer = gameObject.layer;                                     // 下の階層も同じlayerにする
        // Same scale as MAIN_SHEET_SCALE (0.9).
        Sheet.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
        Sheet.transform.localPosition = BASE_POS;

        // Background
        UISprite Background = Util.CreateSprite("Background", Sheet, atlas);
        // Difficulty is treated as 1-based, so Difficulty 1 selects BackGroundDifficultyTbl[0].
        Util.SetSpriteInfo(Background, BackGroundDifficultyTbl[mDialogInfo.StageInfoList[page].Difficulty - 1], mBaseDepth + 0, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
        Background.SetDimensions(DLG_WIDTH, DLG_HEIGHT);
        Background.gameObject.transform.localPosition = new Vector3(0f, DLG_POSY, 0f);
        Background.type = UIBasicSprite.Type.Advanced;
        Background.centerType = UIBasicSprite.AdvancedType.Tiled;
        Background.leftType = UIBasicSprite.AdvancedType.Tiled;
        Background.topType = UIBasicSprite.AdvancedType.Tiled;
        Background.rightType = UIBasicSprite.AdvancedType.Tiled;
        Background.bottomType = UIBasicSprite.AdvancedType.Tiled;

        // ビンゴゲーム全体
        GameObject Bingo = new GameObject("Bingo");
        Bingo.transform.parent = Sheet.transform;                 // 親のtransformに設定する
        Bingo.layer = gameObject.layer;                           // 下の階層も同じlayerにする
        Bingo.transform.localScale = Vector3.one;
        Bingo.transform.localPosition = MAP_BASE_POS;

        // ビンゴの大きさを取得
        int cell_num = mDialogInfo.GetBingoSize(page);

        // ビンゴのマスの数
        int count = (int)mDialogInfo.StageInfoList[page].BingoLevelInfoList.Count;

        // The grid must fit BINGO_SIZE with a divider before each cell and after the last one;
        // cell_num must be nonzero for the division below. For example, a 3x3 grid gives 480 -
        // 10*4 = 440 and cell_size = 440/3 = 146 (integer division).
        int image_size = BINGO_SIZE - CELL_DIV_WIDTH * (cell_num + 1);
        int cell_size = image_size / cell_num;

        // The computed layout is recorded in fields so code outside this method can reuse the
        // sizes of the last built sheet.
        mCellWidth = cell_size;                                             //セル矩形サイズ
        mBingoWidth = BINGO_SIZE;                                           //ビンゴ全体の領域サイズ
        mCellDivWidth = CELL_DIV_WIDTH;                                     // セルを区切るサイズ

        // count comes from the dialog info, while mSave.StageData[page] is indexed with the same
        // i, so both lists are expected to have at least count entries.
        for (int i = 0; i < count; i++)
        {
            // セルのボタンを作成
            UIImageButton CellButton = Util.CreateJellyImageButton("CellButton_" + i, Bingo, atlas);

            // x is the row and y the column, filling left to right and then top to bottom.
            int x = i / cell_num;
            int y = i % cell_num;
            // The grid is centred on x: with cell_size 146, cell 4 (row 1, column 1) gets PosX =
            // 20 + 146 + 73 - 240 = -1 and PosY = -73 - (20 + 146) + 4 = -235.
            float PosX = CELL_DIV_WIDTH * (y + 1) + cell_size * y + cell_size / 2 - 240;
            float PosY = -(cell_size / 2) - (CELL_DIV_WIDTH * (x + 1) + cell_size * x) + CELL_OFFSET;
            float Scale = 1.1f;
            bool IsRotteryStage = false;


            // A lottery-picked cell counts as highlighted only while it is still closed; this
            // decides the white tint further down.
            if (mSave.IsRotteryStage(page, i) && !mSave.StageData[page][i].Open)
            {
                IsRotteryStage = true;
            }

            // ボタンに画像を設定
            string cellSp = GetCellSpriteName(page, i, true);
            Util.SetImageButtonInfo(CellButton, cellSp, cellSp, cellSp, mBaseDepth + 1,
                new Vector3(PosX, PosY, 0f), new Vector3(Scale, Scale, 1f));

            // Each click goes to OnCellButtonPushed on this dialog; the cell is identified only by
            // its "CellButton_<i>" name.
            Util.AddImageButtonMessage(CellButton, gameObject, "OnCellButtonPushed", UIButtonMessage.Trigger.OnClick);

            JellyImageButton jelly = CellButton.GetComponent<JellyImageButton>();
            if (jelly != null) jelly.SetBaseScale(Scale);

            // セル番号を描画
            SetCellNumber(CellButton.gameObject, page, i, CellButton.target.depth);


            // タップして開けたオブジェクトであれば
            if (mCellOpenFlag && i == mSave.LastPlayLevel && page == mSave.LastPlayPage)
            {
                UISprite sprite;
                // This overlay is named "DummyCell" so that CreateCellChangeShine can find it with
                // GameObject.Find and fade it out, revealing the button's real sprite underneath.
                sprite = Util.CreateSprite("DummyCell", CellButton.gameObject, atlas);
                // checkSelect is false here, so the overlay shows the plain open or closed sprite
                // rather than the select highlight.
                string pSp = GetCellSpriteName(page, i, false);
                Util.SetSpriteInfo(sprite, pSp, mBaseDepth + 2, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);

                // セル番号を上書き
                SetCellNumber(sprite.gameObject, page, i, sprite.depth);
            }


            // スター描画
            if (mSave.StageData[page][i].Star > 0)
            {
                // Three star slots are always drawn once at least one star is earned; for example,
                // Star = 2 lights slots 0 and 1 and leaves slot 2 unlit.
                for (int j = 0; j < 3; j++)
                {
                    UISprite star;
                    star = Util.CreateSprite("Star" + j, CellButton.gameObject, atlas);
                    if (mSave.StageData[page][i].Star > j)
                    {
                        cellSp = mDialogInfo.skin[EvSkin.STAR_OPEN];
                    }
                    else
                    {
                        // 点灯していない星
                        cellSp = mDialogInfo.skin[EvSkin.STAR_CLOSE];
                    }
                    float x2;
                    // The slots sit at x = -38, 0 and 38, all at y = -45 under the cell centre.
                    switch (j)
                    {
                        case 0:
                            x2 = -38f;
                            break;
                        case 2:
                            x2 = 38f;
                            break;
                        default:
                            x2 = 0f;
                            break;
                    }
                    float y2 = -45f;
                    Util.SetSpriteInfo(star, cellSp, mBaseDepth + 3, new Vector3(x2, y2, 0f), Vector3.one, false, UIWidget.Pivot.Center);
                }
            }

            // 難易度設定
            UISprite Diffi = Util.CreateSprite("Diffi", CellButton.gameObject, atlas);
            // Difficulty badge, placed 40 units above the cell centre and drawn at the same depth
            // as the stars.
            cellSp = GetCellDiffiName(page, i, true);
            Util.SetSpriteInfo(Diffi, cellSp, mBaseDepth + 3, new Vector3(0, 40f, 0f), Vector3.one, false, UIWidget.Pivot.Center);

            // セルが開いていたら、ボタンの色を白に設定（レンダーテクスチャを参照しないとシェーダー変更できないので苦肉の策・・・）
            if (mSave.StageData[page][i].Open || IsRotteryStage)
            {
                // Open cells and highlighted lottery cells keep full colour; every other cell is
                // tinted gray.
                Util.SetImageButtonColor(CellButton, Color.white);
            }
            // セルが開いていなかったら、ボタンの色を灰色に設定
            else
            {
                Util.SetImageButtonColor(CellButton, Color.gray);
            }
        }

        // ページ描画
        if (mSave.IsOpenSheet(page))
        {
            // Only unlocked sheets show the page label and the star total; locked sheets get the
            // gray background and the lock cover instead.
            CreatePage(Sheet, page);
            CreateStarCounter(Sheet, page);
        }
        // まだ開いていないページ
        else
        {
            // 背景の上に黒を塗る
            Background.color = Color.gray;

            // The lock cover is placed over the whole sheet at the same DLG_POSY as the
            // background.
            CreateLockBoard(Sheet, page, DLG_POSY);
        }

        return Sheet;
    }

    /// <summary>
    /// 左側にあるダミーシート
    /// </summary>
    public GameObject CreateDummySheetL(int selectPageNo, bool enable)
    {
        // The logical screen width is used so the side sheets peek in from the screen edges
        // whatever the resolution.
        Vector2 logSize = Util.LogScreenSize();

        // ゲームオブジェクト生成
        GameObject DumySheetL = new GameObject("DumySheetL");
        DumySheetL.transform.parent = gameObject.transform;                      // 親のtransformに設定する
        DumySheetL.layer = gameObject.layer;                                     // 下の階層も同じlayerにする
        DumySheetL.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
        // With a logical width of 640, x = -(640 + 520)/2 + 95 = -485 and y = 170 - 55 = 115;
        // CreateDummySheetR mirrors this to x = +485.
        DumySheetL.transform.localPosition = BASE_POS + new Vector3(-((float)logSize.x + DLG_WIDTH) / 2f + 95f, -55f, 0f);

        // Background
        UISprite Background = Util.CreateSprite("DummyPageL", DumySheetL.gameObject, atlas);
        int bgTableIndex = 0;
        // The left sheet shows the previous page's difficulty background; on page 0 there is none,
        // so table entry 0 is used.
        if (selectPageNo > 0)
        {
            bgTableIndex = (mDialogInfo.StageInfoList[selectPageNo - 1].Difficulty - 1);
        }

        Util.SetSpriteInfo(Background, BackGroundDifficultyTbl[bgTableIndex], mBaseDepth + 0, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
        Background.SetDimensions(DLG_WIDTH, DLG_HEIGHT);
        Background.gameObject.transform.localPosition = new Vector3(0f, DLG_POSY, 0f);
        Background.type = UIBasicSprite.Type.Advanced;
        Background.centerType = UIBasicSprite.AdvancedType.Tiled;
        Background.leftType = UIBasicSprite.AdvancedType.Tiled;
        Background.topType = UIBasicSprite.AdvancedType.Tiled;
        Background.rightType = UIBasicSprite.AdvancedType.Tiled;
        Background.bottomType = UIBasicSprite.AdvancedType.Tiled;

        // enable only controls the gray tint; the dummy sheet has no buttons or colliders of its
        // own.
        if (!enable)
        {
            Background.color = Color.gray;
        }

        return DumySheetL;
    }


    /// <summary>
    /// 右側にあるダミーシート
    /// </summary>
    public GameObject CreateDummySheetR(int selectPageNo, bool enable)
    {
        // Mirror of CreateDummySheetL, placed at the right screen edge.
        Vector2 logSize = Util.LogScreenSize();

        // ゲームオブジェクト生成
        GameObject DummySheetR = new GameObject("DumySheetR");
        DummySheetR.transform.parent = gameObject.transform;                      // 親のtransformに設定する
        DummySheetR.layer = gameObject.layer;                                     // 下の階層も同じlayerにする
        DummySheetR.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
        DummySheetR.transform.localPosition = BASE_POS + new Vector3(((float)logSize.x + DLG_WIDTH) / 2f - 95f, -55f, 0f);

        // Background
        UISprite Background = Util.CreateSprite("DummyPageR", DummySheetR.gameObject, atlas);

        int bgTableIndex = 0;
        // The right sheet uses the next page's difficulty, falling back to table entry 0 on the
        // last page.
        if (selectPageNo + 1 < mDialogInfo.GetPageMax())
        {
            bgTableIndex = (mDialogInfo.StageInfoList[selectPageNo + 1].Difficulty - 1);
        }
        Util.SetSpriteInfo(Background, BackGroundDifficultyTbl[bgTableIndex], mBaseDepth + 0, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
        Background.SetDimensions(DLG_WIDTH, DLG_HEIGHT);
        Background.gameObject.transform.localPosition = new Vector3(0f, DLG_POSY, 0f);
        Background.type = UIBasicSprite.Type.Advanced;
        Background.centerType = UIBasicSprite.AdvancedType.Tiled;
        Background.leftType = UIBasicSprite.AdvancedType.Tiled;
        Background.topType = UIBasicSprite.AdvancedType.Tiled;
        Background.rightType = UIBasicSprite.AdvancedType.Tiled;
        Background.bottomType = UIBasicSprite.AdvancedType.Tiled;

        if (!enable)
        {
            Background.color = Color.gray;
        }

        return DummySheetR;
    }


    /// <summary>
    /// Draws the cell's number as a sprite child of the given object, one depth above baseCellDepth
    /// so it sits over that object.
    /// </summary>
    private void SetCellNumber(GameObject CellButton, int page, int index, int baseCellDepth)
    {
        // The sprite name is the decimal string of 73 plus DrawNum; for example, DrawNum 5 gives
        // sprite "78".
        int Num = 73 + mDialogInfo.StageInfoList[page].BingoLevelInfoList[index].DrawNum;

        UISprite Number = Util.CreateSprite("Number", CellButton, atlas);
        Util.SetSpriteInfo(Number, Num.ToString(), baseCellDepth + 1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
    }

    //ページ%d表示
    private GameObject CreatePage(GameObject parent, int page)
    {
        // Page label sprite from PageTbl, with the page number sprite from PageNumTbl attached as
        // a child 53 units to its right.
        UISprite Page = Util.CreateSprite("Page", parent, atlas);
        Util.SetSpriteInfo(Page, PageTbl[page], mBaseDepth + 1, new Vector3(-156f, PAGENO_Y, 0f), Vector3.one, false, UIWidget.Pivot.Center);

        UISprite PageNo = Util.CreateSprite("PageNo", Page.gameObject, atlas);
        Util.SetSpriteInfo(PageNo, PageNumTbl[page], mBaseDepth + 2, new Vector3(53f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);

        return Page.gameObject;
    }

    //★表示
    private void CreateStarCounter(GameObject parent, int page)
    {
        // Star icon with a label showing earned stars over the maximum.
        UISprite Star = Util.CreateSprite("Star", parent, atlas);
        Util.SetSpriteInfo(Star, "59", mBaseDepth + 1, new Vector3(124f, -43f, 0f), Vector3.one, false, UIWidget.Pivot.Center);

        UILabel StarNum = Util.CreateLabel("StarNum", Star.gameObject, font);
        int total_star = mSave.GetPageTotalStar(page);
        // Each cell can hold three stars, so a page of 9 cells is shown as, for example, "12 /
        // 27".
        int total_num = mSave.StageData[page].Count * 3;
        Util.SetLabelInfo(StarNum, string.Empty + total_star + " / " + total_num, mBaseDepth + 2, new Vector3(15f, 0f, 0f), 22, 0, 0, UIWidget.Pivot.Center);
        StarNum.overflowMethod = UILabel.Overflow.ResizeFreely;
        StarNum.color = mDialogInfo.str_col[EvStrCol.STAR_COUNT];
    }
    //ロックボードの作成
    private GameObject CreateLockBoard(GameObject parent, int page, float ypos)
    {
        // ベース背景
        int boardDepth = mBaseDepth + 5;
        // The cover is almost fully transparent (alpha 0.01) but still present, so its BoxCollider
        // can capture taps over the locked sheet.
        UISprite LockBoard = Util.CreateSprite("Background", parent, atlas);
        Util.SetSpriteInfo(LockBoard, "136", boardDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
        LockBoard.SetDimensions(DLG_WIDTH, DLG_HEIGHT);
        LockBoard.gameObject.transform.localPosition = new Vector3(0f, DLG_POSY, 0f);
        LockBoard.type = UIBasicSprite.Type.Advanced;
        LockBoard.centerType = UIBasicSprite.AdvancedType.Sliced;
        LockBoard.leftType = UIBasicSprite.AdvancedType.Sliced;
        LockBoard.topType = UIBasicSprite.AdvancedType.Sliced;
        LockBoard.rightType = UIBasicSprite.AdvancedType.Sliced;
        LockBoard.bottomType = UIBasicSprite.AdvancedType.Sliced;
        LockBoard.alpha = 0.01f;

        // クリックでのシートめくりを無効化
        BoxCollider box = LockBoard.gameObject.AddComponent<BoxCollider>();
        // The collider matches the 520 x 565 sheet size and is centred on the cover.
        box.center = new Vector3(0, 0, 0);
        box.size = new Vector3(520, 565, 1);

        // 装飾
        UISprite ChainR = Util.CreateSprite("ChainR", parent.gameObject, atlas);
        // Two copies of the same chain sprite, placed symmetrically and rotated +35 and -35
        // degrees.
        Util.SetSpriteInfo(ChainR, "133", boardDepth + 1, new Vector3(153f, -84f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
        ChainR.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 35f));

        UISprite ChainL = Util.CreateSprite("ChainL", parent.gameObject, atlas);
        Util.SetSpriteInfo(ChainL, "133", boardDepth + 1, new Vector3(-153f, -84f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
        ChainL.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -35f));
        // The left chain is flipped horizontally so it mirrors the right one.
        ChainL.flip = UIBasicSprite.Flip.Horizontally;

        UISprite Key = Util.CreateSprite("Key", parent.gameObject, atlas);
        Util.SetSpriteInfo(Key, "132", boardDepth + 2, new Vector3(-2f, -204f, 0f), Vector3.one, false, UIWidget.Pivot.Center);

        // ページ表示
        UISprite Page = Util.CreateSprite("Page", parent.gameObject, atlas);
        // On a locked sheet the page number sprite is drawn alone, near the key, instead of using
        // CreatePage.
        Util.SetSpriteInfo(Page, PageNumTbl[page], boardDepth + 3, new Vector3(0f, -107f, 0f), Vector3.one, false, UIWidget.Pivot.Center);

        // Lockの文言
        UISprite LockBg = Util.CreateSprite("LockBoard", parent.gameObject, atlas);
        Util.SetSpriteInfo(LockBg, "134", boardDepth + 1, new Vector3(0f, -294f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
        LockBg.type = UIBasicSprite.Type.Sliced;
        LockBg.SetDimensions(BINGO_SIZE, 80);

        UILabel Label = Util.CreateLabel("Desc", LockBg.gameObject, font);
        string desc = string.Format(Localization.Get("SeasonEvent_Sheet_Lock_Desc"), mDialogInfo.StageInfoList[page].OpenNum);
        // The description is built by formatting the localized lock text with the page's OpenNum,
        // and the result is passed through Localization.Get again before display.
        Util.SetLabelInfo(Label, Localization.Get(desc), boardDepth + 2, Vector3.zero, 24, 0, 0, UIWidget.Pivot.Center);
        Label.color = Color.white;
        Label.overflowMethod = UILabel.Overflow.ShrinkContent;
        Label.SetDimensions(BINGO_SIZE, 80);
        return LockBg.gameObject;
    }



    /// <summary>
    /// セルが切り替わるときのキラキラ
    /// </summary>
    private IEnumerator CreateCellChangeShine()
    {
        // 消えるセルを探す
        GameObject DummyCell = GameObject.Find("DummyCell");

        // 見つからなかったら抜け
        if (DummyCell == null)
        {
            yield break;
        }

        // This local atlas is loaded here and hides the atlas field for the rest of the coroutine.
        JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.EVENT);
        // きらきら
        UISprite ShineSprite = Util.CreateSprite("CellShine", DummyCell.transform.parent.gameObject, atlas);
        Util.SetSpriteInfo(ShineSprite, mDialogInfo.skin[EvSkin.CELL_SHINE], mBaseDepth + 3, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);

        // キラキラアニメーション
        float Time = 0f;
        // Fade-in over 0.6 seconds: the angle goes from 0 to 90 degrees, so alpha goes from 0 to 1
        // along a sine curve.
        while (Time < 0.6f)
        {
            // The local Time hides UnityEngine.Time, which is why the frame delta below is fully
            // qualified.
            float alpha_angle = 90f * Time / 0.6f;
            ShineSprite.color = new Color(1f, 1f, 1f, Mathf.Sin(alpha_angle * Mathf.Deg2Rad));

            yield return null;

            // Time advances after the yield, so the first frame always draws at alpha 0.
            Time += UnityEngine.Time.deltaTime;
        }


        // セルを消す
        UnityEngine.Object.Destroy(DummyCell.gameObject);

        // The dummy cell is removed at peak brightness; the shine is parented to the cell button,
        // not the dummy, so it survives and fades out over 0.3 seconds as the angle runs from 90
        // to 180 degrees.
        Time = 0f;
        while (Time < 0.3f)
        {
            // At Time = 0.15 the angle is 135 degrees, giving an alpha of about 0.71.
            float alpha_angle = 90f + 90f * Time / 0.3f;
            ShineSprite.color = new Color(1f, 1f, 1f, Mathf.Sin(alpha_angle * Mathf.Deg2Rad));

            yield return null;

            Time += UnityEngine.Time.deltaTime;
        }

        // キラキラを消す
        UnityEngine.Object.Destroy(ShineSprite.gameObject);
        yield break;
    }

    /// <summary>
    /// セルが点滅するアニメ
    /// </summary>
    private IEnumerator CreateCellBlink(int num)
    {
        // 消えるセルを探す
        GameObject Cell = GameObject.Find("CellButton_" + num);

        // 見つからなかったら抜け
        if (Cell == null)
        {
            // Unlike CreateCellChangeShine, this searches the whole scene by name, so the first
            // active "CellButton_<num>" found is used.
            yield break;
        }

        // As in CreateCellChangeShine, this local atlas hides the atlas field.
        JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.EVENT);
        // きらきら
        UISprite BlinkSprite = Util.CreateSprite("Light", Cell, atlas);
        Util.SetSpriteInfo(BlinkSprite, mDialogInfo.skin[EvSkin.CELL_BLINK], mBaseDepth + 3, Vector3.zero, new Vector3(1f, 1f, 1f), false, UIWidget.Pivot.Center);

        // キラキラアニメーション(点滅)
        PlaySE(Res.SOUND_INDEX.SE_BINGO_BLINK, Res.SE_CHANNEL.AUTO, 1f);
        // One blink lasting 0.6 seconds: the angle runs from 0 to 180 degrees, so alpha rises to 1
        // at 0.3 seconds and falls back to 0, after which the sprite is destroyed.
        float Time = 0f;
        while (Time < 0.6f)
        {
            float alpha_angle = 180f * Time / 0.6f;
            BlinkSprite.color = new Color(1f, 1f, 1f, Mathf.Sin(alpha_angle * Mathf.Deg2Rad));

            yield return null;

            Time += UnityEngine.Time.deltaTime;
        }

        // キラキラを消す
        UnityEngine.Object.Destroy(BlinkSprite.gameObject);

        yield break;
    }

    /// <summary>
    /// The single looping highlight sprite; the loop coroutine runs only while this is non-null.
    /// </summary>
    private UISprite mBlinkSprite = null;
    /// <summary>
    /// Marks the page's lottery-chosen cell with an endless pulse. A positive seNum first plays
    /// that many fast pulses, each with a sound.
    /// </summary>
    private void CreateCellBlinkAlWays(int page, int seNum = 0)
    {
        // mSave picks the cell index; the cell itself is then looked up under mMapBase.
        int num = mSave.GetLotteryStageIndex(page);
        // Any previous pulse is stopped and its sprite released first, so at most one highlight
        // runs at a time.
        EndCellBlinkAlWays();

        Transform trans = mMapBase.transform.FindChild("Bingo/CellButton_" + num);
        // If the cell is missing, the method returns with the earlier pulse already stopped and
        // nothing new started.
        if (trans == null) return;
        GameObject Cell = trans.gameObject;

        // キラキラ
        if (mBlinkSprite == null)
        {
            // Uses the atlas field and the CELL_BLINK skin sprite, the same sprite as the one-shot
            // blink.
            mBlinkSprite = Util.CreateSprite("Light", Cell.gameObject, atlas);
            Util.SetSpriteInfo(mBlinkSprite, mDialogInfo.skin[EvSkin.CELL_BLINK], mBaseDepth + 3, Vector3.zero, new Vector3(1f, 1f, 1f), false, UIWidget.Pivot.Center);
        }
        // The IEnumerator is kept so EndCellBlinkAlWays can pass this same instance to
        // StopCoroutine.
        mCellFlashCoroutine = CellBlinkAlWaysAnim(seNum);
        StartCoroutine(mCellFlashCoroutine);
    }

    /// <summary>
    /// キラキラアニメーション(無限ループ)
    /// </summary>
    IEnumerator mCellFlashCoroutine;
    /// <summary>
    /// Pulses mBlinkSprite with alpha = 0.5*sin(angle) + BaseAlpha. The slow mode uses a 1.8 second
    /// period between 0.2 and 0.7; the fast mode uses a 0.6 second period between 0.4 and 0.9.
    /// </summary>
    private IEnumerator CellBlinkAlWaysAnim(int seNum)
    {
        float TimeSpan = 1.8f;
        float BaseAlpha = 0.2f;
        // Fast mode is used only while seNum sound cycles remain.
        if (seNum > 0)
        {
            TimeSpan = 0.6f;
            BaseAlpha = 0.4f;
        }

        float Time = 0f;
        // Trace with seNum = 2: the sound plays on the first frame (1 cycle left). At the first
        // wrap one cycle remains, so the sound replays (0 left). At the second wrap the period and
        // base reset to slow mode.
        bool playSe = seNum > 0;
        int playSeNum = seNum;

        // The loop also ends on its own once EndCellBlinkAlWays clears mBlinkSprite.
        while (mBlinkSprite != null)
        {
            // キラキラアニメーション(点滅)
            if (playSe == true)
            {
                PlaySE(Res.SOUND_INDEX.SE_BINGO_BLINK, Res.SE_CHANNEL.AUTO, 1f);
                playSe = false;
                playSeNum -= 1;
            }

            // Over one period the angle goes from 0 to 180 degrees, so the sine term rises and
            // falls once per pulse.
            float alpha_angle = 180f * Time / TimeSpan;
            mBlinkSprite.color = new Color(1f, 1f, 1f, Mathf.Sin(alpha_angle * Mathf.Deg2Rad) * 0.5f + BaseAlpha);

            yield return null;

            Time += UnityEngine.Time.deltaTime;
            // A wrap happens only when Time passes the current period; the modulo on the last line
            // keeps Time within the period in every case.
            if (Time > TimeSpan)
            {
                // While sound cycles remain, the period is left unchanged and the flag makes the
                // next frame play the sound again.
                if (playSeNum > 0)
                {
                    playSe = true;
                }
                else
                {
                    // Once the sound cycles are used up, the loop switches permanently to the slow
                    // 1.8 second pulse.
                    Time %= TimeSpan;
                    TimeSpan = 1.8f;
                    BaseAlpha = 0.2f;
                }

            }
            // After the switch to slow mode, this second modulo has no further effect, because
            // Time is already below 0.6.
            Time %= TimeSpan;
        }
    }
    /// <summary>
    /// Stops the looping pulse and drops the sprite; it is safe to call repeatedly because each
    /// part is cleared only when it is present.
    /// </summary>
    private void EndCellBlinkAlWays()
    {
        // The coroutine is stopped before the sprite is cleared.
        if (mCellFlashCoroutine != null)
        {
            StopCoroutine(mCellFlashCoroutine);
            mCellFlashCoroutine = null;
        }

        // UnityEngine.Object.Destroy is given the UISprite component itself, and the field is then
        // set to null.
        if (mBlinkSprite != null)
        {
            UnityEngine.Object.Destroy(mBlinkSprite);
            mBlinkSprite = null;
        }
    }

    /// <summary>
    /// セルを表示する
    /// </summary>
    /// <param name="pageNum"></param>
    /// <param name="num"></param>
    private void SetCellEnable(UIImageButton button, int pageNum, int num, bool selectCheck = false)
    {
        // Unity's overloaded bool conversion also treats a destroyed button as false here.
        if (!button) return;

        // Redraws an existing cell in place, reusing its current position and scale, to match its
        // current save state.
        string cellSp = GetCellSpriteName(pageNum, num, selectCheck);
        Util.SetImageButtonInfo(button, cellSp, cellSp, cellSp, mBaseDepth + 1
            , button.transform.localPosition
            , button.transform.localScale);

        // The badge is found by the child name "Diffi", which CreateBingoSheet gives it.
        Transform trans = button.transform.FindChild("Diffi");
        if (trans != null)
        {
            GameObject obj = trans.gameObject;
            UISprite Diffi = obj.GetComponent<UISprite>();
            if (Diffi != null)
            {
                cellSp = GetCellDiffiName(pageNum, num, selectCheck);
                Util.SetSpriteInfo(Diffi, cellSp, mBaseDepth + 3, Diffi.transform.localPosition, Diffi.transform.localScale, false, UIWidget.Pivot.Center);
            }
        }

        // セルが開いていたら、ボタンの色を白に設定（レンダーテクスチャを参照しないとシェーダー変更できないので苦肉の策・・・）
        if (mSave.StageData[pageNum][num].Open || selectCheck && mSave.IsRotteryStage(pageNum, num))
        {
            // && binds tighter than ||, so a cell is white when it is open, or when selectCheck is
            // set and it is a lottery stage.
            Util.SetImageButtonColor(button, Color.white);
        }
        // セルが開いていなかったら、ボタンの色を灰色に設定
        else
        {
            Util.SetImageButtonColor(button, Color.gray);
        }
    }

    /// <summary>
    /// 指定ステージのセル表示切り替え
    /// </summary>
    /// <param name="num">ステージ番号</param>
    /// <param name="open">開けるかどうか</param>
    private void CellChange(int num, int pageNum, bool open)
    {
        // Does nothing when no map base exists or the cell cannot be found by its
        // "Bingo/CellButton_<num>" path.
        if (mMapBase != null)
        {
            // 指定ステージのセルゲームオブジェクトを探す
            Transform trans = mMapBase.transform.FindChild("Bingo/CellButton_" + num);

            // 見つかったら
            if (trans != null)
            {
                GameObject CellButton = trans.gameObject;

                // ボタンコンポーネントを取得
                UIImageButton button = CellButton.GetComponent<UIImageButton>();
                if (button != null)
                {
                    // ステージが開けるかどうかで変更
                    if (open)
                    {
                        // open only decides whether the lottery select sprite and white tint may
                        // be shown; the cell's real open state still comes from mSave.
                        SetCellEnable(button, pageNum, num, true);
                    }
                    else
                    {
                        SetCellEnable(button, pageNum, num, false);
                    }
                }
            }
        }

    }


    #region イベント報酬リスト側から見えるデータ

    // 中心に表示する報酬画像
    private UISprite mMainRewardSprite;
    /// <summary>
    /// Local position of the main reward image.
    /// </summary>
    Vector3 mMainRewardPos = new Vector3(-250f, -453.5f, 0f);

    private UISprite mMainRewardBord;

    // 演出切り替え用のビンゴボタン
    private UIImageButton mBingoButton;
    /// <summary>
    /// Local position of the bingo button that switches the presentation.
    /// </summary>
    Vector3 mBingoButtonPos = new Vector3(200f, -510f, 0f);

    // 特別セールボタン情報
    private SeasonEventRewardList mRewardList;

    /// <summary>
    /// Label and number-sprite strings for the reward text and the bingo counts.
    /// </summary>
    private UILabel mRewardLabel;
    private NumberImageString mBingoNum;
    private NumberImageString mBingoTotalNum;
    /// <summary>
    /// Number sprite string for the partner bingo count.
    /// </summary>
    private NumberImageString mPartberBingoNum;

    // アニメキャッシュ
    private Dictionary<EVENT1_ANIM_INDEX, SsAnimation> AnimCache = new Dictionary<EVENT1_ANIM_INDEX, SsAnimation>();

    // 手札交換でもらえる報酬決定用
    private Dictionary<int, LineRewardInfo> giftTable;

    #endregion

    /// <summary>
    /// Scale constant for the blink effect.
    /// </summary>
    const float cBlinkScale = 1.0f;

    // 入手報酬リストのソートオーダー
    const int cRewardListSortingOrder = 205;

    //スキップボタン
    private float specialSaleButtunSizeW = 120f;
    /// <summary>
    /// Width and height of the special sale button: 120 by 100.
    /// </summary>
    private float specialSaleButtunSizeH = 100f;
}
