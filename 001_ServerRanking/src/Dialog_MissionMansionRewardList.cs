/*
 * Shows a two-tab event dialog: a scrollable list of mission rewards, one item per room, and a
 * comic page whose panels are revealed according to how many summed rewards have been obtained.
 * Create loads the prefab, stores the event info, save data, starting tab and a comic prefab, and
 * wires the DialogBase that RequireComponent guarantees. Start waits for init and the opening
 * animation, enables buttons, then draws the starting tab through UpdateDisplay. The tab handlers
 * only switch mTabMode and call UpdateDisplay again. Close and tab taps are ignored while
 * mConfirmDialog is set.
 */
using System;
using UnityEngine;
using System.Collections;
using SelvanoLib.Unity;
using static Res;
using System.Collections.Generic;

[RequireComponent( typeof( DialogBase ) )]
public class Dialog_MissionMansionRewardList : UIController
{

    /// <summary>
    /// Chooses which content root UpdateDisplay shows; Create takes it as the starting tab.
    /// </summary>
    public enum TAB {
        MISSIONREWARD = 0,
        COMIC         = 1,
    }

    /// <summary>
    /// The tab handlers compare against this value and return early when the tab already shown is
    /// tapped again.
    /// </summary>
    TAB mTabMode;
#region member
#pragma warning disable 169,169,67
    [SerializeField]
    UIController mUIController;
    //報酬
    [SerializeField]
    GameObject mMissionRewardGO;
    [SerializeField]
    UISprite mMissionRewardBack;
    [SerializeField]
    UIButton mMissionRewardTab;
    [SerializeField]
    GameObject mMissionRewardTabSprON;
    [SerializeField]
    GameObject mMissionRewardTabSprOFF;
    [SerializeField]
    UIScrollView mMissionRewardScrollView;
    [SerializeField]
    UIGrid mMissionRewardGrid;
    //漫画
    [SerializeField]
    GameObject mComicGO;
    [SerializeField]
    UIButton mComicTab;
    [SerializeField]
    GameObject mComicTabSprON;
    [SerializeField]
    GameObject mComicTabSprOFF;
    [SerializeField]
    GameObject mComicViewGO;
    [SerializeField]
    UILabel mComicKomaNumLabel;
    [SerializeField]
    GameObject mComicNextOpenGO;
    [SerializeField]
    UILabel mComicNextOpenNumLabel;
#pragma warning restore 169,169,67
#endregion
    DialogBase dialog;
    ConfirmDialog mConfirmDialog = null;
    int adddepth;

    SeasonEvent6DialogInfo mDialogInfo;
    Event6SaveData mSaveData;

    /// <summary>
    /// Supplied by the caller and cloned each time the comic tab is drawn; the prefab itself is not
    /// changed here.
    /// </summary>
    GameObject mOriginalComicPrefab;


    public static Dialog_MissionMansionRewardList Create( Transform parent, int _adddepth,GameObject _comicPrefab,SeasonEvent6DialogInfo _di,Event6SaveData _sd,TAB _tab , System.Action _close )
    {
        GameObject go = GameObject.Instantiate(Resources.Load("UI/MissionMansionEvent/Dialog_MissionMansionRewardList")) as GameObject;
        go.transform.SetParent( parent, false );
        go.transform.localPosition = new Vector3( 0.0f, 0.0f, -40.0f );
        Dialog_MissionMansionRewardList dialog = go.GetComponent<Dialog_MissionMansionRewardList>();
        dialog.mDialogInfo = _di;
        dialog.mSaveData = _sd;
        dialog.mTabMode = _tab;
        dialog.adddepth = _adddepth;
        dialog.mOriginalComicPrefab = _comicPrefab;
        // GetComponent is used rather than AddComponent because RequireComponent on this class
        // ensures the prefab instance already has a DialogBase.
        dialog.dialog = go.GetComponent<DialogBase>();
        dialog.dialog.IsAutoDestroy = true;
        dialog.dialog.IsAutoPlayAnim = false;
        dialog.dialog.DidCloseFinishedEvent += a => {
            _close();
        };
        dialog.dialog.DidTapBackKeyEvent += a => {
            dialog.DidTapClose();
        };
        return dialog;
    }

