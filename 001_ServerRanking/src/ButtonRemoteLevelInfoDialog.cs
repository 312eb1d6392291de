/*
 * Level info dialog whose Play button can be redirected: a caller installs an action with
 * SetPlayPushedCallBack, and OnPlayPushed then runs that action instead of the inherited play
 * handling, while OnPlay always goes straight to the inherited handler.
 */
using UnityEngine;

public class ButtonRemoteLevelInfoDialog : LevelInfoDialog
{
    /*
     現ステージを遊ぶレベル情報ダイアログ
     Playボタンの処理を外部から変更可能
     */
    /// <summary>
    /// Playボタンが押された時のコールバック
    /// </summary>
    private System.Action OnPlayPushedCallBack;

    /// <summary>
    /// Playボタン押した時の処理を設定する
    /// </summary>
    /// <param name="callback"></param>
    public void SetPlayPushedCallBack(System.Action callback)
    {
        // Passing null restores the inherited play handling.
        OnPlayPushedCallBack = callback;
    }

    #region buttonMessage
    /// <summary>
    /// operator OnPlayPushed
    /// </summary>
    public bool OnPlayPushed(GameObject go)
    {
        // コールバックが設定されているなら、コールバックを実行する
        if (OnPlayPushedCallBack != null)
        {
            OnPlayPushedCallBack();
        }
        else
        {
            //　コールバックが設定されていないなら、通常のプレイ処理
            OnPlay();
        }
        // Returns false whichever path ran.
        return false;
    }
    #endregion buttonMessage

    #region public method
    public bool OnPlay()
    {   // 処理は全てLevelInfoDialogに任せる
        // Calls the base handler explicitly, since this class hides OnPlayPushed; null stands in
        // for the pressed button.
        return base.OnPlayPushed(null);
    }
    #endregion public method
}
