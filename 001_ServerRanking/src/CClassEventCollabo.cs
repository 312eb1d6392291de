using UnityEngine;
using System.Collections.Generic;

//-----------------------------------------------------------
/// LinkInfo
//-----------------------------------------------------------
public class LinkInfo : BaseEventData<LinkInfo>
{
	public LinkInfo()
	{
		ID = 0;
		StoryID = 0;
		Description = string.Empty;
		ButtonDescription = string.Empty;
		Url = string.Empty;
		ToDoType = string.Empty;
		RewardID = 0;
		AppID = 0;
	}
	public int ID { get; set; }					// サーバ側: No
	public int StoryID { get; set; }			// サーバ側: StoryNo
	public string Description { get; set; }		// サーバ側: LinkDesc
	public string ButtonDescription { get; set; }	// サーバ側: LinkBtnDesc
	public string Url { get; set; }				// サーバ側: LinkUrl
	public string ToDoType { get; set; }			// サーバ側: ToDoType
	/// <summary>
	/// RewardID and AppID are plain numbers here; nothing in these classes resolves them to an
	/// AppInfo or a reward.
	/// </summary>
	public int RewardID { get; set; }			// サーバ側: Reward
	public int AppID { get; set; }				// サーバ側: App_No
}

//-----------------------------------------------------------
/// AppInfo
//-----------------------------------------------------------
public class AppInfo : BaseEventData<AppInfo>
{
	public AppInfo()
	{
		AppName = string.Empty;
		StoreURL_Android = string.Empty;
		StoreURL_iOS = string.Empty;
		PackageName_Android = string.Empty;
		PackageName_iOS = string.Empty;
		RewardID = 0;
	}
	/// <summary>
	/// The constructor does not set ID, so it keeps the int default of 0.
	/// </summary>
	public int ID { get; set; }							// サーバ側: No
	public string AppName { get; set; }			// サーバ側: App
	public string StoreURL_Android { get; set; }	// サーバ側: StoreURL_A
	public string StoreURL_iOS { get; set; }		// サーバ側: StoreURL_i
	public string PackageName_Android { get; set; }	// サーバ側: PackageName_A
	public string PackageName_iOS { get; set; }	// サーバ側: PackageName_i
	public int RewardID { get; set; }					// サーバ側: Reward

	/// <summary>
	/// Always returns the Android package name; the iOS name is reachable only through
	/// PackageName_iOS.
	/// </summary>
	public string PackageName{ get{ return this.PackageName_Android; } }
}

//-----------------------------------------------------------
/// ShareInfo
//-----------------------------------------------------------
public class ShareInfo : BaseEventData<ShareInfo>
{
	public ShareInfo()
	{
		Description = string.Empty;
		URL = string.Empty;
		TwitterDescription = string.Empty;
		TwitterURL = string.Empty;
	}
	public string Description { get; set; }			// サーバ側: ShareDesc
	public string URL { get; set; }					// サーバ側: ShareUrl
	public string TwitterDescription { get; set; }	// サーバ側: TweetDesc
	public string TwitterURL { get; set; }			// サーバ側: TweetUrl
}

//-----------------------------------------------------------
/// CollaboInfo
//-----------------------------------------------------------
public class CollaboInfo : BaseEventData<CollaboInfo>
{
	public CollaboInfo()
	{
		Enable = false;
	}

	public bool Enable{ get; private set; }
	/// <summary>
	/// The constructor does not create the lists and sub-objects, so they stay null until assigned.
	/// </summary>
	public List<LinkInfo> linkList{ get; set; }
	public TodoInfo todoInfo{ get; set; }
	public List<AppInfo> appList{ get; set; }
	public ShareInfo shareInfo{ get; set; }

	/// <summary>
	/// リンクインフォー　１つを取得
	/// </summary>
	public LinkInfo GetLinkInfo(int ID)
	{
		// A linear scan that returns the first entry with a matching ID, so with duplicate IDs the
		// earliest entry wins. No match returns null.
		foreach( LinkInfo _linkInfo in this.linkList ){
			if( _linkInfo.ID == ID ){
				return _linkInfo;
			}
		}
		return null;
	}
}

public class TodoInfo : BaseEventData<TodoInfo>
{
	public TodoInfo()
	{
		// The list starts null; AddTodo creates it on first use, and GetToDo treats null as an
		// empty list.
		this.Todo = null;
		Description = string.Empty;
		RewardURL = string.Empty;
		ButtonDescription = string.Empty;
		ButtonIconSpriteName = string.Empty;
	}
	public List<Todo> Todo{ get; set; }							// Todo報酬リスト
	public string Description { get; set; }		// サーバ側: TodoDesc
	public string RewardURL { get; set; }		// サーバ側: TodoInfoLink
	public string ButtonDescription { get; set; }	// サーバ側: TodoInfoBtnDesc
	public string ButtonIconSpriteName { get; set; }	// サーバ側: TodoInfoBtnIconImage

	public void AddTodo(Todo data)
	{
		if( this.Todo == null ){
			this.Todo = new List<Todo>();
		}
		this.Todo.Add( data );
	}

	/// <summary>
	/// Todoタイプのデータ取得
	/// </summary>
	/// <returns>
	/// Todoデータリスト
	/// </returns>
	/// <param name='Type'>
	/// Todoタイプ
	/// </param>
	public List<Todo> GetToDo( string Type )
	{
		List<Todo> todoList = new List<Todo>();
		if( this.Todo == null ){
			return todoList;
		}

		foreach( Todo _toDo in this.Todo )
		{
			if( _toDo.Type.CompareTo(Type) == 0 )
			{
				todoList.Add( _toDo );
			}
		}
		return todoList;
	}
}

public class Todo : BaseEventData<Todo>
{
	public Todo()
	{
		ID = 0;
		Type = string.Empty;
		Description = string.Empty;
		Target = 0;
		IconSpriteName = string.Empty;
		ButtonIconSpriteName = string.Empty;
		BalloonSpriteName = string.Empty;
		LabelSpriteName = string.Empty;
		MoreInfo = string.Empty;
		MoreIcon = string.Empty;
	}
	public int ID { get; set; }					// サーバ側: No
	public string Type { get; set; }			// サーバ側: ToDoType
	public string Description { get; set; }		// サーバ側: ToDoDesc
	public int Target { get; set; }			// サーバ側: TargetNum
	public string IconSpriteName { get; set; }	// サーバ側: Image_Icon
	public string ButtonIconSpriteName { get; set; }	// サーバ側: Image_Btn
	public string BalloonSpriteName { get; set; }	// サーバ側: Image_Baloon
	public string LabelSpriteName { get; set; }	// サーバ側: Image_Label
	public string MoreInfo{ get; set; }			// サーバ側: MoreInfo
	public string MoreIcon{ get; set; }			// サーバ側: MoreInfoIcon
}
