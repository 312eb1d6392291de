/*
 * Holds the tables and small types an event dialog uses to lay out its top board, and drives that
 * dialog's special-sale button. BoardParts factory methods return lists of board pieces;
 * BoardPartsDimention adds a width, taken from GetRewardScrollViewWidth, and a height.
 * CreateSpecialSaleButton builds the button and starts UpdateSpecialSaleButton, a per-frame
 * coroutine that shows, bounces, fades, wobbles and hides it while updating
 * SpecialSaleButtonEnble. OnSpecialSalePushed then either reports that the sale has ended or opens
 * the store, holding the dialog in WAIT until a close callback returns it to MAIN.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class SeasonEventDialog : DialogBase
{
    private enum LotteryChoiceDifficulty
    {
        ALL = 0,
        EASY,
        EASYNORMAL,
    }

    /// <summary>
    /// Seven paths, one for each EVENT1_ANIM_INDEX member, so each enum value matches the position
    /// of its path here; an entry added to one needs the same position in the other.
    /// </summary>
    static private readonly string[] EVENT1_ANIM_PATH =
    {
        "assets/efc_bingoMachine_A_ssa",//ビンゴ抽選機
        "assets/ws_idle_A_ssa",//つばさ待機
        "assets/efc_title_A_ssa",
        "assets/efc_tapAllow_A_ssa",//TAP
        "assets/text_bingo_A_ssa",//BINGO
        "assets/text_comp_A_ssa",
        "assets/text_sheet_A_ssa",//新しいシート開放!!
    };

    enum EVENT1_ANIM_INDEX
    {
        EVENT1_BINGO_MACHINE = 0,//ビンゴ抽選機
        WS_IDLE,//つばさ待機
        EFC_TITLE,
        TAP,//TAP
        TEXT_BINGO,//BINGO
        TEXT_COMP,
        TEXT_SHEET,//新しいシート開放!!
    }

    //上部のボード表示用
    enum BOARD_TYPE
    {
        TUTO_START = 0,
        TUTO_FIRSTLOTTERY,
        TUTO_FIRSTWIN,
        TUTO_FIRSTLOSE,
        TUTO_STAMP,
        TUTO_BINGO,
        TUTO_FIRSTALLBINGO,
        LOTTERY,
        FLICK,
        TUTO_SHEET,
        UNLOCK_SHEET,
    }

    //上部のボード詳細設定用
    class BoardParts
    {
        public string SpriteName = string.Empty;
        public Vector3 Pos = Vector3.zero;
        public int DepthOffset;
        public float Scale = 1.0f;
        public float Rot;
        public bool DispAfter;
        public BoardParts(string SpriteName, int DepthOffset, Vector3 Pos, float Scale, float Rot, bool DispAfter = false)
        {
            this.Pos = Pos;
            this.SpriteName = SpriteName;
            this.DepthOffset = DepthOffset;
            this.Scale = Scale;
            this.Rot = Rot;
            this.DispAfter = DispAfter;
        }

        /// <summary>
        /// Returns a new empty list on each call, so a caller can add to it without affecting other
        /// results.
        /// </summary>
        static public List<BoardParts> GetDummyList()
        {
            List<BoardParts> ParamList = new List<BoardParts>();
            return ParamList;
        }

        /// <summary>
        /// One piece with the same name, depth offset, scale and flag as in GetFirstLotteryList,
        /// but placed right of center at x 210 and higher, at y -215 instead of -195.
        /// </summary>
        static public List<BoardParts> GetFirstLoseList()
        {
            List<BoardParts> ParamList = new List<BoardParts>();
            ParamList.Add
            (new BoardParts("109",
                                4,
                                new Vector3(210.0f, -215.0f, 0.0f),
                                2.50f,
                                0,
                                true
                            ));
            return ParamList;
        }

        static public List<BoardParts> GetFirstLotteryList()
        {
            List<BoardParts> ParamList = new List<BoardParts>();
            ParamList.Add
            (new BoardParts(
                                "109",
                                4,
                                new Vector3(0.0f, -195.0f, 0.0f),
                                2.50f,
                                0,
                                true
                            ));
            return ParamList;
        }

        static public List<BoardParts> GetBingoList()
        {
            List<BoardParts> ParamList = new List<BoardParts>();
            return ParamList;
        }

        /// <summary>
        /// Unlike the other lists, its piece has DispAfter false and scale 1, and it sits above
        /// center at y 100.
        /// </summary>
        static public List<BoardParts> GetUnlockSheetList()
        {
            List<BoardParts> ParamList = new List<BoardParts>();
            ParamList.Add
            (new BoardParts("132",
                                4,
                                new Vector3(0.0f, 100.0f, 0.0f),
                                1.00f,
                                0,
                                false
                            ));
            return ParamList;
        }
    }

    class BoardPartsDimention : BoardParts
    {
        /// <summary>
        /// Size kept next to the base fields. The constructor is private, so only GetStampList sets
        /// it.
        /// </summary>
        public int w,h;
        private BoardPartsDimention(string SpriteName, int DepthOffset, Vector3 Pos, float Scale, float Rot, bool DispAfter, int w, int h) : base(SpriteName, DepthOffset, Pos, Scale, Rot, DispAfter)
        {
            this.w = w;
            this.h = h;
        }

        /// <summary>
        /// Two pieces: a plain BoardParts at y -320 and, below it at y -400, a BoardPartsDimention
        /// 90 high whose width follows the screen through GetRewardScrollViewWidth(true). The list
        /// is typed as BoardParts, so a reader must cast to reach w and h.
        /// </summary>
        static public List<BoardParts> GetStampList()
        {
            List<BoardParts> ParamList = new List<BoardParts>();
            ParamList.Add
            (new BoardParts(
                                "109",
                                4,
                                new Vector3(0.0f, -320.0f, 0.0f),
                                2.50f,
                                0,
                                true
                            ));
            ParamList.Add
            (new BoardPartsDimention(
                                "127",
                                4,
                                new Vector3(0.0f, -400.0f, 0.0f),
                                1.0f,
                                0,
                                true,
                                GetRewardScrollViewWidth(true),
                                90
                            ));

            return ParamList;
        }
    }

    /// <summary>
    /// Caps the logical screen width at 940, then subtracts 20 when intoarrow is true and 40
    /// otherwise, flooring the result. For example, a logical width of 1136 gives 920 with
    /// intoarrow, and 800 gives 780.
    /// </summary>
    static private int GetRewardScrollViewWidth(bool intoarrow)
    {
        var LogScreenSize = Util.LogScreenSize();
        float LogScreenW = Mathf.Min(LogScreenSize.x, 940);

        if (intoarrow)
        {
            return Mathf.FloorToInt(LogScreenW - 20);
        }
        else
        {
            return Mathf.FloorToInt(LogScreenW - 40);
        }
    }

    enum CHANGE_TYPE
    {
        PREV = 0,
        NEXT,
    }


	public delegate void OnDialogClosed();
    public delegate void CreateStageDialog(int stage, int displayStageNumber, int limitTimesOrMoves, int _noticeStageNo, GameObject gRoot);

    /// <summary>
    /// Written every frame by UpdateSpecialSaleButton from mGame.IsSpecialStoreEnable(). It holds
    /// the value seen on the latest frame and stays false until that coroutine first runs.
    /// </summary>
    public bool SpecialSaleButtonEnble { get; private set; }

    void CreateSpecialSaleButton()
    {
        var Button = Util.CreateJellyImageButton("SpecialSale", gameObject, atlas_lh);

        string SpriteName = "" + mGame.GetSpecialSaleIconName();
        UISpriteData sd = Button.target.atlas.GetSprite(SpriteName);

        // The visible size is the sprite size minus its padding. These values also set the
        // position here and the coroutine's base height, so they are assigned before the coroutine
        // starts.
        specialSaleButtunSizeW = (sd.width - (sd.paddingLeft + sd.paddingRight));
        specialSaleButtunSizeH = (sd.height - (sd.paddingBottom + sd.paddingTop));

        // Moves the button back by half its size from the START_EXTEND_BUTTUON values, plus
        // another 10 on each axis.
        float x = -(specialSaleButtunSizeW / 2) + START_EXTEND_BUTTUON_X - 10;
        float y = (-specialSaleButtunSizeH / 2) + START_EXTEND_BUTTUON_Y - 10;

        Util.SetImageButtonInfo(
            Button,
            SpriteName,
            SpriteName,
            SpriteName,
            mBaseDepth + 2,
            new Vector3(x, y, 0),
            Vector3.one
        );
        Util.AddImageButtonMessage(
            Button,
            gameObject, "OnSpecialSalePushed",
            UIButtonMessage.Trigger.OnClick
        );
        // From here the coroutine controls visibility. On its first frame alpha is 0, so it
        // deactivates the button until the sale becomes available.
        StartCoroutine(UpdateSpecialSaleButton(Button));

        // The attention sprite is a child of the button, placed at its lower edge, so it moves and
        // deactivates with the button.
        var SaleAttentionSprite = Util.CreateSprite("SaleAttention", Button.gameObject, atlas_lh);
        Util.SetSpriteInfo(
            SaleAttentionSprite, 
            "113", 
            mBaseDepth + 3, 
            new Vector3(0, -specialSaleButtunSizeH / 2, 0), 
            Vector3.one, 
            false, 
            UIWidget.Pivot.Center
        );

    }

    /// <summary>
    /// specialSaleButtonのアニメーションを行うコルーチン
    /// </summary>
    IEnumerator UpdateSpecialSaleButton(UIImageButton Button)
    {
        Vector3 BasePos = Button.transform.localPosition;
        // bound_counter counts the landings left before the bounce stops; once it drops below
        // zero, the offset is pinned at 0.
        int bound_counter = 0;
        float velocity = 0.0f;
        float y_offset = 0.0f;

        float alpha_rate = 0.0f;

        float alpha = 0.0f;

        UISprite btnImage = Button.target;
        bool rotate_enable = false;
        float rotate_time = 0.0f;

        bool is_draw = false;
        bool is_draw_old = false;
        while(true)
        {
            // A destroyed Unity object compares equal to null, which ends the coroutine.
            if(Button == null)
            {
                yield break;
            }

		    SpecialSaleButtonEnble = mGame.IsSpecialStoreEnable();
            
            {
                // The base height is recomputed every frame, while x and z come from the current
                // position, so only the vertical placement is forced here.
                float y = (-specialSaleButtunSizeH / 2) + START_EXTEND_BUTTUON_Y - 10;
                BasePos = new Vector3(Button.transform.localPosition.x, y, Button.transform.localPosition.z);
            }

            {
                is_draw_old = is_draw;
                // Outside MAIN, or while mSpecialSaleUpdateEnable is false, is_draw keeps its
                // previous value, so the button neither appears nor disappears during those
                // frames.
                if(mState.GetStatus() == STATE.MAIN && mSpecialSaleUpdateEnable){
                    is_draw = SpecialSaleButtonEnble;
                }
                if (is_draw_old != is_draw)
                {
                    if (is_draw)
                    {
                        // Showing starts an upward hop with two landings (counter 1, then 0) and a
                        // fade-in of 0.2 per frame that reaches full alpha after 5 frames; it also
                        // resets scale and tilt.
                        bound_counter = 1;
                        velocity = 55.0f;
                        alpha_rate = 0.2f;
                        alpha = 0.0f;
                        NGUITools.SetActive(Button.gameObject, true);
                        Button.transform.localScale = Vector3.one;
                        btnImage.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                        y_offset = 0;
                    }
                    else
                    {
                        // Hiding starts a single hop (counter 0) while alpha falls by 0.15 per
                        // frame from 1, so the button is deactivated on the seventh frame.
                        bound_counter = 0;
                        velocity = 55.0f;
                        alpha_rate = -0.15f;
                        alpha = 1.0f;

                        y_offset = 0;
                    }
                }
                if(bound_counter < 0)
                {
                    y_offset = 0;
                }
                else
                {
                    // Projectile step with gravity 25, both updates scaled by 13. Starting at
                    // velocity 55, the offset would peak near 60, so the 40 ceiling cuts the hop.
                    velocity += -25.0f * Time.deltaTime * 13.0f;
                    y_offset += velocity * Time.deltaTime * 13.0f;
                    // On landing the velocity reverses at 80 percent, so each hop is lower. When
                    // showing, the second landing takes the counter to -1 and stops the motion.
                    if(y_offset < 0)
                    {
                        y_offset = 0;
                        bound_counter--;
                        velocity = -0.8f * velocity;
                    }
                    else if (y_offset > 40.0f)
                    {
                        y_offset = 40.0f;
                    }
                }
                Button.transform.localPosition = (BasePos + new Vector3(0, y_offset, 0));
            }
            
            // Alpha moves by a fixed amount per frame, not per second. Clamping at 0 also
            // deactivates the button, which is how hiding finishes.
            alpha += alpha_rate;
            if(alpha > 1.0f)
            {
                alpha = 1.0f;
            }
            else if (alpha <= 0.0f)
            {
                alpha = 0.0f;
                if (NGUITools.GetActive(Button.gameObject))
                {
                    NGUITools.SetActive(Button.gameObject, false);        
                }
            }
            Util.SetImageButtonColor(
                Button,
                new Color(1, 1, 1, alpha)
            );
            // After 4 seconds at full alpha the button starts one wobble. rotate_time is not reset
            // while the button fades, so those seconds can build up over separate visible periods.
            if (alpha >= 1.0f && !rotate_enable)
            {
                rotate_time += Time.deltaTime;
                if (rotate_time > 4)
                {
                    //４秒カウントしたら動かす
                    rotate_enable = true;
                    rotate_time = 0.0f;    
                }
            }

            if (rotate_enable)
            {
                //左右にゆらゆら
                float x = 0.0f;
                float y = 0.0f;
                // Tilts up to 8 degrees on z along a sine whose period is cPageChangeTime; after
                // 0.8 seconds the tilt resets to zero.
                float z = -8 * Mathf.Sin(2.0f * Mathf.PI * rotate_time / cPageChangeTime);

                btnImage.transform.localRotation = Quaternion.Euler(new Vector3(x, y, z));
                
                rotate_time += Time.deltaTime;
                if(rotate_time >= 0.8f)
                {
                    btnImage.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    rotate_enable = false;
                    rotate_time = 0.0f;
                }
            }
            yield return null;
        }
    }

	/// <summary>
	/// Returns false and does nothing when the dialog is busy, not in MAIN, given no object, or the
	/// pushed button is disabled. Otherwise it moves to WAIT, opens one dialog on the front panel
	/// above this dialog's depth, and returns true.
	/// </summary>
	public bool OnSpecialSalePushed(GameObject go)
	{
        if(GetBusy())
            return false;
        
        if (mState.GetStatus() != STATE.MAIN)
            return false;

        if (go == null)
            return false;

        if (!go.GetComponent<JellyImageButton>().IsEnable())
            return false;

        GameObject dialogRoot = mFrontPanel.gameObject;

		// The sale can end between the button being drawn and being pressed, so availability is
		// checked again here. The close-only dialog's callback returns the state to MAIN.
		if(!mGame.IsSpecialStoreEnable())
		{
			mState.Reset(STATE.WAIT, true);

			//期間終わり
			var dialog = Util.CreateGameObject("ConfirmDialog", dialogRoot).AddComponent<ConfirmDialog>();
			string text = string.Format(Localization.Get("SpotlightSale_TimeOut_Desc") );
			dialog.Init(Localization.Get("SpotlightSale_TimeOut_Title"), text,
				ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
			dialog.SetClosedCallback(OnSpecialSaleConfrimDialogClosed);
			dialog.SetBaseDepth(mBaseDepth + 5);

			return true;
		}

        mState.Reset(STATE.WAIT, true);

        //スペシャルストアを表示
       
        SpecialStoreDialog d = Util.CreateGameObject("SpecialStoreDialog", dialogRoot).AddComponent<SpecialStoreDialog>();

        d.Init(
            delegate
            {
                // In the callback given to the store dialog: when mTmpInfiniteLife is false, the
                // player now has infinite life and the selected page is not a free lottery, the
                // bingo button switches to the infinite skin and mTmpInfiniteLife takes the
                // player's flag. The state returns to MAIN in every case.
                if (!mTmpInfiniteLife)
                {
                    if (mGame.mPlayer.InfiniteLife)
                    {
                        if (!IsFreeLottery(mSelectPageNo))
                        {
                            mTmpInfiniteLife = mGame.mPlayer.InfiniteLife;
                            Util.SetImageButtonInfo(
                                mBingoButton,
                                mDialogInfo.skin[EvSkin.BINGO_BUTTON_INFINITE],    
                                mDialogInfo.skin[EvSkin.BINGO_BUTTON_INFINITE],    
                                mDialogInfo.skin[EvSkin.BINGO_BUTTON_INFINITE],    
                                mBaseDepth + 1,         
                                mBingoButtonPos,        
                                Vector3.one
                            );
                        }
                    }
                }
                mState.Change(STATE.MAIN);
            },
            SpecialStoreDialog.Route.Event
        );

        d.SetBaseDepth(mBaseDepth + 5);

        return true;
    }

    void OnSpecialSaleConfrimDialogClosed(ConfirmDialog.SELECT_ITEM item)
    {
		mState.Change(STATE.MAIN);
	}

    /// <summary>
    /// Index 0 holds an empty string and indices 1 to 4 hold names. DifficultyOpenTbl and
    /// DifficultySelectTbl follow the same layout, so all three share one index range.
    /// </summary>
    static private string[] DifficultyCloseTbl =
    {
        "",
        "47",
        "48",
        "49",
        "50",
    };

    static private string[] DifficultyOpenTbl =
    {
        "",
        "18",
        "20",
        "22",
        "24",
    };

    static private string[] DifficultySelectTbl =
    {
        "",
        "17",
        "19",
        "21",
        "23",
    };

    /// <summary>
    /// Nine entries alternating between two names and starting and ending with the first, so even
    /// indices give one name and odd indices the other; PageTbl follows the same pattern.
    /// </summary>
    static private string[] BackGroundDifficultyTbl =
    {
        "27",
        "28",
        "27",
        "28",
        "27",
        "28",
        "27",
        "28",
        "27",
    };

    static private string[] PageTbl =
    {
        "31",
        "32",

        "31",
        "32",

        "31",
        "32",

        "31",
        "32",

        "31",
    };

    /// <summary>
    /// Nine distinct names for indices 0 to 8, the same length as the two tables above.
    /// </summary>
    static private string[] PageNumTbl =
    {
        "33",
        "34",
        "35",
        "36",
        "37",
        "139",
        "140",
        "141",
        "142",
    };
}
