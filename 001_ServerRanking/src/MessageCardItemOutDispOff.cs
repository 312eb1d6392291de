/*
 * Each frame, measures the row's height in the local space of its list root. It hides the row's
 * mOutDispOffGroup while the row is more than 1200 units above or below that root, and shows it
 * again when the row comes back. SetActive is called only when this state changes.
 */
using UnityEngine;
public class MessageCardItemOutDispOff : MonoBehaviour
{
	// 画面表示するゲームオブジェクトを設定
	// ほかは表示しない感じで
	private View_MessageCardItem	item;

	private bool isActived;		// 起動してるか

	private GameObject ListObject;

    public void Init(View_MessageCardItem item)
	{
		this.item = item;
		this.isActived = true;

		// スクロールリストの親を取得する
		ListObject = transform.parent.parent.parent.gameObject;
	}

	// Update is called once per frame
	private void Update()
	{
		if( item == null )
		{
			return;
		}

		if (ListObject == null)
		{
			return;
		}

		// アイテムのスクリーン位置を正として、相対点がどこにあるか
		var temp = ListObject.transform.InverseTransformPoint (transform.position);

		// 画面外なら非アクティブにする
		bool flag = temp.y < 1200 && temp.y > -1200;
		if( isActived != flag )
		{
			isActived = flag;
			if( item.mOutDispOffGroup != null ) { NGUITools.SetActive( item.mOutDispOffGroup.gameObject, flag ); }
		}
	}
}
