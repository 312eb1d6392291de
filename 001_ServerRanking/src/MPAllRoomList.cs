/*
 * Builds a list of multiplayer room rows. Callers fill a List<MPRoomItem> through MakeAddItem and
 * pass it to Make2, which creates a GameObject holding this component and copies in the position,
 * depth, size and message target. The overridden CreateItem then draws one row per item. A BLANK
 * entry gets only the background board; a ROOM entry gets a character icon, a rule icon with a
 * stage caption, the host name, optional booster and friend markers, and a join button that sends
 * OnRoomPushedFromList to the target object.
 */
using UnityEngine;
using System.Collections.Generic;

public class MPAllRoomList : MPRoomList
{

	public MPAllRoomList(){}

	//※作成関数側(MakeAddItem)でデータを追加し、本生成関数で1行ごとの情報に仕上げる。
	public static MPAllRoomList Make2(
	 GameObject _parent
	,GameObject _messageTagetGO 
	,JALTAROImage _eventAtlas 
	,List<MPRoomItem> _items
	,float _posX
	,float _posY
	,int _baseDepth
	,float _w
	,float _h
	,int _sortingOrder = 300
	,int _listDepth = 0)
	{
		GameObject go = Util.CreateGameObject("MPALLRoomList",_parent);

		MPAllRoomList s = go.AddComponent<MPAllRoomList>();

		s.items = _items;

		s.posX = _posX;
		s.posY = _posY;
		s.mBaseDepth = _baseDepth;
		s.messageTagetGO = _messageTagetGO;
		s.eventAtlas = _eventAtlas;
		// A width or height of zero or less falls back to the default. For example, _w = 0 uses
		// DEFAULT_LIST_WIDTH, while _w = 480 is kept.
		s.LIST_WIDTH = (_w > 0)?_w:DEFAULT_LIST_WIDTH;
		s.LIST_HEIGHT = (_h > 0)?_h:DEFAULT_LIST_HEIGHT;
		s.mSortingOrder = _sortingOrder;
		s.mListDepth = _listDepth;
		return s;
	}

	public static void MakeAddItem(List<MPRoomItem> _tgList
	, NetworkManager.ROOMDATA _roomdata
	, bool _isFriend , SeasonEvent4Dialog.RULE _rule, int _dispStageNumber)
	{
		MPRoomItem mi = new MPRoomItem();
		// A null _roomdata still adds an entry, a BLANK placeholder, so the list always gains
		// exactly one item per call; the other arguments are then ignored.
		if(_roomdata != null)
		{
			mi.kind = MPRoomItem.KIND.ROOM;
			mi.roomData = _roomdata;
			mi.isFriend = _isFriend;
			mi.rule = _rule;
			mi.dispStageNumber = _dispStageNumber;
		}else
		{
			mi.kind = MPRoomItem.KIND.BLANK;
		}
		_tgList.Add(mi);
	}

