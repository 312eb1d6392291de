/*
 * Shows a map row's mOutDispOffGroup only while the row is within 1200 units above or below the
 * list object, and calls SetActive only when that state changes.
 */
using UnityEngine;

public class MapSelectItemOutDispOff : MonoBehaviour {

	private View_MapSelectItem item;
	private bool isActived;
	private GameObject ListObject;

	public void Init( View_MapSelectItem item )
	{
		this.item = item;
		this.isActived = true;
		this.ListObject = transform.parent.parent.parent.gameObject;
	}

	void Update(){
		if( item == null ) return;
		if( ListObject == null ) return;
		Vector3 localPos = ListObject.transform.InverseTransformPoint( this.transform.position );
		bool active = (localPos.y < 1200) && (localPos.y > (-1200));
		
		if( isActived != active ){
			isActived = active;
			if( item.mOutDispOffGroup != null ){
				NGUITools.SetActive( item.mOutDispOffGroup.gameObject, active );
			}
		}
	}
}
