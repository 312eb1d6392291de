/*
 * Decides, for each puzzle, whether a server-configured difficulty adjustment applies and which
 * tuning numbers go with it. CheckColorModification runs guards on GameMain.EventInfo.AkiraEngine
 * and picks a mode from useEngineType or the stage's win condition. It then sorts the configured
 * segments (challenger, rookie, hard level) by a mode-specific key and keeps the first one whose
 * player check passes. The result is stored in mSegment, which PuzzleStart and the
 * GetDifficultyModeParam methods read later, so those give results only after a
 * CheckColorModification that returned a mode other than NORMAL. The classes at the end hold the
 * settings, and the rookie segment blends its numbers toward progress values as the player
 * advances.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class AkiraEngine
{
    // 難易度モード
    public enum DIFFICULTY_MODE : int
    {
        NORMAL = 0,                 // 通常
        COLOR_MODIFY_POSI,          // 1: 色置き換え
        FILL_MATCH,                 // 2: 見えマッチ
        COLOR_MODIFY_LESS,          // 3: 色変換減
        MAXNUM
    }

    // 難易度セグメント
    public enum DIFFICULTY_SEGMENT : int
    {
        NONE = 0,                   // セグメント未設定
        CHALLENGER,                 // ベテラン限定
        ROOKIE,                     // 見習い限定
        HARD_LEVEL,                 // レベル限定
        MAXNUM
    }


    /// <summary>
    /// Filled on the first read of the Game property and reused after that.
    /// </summary>
    private GameMain            __mGame;            // シングルトンは毎回取得

    /// <summary>
    /// NONE after construction, because it is the enum's zero value, and after Reset; only
    /// DecideSegment sets another value. GetAkiraEngineParam picks its settings block from it.
    /// </summary>
    private DIFFICULTY_SEGMENT  mSegment;           // 注目セグメント


    // コンストラクタ=========================================
    public AkiraEngine()
    {
    }

    // パズルスタート時
    public bool PuzzleStart(DIFFICULTY_MODE mode)
    {
        bool res = false;

        // Zeroes PlayCount and returns true only when the stored segment is CHALLENGER or
        // HARD_LEVEL. Both of those checks compare PlayCount with a threshold, so their count
        // starts again after an adjusted puzzle. For ROOKIE or NONE nothing changes and the result
        // is false.
        switch (mSegment){
        case DIFFICULTY_SEGMENT.CHALLENGER: 
        case DIFFICULTY_SEGMENT.HARD_LEVEL: 
            // プレイカウントリセット
            GameMain.Instance.mPlayerMetaData.PlayCount = 0;
            res = true;
            break;
        }
        return res;
    }

    // 色変え判定
    public DIFFICULTY_MODE CheckColorModification(int level)
    {
        // 初期化
        Reset();

        // イベント無し -> NORMAL
        if (GameMain.EventInfo == null) {
            // Reset has already cleared mSegment, so every early NORMAL return leaves no segment,
            // and the parameter getters then return null.
            return DIFFICULTY_MODE.NORMAL;
        }

        // AkiraEngine設定なし --> NORMAL
        if (GameMain.EventInfo.AkiraEngine == null) {
            return DIFFICULTY_MODE.NORMAL;
        }

        // AkiraEngine OFF --> NORMAL
        if (GameMain.EventInfo.AkiraEngine.enable != 1) {
            return DIFFICULTY_MODE.NORMAL;
        }

        // レベル除外
        if (GameMain.EventInfo.AkiraEngine.ExclusionLevels != null && 
            GameMain.EventInfo.AkiraEngine.ExclusionLevels.Count > 0 &&
            GameMain.EventInfo.AkiraEngine.ExclusionLevels.Contains(level)) {
            // A null or empty ExclusionLevels excludes nothing; otherwise the level must match a
            // listed value exactly.
            return DIFFICULTY_MODE.NORMAL;
        }

        // チュートリアル完了判定
        if (Game.CheckTutorialStage()) {
            return DIFFICULTY_MODE.NORMAL;
        }

        // ルールで難易度判定
        DIFFICULTY_MODE diffMode = GetDifficultyModeByRule();

        if (diffMode == DIFFICULTY_MODE.NORMAL) {
            return DIFFICULTY_MODE.NORMAL;
        }

        // セグメント判定
        DIFFICULTY_SEGMENT seg = CheckSegment(level, diffMode);

        // セグメント未適合 -> NORMAL
        if (seg == DIFFICULTY_SEGMENT.NONE) {
            // Even when the rule picked a mode, that mode is dropped and NORMAL returned if no
            // segment's check passes.
            return DIFFICULTY_MODE.NORMAL;
        }

        // The segment is stored only here, after all checks have passed; for CHALLENGER this also
        // stamps the time.
        DecideSegment(seg);

        return diffMode;
    }

    // ルールベースモードの取得
    private DIFFICULTY_MODE GetDifficultyModeByRule()
    {
        // useEngineType values 1, 7 and 9 map straight to the three modes. Any other value, 0
        // included, falls through to the win-condition rule below, so COLOR_MODIFY_LESS is reached
        // only through 9.
        if(GameMain.EventInfo.AkiraEngine.useEngineType == 1) {
            // 1: 色置き換え
            return DIFFICULTY_MODE.COLOR_MODIFY_POSI;
        }        
        else if (GameMain.EventInfo.AkiraEngine.useEngineType == 7) {
            // 2: 見えマッチ
            return DIFFICULTY_MODE.FILL_MATCH;
        }       
        else if(GameMain.EventInfo.AkiraEngine.useEngineType == 9) {
            // 3: 色変換減
            return DIFFICULTY_MODE.COLOR_MODIFY_LESS;
        }

        // EventInfo.AkiraEngine.useEngineTypeが未設定の場合はこちらを適用
        IStageData current = Game.mCurrentStage;

        // The nine listed win conditions give FILL_MATCH; any other condition, EATEN among them,
        // gives COLOR_MODIFY_POSI.
        switch(Def.ToWin(current.StageType)){
        case Def.STAGE_WIN_CONDITION.SCORE:
        case Def.STAGE_WIN_CONDITION.COLLECT:
        case Def.STAGE_WIN_CONDITION.CLEAN:
        case Def.STAGE_WIN_CONDITION.SPECIAL_EATEN:

        case Def.STAGE_WIN_CONDITION.FINDBUS:
        case Def.STAGE_WIN_CONDITION.MAKE_LEMONADE:
        case Def.STAGE_WIN_CONDITION.COTTONCANDY:
        case Def.STAGE_WIN_CONDITION.COLLECT_COOKIE:
        case Def.STAGE_WIN_CONDITION.COLLECT_BUTTERFLY:
            return DIFFICULTY_MODE.FILL_MATCH;
        default:
            return DIFFICULTY_MODE.COLOR_MODIFY_POSI;
        }
    }

    // 難易度調整パラメータの取得
    public object[] GetDifficultyModeParam(DIFFICULTY_MODE mode)
    {
        object[] res = null;

        // NORMAL and MAXNUM match no case and give null. A null result also comes back when no
        // segment is stored.
        switch (mode){
        case DIFFICULTY_MODE.COLOR_MODIFY_POSI:
            res = GetDifficultyModeParam1();
            break;
        case DIFFICULTY_MODE.FILL_MATCH:
            res = GetDifficultyModeParam7();
            break;
        case DIFFICULTY_MODE.COLOR_MODIFY_LESS:
            res = GetDifficultyModeParam9();
            break;
        }
        return res;
    }

    /// <summary>
    /// Returns three boxed ints in the fixed order eatenRatio1, ratio1, ratio2, taken from the
    /// block of the stored segment.
    /// </summary>
    public object[] GetDifficultyModeParam1()
    {
        // パラメータの取得
        AkiraEngineSegmentBase param = GetAkiraEngineParam(mSegment);
        if (param == null) {
            return null;
        }

        // パラメータの配列化
        object[] res = new object[3];
        // Base values are filled first, so CHALLENGER and HARD_LEVEL keep them; only a rookie
        // block overwrites them below.
        res[0] = param.ae1Param.eatenRatio1;
        res[1] = param.ae1Param.ratio1;
        res[2] = param.ae1Param.ratio2;

        // ルーキーの場合はプログレス対応したパラメータを使う
        if (mSegment == DIFFICULTY_SEGMENT.ROOKIE) {
            AkiraEngineSegmentRookie rookie = param as AkiraEngineSegmentRookie;

            if (rookie != null) {
                // The blended values replace all three entries. For example, base ratio1 30,
                // progress ratio1 10 and progress ratio 0.25 give 25 at index 1.
                AkiraEngine1Param ae1Param = rookie.GetProgressAe1Param();

                res[0] = ae1Param.eatenRatio1;
                res[1] = ae1Param.ratio1;
                res[2] = ae1Param.ratio2;
            }
        }

        return res;
    }

    /// <summary>
    /// Returns minRatio at index 0 and maxRatio at index 1; for the rookie both are blended by
    /// progress.
    /// </summary>
    public object[] GetDifficultyModeParam7()
    {
        // パラメータの取得
        AkiraEngineSegmentBase param = GetAkiraEngineParam(mSegment);

        if (param == null) {
            return null;
        }

        // パラメータの配列化
        object[] res = new object[2];
        res[0] = param.ae7Param.minRatio;
        res[1] = param.ae7Param.maxRatio;

        // ルーキーの場合はプログレス対応したパラメータを使う
        if (mSegment == DIFFICULTY_SEGMENT.ROOKIE) {
            AkiraEngineSegmentRookie rookie = param as AkiraEngineSegmentRookie;

            if (rookie != null) {
                AkiraEngine7Param ae7Param = rookie.GetProgressAe7Param();

                res[0] = ae7Param.minRatio;
                res[1] = ae7Param.maxRatio;
            }
        }

        return res;
    }

    /// <summary>
    /// Returns five boxed ints: initialRatio, minRatio, maxRatio, minThrNum, maxThrNum. For the
    /// rookie only indexes 1 and 2 can differ from base, because GetProgressAe9Param copies the
    /// rest unchanged.
    /// </summary>
    public object[] GetDifficultyModeParam9()
    {
        // パラメータの取得
        AkiraEngineSegmentBase param = GetAkiraEngineParam(mSegment);

        if (param == null) {
            return null;
        }

        // パラメータの配列化
        object[] res = new object[5];
        res[0] = param.ae9Param.initialRatio;
        res[1] = param.ae9Param.minRatio;
        res[2] = param.ae9Param.maxRatio;
        res[3] = param.ae9Param.minThrNum;
        res[4] = param.ae9Param.maxThrNum;

        // ルーキーの場合はプログレス対応したパラメータを使う
        if (mSegment == DIFFICULTY_SEGMENT.ROOKIE) {
            AkiraEngineSegmentRookie rookie = param as AkiraEngineSegmentRookie;

            if (rookie != null) {
                AkiraEngine9Param ae9Param = rookie.GetProgressAe9Param();

                res[0] = ae9Param.initialRatio;
                res[1] = ae9Param.minRatio;
                res[2] = ae9Param.maxRatio;
                res[3] = ae9Param.minThrNum;
                res[4] = ae9Param.maxThrNum;
            }
        }

        return res;
    }

    // パラメータの取得(共通部分)
    private AkiraEngineSegmentBase GetAkiraEngineParam(DIFFICULTY_SEGMENT seg)
    {
        AkiraEngineSegmentBase parent = null;

        // Chooses the block from the stored mSegment, so it returns null while that is NONE.
        switch (mSegment){
        case DIFFICULTY_SEGMENT.CHALLENGER: 
            parent = GameMain.EventInfo.AkiraEngine.challenger;
            break;
        case DIFFICULTY_SEGMENT.ROOKIE: 
            parent = GameMain.EventInfo.AkiraEngine.rookie;
            break;
        case DIFFICULTY_SEGMENT.HARD_LEVEL: 
            parent = GameMain.EventInfo.AkiraEngine.hardLevel;
            break;
        }

        return parent;
    }

    // セグメント取得
    private DIFFICULTY_SEGMENT CheckSegment(int level, DIFFICULTY_MODE mode)
    {
        // Only blocks present in the settings become candidates. The list starts in challenger,
        // rookie, hard level order, and that order survives among equal sort keys.
        List<AkiraEngineSegmentBase> parentList = new List<AkiraEngineSegmentBase>();

        if (GameMain.EventInfo.AkiraEngine.challenger != null) {
            parentList.Add(GameMain.EventInfo.AkiraEngine.challenger);
        }
        if (GameMain.EventInfo.AkiraEngine.rookie != null) {
            parentList.Add(GameMain.EventInfo.AkiraEngine.rookie);
        }
        if (GameMain.EventInfo.AkiraEngine.hardLevel != null) {
            parentList.Add(GameMain.EventInfo.AkiraEngine.hardLevel);
        }
        
        // 有効なセグメントなし -> NONE
        if (parentList.Count <= 0) {
            return DIFFICULTY_SEGMENT.NONE;
        }

        // ルールベースモードごと
        IStageData current = Game.mCurrentStage;

        // The sort sets the priority. Modes 1 and 9 sort ascending, so the segment with smaller
        // configured numbers is tried first; mode 7 sorts descending. EATEN stages use eatenRatio1
        // for mode 1. For example, under mode 1 a challenger with ratio1+ratio2 of 50 and a rookie
        // whose blended sum is 30 puts the rookie first. OrderBy is stable, so ties keep insertion
        // order.
        if (mode == DIFFICULTY_MODE.COLOR_MODIFY_POSI) {
            if (Def.ToWin(current.StageType) == Def.STAGE_WIN_CONDITION.EATEN) {
                var target0 = parentList.OrderBy(a => a.SortEngine1EatenParam());
                parentList = target0.ToList();
            } else {
                var target0 = parentList.OrderBy(a => a.SortEngine1Param());
                parentList = target0.ToList();
            }
        } else if (mode == DIFFICULTY_MODE.FILL_MATCH) {
            var target0 = parentList.OrderByDescending(a => a.SortEngine7Param());
            parentList = target0.ToList();
        } else if (mode == DIFFICULTY_MODE.COLOR_MODIFY_LESS) {
            if (Def.ToWin(current.StageType) == Def.STAGE_WIN_CONDITION.EATEN) {
                var target0 = parentList.OrderBy(a => a.SortEngine9EatenParam());
                parentList = target0.ToList();
            } else {
                var target0 = parentList.OrderBy(a => a.SortEngine9Param());
                parentList = target0.ToList();
            }
        } else {
            return DIFFICULTY_SEGMENT.NONE;
        }

        // 優先順位に従ってセグメント判定
        foreach(AkiraEngineSegmentBase param in parentList) {
            switch (param.GetSegment()){
            case DIFFICULTY_SEGMENT.CHALLENGER: 
                if (CheckChallenger()) {
                    return DIFFICULTY_SEGMENT.CHALLENGER;
                }
                break;
            case DIFFICULTY_SEGMENT.ROOKIE: 
                if (CheckRookie()) {
                    return DIFFICULTY_SEGMENT.ROOKIE;
                }
                break;
            case DIFFICULTY_SEGMENT.HARD_LEVEL: 
                if (CheckHardLevel(level)) {
                    return DIFFICULTY_SEGMENT.HARD_LEVEL;
                }
                break;
            }
        }

        // Every candidate failed its check.
        return DIFFICULTY_SEGMENT.NONE;       
    }

    // セグメント確定時処理
    public void DecideSegment(DIFFICULTY_SEGMENT seg)
    {
        mSegment = seg;

        // Only CHALLENGER records the time, read from the local clock. CheckChallenger compares
        // that stamp with ratioInterval, so the next challenger adjustment waits at least that
        // many minutes.
        switch (seg) {
        case DIFFICULTY_SEGMENT.CHALLENGER:
            // 最終色変え時間を記録
            DateTime curEventTime = DateTime.Now;

            GameMain.Instance.mPlayer.LastColorModificationTime = curEventTime;
            break;
        }
    }
    
    // S1(ベテラン)判定
    private bool CheckChallenger()
    {
        AkiraEngineSegmentChallenger param = GameMain.EventInfo.AkiraEngine.challenger;

        if (param == null) {
            return false;
        }

        int ratioTrigger = param.ratioTrigger;
        long ratioInterval = param.ratioInterval;

        // A trigger or interval below 1 turns the challenger segment off.
        if (ratioTrigger < 1 || ratioInterval < 1) {
            return false;
        }

        // Example: with ratioTrigger 3, PlayCount 2 fails; with PlayCount 3 and a stamp 90 minutes
        // old and ratioInterval 60, the check passes.
        if (GameMain.Instance.mPlayerMetaData.PlayCount < ratioTrigger) {
            return false;
        }

        DateTime curEventTime = DateTime.Now;

        long diffMinutes = DateTimeUtil.BetweenMinutes(GameMain.Instance.mPlayer.LastColorModificationTime, curEventTime);
        
        // With ratioInterval 60 and the last stamp 45 minutes ago, this returns false.
        if (diffMinutes < ratioInterval) {
            return false;
        }

        return true;
    }

    // S2(見習い)判定
    private bool CheckRookie()
    {
        // Besides the null check, the rookie test needs both the player's segment to be ROOKIE and
        // a random roll to pass.
        if (GameMain.EventInfo.AkiraEngine.rookie == null) {
            return false;
        }

        AkiraEngineSegmentRookie param = GameMain.EventInfo.AkiraEngine.rookie;

        bool res = false;

        // 現在のプレイ方式に応じて判定を行う
        if (Game.mEventMode || Game.mTrialEventMode) {
            // イベント
            res = (Game.mUsegManager.PlayTimeSegment == UserSegmentManager.PLAYTIME_SEGMENT.ROOKIE);
        } else {
            // 通常プレイ
            res = (Game.mUsegManager.PlayLevelSegment == UserSegmentManager.PLAYLEVEL_SEGMENT.ROOKIE);
        }

        if (res) {
            // Random.Range with int bounds gives 0 to 99, so triggerRatio acts as a percent. A
            // value of 25 passes on 25 of the 100 outcomes, 100 or more always passes, and 0 or
            // less never does. Each call rolls again.
            res = (UnityEngine.Random.Range(0, 100) < param.triggerRatio);
        }

        return res;
    }

    // S3(指定LV以上)判定
    private bool CheckHardLevel(int stageNo)
    {
        if (GameMain.EventInfo.AkiraEngine.hardLevel == null) {
            return false;
        }

        AkiraEngineSegmentHardLevel param = GameMain.EventInfo.AkiraEngine.hardLevel;

        // A playCount below 1, or a null or empty Levels list, turns the hard-level segment off.
        if (param.playCount < 1 || param.Levels == null || param.Levels.Count <= 0) {
            return false;
        }

        if (GameMain.Instance.mPlayerMetaData.PlayCount < param.playCount) {
            return false;
        }

        // Passes only when the stage number exactly matches a listed level.
        return param.Levels.Contains(stageNo);
    }

    // 初期化
    public void Reset()
    {
        mSegment = DIFFICULTY_SEGMENT.NONE;
    }


    // ゲーム取得
    private GameMain Game { 
        get {
            // The lookup happens once; later reads return the cached instance.
            if(__mGame == null) {
                __mGame = GameMain.Instance;
            }
            return __mGame ; 
        }
    }

    public DIFFICULTY_SEGMENT Segment { 
        // Reads the stored segment: NONE after Reset or after a NORMAL result.
        get { return mSegment; }
    }
}

// ========================================================================================

public class AkiraEngineInfo
{
    /// <summary>
    /// Must equal 1 for CheckColorModification to return anything other than NORMAL.
    /// </summary>
    public int enable { get; set; }
    public int useEngineType { get; set; }
    /// <summary>
    /// Levels listed here always get NORMAL.
    /// </summary>
    public List<int> ExclusionLevels { get; set; }
    /// <summary>
    /// A null segment block is left out of the candidates in CheckSegment.
    /// </summary>
    public AkiraEngineSegmentChallenger challenger { get; set; }
    public AkiraEngineSegmentRookie rookie { get; set; }
    public AkiraEngineSegmentHardLevel hardLevel { get; set; }
}

public class AkiraEngine1Param
{
    public int eatenRatio1 { get; set; }
    public int ratio1 { get; set; }
    public int ratio2 { get; set; }
}

public class AkiraEngine7Param
{
    public int minRatio { get; set; }
    public int maxRatio { get; set; }
}

public class AkiraEngine9Param
{
    public int initialRatio { get; set; }
    public int minRatio { get; set; }
    public int maxRatio { get; set; }
    public int minThrNum { get; set; }
    public int maxThrNum { get; set; }
}

/// <summary>
/// Shared shape of the three segment blocks. The Sort methods give the key CheckSegment orders by,
/// and the rookie overrides them with its blended values.
/// </summary>
public abstract class AkiraEngineSegmentBase
{
    // セグメント取得
    public abstract AkiraEngine.DIFFICULTY_SEGMENT GetSegment();

    // プロパティ
    public AkiraEngine1Param ae1Param { get; set; }
    public AkiraEngine7Param ae7Param { get; set; }
    public AkiraEngine9Param ae9Param { get; set; }

    // ソートパラメータ取得
    public virtual int SortEngine1Param()
    {
        return ae1Param.ratio1 + ae1Param.ratio2;
    }
    public virtual int SortEngine1EatenParam()
    {
        return ae1Param.eatenRatio1;
    }
    public virtual int SortEngine7Param()
    {
        return ae7Param.minRatio + ae7Param.maxRatio;
    }
    public virtual int SortEngine9Param()
    {
        return ae9Param.minRatio + ae9Param.maxRatio;
    }
    public virtual int SortEngine9EatenParam()
    {
        // For mode 9 the EATEN key is the same sum as SortEngine9Param, so the sort order does not
        // depend on the win condition.
        return ae9Param.minRatio + ae9Param.maxRatio;
    }
}

public class AkiraEngineSegmentChallenger : AkiraEngineSegmentBase
{
    // 色変え発生トリガーとなるプレイ回数
    public int ratioTrigger { get; set; }

    // 色変え実行間隔（分）
    public int ratioInterval { get; set; }

    // セグメント取得
    public override AkiraEngine.DIFFICULTY_SEGMENT GetSegment()
    {
        return AkiraEngine.DIFFICULTY_SEGMENT.CHALLENGER;
    }
}

/// <summary>
/// The ae*Param values apply at zero progress and the Progress*Param values at full progress;
/// ProgressRatio sets the point in between.
/// </summary>
public class AkiraEngineSegmentRookie : AkiraEngineSegmentBase
{
    // 色変え発生確率（%）
    public int triggerRatio { get; set; }

    // 最後のレベルで適応するAE1パラメータ
    public AkiraEngine1Param ProgressAe1Param { get; set; }
    // 最後のレベルで適応するAE7パラメータ
    public AkiraEngine7Param ProgressAe7Param { get; set; }
    // 最後のレベルで適応するAE9パラメータ
    public AkiraEngine9Param ProgressAe9Param { get; set; }


    // セグメント取得
    public override AkiraEngine.DIFFICULTY_SEGMENT GetSegment()
    {
        return AkiraEngine.DIFFICULTY_SEGMENT.ROOKIE;
    }

    // ソートパラメータ取得
    public override int SortEngine7Param()
    {
         // Sorting on blended values lets the rookie's priority in CheckSegment shift as the
         // player advances.
         var param = GetProgressAe7Param();

        return param.minRatio + param.maxRatio;
    }
    public override int SortEngine1Param()
    {
        var param = GetProgressAe1Param();

        return param.ratio1 + param.ratio2;
    }
    public override int SortEngine1EatenParam()
    {
        var param = GetProgressAe1Param();

        return param.eatenRatio1;
    }
    public override int SortEngine9Param()
    {
        var param = GetProgressAe9Param();

        return param.minRatio + param.maxRatio;
    }
    public override int SortEngine9EatenParam()
    {
        var param = GetProgressAe9Param();

        return param.minRatio + param.maxRatio;
    }

    // パラメータの取得
    public AkiraEngine1Param GetProgressAe1Param()
    {
        AkiraEngine1Param res = new AkiraEngine1Param();
        float ratio = ProgressRatio();

        // Each field is a linear blend, base + (progress − base) × ratio, rounded half away from
        // zero. Example: base 10, progress 15 and ratio 0.5 give 12.5, which rounds to 13.
        res.eatenRatio1 = (int)Math.Round(ae1Param.eatenRatio1 + ((ProgressAe1Param.eatenRatio1 - ae1Param.eatenRatio1) * ratio), MidpointRounding.AwayFromZero);
        res.ratio1 = (int)Math.Round(ae1Param.ratio1 + ((ProgressAe1Param.ratio1 - ae1Param.ratio1) * ratio), MidpointRounding.AwayFromZero);
        res.ratio2 = (int)Math.Round(ae1Param.ratio2 + ((ProgressAe1Param.ratio2 - ae1Param.ratio2) * ratio), MidpointRounding.AwayFromZero);

        return res;
    }
    public AkiraEngine7Param GetProgressAe7Param()
    {
        AkiraEngine7Param res = new AkiraEngine7Param();
        float ratio = ProgressRatio();

        // The same blend applies here: base minRatio 20, progress 40 and ratio 0.3 give 26.
        res.minRatio = (int)Math.Round(ae7Param.minRatio + ((ProgressAe7Param.minRatio - ae7Param.minRatio) * ratio), MidpointRounding.AwayFromZero);
        res.maxRatio = (int)Math.Round(ae7Param.maxRatio + ((ProgressAe7Param.maxRatio - ae7Param.maxRatio) * ratio), MidpointRounding.AwayFromZero);

        return res;
    }
    public AkiraEngine9Param GetProgressAe9Param()
    {
        AkiraEngine9Param res = new AkiraEngine9Param();
        float ratio = ProgressRatio();

        // Only minRatio and maxRatio are blended here. The other fields of the returned object
        // keep their base values.
        res.initialRatio = ae9Param.initialRatio;
        res.minThrNum = ae9Param.minThrNum;
        res.maxThrNum = ae9Param.maxThrNum;
        res.minRatio = (int)Math.Round(ae9Param.minRatio + ((ProgressAe9Param.minRatio - ae9Param.minRatio) * ratio), MidpointRounding.AwayFromZero);
        res.maxRatio = (int)Math.Round(ae9Param.maxRatio + ((ProgressAe9Param.maxRatio - ae9Param.maxRatio) * ratio), MidpointRounding.AwayFromZero);

        return res;
    }

    // プログレス割合取得
    private float ProgressRatio(bool isEvent, int stageNo, double TotalPlayTime)
    {
        float res = 0f;

        if (GameMain.EventInfo == null) {
            return 0f;
        }

        UserSegmentManagerInfo info = GameMain.EventInfo.UserSegmentInfo;

        if (info == null) {
            return 0f;
        }

        // 割合の算出
        if(isEvent) {
            // Takes the whole part of TotalPlayTime and divides it by 60 with integer division,
            // then compares the result with info.PlayTime. Example: 3725.9 becomes 3725, then 62;
            // with PlayTime 120 the ratio is about 0.517.
            long TotalMin = (long)Math.Floor(TotalPlayTime) / 60;
            res = ((float)TotalMin / (float)info.PlayTime);
        }
        else {
            // Stage 1 gives 0 and stage info.Level gives 1; stage 11 with Level 21 gives 10/20 =
            // 0.5. A Level of 1 or less leaves the ratio at 0.
            if(info.Level > 1) {
                res = ((float)(stageNo - 1) / (float)(info.Level - 1));
            }
        }

        // 補正(最大1に)
        if (res > 1f) { 
            res = 1f;
        }
        if (res <= 0f) {
            res = 0f;
        }

        return res;
    }

    // プログレス割合取得
    private float ProgressRatio()
    {
        GameMain gameMain = GameMain.Instance;

        // Without a GameMain instance there is no progress, so the rookie's base values are used
        // unchanged.
        if (gameMain == null) {
            return 0f;
        }
        
        return this.ProgressRatio(gameMain.mEventMode || gameMain.mTrialEventMode, gameMain.mCurrentStage.StageNumber, gameMain.mPlayer.TotalPlayTime);
    }
}

/// <summary>
/// CheckHardLevel reads Levels and playCount; the segment passes only for listed stages once the
/// play count is reached.
/// </summary>
public class AkiraEngineSegmentHardLevel : AkiraEngineSegmentBase
{
    // 指定レベルのリスト
    public List<int> Levels { get; set; }

    // 必要プレイカウント
    public int playCount { get; set; }

    // 色変え発生確率（%）
    public int triggerRatio { get; set; }

    // セグメント取得
    public override AkiraEngine.DIFFICULTY_SEGMENT GetSegment()
    {
        return AkiraEngine.DIFFICULTY_SEGMENT.HARD_LEVEL;
    }
}
