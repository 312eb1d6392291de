/*
 * Switches between tabs that each pair an image button with an optional content object. Tabs are
 * indexed in the order AddTab is called. ChangeTab shows the chosen tab's content, swaps its
 * button to the active sprite and raises its depth by one, and reverts every other tab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SimpleTabController
{
	public int NowTab { get; private set; }

	private class TabData
	{
		public int Index;
		public UIImageButton Tab;
		public GameObject Contents;
		public int BaseDepth;
		public string ActivedImageNo;
		public string InActivedImageNo;

		public TabData(int index, UIImageButton tab, GameObject contents, int baseDepth, string activedImageNo, string inActivedImageNo)
		{
			Index = index;
			Tab = tab;
			Contents = contents;
			BaseDepth = baseDepth;
			ActivedImageNo = activedImageNo;
			InActivedImageNo = inActivedImageNo;
		}
	}

	private List<TabData> tabs;

	public SimpleTabController()
	{
		NowTab = 0;
		tabs = new List<TabData>();
	}

	// タブとコンテンツを追加。メソッドの呼び出し順がタブの順に対応する。
	public void AddTab(UIImageButton tab, GameObject contents, int baseDepth, string activedImageNo, string inActivedImageNo)
	{
		// The new tab's index is the count before adding, so the first tab is 0.
		int index = tabs.Count;
		tabs.Add(new TabData(index, tab, contents, baseDepth, activedImageNo, inActivedImageNo));
	}

	// タブ切り替え処理
	public void ChangeTab(int index)
	{
		// An index outside the added tabs throws from the list indexer.
		ChangeTab(tabs[index].Tab.gameObject);
	}

	// タブ切り替え処理
	public void ChangeTab(GameObject go)
	{
		// If go matches no tab, every tab is set inactive and NowTab keeps its value; NowTab
		// changes only when the matched tab has contents.
		foreach(var tab in tabs)
		{
			if ( go == tab.Tab.gameObject)
			{
				// 選択タブに紐づくコンテンツを表示
				if (tab.Contents != null)
				{
					NGUITools.SetActive(tab.Contents, true);
					NowTab = tab.Index;
				}

				// タブに対応する画像に変更
				Util.SetImageButtonGpathic(tab.Tab, tab.ActivedImageNo, tab.ActivedImageNo, tab.ActivedImageNo);
				tab.Tab.target.depth = tab.BaseDepth + 1;
			}
			else
			{
				// 選択タブ以外に紐づくものは非表示
				if (tab.Contents != null)
				{
					NGUITools.SetActive(tab.Contents, false);
				}

				Util.SetImageButtonGpathic(tab.Tab, tab.InActivedImageNo, tab.InActivedImageNo, tab.InActivedImageNo);
				tab.Tab.target.depth = tab.BaseDepth;
			}
		}
	}
}
