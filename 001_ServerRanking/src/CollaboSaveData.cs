using System;
using System.Collections.Generic;

public class TodoSaveData
{
	public int Id { get; private set; }
	public string Type { get; private set; }
	public int Value { get; private set; }
	public int Target { get; private set; }
	public bool Clear { get; set; }
	// 感謝の表明をしたかどうか
	public bool Achievement { get; set; }

	public TodoSaveData()
	{
		Id = 0;
		Type = string.Empty;
		Value = 0;
		Target = 0;
		Clear = false;
		Achievement = false;
	}

	/// <summary>
	/// Copies identity and Target from the definition; progress starts at zero and uncleared.
	/// </summary>
	public TodoSaveData(Todo todo)
	{
		Id = todo.ID;
		Type = todo.Type;
		Value = 0;
		Target = todo.Target;
		Clear = false;
		Achievement = false;
	}
	
	public void SetAchievement()
	{
		Achievement = true;
	}

	/// <summary>
	/// True only in the state Clear true and Achievement false, that is, cleared but not yet
	/// acknowledged. SetAchievement ends that state.
	/// </summary>
	public bool NoticeAchievement()
	{
		bool need = false;
		if (Clear && !Achievement)
		{
			need = true;
		}
		return need;
	}
	
	public bool IsClear() {
		return Clear;
	}
	
	public void ResetData() {
		Clear = false;
		Achievement = false;
	}
	
	public void ClearData() {
		Clear = true;
		Achievement = false;
	}

	/// <summary>
	/// The record is a short, Id, Type, Value, Target, Clear and then Achievement; Deserialize
	/// reads them back in the same order.
	/// </summary>
	public void Serialize(JALTAROBinaryWriter data)
	{
		data.WriteShort(1560);
		data.WriteInt(Id);
		data.WriteUTF(Type);
		data.WriteInt(Value);
		data.WriteInt(Target);
		data.WriteBool(Clear);
		data.WriteBool(Achievement);
	}

	public static TodoSaveData Deserialize(JALTAROBinaryReader data, int reqVersion)
	{
		TodoSaveData todo = new TodoSaveData();

		data.ReadShort();
		todo.Id = data.ReadInt();
		todo.Type = data.ReadUTF();
		todo.Value = data.ReadInt();
		todo.Target = data.ReadInt();
		todo.Clear = data.ReadBool();
		todo.Achievement = data.ReadBool();
		return todo;
	}
}

/// <summary>
/// Flags for one link reward. CheckNoticeReward is true only when DoLink and Action are set and
/// Notice is not, that is, a reward that is earned but not yet received.
/// </summary>
public class LinkSaveData
{
	private bool DoView;
	private bool DoLink;
	private bool Action;
	private bool Notice;

	private int RewardKind;
	private int RewardId;

    public LinkSaveData()
	{
		DoView = false;
		DoLink = false;
		Action = false;
		Notice = false;

		RewardKind = 0;
		RewardId = 0;
	}
	public LinkSaveData(bool doView)
	{
		DoView = doView;
		DoLink = false;
		Action = false;
		Notice = false;

		RewardKind = 0;
		RewardId = 0;
	}

	public LinkSaveData(bool doView, bool doLink, bool action, bool notice, int rewardKind, int rewardId)
	{
		DoView = doView;
		DoLink = doLink;
		Action = action;
		Notice = notice;

		RewardKind = rewardKind;
		RewardId = rewardId;
	}

	public bool CheckNoticeReward()
	{
		if (!DoLink) return false;
		if (!Action) return false;
		if (Notice) return false;
		return true;
	}

	public bool CheckView()
	{
		return DoView;
	}

	public bool CheckLink()
	{
		return DoLink;
	}

	public void DoAction()
	{
		Action = true;
	}

