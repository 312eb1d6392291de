/*
 * Declares enums nested in the partial GameMain class. They hold no logic, so code that stores or
 * compares them depends only on their numeric values.
 */
using UnityEngine;
using System;

public partial class GameMain : SingletonMonoBehaviour<GameMain>, NetworkInterface
{
        /// <summary>
        /// Each named value is its own bit, so values combine with | and are tested with &amp;. All
        /// = 255 sets the low eight bits, covering the six named bits plus two unnamed ones.
        /// </summary>
        [System.Flags]
        public enum GP_FLAG
        {
                None = 0,
                Startup = 1,
                Auto = 2,
                Option = 4,
                Invite = 8,
                Post = 16,
                Screenshot = 32,
                All = 255
        };

        public enum MAPANIMATIONATLAS_STATUS
        {
                NOTEXIST,
                EXIST,
                NONEED,
        }

        public enum WINRATE_WON_CONDITION
        {
                LOSE,
                WON,
                LOSE_TIMER,
                LOSE_GIVEUP,
                LOSECOTTONCANDY,
                LOSE_SHUFFULE
        }

        // プレーヤーは遊んだステージによって、高額アイテム購入セグメントが決まっております。
        // ユーザーは各セグメント毎に特定の高額アイテムをセグメントに基づいて提供されます。
        public enum PCOSegment
        {
                TIER_0          = 0,
                TIER_1_120      = 1,
                TIER_121_360    = 2,
                TIER_361_599    = 3,
                TIER_600        = 4,
                TIER_601_1080   = 5,
                TIER_1081_2400  = 6,
                TIER_2401_3000  = 7,
                TIER_3001_4700  = 8,
                TIER_4701_5000  = 9,
                TIER_5001_6000  = 10,
                TIER_6001_10000 = 11,
                TIER_10001_20000 = 12,
                TIER_20001_30000 = 13,
                TIER_30001_50000 = 14,
                TIER_50001_100000 = 15,
                TIER_100001_AND_OVER = 16,
                /// <summary>
                /// The value -1 keeps it apart from the consecutive tier values 0 to 16.
                /// </summary>
                TIER_ALL = -1    // for別途解析
        }

        /// <summary>
        /// Values run 0 to 9, in the order of the ranges in their names.
        /// </summary>
        public enum PCOArppuSegment
        {
                ARPPU_0         = 0,
                ARPPU_120       = 1,
                ARPPU_121_480   = 2,
                ARPPU_480_960   = 3,
                ARPPU_961_1080  = 4,
                ARPPU_1081_1900  = 5,
                ARPPU_1901_2400  = 6,
                ARPPU_2401_3700  = 7,
                ARPPU_3701_4800  = 8,
                ARPPU_4801      = 9
        }

        /// <summary>
        /// A is 0 and each later member counts up by one, so F is 5.
        /// </summary>
        public enum PUZZLE_LAYOUT_TYPE
        {
                A = 0,
                B,
                C,
                D,
                E,
                F,
        }

        /// <summary>
        /// NONE = -1 marks no mode, leaving RECEIVE, SEND and RESCUE at 0, 1 and 2.
        /// </summary>
        public enum GiftUIMode
        {
                NONE = -1,
                RECEIVE = 0,
                SEND,
                RESCUE
        };
}
