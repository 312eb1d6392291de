/*
 * Draws the event map as a grid of room blocks and keeps it in step with the player's save data.
 * ResetLayout builds the block objects and names each one by column and row. Init then finds a
 * block for each room through those names, using the room's x and floor, stores them in
 * mBlocksList and shifts all widget depths. UpdateDisplay, the room effects and the tutorial
 * arrows all read mBlocksList, so they need Init to have run. Init must run again after any
 * ResetLayout, which destroys the blocks and clears the table.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ミッションマップ
/// </summary>
[RequireComponent(typeof(SelvanoLib.Unity.UIController))]
public class View_MissionMansionMap : MonoBehaviour
{
    /// <summary>
    /// ブロック生成検索用
    /// </summary>
    private const string BLOCKNAMEFORMAT = "MissionMansionBlock{0}_{1}";

    /// <summary>
    /// UIController
    /// </summary>
    [SerializeField]
    private SelvanoLib.Unity.UIController mUIController = null;
    
    /// <summary>
    /// 完了演出再生用
    /// </summary>
    [SerializeField]
    private UISsSprite mCompleteAnime = null;

    /// <summary>
    /// ブロック格納用
    /// </summary>
    public Dictionary<int, Dictionary<int, MissionMansionBlock>> mBlocksList = null;

    /// <summary>
    /// ブロック親
    /// </summary>
    [SerializeField]
    private GameObject mBlockParent = null;

    /// <summary>
    /// ブロックの数(階層毎)
    /// </summary>
    [SerializeField]
    public List<int> mBlockNums = new List<int>();

    /// <summary>
    /// Depth Offset値
    /// </summary>
    public int mDepthOffset = 0;
    /// <summary>
    /// True from the start of CompleteAnimeCoroutine until the completion animation reports that it
    /// has finished; nothing else here sets it.
    /// </summary>
    public bool effectplaying = false;

    public void Init(SeasonEvent6DialogInfo _di, int _depthoffset)
    {
        mBlocksList = new Dictionary<int, Dictionary<int, MissionMansionBlock>>();
        foreach (MissionMansionRoomInfo info_rooms in _di.mMissionMansionRoomInfo)
        {
            // Rooms whose block name is not found under the parent are skipped, so they get no
            // entry and later lookups for them throw.
            Transform t = mBlockParent.transform.Find(string.Format(BLOCKNAMEFORMAT, info_rooms.x, info_rooms.floor));
            if (t != null)
            {
                Dictionary<int, MissionMansionBlock> dic = null;
                // The outer key is the room's x column and the inner key its floor, matching the
                // column and row used in the block names.
                mBlocksList.TryGetValue(info_rooms.x, out dic);
                if (dic == null) dic = new Dictionary<int, MissionMansionBlock>();

                dic[info_rooms.floor] = (t.gameObject).GetComponent<MissionMansionBlock>();
                mBlocksList[info_rooms.x] = dic;
            }
        }

        mDepthOffset = _depthoffset;
        // Passing true includes inactive children; each call adds the offset again to the current
        // depths, so calling Init twice shifts them twice.
        UIWidget[] objs = (gameObject).GetComponentsInChildren<UIWidget>(true);
        foreach (UIWidget obj in objs)
        {
            obj.depth += mDepthOffset;
        }
    }
    
    public void UpdateDisplay(SeasonEvent6DialogInfo _di, Event6SaveData _e6sd, Action<MissionMansionRoomInfo, Event6SaveData.UnlockStatus> _pushCallback)
    {
        foreach (MissionMansionRoomInfo mmri in _di.mMissionMansionRoomInfo)
        {
            // Every room needs a block from Init, since these indexers throw on a missing x or
            // floor.
            MissionMansionBlock block = mBlocksList[mmri.x][mmri.floor];
            Event6SaveData.UnlockStatus state = _e6sd.GetRoomUnlockStatus(_di, mmri.id);
            int clearnum = _e6sd.GetRoomClearMissionNum(mmri.id);
            
            block.SetRoomNum(mmri.id);
            block.SetMissionNum(clearnum, mmri.mMissionIDs.Count);
            block.SetCharacter(
                _di.GetCharacterData(mmri.mCharacterID).spriteTable[0],
                _di.GetCharacterData(mmri.mCharacterID).spriteTable[1]);
            
            block.GetComponent<JellyUIButtonTarget>().Reset();
            // Rooms still waiting for their open effect are drawn locked; open and cleared rooms
            // are drawn without the effect, which StartRoomOpenEffect and StartRoomCompleteEffect
            // play instead.
            switch (state)
            {
            case Event6SaveData.UnlockStatus.LOCK:
            case Event6SaveData.UnlockStatus.NEED_OPEN_EFFECT: // 部屋未解放.
            default:
                block.SetLock();
                break;

            case Event6SaveData.UnlockStatus.OPEN:   // 部屋解放済み.
                block.SetOpen(false);
                break;

            case Event6SaveData.UnlockStatus.CLEAR:  // 部屋完了済み.
                block.SetComplete(false);
                break;
            }

            MissionMansionMissionInfo[] ms = _di.GetRoomMissionInfos(mmri.id);
            if (state == Event6SaveData.UnlockStatus.LOCK || state == Event6SaveData.UnlockStatus.NEED_OPEN_EFFECT)
            {
                // 部屋未解放. 何もしない.
                block.SetRoute(false, false);
            }
            else
            {
                // Only missions with unlockRoomID above 0 take a slot: unlock ids [0, 7, 9] with
                // room 7 locked and room 9 open give [true, false, false], then SetRoute(true,
                // false). The array is sized by all missions, so the room needs at least two
                // missions for indexes 0 and 1.
                bool[] lockstates = new bool[ms.Length];
                int i = 0;
                foreach (MissionMansionMissionInfo m in ms)
                {
                    if (i >= lockstates.Length)
                    {
                        break;
                    }

                    if (m.unlockRoomID > 0) // ルーム解放タイプのミッション
                    {
                        switch (_e6sd.GetRoomUnlockStatus(_di, m.unlockRoomID))
                        {
                        case Event6SaveData.UnlockStatus.LOCK:   // 開放先ルーム未解放.
                        case Event6SaveData.UnlockStatus.NEED_OPEN_EFFECT:
                            lockstates[i] = true;
                            break;
                        default:
                            // 開放先ルーム解放済み.
                            break;
                        }
                        i++;
                    }
                }
                block.SetRoute(lockstates[0], lockstates[1]);
            }

            MissionMansionMissionInfo rewardmi = null;
            foreach(MissionMansionMissionInfo mmi in ms)
            {
                // Takes the first mission whose clear reward is a partner; every mission's
                // clearRewardID must be in RewardDict, or the indexer throws.
                if (_di.RewardDict[mmi.clearRewardID].IsPartner)
                {
                    rewardmi = mmi;
                    break;
                }
            }
            if (rewardmi == null)
            {
                block.EraseBalloon();
            }
            else
            {
                E2RewardData reward = _di.RewardDict[rewardmi.clearRewardID];
                string name;
                Res.IMAGE balloonTex;
                SingletonMonoBehaviour<GameMain>.Instance.Gift.GetItemName(reward, out name, out balloonTex);

                // The balloon stays until that mission is cleared; the mission's orderID minus one
                // is passed as its index in the room.
                if ( (!_e6sd.IsMissionClear(mmri.id, rewardmi.orderID - 1)) && reward.IsPartner)
                {
                    block.SetBalloon(balloonTex, name);
                }
                else
                {
                    block.EraseBalloon();
                }
            }
            // The cursor marks the room stored as last visited in the save data.
            if (mmri.id == _e6sd.VisitRoomID)
            {
                block.SetSelectCursor(true);
            }
            else
            {
                block.SetSelectCursor(false);
            }
            // The lambda captures this room and the state computed above, so a tap reports the
            // state from the last UpdateDisplay rather than the current one.
            block.SetPushCallback(() =>
            {
                if (_pushCallback != null)
                {
                    _pushCallback(mmri, state);
                }   
            });
        }
    }

    public void StartRoomOpenEffect(MissionMansionRoomInfo mmri)
    {
        MissionMansionBlock block = mBlocksList[mmri.x][mmri.floor];
        block.SetOpen(true);
    }

    public void StartRoomCompleteEffect(MissionMansionRoomInfo mmri)
    {
        MissionMansionBlock block = mBlocksList[mmri.x][mmri.floor];
        block.SetComplete(true);
    }


    public void StartCompleteAnime()
    {
        StartCoroutine(CompleteAnimeCoroutine());
    }

    /// <summary>
    /// Sets effectplaying, plays the completion animation once with a sound, and clears
    /// effectplaying once the animation's finish callback has run.
    /// </summary>
    IEnumerator CompleteAnimeCoroutine()
    {
        effectplaying = true;
        bool completeanime = true;
        SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_HAPPINESS, 3, 1f);
        mCompleteAnime.gameObject.SetActive(true);
        // The callback hides the sprite and ends the wait loop; the loop polls once per frame
        // until then, so effectplaying stays true if the animation never finishes.
        mCompleteAnime.AnimationFinished = (UISsSprite a) =>
        {
            mCompleteAnime.gameObject.SetActive(false);
            completeanime = false;
        };
        mCompleteAnime.PlayCount = 1;
        mCompleteAnime.Play();

        while(completeanime == true)
        {
            yield return null;
        }
        effectplaying = false;
    }

    public void ResetLayout()
    {
        // 配置してあった物を全削除
        MissionMansionBlock[] blocks = mBlockParent.GetComponentsInChildren<MissionMansionBlock>(true);
        // Every new block gets the same depth added, int.MaxValue.
        int priority = int.MaxValue;
        foreach (MissionMansionBlock block in blocks)
        {
            if (block != null)
            {
                // Unity's Destroy takes effect at the end of the frame, so old blocks can still
                // exist while the new ones are created below.
                GameObject.Destroy(block.gameObject);
            }
        }

        // 配置情報をクリア.
        if (mBlocksList != null)
        {
            mBlocksList.Clear();
        }

        if (mBlockNums != null)
        {
            float xdef = 150f;
            float ydef = 165f;
            // Columns are 150 apart and centred on 0: three columns start at x = -(150 * 2) / 2 =
            // -150, giving -150, 0 and 150. Each column stacks its blocks upward from y 0 in steps
            // of 165.
            float x = -(xdef * (mBlockNums.Count - 1)) / 2;
            float y = 0f, ytmp = y;
            for (int i = 0, i_max = mBlockNums.Count; i < i_max; i++)
            {
                ytmp = y;
                for (int j = 0, j_max = mBlockNums[i]; j < j_max; j++)
                {
                    GameObject obj = GameObject.Instantiate(Resources.Load("UI/MissionMansionEvent/MissionMansionBlock")) as GameObject;
                    obj.transform.SetParent(mBlockParent.transform, false);
                    obj.transform.localPosition = new Vector3(x, ytmp, 0);
                    // Names use column i and row j, which Init later finds through a room's x and
                    // floor.
                    obj.name = string.Format(BLOCKNAMEFORMAT, i, j);

                    MissionMansionBlock mmb = obj.GetComponent<MissionMansionBlock>();
                    mmb.AddDepthAllWidget(priority);
                    mmb.SetBg(i);
                    // The top block of each column gets a roof; only the last column's top block
                    // gets SetRoof(true).
                    if (j == (j_max - 1))
                    {
                        if (i == (i_max - 1))
                        {
                            mmb.SetRoof(true);
                        }
                        else
                        {
                            mmb.SetRoof(false);
                        }
                    }

                    bool back = false, front = false, route = false;
                    // A back pillar is set when there is no column to the left or that column has
                    // no block at this row; with counts [2, 3], column 1 row 2 gets one because 2
                    // <= 2.
                    if (i == 0 || mBlockNums[(i - 1)] <= j)
                    {
                        back = true;
                    }

                    // A front pillar is set for the last column or when the next column's count is
                    // below j; route is set for every block.
                    if (i == (mBlockNums.Count - 1) || mBlockNums[(i + 1)] < j)
                    {
                        front = true;
                    }

                    route = true;
                    mmb.SetPillar(back, front, route);

                    ytmp += ydef;
                }
                x += xdef;
            }
        }
    }

    /// <summary>
    /// チュートリアル矢印表示
    /// </summary>
    public void DispTutorialArrow(Event6SaveData.TUTORIAL tutorial)
    {
        // Arrow targets are fixed blocks, column 0 floor 0 for the room tutorial and column 1
        // floors 0 and 1 for the route tutorial, so those entries must exist in mBlocksList.
        if (tutorial == Event6SaveData.TUTORIAL.TUTO_ROOM)
        {
            MissionMansionBlock block = mBlocksList[0][0];
            SingletonMonoBehaviour<GameMain>.Instance.mTutorial.SetTutorialArrow(gameObject, block.gameObject, false);
        }
        else if (tutorial == Event6SaveData.TUTORIAL.TUTO_ROOT_OPEN)
        {//ルート開放
            MissionMansionBlock block = mBlocksList[1][0];
            SingletonMonoBehaviour<GameMain>.Instance.mTutorial.SetTutorialArrow2Rot(gameObject, block.gameObject, new Vector3(-45f,0f,0f),
                false,
                new Vector3(0f, 0f, -90f), Def.DIR.LEFT);
            block = mBlocksList[1][1];
            SingletonMonoBehaviour<GameMain>.Instance.mTutorial.SetTutorialArrowSecondRot(gameObject,block.gameObject, new Vector3(-50f, -50f, 0f),
                false, new Vector3(0f, 0f, -45f), Def.DIR.DOWN_LEFT);
        }
    }

    /// <summary>
    /// チュートリアル矢印削除
    /// </summary>
    public void DeleteTutorialArrow(Event6SaveData.TUTORIAL tutorial)
    {
        // Both tutorials remove the first arrow; the route tutorial also removes the second arrow
        // placed by DispTutorialArrow.
        if (tutorial == Event6SaveData.TUTORIAL.TUTO_ROOM)
        {
            SingletonMonoBehaviour<GameMain>.Instance.mTutorial.DeleteTutorialArrow();
        }
        else if(tutorial == Event6SaveData.TUTORIAL.TUTO_ROOT_OPEN)
        {//ルート開放
            SingletonMonoBehaviour<GameMain>.Instance.mTutorial.DeleteTutorialArrow();
            SingletonMonoBehaviour<GameMain>.Instance.mTutorial.DeleteTutorialAllow2();
        }
    }
}