	public bool CheckAction()
	{
		if (DoLink && Action)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Has no effect unless DoLink and Action are both set. Once Notice is set, CheckNoticeReward
	/// returns false.
	/// </summary>
	public void DoReceive()
	{
		if (DoLink && Action)
		{
			Notice = true;
		}
	}

	public bool CheckReceive()
	{
		return Notice;
	}

	public void Serialize(JALTAROBinaryWriter data)
	{
		data.WriteShort(1560);
		data.WriteBool(DoView);
		data.WriteBool(DoLink);
		data.WriteBool(Action);
		data.WriteBool(Notice);
		data.WriteInt(RewardKind);
		data.WriteInt(RewardId);
	}

	/// <summary>
	/// Mirrors Serialize: the short is skipped, then four bools and two ints are read.
	/// </summary>
	public static LinkSaveData Deserialize(JALTAROBinaryReader data, int reqVersion)
	{
		LinkSaveData link = new LinkSaveData();
		data.ReadShort();
		link.DoView = data.ReadBool();
		link.DoLink = data.ReadBool();
		link.Action = data.ReadBool();
		link.Notice = data.ReadBool();
		link.RewardKind = data.ReadInt();
		link.RewardId = data.ReadInt();
		return link;
	}
}


public class CollaboSaveData
{
	// イベントID
	public int ID { get; private set; }
	// イベント種別
	public SeasonEventType EventType { get; private set; }

	public List<TodoSaveData> TodoData { get; private set; }

	// リンクデータ
	public Dictionary<int, LinkSaveData> LinkData;

	// チュートリアルをクリアしていればtrue
	public bool TutorialDone;
	// リワード説明をクリアしていればtrue
	public bool RewardTutorialDone;
	// ストーリーチュートリアルをクリアしていればtrue
	public bool StoryTutorialDone;

	// 外部報酬受け取ったかどうか
	private bool ExternalReward;

	// 押したお守りのリスト
	public List<int> PushedCharmData;

	// 最大コンボ数 / 同クエストで同時達成したキルカウント記録用
	public int MaxCombo { get; set; }

	public bool ToDoCompleteDone;
	
	/// <summary>
	/// Filled through AddToDoStoryClearCount. It is written with a short count, so it holds at most
	/// short.MaxValue keys.
	/// </summary>
	public Dictionary<string, int> ToDoStoryClearCount;


	/// <summary>
	/// A null or empty key is ignored. A missing key counts from 0, so the first call stores 1 and
	/// the second stores 2.
	/// </summary>
	public void AddToDoStoryClearCount(string key)
	{
		if(string.IsNullOrEmpty(key))
		{
			return;
		}

		int value = 0;
		if( !ToDoStoryClearCount.TryGetValue( key, out value ) )
		{
			value = 0;
		}

		ToDoStoryClearCount[key] = value + 1;
	}

	public CollaboSaveData()
	{
		ID = 0;
		TodoData = new List<TodoSaveData>();
		LinkData = new Dictionary<int, LinkSaveData>();

		TutorialDone = false;
		RewardTutorialDone = false;
		StoryTutorialDone = false;

		ExternalReward = false;
		
		PushedCharmData = new List<int>();
		
		ToDoCompleteDone = false;
		
		MaxCombo = 0;
		
		ToDoStoryClearCount = new Dictionary<string, int>();
	}

	/// <summary>
	/// IsPushedCharm does a linear scan, so pushing charm 5 twice leaves a single entry.
	/// </summary>
	public void PushedCharm(int charmID)
	{
		if(!IsPushedCharm(charmID))
		{
			PushedCharmData.Add(charmID);
		}
	}

	public bool IsPushedCharm(int charmID)
	{
		bool chk = false;
		foreach(int id in PushedCharmData)
		{
			if(id == charmID)
			{
				chk = true; break;
			}
		}
		return chk;
	}

	public void ResetCollaboSaveData(int eventID, SeasonEventType eventType, CollaboInfo collaboInfo)
	{
		ID = eventID;
		EventType = eventType;
		TodoInfo info = collaboInfo.todoInfo;
		if (info!=null)
		{
			TodoData = new List<TodoSaveData>();
			for (int i=0; i<info.Todo.Count; i++)
			{
				TodoData.Add(new TodoSaveData(info.Todo[i]));
			}
		}
	}

