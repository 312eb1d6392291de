/*
 * Builds one row of the option list: a jelly image button that uses the item's sprite for all
 * three states, an optional status label, and a sized backing sprite. Clicks send a "DidTap"
 * message to this component's object, which passes the component itself to the callback given by
 * the list. The callback and item are dropped on destroy.
 */
using System;

using UnityEngine;

public class View_OptionButton : MonoBehaviour
{
	private static readonly Color32 TEXT_COLOR = new Color32(0, 0, 0, 255);
	
	public OptionListItem Item;
	private UILabel mStatus;
	private Action<View_OptionButton> mDidTapEvent;
	
	public static View_OptionButton Create(GameObject parent, OptionListItem item, int baseDepth, int cellHeight, Action<View_OptionButton> didTap)
	{
		GameObject _instance = Util.CreateGameObject("Item", parent);
		View_OptionButton ui = _instance.AddComponent<View_OptionButton>();
		ui.Init(parent, item, baseDepth, cellHeight, didTap);
		return ui;
	}

	public void Init(GameObject itemGO, OptionListItem item, int baseDepth, int cellHeight, Action<View_OptionButton> didTap)
	{
		this.Item = item;
		this.mDidTapEvent = didTap;

		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZETITLEUI);
		UIFont font = SDGraphics.LoadFont();

		UIImageButton button = Util.CreateJellyImageButton("Button", itemGO, atlas);
		// The drag-scroll component lets a drag that starts on the button still scroll the list.
		if(button.gameObject.GetComponent<UIDragScrollView>() == null)
		{
			button.gameObject.AddComponent<UIDragScrollView>();
		}
		Util.SetImageButtonInfo(button, item.ImageName, item.ImageName, item.ImageName, baseDepth + 1, Vector3.zero, Vector3.one);
		Util.AddImageButtonMessage(button, this.gameObject, "DidTap", UIButtonMessage.Trigger.OnClick);
		BoxCollider bc = button.gameObject.GetComponent<BoxCollider>();
		// The collider is cut to 75% of its height, for example 100 to 75, keeping the width.
		bc.size = new Vector3(bc.size.x, bc.size.y * 0.75f);
		if(string.IsNullOrEmpty(item.Status) == false)
		{
			UILabel role_status = Util.CreateLabel("Status", button.gameObject, font);
			// The label sits one depth above the button graphic, at (130, -5) inside the button.
			Util.SetLabelInfo(role_status, item.Status, button.target.depth + 1, Vector3.zero, 20, 0, 0, UIWidget.Pivot.Center);
			Util.SetLabelColor(role_status, TEXT_COLOR);
			role_status.gameObject.transform.localPosition = new Vector3(130, -5, 0);
			this.mStatus = role_status;
		}

		UISprite dummySprite = Util.CreateSprite("Dummy", itemGO, atlas);
		Util.SetSpriteInfo(dummySprite, "0", baseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		dummySprite.type = UIBasicSprite.Type.Sliced;
		// The backing sprite is 1.3 times the button width, so a 400-wide button gives 520. It is
		// cellHeight tall and drawn below the button at baseDepth.
		dummySprite.SetDimensions(((int)(button.target.width * 1.3)), cellHeight);
	}

	public void UpdateStatus(string status)
	{
		// mStatus exists only when the item had a non-empty Status in Init. Otherwise this call
		// has no label to set.
		this.mStatus.text = status;
	}

	private void OnDestroy()
	{
		this.Item = null;
		this.mDidTapEvent = null;
	}

	private void DidTap()
	{
		if(this.mDidTapEvent != null)
		{
			this.mDidTapEvent(this);
		}
	}
}