    protected new void OnDestroy() {
        base.OnDestroy();
    }
    /// <summary>
    /// Content is filled only after the opening animation, so the list and comic are built once
    /// buttons are already enabled.
    /// </summary>
    IEnumerator Start() { 
        InitDisp();
        IsEnableButtons = false;
        while (!dialog.IsInitEnd)
        {
            dialog.WaitJellyAnim();
            yield return null;
        }
        
        dialog.Restart();
        
        // アニメが再生されている間待つ
        while (dialog.IsPlayAnim)
        {
            yield return null;
        }
        IsEnableButtons = true;

        // The reward list is built here (listbuild = true). Tab switches build it only while the
        // grid is still empty and otherwise only toggle visibility, so the list is never rebuilt while open.
        UpdateDisplay(mTabMode,mDialogInfo,mSaveData,true);
    }
    void InitDisp() {
        AddDepthAllWidget(adddepth);
    }
    
    
    /// <summary>
    /// Each branch sets the ON/OFF sprites of both tabs and activates exactly one of the two
    /// content roots. listbuild is read only by the reward branch; the comic branch rebuilds its
    /// content on every call.
    /// </summary>
    void UpdateDisplay(TAB _tab,SeasonEvent6DialogInfo _di,Event6SaveData _e6sd,bool listbuild) {
        switch (_tab) {
            case TAB.MISSIONREWARD:{
                mMissionRewardTabSprON.SetActive(true);
                mMissionRewardTabSprOFF.SetActive(false);
                mComicTabSprON.SetActive(false);
                mComicTabSprOFF.SetActive(true);
                mMissionRewardGO.SetActive(true);
                mComicGO.SetActive(false);
                if(listbuild) {
                
                    // Existing items are gathered, inactive ones included, and destroyed so that a
                    // rebuild does not leave duplicates.
                    View_MissionMansionMissionRewardListItem[] unused = mMissionRewardGrid.gameObject.GetComponentsInChildren<View_MissionMansionMissionRewardListItem>(true);
                    for(int s = 0,max=unused.Length;s<max;s++) {
                        GameObject.Destroy(unused[s].gameObject);
                    }
                    UnityEngine.Object prefab = null;
                    
                    foreach(MissionMansionRoomInfo _mmri in _di.mMissionMansionRoomInfo) {
                        // The item prefab loads on the first room only, so an empty room list
                        // loads nothing.
                        if(prefab==null) {
                            prefab = Resources.Load ("UI/MissionMansionEvent/View_MissionMansionMissionRewardListItem");
                        }
                        GameObject go = GameObject.Instantiate (prefab) as GameObject;
                        go.transform.parent = mMissionRewardGrid.gameObject.transform;
                        go.transform.localScale = new Vector3 (1.0f,1.0f,1.0f);
                        go.transform.localPosition = new Vector3 (0.0f,0f,0f);
                        View_MissionMansionMissionRewardListItem mmmrli = go.GetComponent<View_MissionMansionMissionRewardListItem> ();
                        // Each item's widgets go one depth above the list background so they draw
                        // over it.
                        mmmrli.AddDepthAllWidget(mMissionRewardBack.depth+1);
                        mmmrli.UpdateDisplay(_di,_e6sd,_mmri.id);
                    }
                    // The grid and scroll view are repositioned once, after all items are added.
                    Reposition();
                }
                break;
            }
            case TAB.COMIC:{
                mMissionRewardTabSprON.SetActive(false);
                mMissionRewardTabSprOFF.SetActive(true);
                mComicTabSprON.SetActive(true);
                mComicTabSprOFF.SetActive(false);
                mMissionRewardGO.SetActive(false);
                mComicGO.SetActive(true);
                // Comic data for this event's comicID; komaID values below index straight into
                // this list, so they must be valid positions in it.
                List<ComicData> unlockData = ComicDataHelper.ToListForComicID(GameMain.Instance.ComicDatas, mDialogInfo.mMissionMansionBaseInfo.comicID, true );
                
                GameObject comicPrefab = mOriginalComicPrefab;
                // A new copy of the comic prefab goes under mComicViewGO each time this branch
                // runs.
                GameObject instanceComic = (GameObject)GameObject.Instantiate (comicPrefab);
                instanceComic.transform.SetParent (mComicViewGO.transform, false);
                
                GameObject comicObject = instanceComic;
                UnityEngine.Object prefab = Resources.Load ("UI/Comic/ComicKomaMask");
                
                // 取得済み枚数取得
                int remain = 0;
                foreach( var komaSprite in ComicUtil.GetKomaSpritesInView( comicObject ) ) {
                    int komaID = ComicUtil.GetKomaIDFromGameObjectName( komaSprite.name );
                    // Sprites whose name gives no koma ID are skipped and get no button or mask.
                    if( komaID == -1 ) {
                        continue;
                    }

                    // タップアクション取得用
                    UIButton button = komaSprite.gameObject.AddComponent<UIButton>();
                    button.defaultColor = Color.white;
                    button.pressed      = Color.white;
                    button.disabledColor = Color.white;
                    button.hover         = Color.white;
                    komaSprite.color     = Color.white;
                    NGUITools.AddWidgetCollider(komaSprite.gameObject);
                    EventDelegate onClick = new EventDelegate(this, "OnComicTap");
                    onClick.parameters[0].value = komaSprite.gameObject;
                    button.onClick.Add(onClick);

                    // マスク取得
                    GameObject mask = (GameObject)GameObject.Instantiate( prefab );
                    mask.name = ComicUtil.GetMaskObjectNameFromKomaID( komaID );
                    mask.transform.SetParent( komaSprite.gameObject.transform.parent, false );
                    mask.transform.localPosition = komaSprite.gameObject.transform.localPosition;
                    
                    // マスクサイズ
                    UISprite maskSprite = mask.GetComponent<UISprite>();
                    maskSprite.width  = komaSprite.width;
                    maskSprite.height = komaSprite.height;
                    
                    // 残数
                    Transform costRootObject = mask.transform.Find( "cost" );
                    
                    // タップアクション取得用
                    UIButton maskbutton = maskSprite.gameObject.AddComponent<UIButton>();
                    maskbutton.defaultColor = Color.white;
                    maskbutton.pressed      = Color.white;
                    maskbutton.disabledColor = Color.white;
                    maskbutton.hover         = Color.white;
                    maskSprite.color     = Color.white;
                    NGUITools.AddWidgetCollider(maskSprite.gameObject);
                    EventDelegate maskonClick = new EventDelegate(this, "OnComicTap");
                    maskonClick.parameters[0].value = komaSprite.gameObject;
                    maskbutton.onClick.Add(maskonClick);

                    // 解放対象取得
                    ComicData comicData = unlockData[ komaID ];

                    // 解放対象 or 残数0
                    bool isShow = false;
                    if( comicData.UnlockTicketNum == 0 ) {
                        isShow = true;
                    } else if(remain<mSaveData.mSumRewardGetCount) {
                        isShow = true;
                        ++remain;
                    }

                    if( isShow ) {
                        // マスクを非表示にし、コマを表示する
                        mask.SetActive( false );
                        komaSprite.gameObject.SetActive( true );
                    } else {
                        // コマを非表示にし、マスクを表示する
                        mask.SetActive( true );
                        costRootObject.gameObject.SetActive( false );
                        komaSprite.gameObject.SetActive( false );
                    }
                }
                
                // Shows the unlockable panels still not obtained, e.g. 10 unlockable minus 2
                // obtained gives 8.
                mComicKomaNumLabel.text = "" +( ComicDataHelper.GetUnlockableKomaNum( GameMain.Instance.ComicDatas,mDialogInfo.mMissionMansionBaseInfo.comicID )- mSaveData.mSumRewardGetCount);

                int allClearNum = _e6sd.GetAllMissionCloseCount(mDialogInfo);
                // Once every summed reward is obtained, the next-open hint is hidden. Otherwise
                // the next reward is at index mSumRewardGetCount and the hint shows its ClearNum
                // minus all clears so far, e.g. 6 − 4 = 2.
                if(mDialogInfo.mMissionMansionRewardInfo.SumRewardList.Count<=_e6sd.mSumRewardGetCount) {
                    mComicNextOpenGO.SetActive(false);
                }else {
                    mComicNextOpenGO.SetActive(true);
                    MissionMansionSumReward mmsr = mDialogInfo.mMissionMansionRewardInfo.SumRewardList[_e6sd.mSumRewardGetCount];
                    int remainNum = mmsr.ClearNum - allClearNum;
                    mComicNextOpenNumLabel.text = ""+remainNum;
                }
                
                break;
            }
        }
    }
    