	public void CheckCollaboSaveData(int eventID, SeasonEventType eventType, CollaboInfo collaboInfo)
	{
		ID = eventID;
		EventType = eventType;
		TodoInfo info = collaboInfo.todoInfo;
		if (info!=null)
		{
			List<TodoSaveData> removeTodo = new List<TodoSaveData>();
			
			foreach(TodoSaveData savedata in TodoData)
			{
				bool exist = false;
				foreach(Todo todo in info.Todo)
				{
					if(todo.ID == savedata.Id) 
					{
						exist = true;
					  	break;
					}
				}
				if(!exist)
				{
					JALTAROLog.D(string.Format("RemoveToDo ID:{0} Type:{1} Target:{2} Clear:{3} Achievw:{4}", savedata.Id, savedata.Type, savedata.Target, savedata.Clear, savedata.Achievement));
					removeTodo.Add(savedata);
				}
			}

			foreach(Todo todo in info.Todo)
			{
				bool exist = false;
				foreach(TodoSaveData savedata in TodoData)
				{
					if(todo.ID == savedata.Id)
					{
						exist = true;
						break;
					}
				}
				if(!exist)
				{
					JALTAROLog.D(string.Format("AddToDo ID:{0} Type:{1} Target:{2}", todo.ID, todo.Type, todo.Target));
					TodoSaveData add = new TodoSaveData(todo);

					if(ToDoCompleteDone)
					{
						JALTAROLog.D(string.Format("CompToDo ID:{0} Type:{1} Target:{2}", todo.ID, todo.Type, todo.Target));
						add.Clear = true;
						add.Achievement = true;
					}
					else
					{
						foreach(TodoSaveData remove in removeTodo)
						{
							if(todo.Type.CompareTo(remove.Type) != 0)
							{
								continue;
							}
							// The comparison is strict, so an equal target does not carry the
							// clear over.
							if(remove.Clear && todo.Target < remove.Target)
							{
								JALTAROLog.D(string.Format("ClearToDo ID:{0} Type:{1} Target:{2} Achievement{3}", todo.ID, todo.Type, todo.Target, remove.Achievement));
								add.Clear = remove.Clear;
								add.Achievement = remove.Achievement;
							}
						}
					}
					TodoData.Add(add);
				}
			}
		}
	}

	public void Serialize(JALTAROBinaryWriter data)
	{
		// This short is the format version that Deserialize compares against 1200 and 1210.
		data.WriteShort(1560);
		data.WriteInt(ID);
		data.WriteInt((int)EventType);
		
		data.WriteInt(TodoData.Count);
		foreach (TodoSaveData todo in TodoData)
		{
			todo.Serialize(data);
		}

		data.WriteInt(LinkData.Count);
		foreach (KeyValuePair<int, LinkSaveData> kv in LinkData)
		{
			LinkSaveData save = kv.Value;
			// Link entries whose value is null are skipped, and their key is skipped with them.
			if (save == null) continue;
			data.WriteInt(kv.Key);
			save.Serialize(data);
		}

		data.WriteBool(TutorialDone);
		data.WriteBool(RewardTutorialDone);
		data.WriteBool(StoryTutorialDone);

		data.WriteBool(ExternalReward);
		
		data.WriteInt(PushedCharmData.Count);
		foreach(int id in PushedCharmData)
		{
			data.WriteInt(id);
		}

		data.WriteBool(ToDoCompleteDone);
		
		data.WriteInt(MaxCombo);
		
		data.WriteShort((short)ToDoStoryClearCount.Count);
		foreach(KeyValuePair<string, int> pair in ToDoStoryClearCount)
		{
			data.SafeWriteUTF(pair.Key);
			data.WriteInt(pair.Value);
		}
	}

