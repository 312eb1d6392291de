/*
 * Connects the GooglePlusIF plugin events to the BIJSNS request/response flow. The main class
 * keeps a static cache of user image URLs. An event handler added in Init and removed in Term
 * fills the cache, and GetUserImageURL reads it, both under one lock. For each request sequence
 * number, CreateEventCallback builds a nested callback object whose Register and Unregister attach
 * and detach its handlers on the plugin events. Each handler turns a plugin result into a
 * BIJSNS.Response, with code 0 on success paths and 1 on failure paths, and passes it to the
 * parent through ReplyEvent with that sequence number. A subclass keeps all of this but reports
 * app switching as off.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;



// SNS-GooglePlus
public class BIJSNSGooglePlus : BIJSNSAppSwitcher
{
    //========================================================================================================================
    // 定数・変数宣言
    //========================================================================================================================

    private static readonly Dictionary<string, string> USER_IMAGE_URL = new Dictionary<string, string>();    //!< ユーザIDごとのイメージURL.
    /// <summary>
    /// Guards USER_IMAGE_URL, which is static and so shared by every instance; every read, write
    /// and remove of the dictionary is done inside a lock on this object.
    /// </summary>
    private static object LOCK_URL = new object();                          //!< URLキャッシュ用ロック.



    //========================================================================================================================
    // プロパティ
    //========================================================================================================================

    //!< 種別.
    public override SNS Kind { get { return SNS.GooglePlus; } }



    //========================================================================================================================
    // メソッド
    //========================================================================================================================

    //! 有効判定.
    public override bool IsEnabled()
    {
        // Unconditional: this SNS always reports itself as enabled.
        return true;
    }

    //! 初期化.
    public override bool Init( GameObject go, MonoBehaviour mb )
    {
        // Start of a timing measure that covers base initialisation and the event subscription;
        // the elapsed seconds are logged with three decimals, e.g. 0.012.
        float t = UnityEngine.Time.realtimeSinceStartup;

        bool ret = base.Init( go, mb );

        // Subscribed whether or not base.Init succeeded, so image URL events start filling the
        // cache from here on; Term removes the same handler.
        GooglePlusIF.getUserImageURLEvent += OnGetUserImageURL;

        float sec = Time.realtimeSinceStartup - t;
        JALTAROLog.I( "BIJSNSGooglePlus Init" + sec.ToString("0.000") + " sec." );
        return ret;
    }

    //! 終了.
    public override void Term()
    {
        // Unsubscribed before base.Term so no image URL event lands in this instance during or
        // after base teardown.
        GooglePlusIF.getUserImageURLEvent -= OnGetUserImageURL;

        base.Term();
    }

    //! イメージURL取得.
    protected bool GetUserImageURL( string userid, out string url )
    {
        // Keeps the cached entry; use the three-argument form to consume it.
        return GetUserImageURL( userid, out url, false );
    }

    //! イメージURL取得.
    protected bool GetUserImageURL( string userid, out string url, bool afterRemove )
    {
        // The out value is set first so every return path leaves url defined, null when nothing is
        // cached.
        url = null;
        // A null id returns false before the lock is taken, since it can never be a cached key.
        if( userid == null ) { return false; }

        lock( LOCK_URL ) {
            if( USER_IMAGE_URL.TryGetValue( userid, out url ) ) {
                JALTAROLog.I( "@@@ SNS @@@ " + this.ToString() + " GetUserImageURL SUCCESS : userid=" + userid + " url=" + url );
                if( afterRemove ) {
                    // Consumes the entry once it has been read. Because TryGetValue has just found
                    // the key, Remove returns true here, and url still holds the value.
                    return USER_IMAGE_URL.Remove( userid );
                } else {
                    return true;
                }
            }
        }
        // Reached when the id has no cached URL yet, e.g. before the plugin event for that user
        // has fired.
        return false;
    }

    //! イメージURL取得イベントコールバック.
    protected virtual void OnGetUserImageURL( string userid, string url )
    {
        JALTAROLog.I( "@@@ SNS @@@ " + this.ToString() + " OnGetUserImageURL : userid=" + userid + " url=" + url );

        lock( LOCK_URL ) {
            // The indexer overwrites any earlier URL for the same user, so the cache holds only
            // the latest one per id.
            USER_IMAGE_URL[ userid ] = url;
        }
    }



    //========================================================================================================================
    // コールバック
    //========================================================================================================================

    //! ゲームSNSから戻ってきた時（アプリスイッチング復帰またはシーン復帰.
    protected override BIJSNS.Response OnBackToGameResult( BIJSNS.Request req )
    {
        JALTAROLog.I( "@@@ SNS @@@ " + ToString() + " OnBackToGameResult : " + req );

        // Set by exactly one branch below; every request gets a non-null response.
        BIJSNS.Response ret = null;

        //---- アプリスイッチング用処理
        if( req.type == 2 ) {
            //---- ログイン
            if( IsLogined() ) {
                JALTAROLog.I( "@@@ SNS @@@ " + ToString() + "[" + req.type + "] BACK TO GAME LOGIN SUCCESS" );
                ret = new BIJSNS.Response( 0, "Back to game", null );
            } else {
                JALTAROLog.I( "@@@ SNS @@@ " + ToString() + "[" + req.type + "] BACK TO GAME LOGIN FAILED" );
                // Code 1 marks failure, matching the failure handlers in the callback class.
                ret = new BIJSNS.Response( 1, "Back to game", null );
            }
        } else {
            //---- ログイン以外
            JALTAROLog.I( "@@@ SNS @@@ " + ToString() + "[" + req.type + "] BACK TO GAME SUCCESS" );
            // Any other request type counts as success just by returning to the game.
            ret = new BIJSNS.Response( 0, "Back to game", null );
        }
        return ret;
    }

    //! コールバックオブジェクト生成.
    public override BIJSNS.IEventCallback CreateEventCallback( int seqno )
    {
        // The sequence number travels with the callback, so each plugin reply is routed back to
        // the request that created it.
        BIJSNSGooglePlusCallback ret = new BIJSNSGooglePlusCallback( this, seqno );
        return ret;
    }



    // イベントコールバック.
    public class BIJSNSGooglePlusCallback : BIJSNSEventCallback
    {
        //---- Constructor
        public BIJSNSGooglePlusCallback( BIJSNS _sns, int seqno )
            :
            base( _sns, seqno )
        {
        }



        //========================================================================================================================
        // イベント登録/登録解除
        //========================================================================================================================

        //! 登録.
        public override void Register()
        {
            // Ten handlers are attached in five success/failure pairs: login, own profile, visible
            // people, interactive post and achievements. Unregister must remove exactly the same
            // set, or a stale callback keeps replying with an old SeqNo.
            GooglePlusIF.authenticationSucceededEvent        += OnLoginSucceed;
            GooglePlusIF.authenticationFailedEvent           += OnLoginFailed;

            GooglePlusIF.loadPersonSucceededEvent            += OnLoadPersonSucceed;
            GooglePlusIF.loadPersonFailedEvent               += OnLoadPersonFailed;

            GooglePlusIF.loadVisiblePeopleSucceededEvent     += OnLoadVisiblePeopleSucceed;
            GooglePlusIF.loadVisiblePeopleFailedEvent        += OnLoadVisiblePeopleFailed;

            GooglePlusIF.interactivePostSucceededEvent       += OnInteractivePostSucceeded;
            GooglePlusIF.interactivePostFailedEvent          += OnInteractivePostFailed;

            GooglePlusIF.showAchievementsSucceededEvent      += OnShowAchievementsSucceeded;
            GooglePlusIF.showAchievementsFailedEvent         += OnShowArchivementsFailed;

            // Base registration runs after the plugin events are attached here; Unregister mirrors
            // this by detaching first and calling base last.
            base.Register();
        }

        //! 登録解除.
        public override void Unregister()
        {
            GooglePlusIF.authenticationSucceededEvent        -= OnLoginSucceed;
            GooglePlusIF.authenticationFailedEvent           -= OnLoginFailed;

            GooglePlusIF.loadPersonSucceededEvent            -= OnLoadPersonSucceed;
            GooglePlusIF.loadPersonFailedEvent               -= OnLoadPersonFailed;

            GooglePlusIF.loadVisiblePeopleSucceededEvent     -= OnLoadVisiblePeopleSucceed;
            GooglePlusIF.loadVisiblePeopleFailedEvent        -= OnLoadVisiblePeopleFailed;

            GooglePlusIF.interactivePostSucceededEvent       -= OnInteractivePostSucceeded;
            GooglePlusIF.interactivePostFailedEvent          -= OnInteractivePostFailed;

            GooglePlusIF.showAchievementsSucceededEvent      -= OnShowAchievementsSucceeded;
            GooglePlusIF.showAchievementsFailedEvent         -= OnShowArchivementsFailed;

            base.Unregister();
        }



        //========================================================================================================================
        // オブジェクト文字列化
        //========================================================================================================================

        //! オブジェクト⇒JSON文字列化.
        private static string ToJsonStr( object o )
        {
            // Null is rendered as the literal "(null)" and is never passed to the encoder.
            if( o == null ) {
                return "(null)";
            }

            string s = string.Empty;
            try {
                // If MiniJSON encoding throws, the catch falls back to the object's own ToString,
                // so the method does not throw for a non-null argument.
                s = MiniJSON.jsonEncode( o ).ToString();
            } catch( System.Exception ) {
                s = o.ToString();
            }
            return s;
        }



        //========================================================================================================================
        // コールバック
        //========================================================================================================================

        //---- 認証

        //! ログイン成功（未認証時と認証済み時ともに通る）.
        protected virtual void OnLoginSucceed( string result )
        {
            JALTAROLog.I( "@@@ SNS @@@ " + ToString() + " OnLoginSucceed : " + result );
            // The raw plugin string is forwarded unparsed as the response payload.
            Parent.ReplyEvent( SeqNo, new BIJSNS.Response( 0, string.Empty, result ) );
        }

        //! ログイン失敗.
        protected virtual void OnLoginFailed( string error )
        {
            JALTAROLog.I( "@@@ SNS @@@ " + ToString() + " OnLoginFailed" );
            Parent.ReplyEvent( SeqNo, new BIJSNS.Response( 1, string.Empty, error ) );
        }

        //---- 認証済みユーザー情報取得

        //! 認証済みユーザー情報取得成功.
        protected virtual void OnLoadPersonSucceed( object result )
        {
            JALTAROLog.I( "@@@ SNS @@@ " + ToString() + " OnLoadPersonSucceed : " + result );

            IBIJSNSUser user = null;
            try {
                // If result is not a Hashtable, hash is null and the ContainsKey call below
                // throws. The catch then reports failure instead of crashing.
                Hashtable hash = result as Hashtable;

                BIJSNSUser cuser = new BIJSNSUser();
                // Each field is copied only when its key is present; absent keys leave the
                // BIJSNSUser default.
                if( hash.ContainsKey( "id" ) )      { cuser.ID     = ToSS( hash[ "id" ]     ); }
                if( hash.ContainsKey( "name" ) )    { cuser.Name   = ToSS( hash[ "name" ]   ); }
                if( hash.ContainsKey( "gender" ) )  { cuser.Gender = ToSS( hash[ "gender" ] ); }
                // An id is required. A profile without one is turned into an exception so it takes
                // the same failure path as a malformed result.
                if( string.IsNullOrEmpty( cuser.ID ) ) {
                    throw new Exception( "no id" );
                }

                user = cuser;
            } catch( System.Exception e ) {
                // The failure response carries the exception text as the message and the untouched
                // plugin result as the payload.
                Parent.ReplyEvent( SeqNo, new BIJSNS.Response( 1, "Google+ get user info response error: " + e.ToString(), result ) );
                return;
            }
            // Success is sent outside the try, so an exception thrown by ReplyEvent itself is not
            // reported as a parse error.
            Parent.ReplyEvent( SeqNo, new BIJSNS.Response( 0, string.Empty, user ) );
        }

        //! 認証済みユーザー情報取得失敗.
        protected virtual void OnLoadPersonFailed( string error )
        {
            JALTAROLog.I( "@@@ SNS @@@ " + ToString() + " OnLoadPersonFailed" );
            Parent.ReplyEvent( SeqNo, new BIJSNS.Response( 1, string.Empty, error ) );
        }

        //---- 認証済みユーザー友達取得

        //! 認証済みユーザー友達取得成功.
        protected virtual void OnLoadVisiblePeopleSucceed( object result )
        {
            JALTAROLog.I( "@@@ SNS @@@ " + ToString() + " OnLoadVisiblePeopleSucceed : " + result );

            // Starts empty. A result without a "data" key, or with an empty list, still replies
            // success with zero users.
            List<IBIJSNSUser> users = new List<IBIJSNSUser>();
            try {
                Hashtable hash = result as Hashtable;

                // 友達リスト
                if( hash.ContainsKey( "data" ) ) {
                    ArrayList alist = hash[ "data" ] as ArrayList;
                    if( alist != null && alist.Count > 0 ) {
                        for( int i = 0; i < alist.Count; i++ ) {
                            // An element that is not a Hashtable leaves h null and throws, so the
                            // whole reply becomes a failure rather than skipping that entry.
                            Hashtable h = alist[ i ] as Hashtable;

                            BIJSNSUser cuser = new BIJSNSUser();
                            if( h.ContainsKey( "id" ) )      { cuser.ID     = ToSS( h[ "id" ] ); }
                            if( h.ContainsKey( "name" ) )    { cuser.Name   = ToSS( h[ "name" ] ); }
                            if( h.ContainsKey( "gender" ) )  { cuser.Gender = ToSS( h[ "gender" ] ); }
                            if( string.IsNullOrEmpty( cuser.ID ) ) {
                                // Unlike the single-profile handler, a friend without an id is
                                // skipped and does not fail the reply. For example, three entries
                                // with one missing id yield a two-user list.
                                continue;
                            }

                            users.Add( cuser );
                        }
                    }
                }
            } catch( System.Exception e ) {
                // Any error while building the list drops the users collected so far and replies
                // failure with the raw result.
                Parent.ReplyEvent( SeqNo, new BIJSNS.Response( 1, "Google+ get friends response error: " + e.ToString(), result ) );
                return;
            }
            Parent.ReplyEvent( SeqNo, new BIJSNS.Response( 0, string.Empty, users ) );
        }

        //! 認証済みユーザー友達取得失敗.
        protected virtual void OnLoadVisiblePeopleFailed( string error )
        {
            JALTAROLog.I( "@@@ SNS @@@ " + ToString() + " OnLoadVisiblePeopleFailed" );
            Parent.ReplyEvent( SeqNo, new BIJSNS.Response( 1, string.Empty, error ) );
        }

        //---- シェア

        //! シェア成功.
        protected virtual void OnInteractivePostSucceeded( object result )
        {
            JALTAROLog.I( "@@@ SNS @@@ " + ToString() + " OnInteractivePostSucceeded : " + result );
            // The share result object is forwarded untouched; callers must interpret its shape.
            Parent.ReplyEvent( SeqNo, new BIJSNS.Response( 0, string.Empty, result ) );
        }

        //! シェア失敗.
        protected virtual void OnInteractivePostFailed( object error )
        {
            JALTAROLog.I( "@@@ SNS @@@ " + ToString() + " OnInteractivePostFailed" );
            // The error is typed object here, not string as in the other failure handlers, and is
            // forwarded as is.
            Parent.ReplyEvent( SeqNo, new BIJSNS.Response( 1, string.Empty, error ) );
        }

        //---- ランキング

        //! 実績成功.
        protected virtual void OnShowAchievementsSucceeded( object result )
        {
            JALTAROLog.I( "@@@ SNS @@@ " + ToString() + " OnShowAchievementsSucceeded : " + result );
            // Success and failure payloads for achievements are passed through without inspection.
            Parent.ReplyEvent( SeqNo, new BIJSNS.Response( 0, string.Empty, result ) );
        }

        //! 実績失敗.
        protected virtual void OnShowArchivementsFailed( object error )
        {
            JALTAROLog.I( "@@@ SNS @@@ " + ToString() + " OnShowArchivementsFailed" );
            Parent.ReplyEvent( SeqNo, new BIJSNS.Response( 1, string.Empty, error ) );
        }
    }
}

//------------------------------------------------------------------------------------------------------------------------
// SNS-GooglePlus Android専用
public class BIJSNSGooglePlusAndroid : BIJSNSGooglePlusMobile
{
    //---- Constructor
    public BIJSNSGooglePlusAndroid()
    {
    }



    //========================================================================================================================
    // Implements.
    //========================================================================================================================

    //! アプリスイッチング判定.
    protected override bool IsEnableSwitching()
    {
        // App switching is reported as disabled for this platform subclass, overriding whatever
        // the mobile base decides.
        return false;
    }
}
