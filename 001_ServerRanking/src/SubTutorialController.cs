/*
 * Runs a chain of tutorial steps, showing a message dialog for each step. Init stores the offsets,
 * depth and callbacks. TutorialStart registers a step and shows its dialog, and the dialog's close
 * calls OnTutorialFinished. That handler completes the step, applies a skip if chosen, and then
 * either fires the finish callback or starts the next step from TUTORIAL_START_DATA.
 */
using System;
using UnityEngine;

public class SubTutorialController : MonoBehaviour
{
	private int mBaseDepth;
	private System.Action<Def.TUTORIAL_INDEX> mStartTutoriallEvent=null;
	private System.Action mFinishTutorialEvent=null;

	private bool	CockPitOff		= true;
	private bool	AutoDeleteAllow = true;
	/// <summary>
	/// Until Init replaces them, these defaults are used, so a step with a per-step dialogOfsY of
	/// 30 is placed at 120 + 30 = 150.
	/// </summary>
	private float	mDialogOffsetY	= 120f;
	private float	mDescOffsetY	= -90f;
	

	public void Init( float dispOffseY, float descOffsetY, int baseDepth, System.Action finishCallBack, System.Action<Def.TUTORIAL_INDEX> startTutorialCallBack = null )
	{
		mFinishTutorialEvent = finishCallBack;
		mStartTutoriallEvent = startTutorialCallBack;
		mBaseDepth = baseDepth;
		mDialogOffsetY = dispOffseY;
		mDescOffsetY = descOffsetY;
	}

	public void TutorialStart( Def.TUTORIAL_INDEX index )
	{
		GameMain.Instance.mTutorial.TutorialStart( index, CockPitOff );

		TutorialMessageDialog dialog = Util.CreateGameObject( "TutMessageDialog", gameObject ).AddComponent<TutorialMessageDialog>();
		// The dialog's vertical offset is this controller's offset plus the step's own offset.
		// Skip visibility and the next-button flag also come from the step's table entry.
		dialog.Init( index, mDialogOffsetY + Def.TUTORIAL_START_DATA[ ( int )index ].dialogOfsY , mDescOffsetY,
					 Def.TUTORIAL_START_DATA[ ( int )index ].showSkip,		
					 Def.TUTORIAL_START_DATA[ ( int )index ].isNext(),
					 false);
		dialog.SetDarkFilterFlag( false );
		dialog.SetBaseDepth( mBaseDepth );
		dialog.SetClosedCallback( OnTutorialFinished );
	}

	public void OnTutorialFinished( Def.TUTORIAL_INDEX index, TutorialMessageDialog.SELECT_ITEM selectItem )
	{
		GameMain.Instance.mTutorial.TutorialComplete( index );

		if (AutoDeleteAllow)
		{
			GameMain.Instance.mTutorial.DeleteTutorialArrow();
			GameMain.Instance.mTutorial.DeleteTutorialAllow2();
			GameMain.Instance.mTutorial.DeleteTutorialFinger();
			GameMain.Instance.mTutorial.DeleteTutorialFinger2();
		}

		if( selectItem == TutorialMessageDialog.SELECT_ITEM.SKIP ) {
			// A skip can return a different index, and the next-step lookup below uses that
			// returned index.
			index = GameMain.Instance.mTutorial.TutorialSkip( index );
		}
		
		//チュートリアル終了
		if( Def.TUTORIAL_START_DATA[ ( int )index ].nextIndex == Def.TUTORIAL_INDEX.NONE ) {
			
			//完了コールバック
			if (mFinishTutorialEvent != null)
			{
				mFinishTutorialEvent();
			}
			

		}
		//次のチュートリアル
		else {
			TutorialStart( Def.TUTORIAL_START_DATA[ ( int )index ].nextIndex );
			if (mStartTutoriallEvent != null)
			{
				// The start callback receives the index of the step just finished, not the one
				// that was just started.
				mStartTutoriallEvent( index );
			}
		}
	}
}
