/*
 * Builds the wallpaper list dialog and serves its requests. Start gives the dialog the player's
 * unlocked wallpapers and their new flags, then subscribes to its open, download and
 * save-to-device events. Downloads go through a WallpaperDownloader and photo album writes go
 * through PhotoAlbumPlugin, and OnDestroy releases both. Every asynchronous callback checks
 * isDestroyed first, so results that arrive after teardown are dropped. When the dialog closes,
 * the caller learns whether player data changed and this object destroys itself.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

public class WallpaperDialogController : MonoBehaviour
{
    /// <summary>
    /// Created with the component, so Abort on pause and Dispose on destroy always have an instance
    /// to act on.
    /// </summary>
    private readonly WallpaperDownloader _wallpaperDownloader = new WallpaperDownloader();
    private PhotoAlbumPlugin albumPlugin;

    private GameMain mGame;
    /// <summary>
    /// Set at the end of OnDestroy. Download, album, error-dialog and close callbacks test it and
    /// return early once it is set.
    /// </summary>
    private bool isDestroyed;

    /// <summary>
    /// Set only when DownloadImg clears a new flag. It is handed to didCloseEvent so the caller
    /// knows player data needs saving.
    /// </summary>
    private bool isRequestSave;

    private Dialog_WallpaperList listDialog;

    private System.Action<bool> didCloseEvent;

    
    /// <summary>
    /// Accumulates drag across frames. It is reset after Update passes it to the dialog, and again
    /// whenever the touch is released.
    /// </summary>
    float mScrollAngle = 0.0f;
    
    

    /// <summary>
    /// Only attaches the component to a new "RootWallpaper" child of parent; the list dialog itself
    /// is built later in Start.
    /// </summary>
    public static WallpaperDialogController Create(GameObject parent, Action<bool> didClose)
    {
        var instance = Util.CreateGameObject("RootWallpaper", parent).AddComponent<WallpaperDialogController>();
        instance.didCloseEvent = didClose;
        return instance;
    }
    
    /// <summary>
    /// Releases everything the controller owns, then raises isDestroyed so late callbacks do
    /// nothing.
    /// </summary>
    void OnDestroy()
    {
        if(listDialog != null){
            Destroy(listDialog.gameObject);
            listDialog = null;
        }
        mGame = null;
        _wallpaperDownloader.Dispose();

        if (albumPlugin != null){
            albumPlugin.Dispose();
            albumPlugin = null;
        }
        isDestroyed = true;
    }

    /// <summary>
    /// A pause aborts any download in flight, and nothing here restarts it on resume.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        if(pause)
        {
            _wallpaperDownloader.Abort();
        }
    }

    /// <summary>
    /// Keeps WallpaperDatas order and filters by the player's Wallpapers keys.
    /// UnlockedWallpaersIsNewFlag applies the same filter, so index i in both lists refers to the
    /// same wallpaper.
    /// </summary>
    private ReadOnlyCollection<Wallpaper> UnlockedWallpaerDatas()
    {
        List<Wallpaper> retData = new List<Wallpaper>();

        List<int> playerwallpIds = new List<int>(SingletonMonoBehaviour<GameMain>.Instance.mPlayer.Wallpapers.Keys);        
        foreach(Wallpaper wallpdata in SingletonMonoBehaviour<GameMain>.Instance.WallpaperDatas){
            if(playerwallpIds.Contains(wallpdata.ID)){
                retData.Add(wallpdata);
            }
        }

        return retData.AsReadOnly();
    }

    /// <summary>
    /// A flag is true only when WallpaperStatus for the ID equals 1. A missing entry or any other
    /// value gives false.
    /// </summary>
    private List<bool> UnlockedWallpaersIsNewFlag()
    {
        GameMain game = SingletonMonoBehaviour<GameMain>.Instance;

        List<bool> retData = new List<bool>();
        List<int> playerwallpIds = new List<int>(SingletonMonoBehaviour<GameMain>.Instance.mPlayer.Wallpapers.Keys);        
        foreach(Wallpaper wallpdata in SingletonMonoBehaviour<GameMain>.Instance.WallpaperDatas){
            if(playerwallpIds.Contains(wallpdata.ID)){
                if(game.mPlayer.WallpaperStatus.ContainsKey(wallpdata.ID)){
                    if(game.mPlayer.WallpaperStatus[wallpdata.ID] == 1)
                        retData.Add(true);
                    else
                        retData.Add(false);
                }
                else{
                    retData.Add(false);
                }
            }
        }
        return retData;
    }


    void Start()
    {
        albumPlugin = PhotoAlbumPlugin.Create();
        mGame = SingletonMonoBehaviour<GameMain>.Instance;

        // The close handler invokes didCloseEvent at most once, because it clears the delegate
        // after the call, and then destroys this object.
        Dialog_WallpaperList dlg = Dialog_WallpaperList.Create(gameObject, UnlockedWallpaerDatas(), UnlockedWallpaersIsNewFlag(), () => {
            if(isDestroyed) return ;
            if(didCloseEvent != null){
                didCloseEvent(isRequestSave);
                didCloseEvent = null;
            }
            Destroy(gameObject);
        });

        dlg.OpenDialogEvent += OpenDialog;
        dlg.DownloadImgEvent += DownloadImg;
        dlg.SaveToDeviceEvent += WriteWallpaperToDevice;

        listDialog = dlg;
    }

    void Update()
    {
        // Once the accumulated angle passes the threshold, it is consumed as a single scroll step.
        if(CheckScroll()){
            listDialog.DidDragScreen(mScrollAngle);
            mScrollAngle = 0;
        }
    }
    
    
    //スクロールをチェック
    bool CheckScroll()
    {
        bool ret = false;
        if(isDestroyed) return ret;
        if (!listDialog) return ret;
        if (listDialog.IsDestroyed) return ret;

        // Example: a drag of (-30, 40) has magnitude 50 and negative x, so the sign is -1 and the
        // angle becomes 0 - 50*(-1)*0.08 = +4. Three such frames reach 12, which passes 10. A
        // purely vertical drag has x = 0, so its sign is +1 and it lowers the angle.
        if (mGame.mTouchWasDrag) {
            Vector2 drag = mGame.mTouchPos - mGame.mTouchPosOld;
            mScrollAngle -= Mathf.Abs(drag.magnitude) * (drag.x < 0 ? -1 : 1) * 0.08f;

            if(mScrollAngle > 10) {
                ret = true;
            } else if(mScrollAngle < -10) {
                ret = true;
            }
        }
        // Releasing the touch discards a partial drag, so it does not add to the next gesture.
        if (!mGame.mTouchCnd) {
            mScrollAngle = 0;
        }
        return ret;
    }
    

    private void DownloadImg(Wallpaper data, System.Action<bool> didEndEvent)
    {
        if(isDestroyed) return ;

        //ダウンロード時に新規フラグが立っている壁紙の場合は、フラグを消去
        if(SingletonMonoBehaviour<GameMain>.Instance.mPlayer.WallpaperStatus.ContainsKey(data.ID) &&
                SingletonMonoBehaviour<GameMain>.Instance.mPlayer.WallpaperStatus[data.ID] == 1){
            SingletonMonoBehaviour<GameMain>.Instance.mPlayer.SetWallpaperStatus(data.ID, 0);
            isRequestSave = true;
        }

        // On failure the error dialog is shown first, and didEndEvent(false) fires only after that
        // dialog is closed.
        _wallpaperDownloader.DownloadImg(data,
                () =>
                {
                    if(isDestroyed) return ;
                    didEndEvent(true);
                }, 
                (string titleMsg, string bodyMsg) => {
                    if(isDestroyed) return ;
                    listDialog.OpenErrorDialog(titleMsg, bodyMsg, () => {
                        if(isDestroyed) return;
                        didEndEvent(false);
                    });
                });
    }



    private void WriteWallpaperToDevice(Wallpaper data, System.Action<bool> didEndEvent)
    {
        if(isDestroyed) return ;
        JALTAROLog.I("[WallpaperDialogController] WriteWallpaperToDevice : " + data.DispName);

        // Saving requires the image to be downloaded already. Otherwise an error dialog is shown
        // and the write is never attempted.
        if(!data.IsExistInLocalStorage)
        {
            listDialog.OpenErrorDialog(Localization.Get("Generic_Error_Title"), Localization.Get("Wallpaper_WriteStorage_Error_Desc"), () => {
                if(isDestroyed) return ;
                didEndEvent(false);                    
            });
            return;
        }

        PhotoAlbumPlugin.AccessStatus status = albumPlugin.GetAccessStatus();
        // Any status other than NONE is treated as an access problem and stops the save before any
        // write.
        if(status != PhotoAlbumPlugin.AccessStatus.NONE){
            OpenAccessErrorDialog(status, didEndEvent);
            return;
        }

        // The write's own result status goes through the same error mapping as the pre-check.
        albumPlugin.WriteImageToPhotoAlbum(data.LocalFilePath, (resStatus) => {
            if(isDestroyed) return ;
            if(resStatus == PhotoAlbumPlugin.AccessStatus.NONE){
                didEndEvent(true);
            }
            else{
                OpenAccessErrorDialog(resStatus, (bool a) => {
                    if(isDestroyed) return ;
                    didEndEvent(false);                    
                });
            }
        });
    }

    /// <summary>
    /// NG_ACCESS_ALLOW and NG_NO_ACCESS share one title and description, and every other status
    /// gets the generic error text. This always ends with didEndEvent(false) once the dialog
    /// closes.
    /// </summary>
    private void OpenAccessErrorDialog(PhotoAlbumPlugin.AccessStatus status, System.Action<bool> didEndEvent)
    {
        string title = Localization.Get("Wallpaper_PhotoAlbumAccess_Error_Title");
        string desc;
        switch(status){
            case PhotoAlbumPlugin.AccessStatus.NG_ACCESS_ALLOW:
                desc = Localization.Get("Wallpaper_PhotoAlbumAccess_Error_Desc");
                break;
            case PhotoAlbumPlugin.AccessStatus.NG_NO_ACCESS:
                desc = Localization.Get("Wallpaper_PhotoAlbumAccess_Error_Desc");
                break;
            default:
                title = Localization.Get("Generic_Error_Title");
                desc = Localization.Get("Wallpaper_PhotoAlbum_Unexpected_Error_Desc");
                break;
        }

        listDialog.OpenErrorDialog(title, desc, () => {
            if(isDestroyed) return ;
            didEndEvent(false);
        });

    }


    void OpenDialog(System.Action<bool> didEndEvent)
    {
        GameMain game = SingletonMonoBehaviour<GameMain>.Instance;

        // The first-use tutorial is checked first and runs only if the player owns no wallpapers.
        // The save tutorial needs at least one wallpaper and marks the first-use tutorial complete
        // so it cannot appear later. Otherwise the dialog gets false immediately.
        if(game.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.WALL_PAPER_FIRST_0) 
            && game.mPlayer.Wallpapers.Count <= 0){
            StartCoroutine(Tutorial(Def.TUTORIAL_INDEX.WALL_PAPER_FIRST_0, didEndEvent, 100));
        }
        else if(game.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.WALL_PAPER_SAVE_0) 
            && game.mPlayer.Wallpapers.Count > 0){
            game.mTutorial.TutorialComplete(Def.TUTORIAL_INDEX.WALL_PAPER_FIRST_0);
            StartCoroutine(Tutorial(Def.TUTORIAL_INDEX.WALL_PAPER_SAVE_0, didEndEvent, 100));
        }
        else{
            didEndEvent(false);
        }
    }
    /// <summary>
    /// Runs a chain of tutorial steps from startindex, following nextIndex until NONE. The filter
    /// sits at depth and each message dialog at depth+1, so messages draw above it.
    /// </summary>
    IEnumerator Tutorial(Def.TUTORIAL_INDEX startindex, System.Action<bool> didEndEvent, int depth)
    {
        GameMain game = SingletonMonoBehaviour<GameMain>.Instance;

        Def.TUTORIAL_INDEX index = startindex;

        bool tutFinished = false;
        JALTAROImage atlasFade = SDGraphics.LoadImage(Res.IMAGE.FADE);
        //フィルター
        UISprite tutoFilter = Util.CreateSprite("Filter", gameObject, atlasFade );
        Util.SetSpriteInfo(tutoFilter, "2", depth, Vector3.zero, Vector3.one, false);
        tutoFilter.type = UIBasicSprite.Type.Sliced;
        tutoFilter.SetDimensions(3000,3000);
        tutoFilter.color = new Color(0f, 0f, 0f, 0.65f);
        NGUITools.AddWidgetCollider(tutoFilter.gameObject ); 

        while (!tutFinished)
        {
            game.mTutorial.TutorialStart(index, true );

            TutorialMessageDialog tutdialog = Util.CreateGameObject("TutMessageDialog", listDialog.gameObject).AddComponent<TutorialMessageDialog>();
            tutdialog.Init(index, Def.TUTORIAL_START_DATA[(int)index].dialogOfsY, -90.0f, Def.TUTORIAL_START_DATA[(int)index].showSkip, Def.TUTORIAL_START_DATA[(int)index].isNext(), false);
            
            tutdialog.SetDarkFilterFlag(false);
            tutdialog.SetBaseDepth(depth+1);

            bool tutDailogFinished = false;
            bool isSkip = false;
            tutdialog.SetClosedCallback((Def.TUTORIAL_INDEX dispedindex, TutorialMessageDialog.SELECT_ITEM selectItem) => {
                tutDailogFinished = true;
                if(selectItem == TutorialMessageDialog.SELECT_ITEM.SKIP){
                    isSkip = true;
                }
            });

            // Polls once per frame until the message dialog's closed callback sets the flag.
            while (!tutDailogFinished)
            {
                yield return null;
            }

            game.mTutorial.TutorialComplete(index);
            game.mTutorial.DeleteTutorialArrow();
            game.mTutorial.DeleteTutorialAllow2();
            game.mTutorial.DeleteTutorialFinger();
            game.mTutorial.DeleteTutorialFinger2();

            if(isSkip){
                // After a skip, the index returned by TutorialSkip decides whether the chain
                // continues.
                index = game.mTutorial.TutorialSkip(index);
            }

            if(Def.TUTORIAL_START_DATA[(int)index].nextIndex == Def.TUTORIAL_INDEX.NONE){
                tutFinished = true;
                break;
            }
            
            index = Def.TUTORIAL_START_DATA[(int)index].nextIndex;
            
            yield return null;
        }

        Destroy(tutoFilter.gameObject);
        
        // The filter is removed, progress is saved, and then the caller gets true.
        game.Save();
        didEndEvent(true);
    }

}
