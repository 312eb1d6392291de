/*
 * Runs a chain of tutorial steps on the cookie gain screen through the shared GameMain tutorial.
 * TutorialStart resets the local flags, starts the step and, if the step's data asks for it, opens
 * a message dialog whose close callback is OnTutorialFinished. Finishing a step clears every arrow
 * and finger, follows a skip if one was chosen, and then starts the next step or calls End.
 * mAllowDoubleUp and mAllowConfirm tell the screen which button the current step permits.
 */
using UnityEngine;

public class CookieGainTutorial
{
	public CookieGainTutorial(GameObject parent, int baseDepth)
	{
		this.mParent = parent;
		this.mBaseDepth = baseDepth;
	}

	/// <summary>
	/// True from Start until End. Other code can read it to know a tutorial step chain is running.
	/// </summary>
	public bool mbTutorial;

	public bool mAllowDoubleUp;

	public bool mAllowConfirm;

	/// <summary>
	/// Both buttons must be assigned before steps CCCGEMBONUS_3 and CCCGEMBONUS_4 run, because
	/// their transforms are read there and a null button throws NullReferenceException.
	/// </summary>
	public UIImageButton mDoubeUpButton;

	public UIImageButton mConfirmButton;

	public void TutorialStart(Def.TUTORIAL_INDEX index)
	{
		// Start clears both allow flags first, so a button permitted by the previous step is
		// locked again unless the switch below re-enables it.
		this.Start();
		SingletonMonoBehaviour<GameMain>.Instance.mTutorial.TutorialStart(index, true);
		if (Def.TUTORIAL_START_DATA[(int)index].messageDisp)
		{
			TutorialMessageDialog tutorialMessageDialog = Util.CreateGameObject("TutMessageDialog", this.mParent).AddComponent<TutorialMessageDialog>();
			tutorialMessageDialog.Init(index, -480f, -70f, Def.TUTORIAL_START_DATA[(int)index].showSkip, Def.TUTORIAL_START_DATA[(int)index].isNext(), false);
			tutorialMessageDialog.SetBaseDepth(this.mBaseDepth);
			tutorialMessageDialog.SetClosedCallback(new TutorialMessageDialog.OnDialogClosed(this.OnTutorialFinished));
		}
		switch (index)
		{
		case Def.TUTORIAL_INDEX.CCCGEMBONUS_3:
			SingletonMonoBehaviour<GameMain>.Instance.mTutorial.SetTutorialFinger(this.mDoubeUpButton.transform.parent.gameObject, this.mDoubeUpButton.gameObject, Def.DIR.NONE, false);
			this.mAllowDoubleUp = true;
			break;
		case Def.TUTORIAL_INDEX.CCCGEMBONUS_4:
			SingletonMonoBehaviour<GameMain>.Instance.mTutorial.SetTutorialFinger(this.mConfirmButton.transform.parent.gameObject, this.mConfirmButton.gameObject, Def.DIR.NONE, false);
			this.mAllowConfirm = true;
			break;
		}
	}

	public void OnTutorialFinished(Def.TUTORIAL_INDEX index, TutorialMessageDialog.SELECT_ITEM selectItem)
	{
		SingletonMonoBehaviour<GameMain>.Instance.mTutorial.TutorialComplete(index);
		SingletonMonoBehaviour<GameMain>.Instance.mTutorial.DeleteTutorialArrow();
		SingletonMonoBehaviour<GameMain>.Instance.mTutorial.DeleteTutorialAllow2();
		SingletonMonoBehaviour<GameMain>.Instance.mTutorial.DeleteTutorialFinger();
		SingletonMonoBehaviour<GameMain>.Instance.mTutorial.DeleteTutorialFinger2();
		if (selectItem == TutorialMessageDialog.SELECT_ITEM.SKIP)
		{
			// A skip returns the step to continue from, and the next step is looked up from that
			// returned index rather than the one that closed.
			index = SingletonMonoBehaviour<GameMain>.Instance.mTutorial.TutorialSkip(index);
		}
		if (Def.TUTORIAL_START_DATA[(int)index].nextIndex == Def.TUTORIAL_INDEX.NONE)
		{
			this.End();
		}
		else
		{
			this.TutorialStart(Def.TUTORIAL_START_DATA[(int)index].nextIndex);
		}
	}

	public void Start()
	{
		this.mbTutorial = true;
		this.mAllowDoubleUp = false;
		this.mAllowConfirm = false;
	}

	public void End()
	{
		this.mbTutorial = false;
		this.mAllowDoubleUp = false;
		this.mAllowConfirm = false;
	}

	public void FinishTutorial()
	{
		// Completes whatever step GameMain reports as current, as if the dialog were tapped, so it
		// chains to the next step exactly as a dialog close would.
		this.OnTutorialFinished(SingletonMonoBehaviour<GameMain>.Instance.mTutorial.mCurrentTutorial, TutorialMessageDialog.SELECT_ITEM.TAP);
	}

	private GameObject mParent;

	private int mBaseDepth;
}
