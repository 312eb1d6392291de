/*
 * Draws one mission row, either for an ongoing mission or as a post-play result, using a mission
 * info object's progress, gauge and icon values. UpdateResultDisplay shows a final state in one
 * call. StartResultAnimation counts a gain up frame by frame through UpdateResultProgressDisplay,
 * and each step feeds SetResultOpen. SetOpen, SetClear and SetResultOpen each choose which child
 * sets are visible, so the last one called decides the layout. Init must run once before any of
 * these, because the MINI layout shifts labels from the positions Init caches.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;

public class View_MissionMansionMissionPuzzleListItem : SelvanoLib.Unity.UIController
{

    /// <summary>
    /// In MINI mode, rows whose icon number is 0 move the progress, booster and remain labels 60
    /// units left of their cached start positions.
    /// </summary>
    [SerializeField]
    private MODE mode;

    [SerializeField]
    public UISprite mMask;

    [SerializeField]
    public GameObject mNormalParent;
    [SerializeField]
    public UILabel mText;
    [SerializeField]
    public GameObject mNormalSet;
    [SerializeField]
    public UISprite mGaugeBar;
    [SerializeField]
    public UISprite mGaugeBarRealTime;
    [SerializeField]
    public UISprite mGaugeBarBooster;
    [SerializeField]
    public UILabel mUnitText;
    [SerializeField]
    public UILabel mProgress;
    [SerializeField]
    public UILabel mProgressBooster;
    [SerializeField]
    public UILabel mRemain;

    [SerializeField]
    public GameObject mClearSet;

    [SerializeField]
    public UISprite mIcon;
    [SerializeField]
    public UISprite mClearSpr;

    [SerializeField]
    public GameObject mLuckyGO;
    [SerializeField]
    public UISprite mLuckyButtonON;
    [SerializeField]
    public UISprite mLuckyButtonOFF;
    [SerializeField]
    public UISprite mLuckyBalloon;

    [SerializeField]
    public GameObject mResultLuckyGO;

    public enum MODE
    {
        NORMAL = 0,
        MINI = 1,
    }

    /// <summary>
    /// Start positions are captured only on the first Init. If a later Init read them again after a
    /// MINI shift, the 60-unit offset would pile up on each call.
    /// </summary>
    private bool first = true;

    private bool luckyofferON=false;

    private Action pushOffer;

    private Color mProgressStartColor = Color.white;
    private Vector3 mProgressStartPos;
    private Vector3 mProgressBoosterStartPos;
    private Vector3 mRemainStartPos;

    public bool IsResultAnimationPlaying = false;

    public bool IsLuckyOfferON
    {
        get { return luckyofferON; }
        set { luckyofferON = value; }
    }

    /// <summary>
    /// The callback is replaced on every call, but the lucky state, label positions and progress
    /// colour are read from the scene only once.
    /// </summary>
    public void Init(Action _pushOffer=null)
    {
        pushOffer = _pushOffer;
        if (first)
        {
            luckyofferON = mLuckyButtonON.gameObject.activeSelf;
			mProgressStartPos = mProgress.transform.localPosition;
			mProgressStartColor = mProgress.color;
            mProgressBoosterStartPos = mProgressBooster.transform.localPosition;
            mRemainStartPos = mRemain.transform.localPosition;
			first = false;
        }
    }

    private bool		mInputEnable		= true;

	public void SetInputEnable(bool enable)
	{
		mInputEnable = enable;
	}

    /// <summary>
    /// Has no effect while input is disabled. The state flips before the callback runs, so the
    /// callback already sees the new IsLuckyOfferON value.
    /// </summary>
    public void DidTapOffer()
    {
		if (mInputEnable == false)
			return;
        luckyofferON = !luckyofferON;
        mLuckyButtonON.gameObject.SetActive(luckyofferON);
        mLuckyButtonOFF.gameObject.SetActive(!luckyofferON);
		SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe (Res.SOUND_INDEX.SE_PUSH);
        if (pushOffer != null)
            pushOffer();
    }

    /// <summary>
    /// Draws one frame of the count-up, with _adder as the gain shown so far. The gain is split
    /// into a normal part, capped at the puzzle gain, and an excess that is shown as the rate-rise
    /// part. _di, _sd and _msd are not read.
    /// </summary>
    public void UpdateResultProgressDisplay(SeasonEvent6DialogInfo _di,Event6SaveData _sd,MissionMansionMissionInfo mmmi, Event6SaveData.MissionSaveData _msd,float _adder,Event6SaveData.MissionSaveData _realtimedata,bool _booster=false)
    {
        float totalvalue = mmmi.GetProgressGaugeValue(_realtimedata, 0.0f, true);
        float premaskvalue = mmmi.GetProgressGaugeValue(_realtimedata, _adder);
        float boostervalue = 0.0f;
        // If the gauge with the gain included passes the total-gauge value, the real-time bar
        // stops at the total and the booster bar carries the full value. Example: total 0.6 and
        // with-gain 0.8 give a real-time bar of 0.6 and a booster bar of 0.8.
        if (premaskvalue > totalvalue)
        {
            boostervalue = premaskvalue;
            premaskvalue = totalvalue;
        }

        int puzzlegain = mmmi.GetPuzzleGainValue(false);
        int normaladder = (int)_adder;
        int raterisegain = 0;
        // Example: a puzzle gain of 10 and an _adder of 14.7 give normaladder 10 and raterisegain
        // 4. The cast truncates the fraction first.
        if (puzzlegain < normaladder)
        {
            raterisegain = normaladder - puzzlegain;
            normaladder = puzzlegain;
        }
        // Every non-digit character is removed and the remaining digits are joined, so "1,200"
        // parses to 1200. A text with no digits makes int.Parse throw FormatException.
        int prog_max = int.Parse(System.Text.RegularExpressions.Regex.Replace(mmmi.GetProgressMaxText(_realtimedata), "[^0-9]", string.Empty));
        // Because the two parts add back to (int)_adder, the remaining amount is the maximum minus
        // the saved progress minus the truncated gain. It can be zero or negative, and SetRemain
        // shows the cleared text in that case.
        int rem = prog_max - (mmmi.GetProgressValue(_realtimedata) + normaladder + raterisegain);

        SetResultOpen(mmmi.GetIconAtlas(),
            mmmi.GetIconSpriteNumber(),
            mmmi.GetDecription(),
            mmmi.GetUnitText(),
            normaladder,
            raterisegain,
            rem,
            mmmi.GetProgressGaugeValue(_realtimedata),
            premaskvalue,
            _booster ? boostervalue : 0.0f);
    }

    /// <summary>
    /// Draws the final result in one step, with no count-up. The rate-rise part is the gain with
    /// booster minus the gain without it, and it is 0 when _booster is false, which also hides the
    /// booster bar.
    /// </summary>
    public void UpdateResultDisplay(SeasonEvent6DialogInfo _di,Event6SaveData _sd, MissionMansionMissionInfo mmmi, Event6SaveData.MissionSaveData _realtimedata, bool _booster = false)
    {
        int prog_max = int.Parse(System.Text.RegularExpressions.Regex.Replace(mmmi.GetProgressMaxText(_realtimedata), "[^0-9]", string.Empty));
        int puzzlegain = mmmi.GetPuzzleGainValue(false);
        int raterisegain = _booster ? mmmi.GetPuzzleGainValue(true) - mmmi.GetPuzzleGainValue(false) : 0;
        int rem = prog_max - (mmmi.GetProgressValue(_realtimedata) + puzzlegain + raterisegain);

        SetResultOpen(mmmi.GetIconAtlas(),
            mmmi.GetIconSpriteNumber(), 
            mmmi.GetDecription(),
            mmmi.GetUnitText(), 
            puzzlegain, 
            raterisegain,
            rem, 
            mmmi.GetProgressGaugeValue(_realtimedata),
            mmmi.GetProgressGaugeValue(_realtimedata,0.0f,true),
            _booster ? mmmi.GetProgressGaugeValue(_realtimedata, 0, true, true) : 0.0f);
    }

    /// <summary>
    /// Draws an in-progress row. The progress strings are shown as given and the progress colour
    /// goes back to its cached start colour. The booster label's visibility is left as it was.
    /// </summary>
    public void SetOpen(Res.IMAGE _resimage,int _iconimgNumber,string _text, string _unittext,string _progress, string _progressbooster, 
        float _fillamount, float _realtimefillamount = 0.0f, float _realtimefillamount_boost=0.0f )
    {
        bool is_new_icon = SetIcon(_resimage,_iconimgNumber);
        mNormalParent.gameObject.SetActive(true);
        mNormalSet.gameObject.SetActive(true);
        mClearSet.gameObject.SetActive(false);
        mText.text = _text;
        mUnitText.text = _unittext;
        mProgress.text = _progress;
        mProgress.color = mProgressStartColor;
        mProgressBooster.text = _progressbooster;
        // アイコン変更
        if (mode == MODE.MINI)
        {
            // An icon number of 0 counts as "no icon". Positions are always set from the cached
            // start values, so calling this again does not add more offset.
            if (is_new_icon)
            {
                mProgress.transform.localPosition = mProgressStartPos;
                mProgressBooster.transform.localPosition = mProgressBoosterStartPos;
            }
            else
            {
                mProgress.transform.localPosition = mProgressStartPos + new Vector3(-60, 0, 0);
                mProgressBooster.transform.localPosition = mProgressBoosterStartPos + new Vector3(-60, 0, 0);
            }
        }
        mGaugeBar.fillAmount = _fillamount;
        // Both extra bars may be missing, so they are null-checked. A fill of zero or less hides
        // the bar instead of drawing it empty.
        if (mGaugeBarRealTime != null)
        {
            if (_realtimefillamount > 0.0f)
            {
                mGaugeBarRealTime.gameObject.SetActive(true);
                mGaugeBarRealTime.fillAmount = _realtimefillamount;
            }
            else
                mGaugeBarRealTime.gameObject.SetActive(false);
        }
        if (mGaugeBarBooster!=null)
        {
            if (_realtimefillamount_boost > 0.0f)
            {
                mGaugeBarBooster.gameObject.SetActive(true);
                mGaugeBarBooster.fillAmount = _realtimefillamount_boost;
            }
            else
                mGaugeBarBooster.gameObject.SetActive(false);
        }

        mMask.gameObject.SetActive(false);
    }

    /// <summary>
    /// Changes the row to its cleared look and shows the mask over it. The lucky balloon from the
    /// result view is hidden.
    /// </summary>
    public void SetClear(Res.IMAGE _resimage, int _iconimgNumber,string _text,bool _prize=false)
    {
        SetIcon(_resimage, _iconimgNumber);
        mNormalParent.gameObject.SetActive(true);
        mNormalSet.gameObject.SetActive(false);
        mClearSet.gameObject.SetActive(true);
        mText.text = _text;
        mResultLuckyGO.gameObject.SetActive(false);
        mMask.gameObject.SetActive(true);
    }

    /// <summary>
    /// Result form of SetOpen. The gains are prefixed with "+", and a booster gain of 0 hides its
    /// label completely. The remain label is positioned in MINI mode as well.
    /// </summary>
    public void SetResultOpen(Res.IMAGE _resimage, int _iconimgNumber, string _text, string _unittext, int _progress,int _progressbooster,
        int _remain, float _fillamount, float _realtimefillamount = 0.0f, float _realtimefillamount_boost=0.0f)
    {
        bool is_new_icon = SetIcon(_resimage, _iconimgNumber);
        mNormalParent.gameObject.SetActive(true);
        mNormalSet.gameObject.SetActive(true);
        mClearSet.gameObject.SetActive(false);
        mText.text = _text;
        mUnitText.text = _unittext;
        mProgress.text = "+"+_progress;
		mProgress.color = mProgressStartColor;
        if (_progressbooster != 0)
        {
            mProgressBooster.gameObject.SetActive(true);
            mProgressBooster.text = "+" + _progressbooster;
        }
        else
            mProgressBooster.gameObject.SetActive(false);
        SetRemain(_remain);
        if (mode == MODE.MINI)
        {
            if (is_new_icon)
            {
                mProgress.transform.localPosition = mProgressStartPos;
                mProgressBooster.transform.localPosition = mProgressBoosterStartPos;
                mRemain.transform.localPosition = mRemainStartPos;
            }
            else
            {
                mProgress.transform.localPosition = mProgressStartPos + new Vector3(-60, 0, 0);
                mProgressBooster.transform.localPosition = mProgressBoosterStartPos + new Vector3(-60, 0, 0);
                mRemain.transform.localPosition = mRemainStartPos + new Vector3(-60, 0, 0);
            }
        }
        mGaugeBar.fillAmount = _fillamount;
        if (mGaugeBarRealTime != null)
        {
            if (_realtimefillamount > 0.0f)
            {
                mGaugeBarRealTime.gameObject.SetActive(true);
                mGaugeBarRealTime.fillAmount = _realtimefillamount;
            }
            else
                mGaugeBarRealTime.gameObject.SetActive(false);
        }
        if (mGaugeBarBooster!=null)
        {
            if (_realtimefillamount_boost > 0.0f)
            {
                mGaugeBarBooster.gameObject.SetActive(true);
                mGaugeBarBooster.fillAmount = _realtimefillamount_boost;
            }
            else
                mGaugeBarBooster.gameObject.SetActive(false);
        }
        mMask.gameObject.SetActive(false);
    }

    /// <summary>
    /// A positive value fills the localized remain format with that value. Zero or less shows the
    /// cleared text in red, and no branch sets the colour back.
    /// </summary>
    private void SetRemain(int _remain)
    {
        mRemain.gameObject.SetActive(true);
        if (_remain > 0)
        {
            mRemain.text = string.Format(Localization.Get("SeasonEvent6_Request_RemainDesc"), _remain);
        }
        else
        {
            mRemain.text = Localization.Get("SeasonEvent6_Request_RemainClearDesc");
            mRemain.color = Color.red;
        }
    }

    /// <summary>
    /// Fits the icon inside a 60-unit square by its longer side and keeps the aspect ratio.
    /// Example: 120×80 gives a factor of 0.5, so the icon becomes 60×40. Icons already within the
    /// limit are not enlarged.
    /// </summary>
    private bool SetIcon(Res.IMAGE _resimage, int _imgNumber)
    {
        Util.SetSpriteAtlas(mIcon, _resimage);
        Util.SetSpriteImageName(mIcon, "" + _imgNumber, Vector3.one,false);

        float lim = 60.0f;
        if (mIcon.width >= mIcon.height)
        {
            if (mIcon.width > lim)
            {
                float ad = lim / mIcon.width;
                int w = (int)lim;
                int h = (int)((float)mIcon.height * ad);
                mIcon.SetDimensions(w, h);
            }
        }
        else
        {
            if (mIcon.height > lim)
            {
                float ad = lim / mIcon.height;
                int h = (int)lim;
                int w = (int)((float)mIcon.width * ad);
                mIcon.SetDimensions(w, h);
            }
        }
        // The return value controls the MINI label shift, and it depends only on the number passed
        // in, not on whether the sprite loaded.
        return _imgNumber != 0;
    }
    
    /// <summary>
    /// Replaces the progress text and colours it orange when the offer is active, blue when it is
    /// not. SetOpen and SetResultOpen later restore the cached colour.
    /// </summary>
    public void SetProgressFeatureValue(string _progresstext,bool _offer)
    {
		mProgress.text = _progresstext;
        mProgress.color = _offer ? (Color)new Color32(255, 111, 0,255) : Color.blue;
    }

	/// <summary>
	/// The lucky group is always shown, while the balloon and booster label follow _offer.
	/// EraseOfferConfirmDisplay hides the group and the label again.
	/// </summary>
	public void SetOfferConfirmDisplay(bool _offer)
	{
		mLuckyGO.SetActive (true);
		mLuckyBalloon.gameObject.SetActive (_offer);
        mProgressBooster.gameObject.SetActive(_offer);
	}

    public void EraseOfferConfirmDisplay()
    {
        mLuckyGO.SetActive(false);
        mProgressBooster.gameObject.SetActive(false);
    }

    public void EnableResultBoosterBalloon(bool _flag)
    {
        mResultLuckyGO.SetActive(_flag);
    }

    /// <summary>
    /// Runs as a coroutine on this component. Callers can poll IsResultAnimationPlaying to learn
    /// when it ends.
    /// </summary>
    public void StartResultAnimation(SeasonEvent6DialogInfo _di,Event6SaveData _sd, MissionMansionMissionInfo mmmi,Event6SaveData.MissionSaveData msd, Event6SaveData.MissionSaveData tgmsd, bool luckyoffer, Event6SaveData.MissionSaveData csd, int startadder)
    {
        StartCoroutine(ResultAnimation(_di,_sd, mmmi, msd, tgmsd, luckyoffer, csd, startadder));
    }

    /// <summary>
    /// The counted amount is the difference between the target's progress and the starting
    /// progress. Note that csd, not msd, is passed as the real-time data to each display update.
    /// </summary>
    private IEnumerator ResultAnimation(SeasonEvent6DialogInfo _di, Event6SaveData _sd, MissionMansionMissionInfo mmmi,Event6SaveData.MissionSaveData msd,Event6SaveData.MissionSaveData tgmsd,bool luckyoffer,Event6SaveData.MissionSaveData csd,int startadder)
	{
        IsResultAnimationPlaying = true;

        float prog_diff = mmmi.GetProgressValue(tgmsd) - mmmi.GetProgressValue(msd);
        // The remaining distance is split over about 30 frames, with a floor of 0.1 per frame.
        // Example: a difference of 100 and a start of 10 add 3 per frame. A start at or above the
        // difference ends after one update.
        float frame_adder = (prog_diff - startadder)/30;
		if (frame_adder < 0.1f)
			frame_adder = 0.1f;
        float adder = startadder;
		while(true)
		{
			adder += frame_adder;
			// The last step is clamped so the final frame shows exactly the difference and never
			// goes past it.
			if (adder >= prog_diff)
            {
                adder = prog_diff;
                UpdateResultProgressDisplay(_di, _sd,mmmi,msd,adder,csd,luckyoffer);
				break;
            }
            UpdateResultProgressDisplay(_di,_sd, mmmi, msd, adder, csd, luckyoffer);
			yield return null;
		}
		yield return new WaitForSeconds(0.2f);
		if (tgmsd.IsClear)
        {
            SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_MANSION_RQ_CLEAR);
            // depth加算してクリアアニメ
            int adddepth = 100;
            AddDepthAllWidget(adddepth);
            SetClear(mmmi.GetIconAtlas(), mmmi.GetIconSpriteNumber(),mmmi.GetDecription());
            // The row jumps to double scale and bounces back to normal over 0.5 seconds. The wait
            // matches the tween, so the depth is only restored after the tween ends.
            gameObject.transform.localScale = new Vector3(2.0f, 2.0f, 1.0f);
            TweenUtil.ScaleTo(gameObject, Vector3.one, iTween.EaseType.easeOutBounce, iTween.LoopType.none, 0.5f);
            yield return new WaitForSeconds(0.5f);
            AddDepthAllWidget(-adddepth);
        }
        // Not reached if the object is disabled mid-coroutine, which would leave the flag true.
        IsResultAnimationPlaying = false;
	}

}
