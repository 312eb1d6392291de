/*
 * Full-screen map picker. It lists one entry per 15 levels and marks each as Active, NoReached or
 * Lock from the player's progress. A tap opens MapSelectConfirmDialog inside this dialog's own
 * panel, and waitStatus blocks further taps and cancel while that dialog is open. A confirmed
 * choice stores the map's Kind in moveMap and closes this dialog. OnCloseFinished then passes
 * moveMap to the closed callback, so a cancel delivers 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapSelectDialog : DialogBase
{
	public enum STATE
	{
		MAIN = 0,
		WAIT = 1
	}

	private const string II_TITLE = "202";

	private const string II_BACKGROUND = "203";

	/// <summary>
	/// Stays 0 unless a map is confirmed in the confirm dialog.
	/// </summary>
	private int moveMap;

	private Action<int> mCallback;

	private bool waitStatus;

	private UIPanel mDialogPanel;

	private MapSelectItemList mOptionItemList;

	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);

	public override void Start()
	{
		base.Start();
		mOpenImmediate = true;
	}

	public override void Update()
	{
		base.Update();
		if (GetBusy())
		{
			mState.Update();
			return;
		}
		mState.Update();
	}

	public override void BuildDialog()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage atlas2 = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		Vector2 vector = Util.LogScreenSize();
		CreateHeader("180", atlas, atlas2, true, 172);
		// The collider is the size of the logical screen, so touches anywhere on screen hit this
		// dialog.
		BoxCollider boxCollider = base.gameObject.AddComponent<BoxCollider>();
		boxCollider.center = new Vector3(0f, 0f, 0f);
		boxCollider.size = new Vector3(vector.x, vector.y, 1f);
		UISprite uISprite = Util.CreateSprite("Filter", base.gameObject, SDGraphics.LoadImage(Res.IMAGE.FADE));
		Util.SetSpriteInfo(uISprite, "2", mBaseDepth, Vector3.zero, Vector3.one, false);
		uISprite.type = UIBasicSprite.Type.Sliced;
		uISprite.SetDimensions(3000, 3000);
		uISprite.color = new Color(0f, 0f, 0f, 0.35f);
		mDialogPanel = Util.CreateGameObject("DialogPanel", base.gameObject).AddComponent<UIPanel>();
		mDialogPanel.sortingOrder = 500;
		// The panel is shifted by the negative of the dialog's own y to cancel its vertical
		// offset. Sorting order 500 orders the list and the confirm dialog against other panels.
		mDialogPanel.transform.localPosition = new Vector3(0f, 0f - base.transform.localPosition.y, 0f);
		mDialogPanel.depth = 0;
		CreateList();
	}

	public override void OnOpenFinished()
	{
	}

	public override void OnCloseFinished()
	{
		if (mCallback != null)
		{
			mCallback(moveMap);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public override void Close()
	{
		base.Close();
	}

	public override void OnBackKeyPress()
	{
		OnCancelPushed(null);
	}

	public void OnCancelPushed(GameObject go)
	{
		// Cancel is refused while busy, outside MAIN, or while a confirm dialog is waiting for an
		// answer.
		if (!GetBusy() && mState.GetStatus() == STATE.MAIN && !waitStatus)
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
			Close();
		}
	}

	public void SetClosedCallback(Action<int> callback)
	{
		mCallback = callback;
	}

	private void CreateList()
	{
		List<MapSelectListItem> list = new List<MapSelectListItem>();
		// Each map covers 15 levels, so num and num2 are the zero-based map indexes that hold
		// MaxLevel and PlayableMaxLevel. For example, MaxLevel 40 gives (40-1)/15 = 2 and
		// PlayableMaxLevel 20 gives 1.
		int kind = Constants.MAX_AVAILABLE_LEVEL / 15;
		int num = (mGame.mPlayer.MaxLevel - 1) / 15;
		int num2 = (mGame.mPlayer.PlayableMaxLevel - 1) / 15;
		// Items are added from the highest map down, so list position p holds map index kind-1-p.
		// With the numbers above, index 2 is NoReached, indexes 0 and 1 are Active, and every
		// index above 2 is Lock.
		for (int num3 = kind - 1; num3 >= 0; num3--)
		{
			MapSelectListItem.MapStatus status = MapSelectListItem.MapStatus.Active;
			if (num3 > num)
			{
				status = MapSelectListItem.MapStatus.Lock;
			}
			else if (num3 > num2)
			{
				status = MapSelectListItem.MapStatus.NoReached;
			}
			MapSelectItemList.MakeAddItem(list, num3 + 1, "13", status);
		}
		// num4 is the list position one above the playable map, clamped at 0. If 8 or fewer
		// entries remain from that position to the end, it moves back to kind-8. For example, kind
		// 20 and num2 1 give 17, and since 20-17 = 3 is at most 8, num4 becomes 12.
		int num4 = kind - num2 - 1 - 1;
		if (num4 < 0)
		{
			num4 = 0;
		}
		if (kind - num4 <= 8)
		{
			num4 = kind - 8;
		}
		// On 2:1 screens 1160 is passed instead of 1080.
		mOptionItemList = MapSelectItemList.Make(base.gameObject, base.gameObject, list, 0f, -50f, mBaseDepth + 20, (Def.ScreenResolutionType != Def.ScreenResolution.Aspect2_1) ? 1080f : 1160f, num4, DidTapOption);
	}

	private void DidTapOption(View_MapSelectItem view)
	{
		if (GetBusy())
		{
			return;
		}
		STATE status = mState.GetStatus();
		if (status == STATE.MAIN && !waitStatus)
		{
			// Set before the confirm dialog opens, so further taps and cancel are ignored until it
			// answers.
			waitStatus = true;
			MapSelectConfirmDialog mapSelectConfirmDialog = Util.CreateGameObject("ConfirmDialog", mDialogPanel.gameObject).AddComponent<MapSelectConfirmDialog>();
			mapSelectConfirmDialog.Init(mOptionItemList.mItemPrefab_Active_Dialog, view.Item);
			mapSelectConfirmDialog.SetClosedCallback(delegate(MapSelectConfirmDialog.SELECT_ITEM i)
			{
				// A positive answer records the tapped map's Kind and closes this dialog as well.
				// A negative answer clears waitStatus so the list accepts taps again.
				if (i == MapSelectConfirmDialog.SELECT_ITEM.POSITIVE)
				{
					moveMap = view.Item.Kind;
					mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
					Close();
				}
				else
				{
					waitStatus = false;
				}
			});
			mapSelectConfirmDialog.SetBaseDepth(mBaseDepth + 50);
		}
	}
}
