/*
 * Builds a modal tutorial dialog from a prefab under Resources and hands its back-key handling and
 * closing to an added DialogBase. Create must run first, because it sets the base depth and
 * attaches the DialogBase. The Start coroutine then waits for that dialog, lays out the sprites,
 * and keeps the buttons disabled until the opening animation has played. Closing goes through
 * DoClose, and the caller's didClose runs once DialogBase reports that the close has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using SelvanoLib.Unity;

/// <summary>
/// 限定ピンちゃんのダイアログ
/// </summary>
public class Dialog_LimitedPCOTutorial : UIController
{
	/* 初期化・終了
	------------------------------------------------------------ */
	
	/// <summary>ダイアログ生成</summary>
	public static Dialog_LimitedPCOTutorial Create(
		GameObject parent, int baseDepth, Action didClose)
	{
		// リソースロードしてインスタンス生成
		string res = "UI/Purchase/Dialog_LimitedPcoTutorial";
		var obj = (GameObject)Instantiate(Resources.Load(res));
		
		// 親を設定
		obj.transform.SetParent(parent.transform, false);
		
		// Component 取得
		var ui = obj.GetComponent<Dialog_LimitedPCOTutorial>();
		ui.Init(baseDepth);
		
		// ダイアログ処理
		ui.dialog = ui.gameObject.AddComponent<DialogBase>();
		ui.dialog.SetBaseDepth(baseDepth);
		ui.dialog.IsAutoDestroy = true;
		ui.dialog.IsAutoPlayAnim = false;
		// didClose is invoked without a null check, so callers must pass a delegate.
		ui.dialog.DidCloseFinishedEvent += (a) => didClose();
		ui.dialog.DidTapBackKeyEvent += (a) => ui.DidTapClose();
		
		return ui;
	}
	
	
	/* インスタンス変数
	------------------------------------------------------------ */
	private DialogBase dialog = null;
	private int mBaseDepth;
	
	
	/* 初期化
	------------------------------------------------------------ */
	/// <summary>初期化</summary>
	public void Init(int baseDepth)
	{
		mBaseDepth = baseDepth;
	}
	
	
	/* start
	------------------------------------------------------------ */
	public IEnumerator Start()
	{
		// 初期化
		InitDisp();
		IsEnableButtons = false;
		
		// ダイアログ初期化待機
		while (dialog == null) yield return null;
		// WaitJellyAnim is called before the wait and on every frame of it, so the dialog is held
		// until IsInitEnd. Only then does Restart play the opening animation, since Create turned
		// IsAutoPlayAnim off.
		dialog.WaitJellyAnim();
		while (! dialog.IsInitEnd)
		{
			dialog.WaitJellyAnim();
			yield return null;
		}
		
		// アニメ開始
		dialog.Restart();
		while (dialog.IsPlayAnim)
		{
			yield return null;
		}
		IsEnableButtons = true;
	}
	
	
	/* 初期化
	------------------------------------------------------------ */
	
	/// <summary>初期表示設定</summary>
	private void InitDisp()
	{
		InitButtons();
		InitSprites();
		RegistAtlasToSDGraphics();
		foreach (var sprite in Sprites)
		{
			// Shifts every sprite by the base depth so the dialog draws above lower layers. For
			// example, depth 2 with base 100 becomes 102.
			Sprites[sprite.Key].depth += mBaseDepth;
		}
		Sprites["Filter"].alpha = 0.35f;
		// The 3000×3000 filter gets a collider, so it covers the screen and catches taps meant for
		// UI behind the dialog.
		Sprites["Filter"].SetDimensions(3000, 3000);
		NGUITools.AddWidgetCollider(Sprites["Filter"].gameObject);
	}
	
	
	/// <summary>閉じるボタンタップ</summary>
	private void DidTapClose()
	{
		// ダイアログ初期化待ち
		if (dialog == null) return;
		// 閉じるボタン初期化待ち
		if (Buttons != null && ! Buttons["Close"].GetComponent<Collider>().enabled)
			return;
		
		// The back key is ignored while the close button's collider is disabled, so it cannot
		// close the dialog before the close button itself is usable.
		DoClose();
	}
	
	
	/// <summary>閉じる処理</summary>
	private void DoClose()
	{
		// Buttons are disabled before Close so a second tap cannot start another close.
		IsEnableButtons = false;
		dialog.Close();
	}
}
