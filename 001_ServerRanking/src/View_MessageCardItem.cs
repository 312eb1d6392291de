/*
 * One row of the message-card list. Create instantiates the row prefab under the given cell object
 * and passes the item, depth and tap callback to Init. Start waits until Item is set, registers
 * atlases, raises each child widget's depth by the base depth, and fills in the title, time and
 * icon from the message-card data for the item's kind. DidTapIcon passes the row to the tap
 * callback supplied by the list.
 */
using System;
using System.Collections;
using UnityEngine;
using SelvanoLib.Unity;

public class View_MessageCardItem : UIController
{

	/// <summary>
	/// ページ格納
	/// </summary>
	public MessageCardListItem Item;

	/// <summary>
	/// ウィンドウ奥行
	/// </summary>
	private int mBaseDepth;

	/// <summary>
	/// 項目が押された時のコールバック
	/// </summary>
	private Action<View_MessageCardItem> mDidTapEvent;

	/// <summary>
	/// 詳細ボタン
	/// </summary>
	public UIImageButton mReadButton;	// ボタン
	public UILabel mTitle;
	public UILabel mTime;
	public UISprite mIcon;

	/// <summary>
	/// 画面外消すリストの親
	/// </summary>
	public GameObject mOutDispOffGroup;


	/// <summary>
	/// アイコン作成時の初期化
	/// </summary>
	public static View_MessageCardItem Create(
		GameObject parent, MessageCardListItem item,
		int baseDepth, int cellHeight, GameObject itemPrefab,
		Action<View_MessageCardItem> didTap
	)
	{
		GameObject MessageCardItemGo = null;

		MessageCardItemGo = GameObject.Instantiate(itemPrefab) as GameObject;
		MessageCardItemGo.transform.SetParent(parent.transform, false);

		var scriptTarget = MessageCardItemGo.GetComponent<View_MessageCardItem>();
		// Init runs in the same call as Instantiate, so Start, which runs later, normally finds
		// Item already set.
		scriptTarget.Init (parent, item, baseDepth, cellHeight, didTap);

		Vector3 temp = MessageCardItemGo.transform.localPosition;
		MessageCardItemGo.transform.localPosition = temp;

		return scriptTarget;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(GameObject itemGO, MessageCardListItem item, int baseDepth, int cellHeight, Action<View_MessageCardItem> didTap)
	{
		Item = item;
		mDidTapEvent = didTap;
		mBaseDepth = baseDepth;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public IEnumerator Start()
	{
		//Itemのロード待ち
		while (Item == null) {
			yield return null;
		}

		RegistAtlasToSDGraphics();

		//表示初期化
		InitDisp();

	}

	private void InitDisp() {
		//アトラスの階層
		UIWidget[] widgets = GetComponentsInChildren<UIWidget> ();
		// This adds the base depth on top of each prefab depth; for example, a widget at 3 with a
		// base of 20 becomes 23. Start runs this once.
		foreach (var widget in widgets) {
			widget.depth += mBaseDepth;
		}

		Init ();
	}

	/// <summary>
	/// ゲーム中テキストの代入
	/// </summary>
	private void Init ()
	{
		int kind = Item.Kind;
		// Data must exist for every kind placed in the list, because the fields below are read
		// from msgdata without a null check.
		MessageCardData msgdata = SingletonMonoBehaviour<GameMain>.Instance.GetMessageCardData (kind);

		mTitle.text = msgdata.Title;
		mTime.text = msgdata.DispTime;
		Util.SetSpriteImageName(this.mIcon, msgdata.Icon.ToString(), Vector3.one, false);

	}


	private void OnDestroy()
	{
		// The item and callback references are cleared when the row is destroyed.
		Item = null;
		mDidTapEvent = null;
	}

	/// <summary>
	/// タップしたら呼ばれる
	/// </summary>
	private void DidTapIcon()
	{
		// A row without a callback ignores taps.
		if( mDidTapEvent != null ) { mDidTapEvent( this ); }
	}
}