	/// <summary>
	/// Each row reserves 200 units, while the board drawn in CreateItem is 195 high, which leaves a
	/// small gap between rows.
	/// </summary>
	protected override int GetCellHeight() { return 200; }
	/// <summary>
	/// Every item gets the sliced board, and only ROOM items get content, all positioned from the
	/// board's half width and half height.
	/// </summary>
	protected override void CreateItem(GameObject itemGO, int index, MPRoomItem item, MPRoomItem lastItem)
	{
		//Board
		JALTAROImage atlas = SDGraphics.LoadImage( Res.IMAGE.HUD );
		UIFont font = SDGraphics.LoadFont();
		
		UISprite sprite = Util.CreateSprite("Board", itemGO, atlas);
		Util.SetSpriteInfo(sprite, "149", mBaseDepth+1
						, new Vector3(-10.0f,0.0f) , Vector3.one, false, UIWidget.Pivot.Center );
		sprite.type = UIBasicSprite.Type.Sliced;
		sprite.SetDimensions(470,195);
		UISprite Board = sprite;
		
		if(item.kind == MPRoomItem.KIND.ROOM)
		{
			string tag;
			UILabel lb;
			
			//キャラクターアイコン
			JALTAROImage icon_atlas = SDGraphics.LoadImage( Res.GetCompanionAtrasType(item.roomData.characterIndex) );
			sprite = Util.CreateSprite("Icon", itemGO, icon_atlas);
			// Places the icon in the board's lower left. With the 470x195 board and integer
			// halves, x = -235 + 80 = -155 and y = -97 + 75 = -22. characterIndex must be a valid
			// index into mCompanionData.
			Util.SetSpriteInfo(sprite, SingletonMonoBehaviour<GameMain>.Instance.mCompanionData[item.roomData.characterIndex].iconName, mBaseDepth+2
							, new Vector3((float)(-Board.width/2 + 65 + 15),(float)(-Board.height/2 + 65 + 10),0)
							, new Vector3(1.1f,1.1f,1), false, UIWidget.Pivot.Center );
			UISprite Icon = sprite;
			
			string sprName_rule = string.Empty;
			switch(item.rule)
			{
				// An unknown rule falls through to the JELLY sprite, as it does in GetStageString.
				default:
				case SeasonEvent4Dialog.RULE.JELLY:
					sprName_rule = "168";//ジェリー
					break;
				case SeasonEvent4Dialog.RULE.COLLECT:
					sprName_rule = "169";//お菓子
					break;
				case SeasonEvent4Dialog.RULE.HEART:
					sprName_rule = "167";//HP
					break;
			}
			
			//ルール
			sprite = Util.CreateSprite("RuleIcon", itemGO, eventAtlas);
			Util.SetSpriteInfo(sprite, sprName_rule, mBaseDepth+2
							, new Vector3((float)(-Board.width/2 + 45)
										,(float)(Board.height/2 - 30)
											  ,0)
							, new Vector3(0.5f,0.5f,1), false, UIWidget.Pivot.Center );
			lb = Util.CreateLabel("RoomName", itemGO, font);
			Util.SetLabelInfo(lb, GetStageString(item.rule, item.dispStageNumber), mBaseDepth+2
							, new Vector3((float)(-Board.width/2 + 45 + 30),(float)(Board.height/2 - 30)
											  							   ,0)
							, 24, 0,0, UIWidget.Pivot.Left);
			lb.color = Def.DEFAULT_MESSAGE_COLOR;
			lb.overflowMethod = UILabel.Overflow.ShrinkContent;
			// The caption is the board width minus 50 wide, so 420 on the 470 board, and
			// ShrinkContent scales long text down so it stays inside.
			lb.SetDimensions(Board.width - 50,24);

			//開始者
			lb = Util.CreateLabel("Name", itemGO, font);
			Util.SetLabelInfo(lb, item.roomData.nickname, mBaseDepth+2
							, new Vector3((float)(-Board.width/2 + Icon.width + 50), (float)(Board.height/2 - 74)
											  							   ,0)
							, 28, 0,0, UIWidget.Pivot.Left);
			lb.color = Def.DEFAULT_MESSAGE_COLOR;
			lb.overflowMethod = UILabel.Overflow.ShrinkContent;
			lb.SetDimensions(240, 28);
			
			//ブースターアイコン付加
			if( item.roomData.mBoosterKind != (int)Def.BOOSTER_KIND.NONE )
			{
				string sprName_booster = string.Empty;
				switch( (Def.BOOSTER_KIND)item.roomData.mBoosterKind )
				{
				default:
				case Def.BOOSTER_KIND.MP_POINTUP2:
					sprName_booster = "62";
					break;
				case Def.BOOSTER_KIND.MP_POINTUP3:
					sprName_booster = "64";
					break;
				case Def.BOOSTER_KIND.MP_POINTUP5:
					sprName_booster = "66";
					break;
				}
				// An extra holder under the icon carries the 0.45 scale and the pulse, so the icon
				// itself is untouched. The holder is centred on the icon's right edge and lowered
				// by half the scaled sprite height, which lines the badge's top up with the icon's
				// top.
				GameObject bi_go = Util.CreateGameObject("iconpt", Icon.gameObject);
				bi_go.transform.localScale = new Vector3(0.45f,0.45f,1);
				sprite = Util.CreateSprite("UseBoosterIcon", bi_go, eventAtlas);
				Util.SetSpriteInfo(sprite, sprName_booster, mBaseDepth+3
								, Vector3.zero
								, Vector3.one, false, UIWidget.Pivot.Center );
				bi_go.transform.localPosition = new Vector3(Icon.width/2
															,Icon.height/2 - (sprite.height/2)*bi_go.transform.localScale.y
															,0);
				// Tweens the holder's scale toward 0.47 with ping-pong looping over 0.5 s, giving
				// a steady slight pulse.
				TweenUtil.ScaleTo(bi_go,new Vector3(0.47f,0.47f,0),iTween.EaseType.easeInOutSine,iTween.LoopType.pingPong,0.5f);
			}
			
			if(item.isFriend)
			{
				sprite = Util.CreateSprite("fbicon", Board.gameObject, eventAtlas);
				Util.SetSpriteInfo(sprite, "166", mBaseDepth+3
								, new Vector3((float)(Board.width/2),(float)(Board.height/2)
													  ,0)
								, Vector3.one, false, UIWidget.Pivot.TopRight );
			}
			
			//ゲスト参加許可
			bool enable = true;
			//文言
			tag = "170";//「今すぐ参加」
			
			//中からひいた時は参加させない
			if( SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LastInfiniteLife )
			{
				// The caption changes and the button is disabled, so it cannot be pressed.
				tag = "219";//「中からは参加できない」
				enable = false;
			}
			
			UIImageButton JoinButton = Util.CreateJellyImageTextButton("JoinButton", itemGO, eventAtlas);
			Util.SetImageButtonInfo( JoinButton, tag
									, tag
									, tag
									, mBaseDepth+2
									, new Vector3((float)(Board.width/2 -150)
													,(float)(-Board.height/2 + 50)
													 ,0)
									, Vector3.one
									);
			// The button is kept on the item so whoever holds the list can reach it later;
			// SetButtonEnable applies the LastInfiniteLife decision now.
			item.button = JoinButton.gameObject.GetComponent<JellyImageButton>();
			item.button.SetButtonEnable(enable);
			Util.AddImageButtonMessage(JoinButton, messageTagetGO, "OnRoomPushedFromList", UIButtonMessage.Trigger.OnClick );
		}else
		{

		}
	}

	/// <summary>
	/// ルールに対する文章
	/// </summary>
	/// <returns>The stage string.</returns>
	/// <param name="_rule">Rule.</param>
	public string GetStageString(SeasonEvent4Dialog.RULE _rule, int dispStageNumber= 0)
	{
		string returnStr = string.Empty;
		switch(_rule)
		{
			default:
			case SeasonEvent4Dialog.RULE.JELLY:
				returnStr = Localization.Get( "MultiLevelInfo Title Jelly" );
				break;
			case SeasonEvent4Dialog.RULE.COLLECT:
				returnStr = Localization.Get( "MultiLevelInfo Title Collect" );
				break;
			case SeasonEvent4Dialog.RULE.HEART:
				returnStr = Localization.Get( "MultiLevelInfo Title Heart" );
				break;
		}
		// Folds the stage number into 1 to 4. Values 1 to 4 map to themselves, 5 gives 4 % 4 + 1 =
		// 1, and 7 gives 3. With the default 0, the C# remainder of -1 is -1, so the course shown
		// is 0.
		return returnStr +" "+ string.Format(Localization.Get( "MultiLevelInfo Title Cource" ) , (dispStageNumber-1)%4+1);
	}

}//public class MPAllRoomList
