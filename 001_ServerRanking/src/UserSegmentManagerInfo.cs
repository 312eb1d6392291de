/*
 * Sorts the current player into rookie or non-rookie groups on two separate axes, play time and
 * playable level, using thresholds from the event info. UserSegmentManagerInfo holds those
 * thresholds, and UserSegmentManager keeps the two results. Both results start at NONE and are
 * only overwritten by UpdateUserSegment.
 */
using UnityEngine;
using System;

public class UserSegmentManagerInfo
{
    public UserSegmentManagerInfo()
    {
    }

    /// <summary>
    /// みなしレベル
    /// </summary>
    public int Level
    {
        get;
        set;
    }

    /// <summary>
    /// プレイ時間（分）
    /// </summary>
    public int PlayTime
    {
        get;
        set;
    }
}

/// <summary>
/// ユーザーセグメント
/// </summary>
public class UserSegmentManager
{
    /// <summary>
    /// プレイレベルセグメントの利用者区分
    /// </summary>
    public enum PLAYLEVEL_SEGMENT : int
    {
        NONE = 0,   //未定義
        ROOKIE,     //ルーキー
        NOVICE,     //非ルーキー

        //ココマデ
        MAXNUM
    };

    /// <summary>
    /// プレイ時間セグメントの利用者区分
    /// </summary>
    public enum PLAYTIME_SEGMENT : int
    {
        NONE = 0,   //未定義
        ROOKIE,     //ルーキー
        NOVICE,     //非ルーキー

        //ココマデ
        MAXNUM
    };

    /// <summary>
    /// Until UpdateUserSegment gets past all its checks, both segments read NONE.
    /// </summary>
    public UserSegmentManager()
    {
        this.PlayTimeSegment = PLAYTIME_SEGMENT.NONE;
        this.PlayLevelSegment = PLAYLEVEL_SEGMENT.NONE;
    }

    /// <summary>
    /// プレイ時間セグメント
    /// </summary>
    /// <value>The play time segment.</value>
    public PLAYTIME_SEGMENT PlayTimeSegment
    {
        get;
        private set;
    }
    
    /// <summary>
    /// プレイレベルセグメント
    /// </summary>
    /// <value>The play level segment.</value>
    public PLAYLEVEL_SEGMENT PlayLevelSegment
    {
        get;
        private set;
    }

    /// <summary>
    /// ユーザーセグメント更新
    /// </summary>
    public void UpdateUserSegment()
    {
        //イベント情報nullの場合は処理しない
        if (GameMain.EventInfo == null)
        {
            // Each early return leaves both segments at their previous values rather than
            // resetting them to NONE.
            return;
        }
        //GameMainが無い場合は処理しない
        if (SingletonMonoBehaviour<GameMain>.Instance == null)
        {
            return;
        }
        //プレイヤーが存在しない場合は処理しない
        if (SingletonMonoBehaviour<GameMain>.Instance.mPlayer == null)
        {
            return;
        }
        //ユーザーセグメントが無い場合は処理しない
        UserSegmentManagerInfo userSegInfo = GameMain.EventInfo.UserSegmentInfo;
        if (userSegInfo == null)
        {
            return;
        }
        //プレイ時間
        TimeSpan ts = new TimeSpan(0, 0, (int)SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TotalPlayTime);
        if (ts.TotalMinutes < userSegInfo.PlayTime)
        {
            //プレイ時間がイベント指定分未満はルーキー
            this.PlayTimeSegment = PLAYTIME_SEGMENT.ROOKIE;
        } else
        {
            //プレイ時間がイベント指定分以上なら非ルーキー
            this.PlayTimeSegment = PLAYTIME_SEGMENT.NOVICE;
        }
        
        //プレイ可能最大レベル（最大クリアレベル＋1）より小さい値でのプレイは非ルーキー
        if (SingletonMonoBehaviour<GameMain>.Instance.mPlayer.PlayableMaxLevel <= userSegInfo.Level)
        {
            // Equality counts as rookie. With a Level of 10, a PlayableMaxLevel of 10 gives ROOKIE
            // and 11 gives NOVICE.
            this.PlayLevelSegment = PLAYLEVEL_SEGMENT.ROOKIE;
        } else
        {
            this.PlayLevelSegment = PLAYLEVEL_SEGMENT.NOVICE;
        }
    }
}