    IEnumerator DelayReposition() {
        yield return null;
        mMissionRewardGrid.Reposition();
        mMissionRewardScrollView.UpdatePosition();
    }
    /// <summary>
    /// Repositions the grid first, then updates the scroll view so it fits the laid-out items.
    /// </summary>
    public void Reposition() {
        mMissionRewardGrid.Reposition();
        mMissionRewardScrollView.UpdatePosition();
    }

    public void OnComicTap( GameObject _tapgo){
    }







        //close
        void DidTapClose(){
            // Both guards also apply to the back key, which DialogBase routes here.
            if( dialog == null){
                return;
            }
            
            if( mConfirmDialog != null ){
                return;
            }
            
            GameMain.Instance.Sound.PlaySe( SOUND_INDEX.SE_NEGATIVE );
            
            IsEnableButtons = false;
            dialog.Close();
        }
        
        //mission reward tab
        void DidTapMissionRewardTab(){
            if( dialog == null){
                return;
            }
            if( mConfirmDialog != null ){
                return;
            }
            if(mTabMode == TAB.MISSIONREWARD){
                return;
            }
            
            mTabMode = TAB.MISSIONREWARD;
            GameMain.Instance.Sound.PlaySe( SOUND_INDEX.SE_PUSH );
            
            UpdateDisplay( mTabMode,mDialogInfo,mSaveData,mMissionRewardGrid.transform.childCount == 0 );
        }
        
        //comic tab
        void DidTapComicTab(){
            if( dialog == null){
                return;
            }
            if( mConfirmDialog != null ){
                return;
            }
            if(mTabMode == TAB.COMIC){
                return;
            }
            
            mTabMode = TAB.COMIC;
            GameMain.Instance.Sound.PlaySe( SOUND_INDEX.SE_PUSH );

            // False is passed because listbuild only matters for the reward branch; the comic
            // content is rebuilt regardless.
            UpdateDisplay( mTabMode,mDialogInfo,mSaveData,false );
        }
}
