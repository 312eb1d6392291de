/**
 * ヘルプ画面コントローラ
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// Opens a help URL in a full-screen WebViewDialog over a dimming filter. It offers retry or close
/// when a page fails to load, and reports closing through DidCloseEvent.
/// </summary>
public class HelpPageController : MonoBehaviour
{
    //-------------------------------------------------------------------------
    // Define
    //-------------------------------------------------------------------------
    public enum STATE
    {
        HOWTO_READY = 0,
        HOWTO_WATCH,
        HOWTO_ERROR,
    }

    //-------------------------------------------------------------------------
    // Public Methods
    //-------------------------------------------------------------------------
    public static HelpPageController Create( GameObject parent, int depth, string title, string url, Action<bool> didClose )
    {
        GameObject helpPageGo = Util.CreateGameObject( "HelpPage", parent );
        HelpPageController controller = helpPageGo.AddComponent<HelpPageController>();

        // Init runs right after the component is added, so the dialog and state exist before the
        // first Update.
        controller.Init( depth, title, url, didClose );

        return controller;
    }

    /// <summary>
    /// Only drops the references; neither dialog is closed or destroyed here.
    /// </summary>
    public void OnDestroy()
    {
        mHowToDialog = null;
        mConfirmDialog = null;
    }

    public void Update()
    {
        switch( mState.GetStatus() )
        {
        // 説明ページがレディ状態
        case STATE.HOWTO_READY:
            {
                // If the help dialog is gone while still in the ready state, the close callback
                // gets true and nothing else happens that frame.
                if( null == mHowToDialog )
                {
                    if( null != DidCloseEvent )
                    {
                        DidCloseEvent( true );
                    }
                    break;  
                }
                // The URL is loaded only once the dialog reports it is open, and until then this
                // check repeats each frame. Moving to HOWTO_WATCH afterwards makes the load happen
                // once.
                if( false == mHowToDialog.IsOpend )
                {
                    break;
                }

                // WebViewでヘルプページを開く
                OnHowToWebView();

                // Watch状態へ
                mState.Reset( STATE.HOWTO_WATCH, true );
            } break;

        // 説明ページがWatch状態
        case STATE.HOWTO_WATCH:
            break;

        // 説明ページ表示でエラー
        case STATE.HOWTO_ERROR:
            break;
        }
    }

    //-------------------------------------------------------------------------
    // Public Function
    //-------------------------------------------------------------------------
    public void Init( int depth, string title, string url, Action<bool> didClose )
    {
        mBaseDepth = depth;
        mURL = url;
        DidCloseEvent = didClose;

        // WebViewDialogを生成
        mHowToDialog = Util.CreateGameObject( "HelpPageDialog", gameObject ).AddComponent<WebViewDialog>();
        mHowToDialog.Title = title;
        // The dialog draws at base depth + 15, and the filter at + 14 sits just beneath it.
        mHowToDialog.SetBaseDepth( mBaseDepth + 15 );
        mHowToDialog.SetClosedCallback( OnHowToDialogClosed );
        mHowToDialog.SetPageMovedCallback( OnHowToPageMoved );
        mHowToDialog.SetWebViewType( WebViewDialog.WEBVIEW_TYPE.FULL, 1.0f );

        // デフォルトのフィルタ画像
        JALTAROImage fadeAtlas = SDGraphics.LoadImage( Res.IMAGE.FADE );
        UISprite filter = Util.CreateSprite( "Filter", mHowToDialog.gameObject, fadeAtlas );
        Util.SetSpriteInfo( filter, "2", mBaseDepth + 14, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center );
        filter.type = UIBasicSprite.Type.Sliced;
        // A black 35% sliced sprite of 3000 by 3000 covers the screen. Its widget collider makes
        // touches on the dimmed area hit the filter rather than what lies behind it.
        filter.SetDimensions( 3000, 3000 );
        filter.color = new Color( 0, 0, 0, 0.35f );
        NGUITools.AddWidgetCollider( filter.gameObject );

        // 状態管理
        mState.Reset( STATE.HOWTO_READY, true );
    }

    //-------------------------------------------------------------------------
    // Private Functions
    //-------------------------------------------------------------------------
    private void OnHowToWebView()
    {
        // ドメイン外のページは外部で開く
        mHowToDialog.SetExternalSpawnMode( WebViewDialog.EXTERNAL_SPAWN_MODE.SPAWN_AT_OUT_OF_DOMAIN );

        // URLの設定
        StringBuilder sb = new StringBuilder();
        sb.Append( mURL );

        // サポート情報をアペンド
        Dictionary<string, object> dict = new Dictionary<string, object>();
        // GetSupportParams fills dict and returns a parameter string. The string is appended after
        // "?" only when the dictionary came back with entries; otherwise the bare URL is loaded.
        string supportParam = Network.GetSupportParams( dict );
        if( dict.Count>0 )
        {
            sb.Append( "?" );
            sb.Append( supportParam );
        }

        // webviewで開くURLを表示
        JALTAROLog.I( "WEBVIEW URL = " + sb.ToString() );

        // HTMLをロード
        mHowToDialog.LoadURL( sb.ToString() );
    }

    /// <summary>
    /// Runs when the web view dialog closes. It closes any open retry prompt, destroys and clears
    /// the dialog, notifies the owner with true, and finally destroys this controller's own object.
    /// </summary>
    private void OnHowToDialogClosed()
    {
        // 確認ダイアログを同時に閉じる
        if( null != mConfirmDialog )
        {
            mConfirmDialog.Close();
        }

        // 自身を破棄
        Destroy( mHowToDialog.gameObject );
        // Clearing the reference lets the retry callback and the ready-state check see that the
        // dialog is gone.
        mHowToDialog = null;

        // 親に通知
        if( null != DidCloseEvent )
        {
            DidCloseEvent( true );
        }

        Destroy( gameObject );
    }

    void OnHowToPageMoved( bool first, bool error )
    {
        // first is only logged and plays no part in the handling.
        JALTAROLog.I( "OnHowToDialogPageMoved: " + first + "  " + error );

        // 正常に終了したなら見えるように
        if( false == error )
        {
            // A successful load dismisses any retry prompt left from an earlier failure.
            if( null != mConfirmDialog )
            {
                mConfirmDialog.Close();
            }

            // 表示
            mHowToDialog.ShowWebview( true );
        }
        else
        {
            // エラー
            mHowToDialog.ShowWebview( false );

            // リトライ or 閉じる 確認ダイアログを表示する
            mConfirmDialog = Util.CreateGameObject( "ConfirmDialog", gameObject ).AddComponent<ConfirmDialog>();
            string errorDesc = string.Format( Localization.Get( "Network_Error_Desc" ) );
            mConfirmDialog.Init( Localization.Get( "Network_Error_Title" ), errorDesc, ConfirmDialog.CONFIRM_DIALOG_STYLE.RETRY_CLOSE, true );
            mConfirmDialog.SetClosedCallback( ( ConfirmDialog.SELECT_ITEM item ) => {

                // The help dialog may already be destroyed by the time the prompt closes, so
                // neither action is taken then.
                if( null != mHowToDialog )
                {
                    // リトライ
                    if( item == ConfirmDialog.SELECT_ITEM.POSITIVE )
                    {
                        // リトライ
                        mHowToDialog.Reload();   
                    }
                    // to close
                    else if( item == ConfirmDialog.SELECT_ITEM.NEGATIVE )
                    {
                        // WebViewを閉じる
                        mHowToDialog.Close();
                    }
                }

                // nullをセット
                mConfirmDialog = null;

            } );
            // The prompt uses the same depth as the web view dialog.
            mConfirmDialog.SetBaseDepth( mBaseDepth + 15 );
        }

    }

    //-------------------------------------------------------------------------
    // Variables
    //-------------------------------------------------------------------------
    //! ステータス管理用
    protected StatusManager<STATE> mState = new StatusManager<STATE>( STATE.HOWTO_READY );

    // ヘルプ表示用
    private WebViewDialog   mHowToDialog;
    /// <summary>
    /// Non-null only while a retry prompt is open; its closed callback clears it.
    /// </summary>
    private ConfirmDialog   mConfirmDialog;
    private int             mBaseDepth;
    private string          mURL;

    // イベント
    public Action<bool>    DidCloseEvent;
}
