/*
 * Maps a map's LayoutType to the matching LayoutInfo preset through a switch; any value outside
 * the five listed cases keeps the initial Layout1.
 */
using UnityEngine;

public static class MapInfoExtension
{
	/// <summary>マップ情報からレイアウト情報を取得</summary>
	public static LayoutInfo ToLayoutInfo( this MapInfo value )
	{
		LayoutInfo layout = LayoutInfo.Layout1;
		switch( value.LayoutType )
		{
		case LayoutType.LAYOUT1:
			layout = LayoutInfo.Layout1;
			break;
		case LayoutType.LAYOUT2:
			layout = LayoutInfo.Layout2;
			break;
		case LayoutType.LAYOUT3:
			layout = LayoutInfo.Layout3;
			break;
		case LayoutType.LAYOUT4:
			layout = LayoutInfo.Layout4;
			break;
		case LayoutType.LAYOUT5:
			layout = LayoutInfo.Layout5;
			break;
		}
		return layout;
	}
}
