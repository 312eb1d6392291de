/*
 * Tracks one season event's collaboration content: link stories, to-do goals, external rewards and
 * share text. Static settings come from the event's collabo info, and progress lives in the
 * collabo save object, so Init must run before any other call. A link entry is created by
 * DoneStory, marked rewarded by CheckLinkReward and advanced by CheckAppInstallReward;
 * CheckReserveRewardList then reports each pending reward to the server and marks it received.
 * To-do progress is pushed in through the UpdateToDo methods, then read by GetToDoSaveData and
 * compared with targets in CheckToDoComp. The post-log and event getters need
 * SetSeasonEvent3Dialog first.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class CollaboPackage : MonoBehaviour
{
	/// <summary>
	/// Stored as an int in each link save entry; CheckLinkReward only ever picks LINK or
	/// APP_INSTALL.
	/// </summary>
	public enum REWARD_KIND
	{
		TODO_COMPLETE,
		APP_INSTALL,
		LINK,
		ALT_TREASURE,
	}

	/// <summary>
	/// Built by CheckReserveRewardList; the description is null except for install links.
	/// </summary>
	public class ReserveReward
	{
		public ReserveReward( int id, string desc )
		{
			Id = id;
			Description = desc;
		}

		public int Id { get; private set; }
		public string Description { get; private set; }
	}

	CollaboInfo mCollaboInfo;
	TodoInfo mTodoInfo;
	CollaboSaveData mSave;
	/// <summary>
	/// Current progress per to-do type key ("SCORE", "STAR", story type names and so on); Init
	/// resets it to empty, and missing keys read as 0.
	/// </summary>
	Dictionary<string, int> mToDoCurrentValue;
	int mCollaboID;

	SeasonEvent3Dialog mSeasonEvent3Dialog;

	public void Init( SeasonEventInfo ev, CollaboSaveData csd )
	{
		mCollaboInfo = ev.collaboInfo;
		mTodoInfo = mCollaboInfo.todoInfo;
		mSave = csd;
		mToDoCurrentValue = new Dictionary<string, int>();
	}

	public void SetCollaboID( int collaboID ){
		mCollaboID = collaboID;
	}

	public int GetCollaboID(){
		return mCollaboID;
	}

	public LinkInfo GetLinkInfo( int collaboID )
	{
		return mCollaboInfo.GetLinkInfo( collaboID );
	}

	/// <summary>
	/// Uses the first link with a positive StoryID, rounded down to its hundred: StoryID 103 gives
	/// 100 and "COLLABO_100". With no such link the result is "COLLABO_000".
	/// </summary>
	public string GetFirstStoryName()
	{
		int mapNo = 0;
		foreach( LinkInfo link in mCollaboInfo.linkList )
		{
			if( link.StoryID > 0 )
			{
				mapNo = (link.StoryID / 100) * 100;
				break;
			}
		}

		return "COLLABO_" + mapNo.ToString("D3");
	}

	public string GetStoryName( int collaboID )
	{
		LinkInfo link = mCollaboInfo.GetLinkInfo( collaboID );

		if( link == null )
		{
			return string.Empty;
		}

		// D3 pads to three digits, so StoryID 7 gives "COLLABO_007".
		return "COLLABO_" + link.StoryID.ToString("D3");
	}

	public int GetStoryID( int collaboID )
	{
		LinkInfo link = mCollaboInfo.GetLinkInfo( collaboID );

		if( link == null )
		{
			return 0;
		}

		// Keeps the last two digits, so 103 gives 3.
		return link.StoryID % 100;
	}

	/// <summary>
	/// storyID is the link's 1-based position, or 0 for collaboID 0 or no match, and both shown
	/// numbers add one. With 3 links and a match at index 1, this shows 3 of 4; collaboID 0 shows 1
	/// of 4.
	/// </summary>
	public string GetStoryTitle( int collaboID )
	{
		int count = mCollaboInfo.linkList.Count;
		int storyID = 0;

		if ( collaboID == 0 ) 
		{
			storyID = 0;
		}
		else 
		{
			for( int i = 0; i < count; i++ )
			{
				if( mCollaboInfo.linkList[i].ID == collaboID )
				{
					storyID = i + 1;
					break;
				}
			}
		}

		return string.Format( Localization.Get( "Collabo_StoryTitle" ), storyID + 1, count + 1);
	}

	public string GetLinkDescription( int collaboID )
	{
		LinkInfo link = mCollaboInfo.GetLinkInfo( collaboID );

		if( link == null ) return null;

		return link.Description;
	}

	public string GetLinkButtonDescription( int collaboID )
	{
		LinkInfo link = mCollaboInfo.GetLinkInfo( collaboID );

		if( link == null ) return null;

		return link.ButtonDescription;
	}

	public string GetLinkURL( int collaboID )
	{
		LinkInfo link = mCollaboInfo.GetLinkInfo( collaboID );

		if( link == null ) return null;

		return link.Url;
	}

	public bool HasTodo()
	{
		if( mTodoInfo == null ) return false;
		if( mTodoInfo.Todo.Count == 0 ) return false;

		return true;
	}

	/// <summary>
	/// All outputs stay null when the link or to-do info is missing or no to-do type matches; the
	/// first matching to-do wins.
	/// </summary>
	public void GetTodoSpriteName( int collaboID, out string icon, out string buttonIcon, out string ballon, out string labe )
	{
		icon = null;
		buttonIcon = null;
		ballon = null;
		labe = null;

		LinkInfo link = mCollaboInfo.GetLinkInfo( collaboID );

		if( link == null ) return;
		if( mTodoInfo == null ) return;
		
		foreach( Todo td in mTodoInfo.Todo )
		{
			if( string.Compare( link.ToDoType, td.Type ) == 0 )
			{
				icon = td.IconSpriteName;
				buttonIcon = td.ButtonIconSpriteName;
				ballon = td.BalloonSpriteName;
				labe = td.LabelSpriteName;

				break;
			}
		}
	}

	public string GetTodoSpriteBallonName( int collaboID )
	{
		LinkInfo link = mCollaboInfo.GetLinkInfo( collaboID );

		if( link == null ) return null;
		if( mTodoInfo == null ) return null;

		foreach( Todo td in mTodoInfo.Todo )
		{
			if( string.Compare( link.ToDoType, td.Type ) == 0 )
			{
				return td.BalloonSpriteName;
			}
		}

		return null;
	}

	public void PushedCharm( int charmID )
	{
		mSave.PushedCharm( charmID );
	}

	public bool IsPushedCharm( int charmID )
	{
		return mSave.IsPushedCharm( charmID );
	}

	/// <summary>
	/// Grants the reward only when the link has no save entry or its CheckLink is false, so repeat
	/// calls after a grant do nothing.
	/// </summary>
	public void CheckLinkReward( int collaboID )
	{
		bool isReward = false;

		if( !mSave.LinkData.ContainsKey( collaboID ) )
		{
			isReward = true;
		}
		else
		{
			if( !mSave.LinkData[ collaboID ].CheckLink() )
			{
				isReward = true;
			}
		}

		if( isReward )
		{
			LinkInfo link = mCollaboInfo.GetLinkInfo( collaboID );

			REWARD_KIND kind = REWARD_KIND.LINK;
			bool clear = true;

			// Install links get APP_INSTALL with clear false, so they skip the story clear count
			// here; CheckAppInstallReward counts them later.
			if( link.ToDoType == "INSTALL" )
			{
				kind = REWARD_KIND.APP_INSTALL;
				clear = false;
			}

			if( clear )
			{
				if( !string.IsNullOrEmpty( link.ToDoType ) )
				{
					mSave.AddToDoStoryClearCount( link.ToDoType );
				}
			}

			// The entry is replaced by a new one rather than changed in place.
			if( !mSave.LinkData.ContainsKey( collaboID ) )
			{
				mSave.LinkData.Add( collaboID, new LinkSaveData( true, true, clear, false, (int)kind, link.RewardID ) );
			}
			else
			{
				mSave.LinkData[ collaboID ] = new LinkSaveData( true, true, clear, false, (int)kind, link.RewardID );
			}

			GameMain.Instance.Save();
		}
	}

	/// <summary>
	/// Keys are the AppIDs of install links whose reward has already been received.
	/// </summary>
	public Dictionary<int,bool> CheckInstalledApp()
	{
		Dictionary<int,bool> appList = new Dictionary<int,bool>();

		foreach( KeyValuePair<int, LinkSaveData> pair in mSave.LinkData )
		{
			if( !pair.Value.CheckReceive() ) continue;

			LinkInfo linkInfo = mCollaboInfo.GetLinkInfo( pair.Key );
			if( linkInfo == null ) continue;

			if( linkInfo.ToDoType == "INSTALL" )
			{
				appList.Add( linkInfo.AppID, true );
			}
		}

		return appList;
	}

	/// <summary>
	/// Looks only at linked install entries whose action is not yet done. If a received entry
	/// shares the same AppID, the entry is marked done and received without counting. Otherwise the
	/// device is asked whether the package is installed. Nothing is saved here.
	/// </summary>
	public void CheckAppInstallReward()
	{
		Dictionary<int,bool> installed = CheckInstalledApp();

		foreach( KeyValuePair<int, LinkSaveData> pair in mSave.LinkData )
		{
			if( !pair.Value.CheckLink() ) continue;
			if( pair.Value.CheckAction() ) continue;

			LinkInfo linkInfo = mCollaboInfo.GetLinkInfo( pair.Key );
			if( linkInfo == null ) continue;

			if( linkInfo.ToDoType != "INSTALL" ) continue;

			if( installed.ContainsKey( linkInfo.AppID ) )
			{
				pair.Value.DoAction();
				pair.Value.DoReceive();

				continue;
			}

			// 新規インストールでも、起動前なら報酬を受け取れる
			foreach( AppInfo app in mCollaboInfo.appList )
			{
				if( app.ID != linkInfo.AppID ) continue;
				if( JALTAROUnity.checkInstalledPackage( app.PackageName ) )
				{
					pair.Value.DoAction();

					// ToDoの達成
					mSave.AddToDoStoryClearCount( "INSTALL" );
				}
			}
		}
	}

	public List<ReserveReward> CheckReserveRewardList( SeasonEventInfo _ev, Event3SaveData s_data )
	{
		List<ReserveReward> rewardList = new List<ReserveReward>();

		foreach( KeyValuePair<int, LinkSaveData> pair in mSave.LinkData )
		{
			// Only entries flagged by CheckNoticeReward that have a nonzero RewardID are reported.
			if( !pair.Value.CheckNoticeReward() ) continue;

			LinkInfo linkInfo = mCollaboInfo.GetLinkInfo( pair.Key );
			if( linkInfo == null ) continue;

			if( linkInfo.RewardID == 0 ) continue;

			string description = null;
			// The server link type is 1 for install links and 2 for all others.
			int link_type = 2;
			if( linkInfo.ToDoType == "INSTALL" )
			{
				description = Localization.Get( "Collabo_AppInstallReword" );
				link_type = 1;
			}

			int eventId = _ev.eventBaseInfo.Id;
			int linkId = linkInfo.ID;
			int eventStar = s_data.GetTotalStar();
			int stage = GameMain.Instance.mPlayer.CurrentLevel;
			int heart = GameMain.Instance.mPlayer.LifeCount;
			int totalStars = GameMain.Instance.mPlayer.TotalStarts;
			ServerCram.CollaboReward( eventId, linkId, link_type, eventStar, stage, heart, totalStars, null );

			rewardList.Add( new ReserveReward( linkInfo.RewardID, description ) );

			// Marks the entry received so the same reward is not reported again.
			pair.Value.DoReceive();
		}

		return rewardList;
	}

	public bool ShowStoryTutorial()
	{
		return !mSave.StoryTutorialDone;
	}

	public void DoneStoryTutorial()
	{
		mSave.StoryTutorialDone = true;

		GameMain.Instance.Save();
	}

	/// <summary>
	/// Any save entry counts, whatever its flags.
	/// </summary>
	public bool IsDoneStory( int collaboID )
	{
		if( !mSave.LinkData.ContainsKey( collaboID ) )
		{
			return false;
		}

		return true;
	}

	public void DoneStory( int collaboID )
	{
		if( !mSave.LinkData.ContainsKey( collaboID ) )
		{
			// Adds an entry only when none exists, so entries that already carry reward flags are
			// kept.
			mSave.LinkData.Add( collaboID, new LinkSaveData( true ) );

			GameMain.Instance.Save();
		}
	}

	public bool ShowToDoTutorial()
	{
		if( !HasTodo() ) return false;

		return !mSave.TutorialDone;
	}

	public void DoneToDoTutorial()
	{
		mSave.TutorialDone = true;

		GameMain.Instance.Save();
	}

	/// <summary>
	/// True when any to-do save entry has an achievement to announce, or when every to-do is clear
	/// and the complete effect has not been shown yet.
	/// </summary>
	public bool NoticeToDoAchievement()
	{
		if( mTodoInfo == null ) return false;
		TodoSaveData saveData;
		int currentValue;
		
		
		foreach( Todo todo in mCollaboInfo.todoInfo.Todo )
		{
			saveData = GetToDoSaveData( todo.ID, out currentValue );

			if( saveData != null )
			{
				if( saveData.NoticeAchievement() )
				{
					return true;
				}
			}
		}
		
		if (ShowToDoCompleteEffect() && IsCompToDo())
		{
			return true;
		}
		
		return false;
		
	}
	
	/// <summary>
	/// To-dos with no save entry are skipped, so an empty save counts as complete.
	/// </summary>
	public bool IsCompToDo()
	{
		TodoSaveData saveData;
		int currentValue;
		
		foreach( Todo todo in mCollaboInfo.todoInfo.Todo )
		{
			saveData = GetToDoSaveData( todo.ID, out currentValue );

			if ( saveData != null )
			{
				if( !saveData.IsClear() ) 
				{
					return false;
				}
			}	
			
		}

		return true;
	}

	/// <summary>
	/// Sets Clear once progress reaches the target and never unsets it; for example, a target of 5
	/// with STAR at 5 clears. Progress must be pushed through the UpdateToDo methods first, or it
	/// reads as 0.
	/// </summary>
	public void CheckToDoComp()
	{
		if( mTodoInfo == null ) return;
		TodoSaveData saveData;
		int currentValue;

		foreach( Todo todo in mCollaboInfo.todoInfo.Todo )
		{
			saveData = GetToDoSaveData( todo.ID, out currentValue );

			if( saveData != null )
			{
				if( currentValue >= todo.Target )
				{
					saveData.Clear = true;
				}
			}
		}
	}

	public bool ShowToDoCompleteEffect()
	{
		if( !HasTodo() ) return false;

		return !mSave.ToDoCompleteDone;
	}

	public void DoneToDoCompleteEffect()
	{
		mSave.ToDoCompleteDone = true;

		GameMain.Instance.Save();
	}

	public void UpdateToDoScore( int value )
	{
		mToDoCurrentValue[ "SCORE" ] = value;
	}

	public void UpdateToDoCombo()
	{
		// Takes the saved max combo instead of a passed value.
		mToDoCurrentValue[ "COMBO" ] = mSave.MaxCombo;
	}

	public void UpdateToDoStage( int value )
	{
		mToDoCurrentValue[ "STAGE" ] = value;
	}

	public void UpdateToDoStar( int value )
	{
		mToDoCurrentValue[ "STAR" ] = value;
	}

	public void UpdateToDoTreasure( int value )
	{
		mToDoCurrentValue[ "TREASURE" ] = value;
	}

	public void UpdateToDoStory()
	{
		// Copies each story clear count under its to-do type key, overwriting earlier values.
		foreach( KeyValuePair<string, int > pair in mSave.ToDoStoryClearCount )
		{
			mToDoCurrentValue[ pair.Key ] = pair.Value;
		}
	}

	/// <summary>
	/// Returns the configured list itself, or a new empty list when there is no to-do info.
	/// </summary>
	public List<Todo> GetToDoList()
	{
		if( mTodoInfo == null )
		{
			return new List<Todo>();
		}
		return mTodoInfo.Todo;
	}

	/// <summary>
	/// Returns the first save entry with a matching id, and reads its progress by that entry's
	/// Type. Returns null and 0 when no entry matches.
	/// </summary>
	public TodoSaveData GetToDoSaveData( int id, out int currentValue )
	{
		TodoSaveData sve = null;
		currentValue = 0;

		foreach( TodoSaveData svtd in mSave.TodoData )
		{
			if( svtd.Id == id ) 
			{
				sve = svtd;
				if( !mToDoCurrentValue.TryGetValue( svtd.Type, out currentValue ) )
				{
					// ストーリーをやっていない時
					currentValue = 0;
				}
				break;
			}
		}

		return sve;
	}

	public string GetExternalRewardDesc()
	{
		return mTodoInfo.Description;
	}

	public string GetExternalButtonIcon()
	{
		return mTodoInfo.ButtonIconSpriteName;
	}

	public string GetExternalButtonDesc()
	{
		return mTodoInfo.ButtonDescription;
	}

	public string GetExternalRewardURL()
	{
		if( mTodoInfo == null )
		{
			return null;
		}
		else
		{
			return mTodoInfo.RewardURL;
		}
	}

	/// <summary>
	/// Returns true and saves only the first time; later calls return false.
	/// </summary>
	public bool GetExternalRewardGift()
	{
		if( mSave.HasExternalReward() ) 
		{
			return false;
		}

		mSave.GetExternalReward();

		GameMain.Instance.Save();

		return true;
	}

	public void SetSeasonEvent3Dialog( SeasonEvent3Dialog se3d)
	{
		mSeasonEvent3Dialog = se3d;
	}

	public void GetPostMessage( SNS kind, out string message, out string URL )
	{
		ShareInfo shareInfo = mCollaboInfo.shareInfo;

		if( kind == SNS.Twitter )
		{
			// A newline is appended only for Twitter.
			message = shareInfo.TwitterDescription + "\n";
			URL = shareInfo.TwitterURL;
		}
		else
		{
			message = shareInfo.Description;
			URL = shareInfo.URL;
		}
	}

	public void GetPostLogParam( out int _evt_id, out int _map_no, out int _place, out int _story_no, out int _evt_stars, out int _cur_stage, out int _heart,  out int _stars )
	{
		_evt_id     = mSeasonEvent3Dialog.GetEventID();
		_map_no     = mSeasonEvent3Dialog.GetMapNo();
		_place      = mSeasonEvent3Dialog.GetPostPlace();
		_story_no   = mSeasonEvent3Dialog.GetStoryNo();
		_evt_stars  = mSeasonEvent3Dialog.GetEventTotalStar();

		_cur_stage  = GameMain.Instance.mPlayer.CurrentLevel;
		_heart      = GameMain.Instance.mPlayer.LifeCount;
		_stars      = GameMain.Instance.mPlayer.TotalStarts;
	}

	public int GetEventID()
	{
		return mSeasonEvent3Dialog.GetEventID();
	}

	public int GetEventTotalStar()
	{
		return mSeasonEvent3Dialog.GetEventTotalStar();
	}
}
