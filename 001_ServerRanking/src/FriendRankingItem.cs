/*
 * Wraps one ranking row around a MyFriend, or around the local player when Info is null. Each
 * property returns the friend's own value or, for the player, falls back to GameMain's options and
 * player data. Name, Icon and Gender also depend on the Facebook login: when logged out, the
 * player shows the localized "You", no icon and "male". Level, UUID and the ranking totals ignore
 * the login state.
 */
using UnityEngine;

public class FriendRankingItem : ListItem
{
    /// <summary>
    /// The parameterless constructor builds the local player's row.
    /// </summary>
    public FriendRankingItem() : this(null)
    {
    }
    /// <summary>
    /// Resolved once when the item is constructed; every player fallback reads through it.
    /// </summary>
    GameMain mGame = SingletonMonoBehaviour<GameMain>.Instance;

    public FriendRankingItem(MyFriend friend)
    {
        Info = friend;
    }
    public MyFriend Info { get; private set; }

    // ログイン状態.
    private bool IsLoggedIn()
    {
        BIJSNS sns = SocialManager.Instance[SNS.Facebook];
        bool login_flag = GameMain.IsSNSLogined(sns);
        return login_flag;
    }

    public string Name
    {
        get
        {
            if (Info == null)
            {
                // ログインしてなければ"You".
                if (IsLoggedIn() == false)
                {
                    return Localization.Get("You");
                }
                return mGame.mOptions.FbName;
            }

            return Info.Name;
        }
    }
    public Texture2D Icon
    {
        get
        {
            if (Info == null)
            {
                if (IsLoggedIn() == false)
                {
                    return null;
                }
                return mGame.mPlayer.Icon;
            }
            return Info.Icon;
        }
    }
    public string Gender
    {
        get
        {
            if (Info == null)
            {
                if (IsLoggedIn() == false)
                {
                    return "male";
                }
                return mGame.mOptions.Gender;
            }
            return Info.Gender;
        }
    }
    public int Level
    {
        get
        {
            if (Info == null)
            {
                return mGame.mPlayer.Level;
            }

            return Info.Level;
        }
    }

    public string UUID
    {
        get
        {
            if (Info == null)
            {
                return mGame.mPlayer.UUID;
            }

            return Info.UUID;
        }
    }

    // RankingTotalScore.
    public long TotalScore
    {
        get
        {
            if (Info == null)
            {
                return mGame.mPlayer.GetRankingTotalScore();
            }

            return Info.TotalScore;
        }
    }

    // RankingTotalStar.
    public long TotalStar
    {
        get
        {
            if (Info == null)
            {
                return mGame.mPlayer.GetRankingTotalStar();
            }

            return Info.TotalStars;
        }
    }

}