	/// <summary>
	/// Fields up to PushedCharmData are always present. Later fields depend on the version read
	/// here, and data saved before a field existed gets its default.
	/// </summary>
	public static CollaboSaveData Deserialize(JALTAROBinaryReader data, int reqVersion)
	{
		CollaboSaveData save = new CollaboSaveData();
		short version = data.ReadShort();
		save.ID = data.ReadInt();
		save.EventType = (SeasonEventType)data.ReadInt();

		save.TodoData = new List<TodoSaveData>();
		int size = data.ReadInt();
		for (int i = 0; i < size; i++)
		{
			TodoSaveData todo = TodoSaveData.Deserialize(data, reqVersion);
			save.TodoData.Add(todo);
		}

		size = data.ReadInt();
		for (int i = 0; i < size; i++)
		{
			int id = data.ReadInt();
			LinkSaveData link = LinkSaveData.Deserialize(data, reqVersion);
			if (link == null) continue;
			save.LinkData[id] = link;
		}

		save.TutorialDone = data.ReadBool();
		save.RewardTutorialDone = data.ReadBool();
		save.StoryTutorialDone = data.ReadBool();

		save.ExternalReward = data.ReadBool();

		size = data.ReadInt();
		for(int i=0; i<size; ++i)
		{
			int id = data.ReadInt();
			save.PushedCharmData.Add(id);
		}

		
		if (version >= 1200)
		{
			save.ToDoCompleteDone = data.ReadBool();
		}
		else
		{
			save.ToDoCompleteDone = false;
		}
		
		if (version >= 1210)
		{
			save.MaxCombo = data.ReadInt();

			save.ToDoStoryClearCount = new Dictionary<string, int>();
			size = (int)data.ReadShort();
			for(int i=0; i<size; ++i)
			{
				string key = data.SafeReadUTF();
				int value = data.ReadInt();

				save.ToDoStoryClearCount[key] = value;
			}
		}
		else
		{
			save.MaxCombo = 0;
			save.ToDoStoryClearCount = new Dictionary<string, int>();
		}

		return save;
	}

	private bool CheckNoticeReward()
	{
		bool notice = false;
		foreach (KeyValuePair<int, LinkSaveData> kv in LinkData)
		{
			if (kv.Value.CheckNoticeReward())
			{
				notice = true;
				break;
			}
		}
		return notice;
	}
	
	public void GetExternalReward()
	{
		ExternalReward = true;
	}
	
	public bool HasExternalReward()
	{
		return ExternalReward;
	}

	public void debugToDoReset()
	{
		foreach (TodoSaveData todo in TodoData)
		{
			todo.ResetData();
		}
	}

	public void debugToDoClear(int count)
	{
		count = TodoData.Count<count?TodoData.Count:count;
		for (int i=0; i<count; i++) {
			TodoData[i].ClearData();
		}
	}

	public void debugLinkReset()
	{
		LinkData.Clear();
		PushedCharmData.Clear();
	}

	/// <summary>
	/// Adds a link entry marked only as viewed for each listed link without one. Existing entries
	/// are kept.
	/// </summary>
	public void debugViewStory(CollaboInfo cif)
	{
		for (int i=0; i<cif.linkList.Count; i++) {
			if (!LinkData.ContainsKey(cif.linkList[i].ID)) {
				LinkSaveData link = new LinkSaveData(true);
				LinkData.Add(cif.linkList[i].ID, link);
			}
		}
	}

	public void debugLinkClear(CollaboInfo cif)
	{
		LinkData.Clear();
		for (int i=0; i<cif.linkList.Count; i++) {
			CollaboPackage.REWARD_KIND reward = CollaboPackage.REWARD_KIND.LINK;
			if (cif.linkList[i].ToDoType == "INSTALL")
				reward = CollaboPackage.REWARD_KIND.APP_INSTALL;
			LinkSaveData link = new LinkSaveData(true, true, true, false, (int)reward, cif.linkList[i].RewardID);
			LinkData.Add(cif.linkList[i].ID, link);
		}
	}

	public void debugTutorial()
	{
		TutorialDone = false;
		StoryTutorialDone = false;
		RewardTutorialDone = false;
	}

}
