/*
 * Sets up and plays ad movies once conditions allow, and tracks a per-day view count stored on the
 * player. Start polls every 60 seconds until the network is reachable, the game enables ad movies,
 * the user setting allows them and at least one of three daily limits still has views left. It
 * then polls every 20 seconds until event info supplies chance settings. Only after that does it
 * add the AdMovie component, initialized with the media order from event info. PlayVideo passes
 * PrePlayMovie and PostPlayMovie to AdMovie.Play, waits for the end callback, then EndPlayMovie
 * restores music and calls the caller's callback. Until Start finishes, mAdMovie is null, so
 * playback does nothing and the availability checks return false or None.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Diagnostics;
using System.Collections.Generic;

public class AdMovieManager : MonoBehaviour
{
    private AdMovie mAdMovie;
    private Action<bool> mDidEndAdEvent;
    private AdMovie.UseType mLastType;

    public AdMovieManager()
    {
    }

    private IEnumerator Start()
    {
        // On a device that cannot play ad movies, mAdMovie stays null for the lifetime of this
        // component.
        if (!AdMovie.IsPlayableDevice)
        {
            yield break;
        }

        // 広告動画が使える状態になるまで待つ
        while (true)
        {
            GameMain game = SingletonMonoBehaviour<GameMain>.Instance;
            if (InternetReachability.Status != NetworkReachability.NotReachable && game != null && game.IsEnableAdMovie())
            {
                bool hasViewLeft = IsNoDayViewCountLimit()
                    || (game.mPlayer != null && game.mPlayer.OneMoreHeart.IsNoDayViewCountLimit())
                    || (game.mPlayer != null && game.mPlayer.ShuffleChance.IsNoDayViewCountLimit());
                if (hasViewLeft && game.IsUseAdMovieUserSetting())
                {
                    break;
                }
            }
            yield return new WaitForSeconds(60f);
        }

        while (GetAdMovieChanceInfo() == null)
        {
            yield return new WaitForSeconds(20f);
        }

        mAdMovie = gameObject.AddComponent<AdMovie>();
        mAdMovie.Init(true, GetAdMoviePriority());
    }

    /// <summary>
    /// Each AdMoviePriority string is parsed as an enum member name, keeping the listed order. A
    /// missing list or any name that fails to parse returns an empty array, which drops entries
    /// already parsed.
    /// </summary>
    private AdMovieMedia.TypeName[] GetAdMoviePriority()
    {
        List<AdMovieMedia.TypeName> priority = new List<AdMovieMedia.TypeName>(5);
        EventInfo eventInfo = GameMain.EventInfo;
        if (eventInfo == null || eventInfo.AdMoviePriority == null || eventInfo.AdMoviePriority.Count <= 0)
        {
            JALTAROLog.E("[AdMovieManager] ERROR : Init()");
            return new AdMovieMedia.TypeName[0];
        }
        try
        {
            foreach (string name in eventInfo.AdMoviePriority)
            {
                priority.Add((AdMovieMedia.TypeName)Enum.Parse(typeof(AdMovieMedia.TypeName), name));
            }
        }
        catch
        {
            JALTAROLog.E("[AdMovieManager] ERROR : GetAdMoviePriority() : parse");
            return new AdMovieMedia.TypeName[0];
        }
        return priority.ToArray();
    }

    public void PlayVideo(Action<bool> callback, AdMovie.UseType type)
    {
        // A call made before initialization is ignored, and the callback is never invoked.
        if (mAdMovie == null)
        {
            return;
        }
        StartCoroutine(PlayVideoCoroutine(callback, type));
    }

    private IEnumerator PlayVideoCoroutine(Action<bool> callback, AdMovie.UseType type)
    {
        // These are single fields, so starting another play before the first ends replaces the
        // type and callback the first play will use.
        mLastType = type;
        mDidEndAdEvent = callback;
        bool endMovie = false;
        bool result = false;
        mAdMovie.Play(type, (bool endResult) =>
        {
            result = endResult;
            endMovie = true;
        }, PrePlayMovie, PostPlayMovie);
        // WaitUntil checks the flag once per frame. The flag is set by the end callback that
        // AdMovie.Play receives.
        yield return new WaitUntil(() => endMovie);
        EndPlayMovie(result);
    }

    public bool IsAvailable(AdMovie.UseType type)
    {
        GameMain game = SingletonMonoBehaviour<GameMain>.Instance;
        if (game == null || !game.IsUseAdMovieUserSetting())
        {
            return false;
        }
        if (mAdMovie == null)
        {
            return false;
        }
        return mAdMovie.IsAvailable(type);
    }

    /// <summary>
    /// Because GetDayViewNum reports 0 once the day has changed, the first view of a new day is
    /// under the limit whenever the limit is above 0.
    /// </summary>
    public bool IsNoDayViewCountLimit()
    {
        AdMovieChanceInfo chanceInfo = GetAdMovieChanceInfo();
        if (chanceInfo == null || SingletonMonoBehaviour<GameMain>.Instance == null || SingletonMonoBehaviour<GameMain>.Instance.NetworkProfile == null)
        {
            return false;
        }
        int viewNum = GetDayViewNum();
        return viewNum < chanceInfo.GetViewLimit();
    }

    /// <summary>
    /// On the first view of a new day, the stored time is stamped with server time and the count is
    /// reset before incrementing. For example, a stored count of 3 from yesterday becomes 1.
    /// </summary>
    public void CountDayViewNum()
    {
        GameMain game = SingletonMonoBehaviour<GameMain>.Instance;
        if (game.NetworkProfile != null && IsDayFirstView())
        {
            DateTime serverTime = DateTimeUtil.UnixTimeStampToDateTime(game.NetworkProfile.time).ToLocalTime();
            game.mPlayer.ViewAdMovieDayFirstTime = serverTime;
            game.mPlayer.TodayViewAdMovieNum = 0;
        }
        game.mPlayer.TodayViewAdMovieNum++;
    }

    /// <summary>
    /// The stored count is left unchanged here. The reset to 0 is only persisted by
    /// CountDayViewNum.
    /// </summary>
    public int GetDayViewNum()
    {
        int viewNum = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TodayViewAdMovieNum;
        if (IsDayFirstView())
        {
            viewNum = 0;
        }
        return viewNum;
    }

    public bool IsDayFirstView()
    {
        GameMain game = SingletonMonoBehaviour<GameMain>.Instance;
        // A new day means the stored first-view time is earlier than the server time, converted to
        // local time, and BetweenDays0 reports at least 1. Without a NetworkProfile the answer is
        // always false.
        if (game.NetworkProfile != null)
        {
            DateTime serverTime = DateTimeUtil.UnixTimeStampToDateTime(game.NetworkProfile.time).ToLocalTime();
            if (game.mPlayer.ViewAdMovieDayFirstTime < serverTime && DateTimeUtil.BetweenDays0(game.mPlayer.ViewAdMovieDayFirstTime, serverTime) >= 1L)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsAdMovieBoosterChance()
    {
        AdMovieChanceInfo chanceInfo = GetAdMovieChanceInfo();
        if (GameMain.EventInfo == null || chanceInfo == null)
        {
            return false;
        }
        // Random.Range with integer bounds returns 0 to 99. With GetChancePer returning 30, values
        // 0 to 29 succeed, giving 30 chances in 100.
        if (IsAvailable(AdMovie.UseType.BoosterChance) && IsNoDayViewCountLimit())
        {
            return UnityEngine.Random.Range(0, 100) < chanceInfo.GetChancePer();
        }
        return false;
    }

    public AdMovieChanceInfo GetAdMovieChanceInfo()
    {
        if (GameMain.EventInfo != null && GameMain.EventInfo.AdMovieChance != null)
        {
            return GameMain.EventInfo.AdMovieChance;
        }
        return null;
    }

    public AdMovieMedia.TypeName GetLastWatchAdMedia()
    {
        if (mAdMovie == null)
        {
            return AdMovieMedia.TypeName.None;
        }
        return mAdMovie.LastWatchMediaType;
    }

    public AdMovieMedia.TypeName GetLastTryAdMedia()
    {
        if (mAdMovie == null)
        {
            return AdMovieMedia.TypeName.None;
        }
        return mAdMovie.LastTryMediaType;
    }

    /// <summary>
    /// Reports the attempt through ServerCram.AdTry with a count chosen by use type, then stops
    /// music and releases memory before playback.
    /// </summary>
    public void PrePlayMovie()
    {
        JALTAROLog.I("[AdMovieMonager] PrePlayMovie");
        GameMain game = SingletonMonoBehaviour<GameMain>.Instance;
        int eventId = game.mPlayer.CurrentEventID;
        int level = game.mPlayer.CurrentLevel;
        int useType = (int)mLastType;
        int viewCount = 0;
        if (mLastType == AdMovie.UseType.BoosterChance)
        {
            viewCount = GetDayViewNum();
        }
        else if (mLastType == AdMovie.UseType.OneMoreHeartChance)
        {
            viewCount = game.mPlayer.OneMoreHeart.GetCount();
        }
        else if (mLastType == AdMovie.UseType.ShuffleChance)
        {
            viewCount = game.mPlayer.ShuffleChance.GetDispCount();
        }
        else if (mLastType == AdMovie.UseType.LotteryChance)
        {
            // A lottery view number of 0 gives -1 here, which is clamped to 0.
            viewCount = game.mPlayer.LoginLotteryData.mTodayViewNum - 1;
            if (viewCount < 0)
            {
                viewCount = 0;
            }
        }
        ServerCram.AdTry((int)GetLastTryAdMedia(), viewCount, useType, eventId, level, null);
        game.Sound.StopAllMusic(0f, false);
        GC.Collect(10);
        Resources.UnloadUnusedAssets();
        NativeGC();
    }

    public void PostPlayMovie()
    {
        JALTAROLog.I("[AdMovieMonager] PostPlayMovie");
    }

    /// <summary>
    /// Music is replayed only when the BGM option is on. The callback is cleared after it runs, so
    /// it fires once per play.
    /// </summary>
    private void EndPlayMovie(bool success)
    {
        JALTAROLog.I("[AdMovieMonager] EndPlayMovie");
        if (SingletonMonoBehaviour<GameMain>.Instance.mOptions.BGMEnable)
        {
            SingletonMonoBehaviour<GameMain>.Instance.Sound.ReplayMusic();
        }
        NativeGC();
        if (mDidEndAdEvent != null)
        {
            mDidEndAdEvent(success);
        }
        mDidEndAdEvent = null;
    }

    /// <summary>
    /// Calls are compiled out on builds without UNITY_ANDROID. On Android the method asks the Java
    /// runtime to collect garbage and disposes the class reference afterwards.
    /// </summary>
    [Conditional("UNITY_ANDROID")]
    private void NativeGC()
    {
        using (AndroidJavaClass javaSystem = new AndroidJavaClass("java.lang.System"))
        {
            javaSystem.CallStatic("gc");
        }
    }

    /// <summary>
    /// True only after initialization, when AdMovie reports that this media type is initialized.
    /// </summary>
    public bool IsInisializeUnityAds
    {
        get
        {
            return mAdMovie != null && mAdMovie.IsInitMedia(AdMovieMedia.TypeName.UnityAds);
        }
    }

    public bool IsInisializeAdColony
    {
        get
        {
            return mAdMovie != null && mAdMovie.IsInitMedia(AdMovieMedia.TypeName.AdColony);
        }
    }

    public bool IsInisializeAppLovin
    {
        get
        {
            return mAdMovie != null && mAdMovie.IsInitMedia(AdMovieMedia.TypeName.AppLovin);
        }
    }
}
