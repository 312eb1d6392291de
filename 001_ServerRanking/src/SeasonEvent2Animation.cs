/*
 * Loads the event's sprite animations from resources and caches them by index. The constructor
 * tries to load every index up front, using the directory part of the given url as the path
 * prefix. Later lookups return the cached animation or try loading again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SeasonEvent2Animation
{
    private readonly string _url;
    private readonly Dictionary<EVENT2_ANIM_INDEX, SsAnimation> AnimCache = new Dictionary<EVENT2_ANIM_INDEX, SsAnimation>();

    public SeasonEvent2Animation(string url)
    {
        this._url = url;

        // Preloads one animation per enum value; failures are not cached, so they are retried on
        // later lookups.
        foreach (EVENT2_ANIM_INDEX value in Enum.GetValues(typeof(EVENT2_ANIM_INDEX)) as EVENT2_ANIM_INDEX[])
        {
            LoadAnimation(value);
        }
    }

    public enum EVENT2_ANIM_INDEX
    {
        EVENT2_CLEAR_BONUS = 0,

        EVENT2_REWARD_LB,
        EVENT2_REWARD_LT,
        EVENT2_REWARD_RB,
        EVENT2_REWARD_RT,
        EVENT2_REWARD_T,
        EVENT2_REWARD_GOAL_T,
        EVENT2_REWARD_GOAL_RB,
        EVENT2_REWARD_GOAL_RT,
    }

    /// <summary>
    /// Indexed by the enum's integer value, so entries must stay in the same order as
    /// EVENT2_ANIM_INDEX.
    /// </summary>
    private static readonly string[] EVENT2_ANIM_PATH = new string[]
    {
        "assets/efc_clearBonus_A_ssa",

        "assets/lbl_reward_LB_ssa",
        "assets/lbl_reward_LT_ssa",
        "assets/lbl_reward_RB_ssa",
        "assets/lbl_reward_RT_ssa",
        "assets/lbl_reward_T_ssa",
        "assets/lbl_reward_goal_T_ssa",
        "assets/lbl_reward_goal_RB_ssa",
        "assets/lbl_reward_goal_RT_ssa",


    };

    public SsAnimation LoadAnimation(EVENT2_ANIM_INDEX index)
    {
        // With no url there is no prefix, and this overload returns null without touching the
        // cache.
        if (string.IsNullOrEmpty(_url))
            return null;
        // Only the directory part of the url is used: "a/b/c" gives the prefix "a/b".
        return LoadAnimation(index, System.IO.Path.GetDirectoryName(_url));
    }

    public SsAnimation LoadAnimation(EVENT2_ANIM_INDEX index, string prefix)
    {
        SsAnimation anim;
        // A missing or null cache entry triggers a load.
        if (!AnimCache.TryGetValue(index, out anim) || anim == null)
        {
            // An empty prefix gives the bare asset path; otherwise prefix and path are joined with
            // "/".
            string path = string.Format("{0}{1}", string.IsNullOrEmpty(prefix) ? string.Empty : prefix + "/", EVENT2_ANIM_PATH[(int)index]);
            anim = Resources.Load(path, typeof(SsAnimation)) as SsAnimation;
            // Only successful loads are cached, so a null result is returned now and retried next
            // time.
            if (anim != null)
                AnimCache[index] = anim;
        }

        return anim;
    }

    public void UnLoadAllAnimation()
    {
        // Only empties the dictionary; later lookups load again from resources.
        AnimCache.Clear();
    }
}
