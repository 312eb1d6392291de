/*
 * Gives sale dialogs an optional close animation. After SetMoveCloseAnim is called, Close moves
 * the dialog to a point while shrinking it to zero instead of using the base close. The close
 * state then polls a flag set by the tween's completion message, and once it is set, hides the
 * children and moves on to AFTER_CLOSE.
 */
using UnityEngine;

public class SaleDialogBase : DialogBase
{
	protected bool mIsMoveCloseAnim;

	private Vector3 mMoveAnimDestPos;

	private UISprite mFilter;

	private bool TweenEnd;

	public void SetMoveCloseAnim(Vector3 destPos)
	{
		this.mIsMoveCloseAnim = true;
		this.mMoveAnimDestPos = destPos;
	}

	public override void Close()
	{
		if (this.mIsMoveCloseAnim)
		{
			this.StartMoveCloseAnim();
		}
		else
		{
			base.Close();
		}
	}

	private void StartMoveCloseAnim()
	{
		if (this.mFilter != null)
		{
			// During the tween the filter moves to the dialog's parent, so it stays full size and
			// in place instead of flying off with the dialog.
			this.mFilter.gameObject.transform.parent = base.gameObject.transform.parent;
		}
		GameObject gameObject = base.gameObject;
		Vector3 position = this.mMoveAnimDestPos;
		iTween.EaseType easeType = iTween.EaseType.easeInBack;
		iTween.LoopType loopType = iTween.LoopType.none;
		float time = 0.5f;
		string oncomplete = "CallBackTween";
		// Both tweens run for 0.5 s with easeInBack. Only the move names CallBackTween as
		// oncomplete, which iTween sends to this object when the move ends.
		iTween.MoveTo(gameObject, iTween.Hash(new object[]
		{
			"position",
			position,
			"easeType",
			easeType,
			"loopType",
			loopType,
			"time",
			time,
			"oncomplete",
			oncomplete
		}));
		iTween.ScaleTo(gameObject, iTween.Hash(new object[]
		{
			"islocal",
			true,
			"scale",
			new Vector3(0f, 0f, 1f),
			"easeType",
			easeType,
			"loopType",
			loopType,
			"time",
			time
		}));
		// Setting the base state to CLOSE routes close processing through BaseProcClose, which
		// this class overrides to poll TweenEnd.
		this.mBaseState.Reset(DialogBase.BASE_STATE.CLOSE, true);
	}

	protected override void BaseProcClose()
	{
		if (this.mIsMoveCloseAnim)
		{
			this.MoveCloseAnimProc();
		}
		else
		{
			base.BaseProcClose();
		}
	}

	private void MoveCloseAnimProc()
	{
		if (this.TweenEnd)
		{
			iTween.Stop(base.gameObject);
			// Once the tween has ended, all tweens on the object stop, the filter returns under
			// the dialog, the children are hidden and the dialog is marked for reuse before
			// AFTER_CLOSE.
			this.mAfterCloseWaitTimer = 0.2f;
			if (this.mFilter != null)
			{
				this.mFilter.gameObject.transform.parent = base.gameObject.transform;
			}
			NGUITools.SetActiveChildren(base.gameObject, false);
			this.mReuseDialog = true;
			this.mBaseState.Change(DialogBase.BASE_STATE.AFTER_CLOSE);
		}
	}

	private void CallBackTween()
	{
		this.TweenEnd = true;
	}

	protected void SetFilter(UISprite filter)
	{
		this.mFilter = filter;
	}
}
