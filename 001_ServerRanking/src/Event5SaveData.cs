/*
 * Holds one player's save state for a map-based event: which sheets are unlocked, tutorial
 * completion, per-sheet route and trial-stage choices, per-stage clear records, reward flags,
 * wallpaper pieces and a cookie balance. ResetEventSaveData sizes every table to the event's map
 * and reward definitions, and the game then changes it through the Set, Update and Unlock methods.
 * A play is opened by SetPlayInfo, which remembers the sheet, route and stage. It is closed by
 * SetClearInfo or SetLoseInfo, which record the outcome against those remembered values. Serialize
 * and Deserialize handle every persisted field in one fixed order, while LastPlayResult is working
 * state that is never written.
 */
using System;
using System.Collections.Generic;

public class Event5SaveData
{
	//プレイ結果
	public enum PLAY_RESULT
	{
		NONE = 0,	//なし
		WON,			//勝ち
		LOST,			//負け
	}

	//チュートリアル
	public enum TUTORIAL_INDEX
	{
		PROLOGUE,				//プロローグ
		INMAPCOOKIE,			//クッキー説明
		FIRSTGOAL,				//ゴール発見
		FIRSTGETPIEACE,			//壁紙ピース取得
		WALLPAPER,				//壁紙説明
		MAPOPEN,				//マップ開放時
		FIRSTLOSE,				//初負時
		INPUZZLECOOKIE,			//パズル中クッキー参照方法説明
		COOKIEGEMBONUS,			//クッキーボーナス
		ROOTCOMP,				//ルートコンプ説明
		MAPBONUS,				//マップクリア報酬説明
		PUZZLERULE,				//パズルルール説明
		MAXNUM,					// チュートリアル最大数 
	}

	/// <summary>
	/// Creates empty tables with counters and flags zeroed; the lists have no entries, so
	/// index-based methods such as SetRoot or SetClearInfo need ResetEventSaveData or Deserialize
	/// to fill them first.
	/// </summary>
	public Event5SaveData()
	{
		ID = 0;
		PlayablePage = 0;
		CompleteTutorials = new Dictionary<int,bool>();
		SelectRootIndexs = new List<int>();
		TryStageIndexs = new List<int>();
		StageData = new List<List<Event5CellSaveData>>();
		RootClearCount = new List<List<int>>();
		CookieGift = new List<bool>();
		MapGift = new List<bool>();
		// The 12 is only an initial capacity; the list still starts empty.
		WallpaperPieces = new List<int>(12);
		CookieNum = 0;

		LastPlayFlag = false;
		LastOpenFlag = false;
		LastPassFlag = false;
		LastPlayLevel = 0;
		LastPlayPage = 0;
		LastPlayRootNo = 0;
		LastPlayStageNo = 0;
		LastCookieNum = 0;

		InitWork();
	}

#region primary 

	/// <summary>予約領域</summary>
	public int ID{ get; private set; }

	/// <summary>開放済みの最大シート番号</summary>
	public int PlayablePage{ get; private set; }

	/// <summary>クリアしたチュートリアルテーブル</summary>
	public Dictionary<int,bool> CompleteTutorials{ get; private set; }

	/// <summary>選択ルートテーブル</summary>
	public List<int> SelectRootIndexs{ get; private set; }

	/// <summary>試しプレイID</summary>
	public List<int> TryStageIndexs{ get; private set; }

	/// <summary>リザルト情報テーブル</summary>
	public List<List<Event5CellSaveData>> StageData{ get; private set; }

	/// <summary>ルートの制覇回数</summary>
	public List<List<int>> RootClearCount{ get; private set; }

	/// <summary>クッキー獲得テーブル</summary>
	public List<bool> CookieGift{ get; private set; }
	
	/// <summary>ボーナスマップ獲得テーブル</summary>
	public List<bool> MapGift{ get; private set; }
	
	/// <summary>揃ってる壁紙パーツコレクション</summary>
	public List<int> WallpaperPieces{ get; private set; }
	
	/// <summary>保有クッキー数</summary>
	public int CookieNum{ get; private set; }

		
	/// <summary>最終プレイ情報有無フラグ</summary>
	public bool LastPlayFlag {get; private set;}
	/// <summary>ルート開放情報有無フラグ</summary>
	public bool LastOpenFlag {get; private set;}
	/// <summary>クリア情報有無フラグ</summary>
	public bool LastPassFlag {get; private set;}
	/// <summary>プレイしたマップのレベル</summary>
	public int LastPlayLevel {get; private set;}
	/// <summary>プレイしたシート</summary>
	public int LastPlayPage{ get; private set; }
	/// <summary>プレイしたルート</summary>
	public int LastPlayRootNo {get; private set;}
	
	/// <summary>プレイしたマップのセルの番号</summary>
	public int LastPlayStageNo {get; private set;}
	
	/// <summary>開放前のクッキー数</summary>
	public int LastCookieNum {get; private set;}
	
#endregion
	
#region Work 
	/// <summary> プレイ結果 </summary>
	public PLAY_RESULT LastPlayResult{ get; private set; }
	
#endregion

#region StageCellData
	/// <summary>
	/// Resets the unsaved outcome of the last play; called by the constructor, by
	/// ResetEventSaveData and after loading, so a restored save reports NONE.
	/// </summary>
	void InitWork() {
		LastPlayResult = PLAY_RESULT.NONE;
	}


#endregion

#region LogicMethod

	//マップクリアデータの更新
	public bool UpdateStageData(Event5CellSaveData ecsd, int page, int index)
	{
		// Rejects indexes past the end of the sheet list or of that sheet's cell list; negative
		// values are not checked here.
		if (page >= StageData.Count || index >= StageData[page].Count)
			return false;

		// Replaces the whole cell record rather than merging, so the caller's object becomes the
		// stored one.
		StageData [page] [index] = ecsd;

		return true;
	}

	/// <summary>
	/// ステージのクリア情報をセットして、ルートをクリアしたかを返す
	/// </summary>
	/// <returns>true:ルートクリア</returns>
	public bool SetClearInfo(DungeonMap map, int Star, int Score) 
	{
		if (StageData == null)
			return false;

		// Uses the sheet and level stored by SetPlayInfo, so that must run first; a missing cell
		// returns false without recording anything.
		if (StageData[LastPlayPage][LastPlayLevel] == null)
			return false;


		// Both flags are taken before UpdateData so they describe the cell as it was before this
		// clear; they stay set until ResetLastOpenFlag or ResetLastPassFlag runs.
		if (!StageData [LastPlayPage] [LastPlayLevel].Open) {
			LastOpenFlag = true;
		}

		if ( !StageData[LastPlayPage][LastPlayLevel].Pass ) {
			LastPassFlag = true;
		}

		// Star and Score are handed to the cell, which decides how they combine with stored
		// values.
		StageData[LastPlayPage][LastPlayLevel].UpdateData(Star, Score);

		// The win is recorded before the route check, so the result is WON even when the route is
		// not yet complete.
		LastPlayResult = PLAY_RESULT.WON;


		//ルートクリア確認
		return IsRootComplete(map, LastPlayPage,  LastPlayRootNo);
	}

	/// <summary>
	/// ステージの失敗情報をセットする
	/// </summary>
	public bool SetLoseInfo()
	{
		LastPlayResult = PLAY_RESULT.LOST;
		return true;
	}

	/// <summary>
	/// Remembers where the next play happens and copies the current cookie balance into
	/// LastCookieNum, so the balance before any later AddCookie stays available; also clears the
	/// previous outcome.
	/// </summary>
	public void SetPlayInfo(int Page, int Root, int Stage, int StageNo)
	{
		LastPlayFlag = true;
		LastPlayLevel = Stage;
		LastPlayPage = Page;
		LastPlayRootNo = Root;
		LastPlayStageNo = StageNo;
		LastCookieNum = CookieNum;
		
		LastPlayResult = PLAY_RESULT.NONE;
	}

	/// <summary>
	/// Clears only the play flag and outcome; the remembered sheet, route and stage values are left
	/// as they were.
	/// </summary>
	public void SetPlayCanSelInfo()
	{
		LastPlayFlag = false;
		LastPlayResult = PLAY_RESULT.NONE;
	}

	//マップ開放データの更新
	public bool UpdatePlayData(int PlayablePage)
	{
		// Only raises the unlocked sheet number: with PlayablePage 2, a call with 2 or 1 returns
		// false and changes nothing, while 3 stores 3 and returns true.
		if (this.PlayablePage > PlayablePage || this.PlayablePage == PlayablePage)
			return false;
		
		
		this.PlayablePage = PlayablePage;
		
		return true;
	}

	public void AddCookie(int num)
	{
		// There is no sign check, so a negative num lowers the balance.
		this.CookieNum += num;
	}
	

	
	/// <summary>
	/// シートのスター合計数を取得
	/// </summary>
	/// <returns>スター数</returns>
	/// <param name="page">シート番号</param>
	public int GetPageTotalStar(int page)
	{
		// Sums one sheet's stars through PageTotalStar on that sheet's cell list; an out-of-range
		// page throws.
		int star = StageData[page].PageTotalStar();

		return star;
	}

	public bool IsOpenSheet(int page)
	{
		// Sheets open as a range from 0 up to PlayablePage, so with PlayablePage 1, sheets 0 and 1
		// are open and 2 is not.
		return page <= PlayablePage;
	}

	public bool IsRestartEnable(int page) 
	{
		//開放シートのみ
		if (!IsOpenSheet( page ))
			return false; 

		//プロローグの確認
		if (PlayablePage == 0 && !IsTutorialCompleted( TUTORIAL_INDEX.PROLOGUE ))
			return false;

		// With PlayablePage 0 and the prologue not completed, even sheet 0 gives false; once a
		// later sheet is unlocked, the prologue is no longer consulted.
		return true;
	}

	//プレイルート設定
	public void SetRoot(int page, int rootNo)
	{
		// Overwrites by index, so the list must already hold an entry for the page, as ResetRoot
		// or Deserialize provides; ResetRoot fills it with -1.
		SelectRootIndexs[page] = rootNo;
	}

	//試しプレイステージ設定
	public void SetTryStage(int page, int index)
	{
		TryStageIndexs[page] = index;
	}
	
	public int GetTryStageIndex(int page)
	{
		return TryStageIndexs[page];
	}

	/// <summary>
	/// 試しプレイステージが選択されているかの確認
	/// </summary>
	/// <returns>true:選択されている</returns>
	public bool IsTryStageDecided(int page)
	{
		// ResetTryStage fills entries with -1; any value of 0 or above counts as chosen.
		return TryStageIndexs[page] >= 0;
	}

	public bool IsTryStage(int page, int inde)
	{
		return TryStageIndexs[page] == inde;
	}

	public bool IsWallpaperCompleted(int pieceNum)
	{
		// Compares the number of held piece IDs with pieceNum exactly; which IDs they are is not
		// checked.
		return WallpaperPieces.Count == pieceNum;
	}

	public void UnlockWallpaperPiece(int index)
	{
		// Duplicate IDs are ignored, so each piece is counted once.
		if ( !WallpaperPieces.Contains( index ) ) {
			WallpaperPieces.Add(index);
		}
	}
	
	//クッキーボーナス獲得確認
	public bool IsCookieGiftCompleted()
	{
		// An empty CookieGift list yields true, since no entry is false.
		foreach (bool isGift in CookieGift) {
			if (!isGift){
				return false;
			}
		}
	
		return true;
	}
	
	/// <summary>
	/// チュートリアルクリア確認
	/// </summary>
	/// <returns><c>true</c>:クリア済み</returns>
	/// <param name="index">指定チュートリアル番号</param>
	public bool IsTutorialCompleted( TUTORIAL_INDEX index )
	{
		bool value;
		// Tutorials never recorded count as not completed.
		if (CompleteTutorials.TryGetValue( (int)index, out value)) {
			return value;
		} else {
			return false;
		}
	}

	/// <summary>
	/// チュートリアルクリア
	/// </summary>
	/// <param name="index">指定チュートリアル番号</param>
	public void TutorialComplete( TUTORIAL_INDEX index )
	{
		CompleteTutorials[(int)index] = true;
	}
	
	/// <summary>
	/// ルートクリア確認
	/// </summary>
	/// <returns><c>true</c> if this instance is root completed the specified map root; otherwise, <c>false</c>.</returns>
	/// <param name="map">マップ情報</param>
	/// <param name="page">指定シート</param>
	/// <param name="root">指定ルート</param>
	public bool IsRootComplete(DungeonMap map, int page, int root)
	{
		// Every stage cell on the route must be passed, and a route with no cells returns true.
		// The cell's Type value minus 4 picks the stage column, so a cell whose Type value is 6
		// reads StageData[page][2].
		List<DungeonCell> celllist = map.GetOnRootStageCell(root);
		
		foreach (DungeonCell cell in celllist) {
			if (!StageData[page][(int)cell.Type - 4].Pass) {
				return false;
			}
		}
		
		return true;
	}

	public void ResetLastOpenFlag()
	{
		LastOpenFlag = false;
	}

	public void ResetLastPassFlag()
	{
		LastPassFlag = false;
	}

	public void ResetLastPlayFlag()
	{
		LastPlayFlag = false;
	}

	/// <summary>
	/// 始めからスタート用のイベントデータ初期化
	/// </summary>
	/// <param name="di">イベント情報</param>
	public void ResetEventSaveData(SeasonEvent5DialogInfo di)
	{
		// Rebuilds every table from the event definition: one route, trial and clear-count entry
		// per map, one cell per stage level, one false flag per cookie and map reward, and the
		// default wallpaper pieces.
		ID = di.id;
		PlayablePage = 0;
		CompleteTutorials = new Dictionary<int,bool>();
		
		ResetRoot(di.DungeonMapInfo);
		ResetRootClearCount(di.DungeonMapInfo);
		ResetTryStage(di.DungeonMapInfo);

		StageData = new List<List<Event5CellSaveData>>();
		
		for (int index1 = 0; index1 < di.DungeonMapInfo.Count; index1++) {
			
			List<Event5CellSaveData> cd = new List<Event5CellSaveData>();
			
			for (int index2 = 0; index2 < di.DungeonMapInfo[index1].StageLevelList.Count; index2++) {
				
				// Cells get a 1-based Index, so the first has Index 1. Each starts unopened with
				// zero stars and score and not passed; the arguments follow the same order
				// Deserialize uses.
				Event5CellSaveData e5csd = new Event5CellSaveData(index2+1, di.DungeonMapInfo[index1].StageLevelList[index2].StageID, false, 0, 0, false);
				cd.Add(e5csd);
			}
			
			StageData.Add(cd);
		}
		
		CookieGift = new List<bool>();
		
		for (int i = 0 ; i < di.DungeonReward.CookieList.Count ; i++)
			CookieGift.Add(false);
		
		MapGift = new List<bool>();
		
		for (int i = 0 ; i < di.DungeonReward.MapList.Count ; i++)
			MapGift.Add(false);
		
		WallpaperPieces = new List<int>();
		foreach (int pieceID in di.DungeonWallpaperInfo.DefaultPieceIDs)
			WallpaperPieces.Add(pieceID);
		
		CookieNum = 0;
		
		LastPlayFlag = false;
		LastOpenFlag = false;
		LastPassFlag = false;
		LastPlayLevel = 0;
		LastPlayPage = 0;
		LastPlayRootNo = 0;
		LastPlayStageNo = 0;
		LastCookieNum = 0;
		
		InitWork();
	}
	
	//試しプレイステージ初期化
	void ResetTryStage(List<DungeonMapInfo> dmif)
	{
	    this.TryStageIndexs = new List<int>();
		for (int i = 0; i < dmif.Count; i++)
			this.TryStageIndexs.Add(-1);
	}

	//ルート指定情報初期化
	void ResetRoot(List<DungeonMapInfo> dmif)
	{
	    this.SelectRootIndexs = new List<int>();
	    for (int i = 0; i < dmif.Count; i++)
	    	this.SelectRootIndexs.Add(-1);
	}
	
	void ResetRootClearCount(List<DungeonMapInfo> dmif)
	{
		this.RootClearCount = new List<List<int>>();
		for(int i = 0; i < dmif.Count; i++) {
			List<int> temp = new List<int>();
			// Each sheet gets four zero counters, whatever its map defines.
			for(int j = 0; j < 4; j++)
				temp.Add(0);
			this.RootClearCount.Add(temp);
		}
	}
	
#endregion
	

#region Serialize & Deserialize
	/// <summary>
	/// Field order here must match Deserialize exactly, since the stream carries no field names;
	/// every list is preceded by its count.
	/// </summary>
	public void Serialize(JALTAROBinaryWriter data)
	{
		// Leading marker that Deserialize reads and discards.
		data.WriteShort(1560);

		data.WriteInt( this.ID );
		data.WriteInt( this.PlayablePage );
		
		// True entries are counted first because the count is written before the keys; false
		// entries are dropped and so load back as absent.
		short completenum = 0;
		foreach (KeyValuePair<int, bool> complete in CompleteTutorials) {
			if( complete.Value == true ) {
				completenum ++;
			}
		}

		// Written as a short, matching the ReadShort in Deserialize.
		data.WriteShort( completenum );
		foreach (KeyValuePair<int, bool> complete in CompleteTutorials) {
			if( complete.Value == true ) {
				data.WriteInt( complete.Key );	    
			}
		}

		data.WriteInt( this.SelectRootIndexs.Count );
		foreach (int index in this.SelectRootIndexs)
			data.WriteInt( index );
		
		data.WriteInt( this.TryStageIndexs.Count );
		foreach (int index in this.TryStageIndexs)
			data.WriteInt( index );
			
		
		data.WriteInt( this.StageData.Count );
		foreach (List<Event5CellSaveData> cell in this.StageData ) {
			
			data.WriteInt( cell.Count );
			
			foreach ( Event5CellSaveData item in cell ) {
				data.WriteInt( item.Index );
				data.WriteInt( item.Stage );
				data.WriteBool( item.Open  );
				data.WriteInt( item.Star );
				data.WriteInt( item.Score );
				data.WriteBool( item.Pass );
			}		
		}
		
		data.WriteInt( this.RootClearCount.Count );
		foreach(List<int> rootClearList in this.RootClearCount) {
			data.WriteInt( rootClearList.Count );
			foreach (int rootClearCount in rootClearList) {
				data.WriteInt( rootClearCount );
			}
		}

		data.WriteInt( this.CookieGift.Count );
		foreach (bool gift in this.CookieGift)
			data.WriteBool( gift );


		data.WriteInt( this.MapGift.Count );
		foreach (bool gift in this.MapGift)
			data.WriteBool( gift );
	
		data.WriteInt( this.WallpaperPieces.Count );
		foreach (int piece in this.WallpaperPieces)
			data.WriteInt( piece );
	
			
		data.WriteInt( this.CookieNum );
		

		data.WriteBool( this.LastPlayFlag );
		data.WriteBool( this.LastOpenFlag );
		data.WriteBool( this.LastPassFlag );
		data.WriteInt( this.LastPlayLevel );
		data.WriteInt( this.LastPlayPage );
		data.WriteInt( this.LastPlayRootNo );
		data.WriteInt( this.LastPlayStageNo );
		data.WriteInt( this.LastCookieNum );
	}
	
	public static Event5SaveData Deserialize(JALTAROBinaryReader data, int reqVersion)
	{
		JALTAROLog.I("Event5SaveData Deserialize 0");
		// Building through the constructor means every list already exists, so entries are simply
		// appended in the order Serialize wrote them.
		Event5SaveData e5sd = new Event5SaveData();

		// The marker's value is not checked.
		data.ReadShort();

		e5sd.ID = data.ReadInt();
		e5sd.PlayablePage = data.ReadInt();

		e5sd.CompleteTutorials = new Dictionary<int,bool>();
		
		short completenum = data.ReadShort();
		for (int i = 0; i < completenum; i++) {
			int key = data.ReadInt();
			// Only keys are stored, so each loaded tutorial is marked true.
			e5sd.CompleteTutorials[key] = true;
		}

		int num = data.ReadInt();
	    for (int index = 0; index < num; index++) {
			int sindex = data.ReadInt();
			e5sd.SelectRootIndexs.Add( sindex );
			
		}
       
		num = data.ReadInt();
		for (int index1 = 0; index1 < num; index1++) {
			int trydex = data.ReadInt();
			e5sd.TryStageIndexs.Add( trydex );
		}
		
		int num1 = data.ReadInt();
		for (int index1 = 0; index1 < num1; index1++) {
			
			int num2 = data.ReadInt();
			List<Event5CellSaveData> np = new List<Event5CellSaveData>();
			
			for(int index2 = 0; index2 < num2; index2++) {
				
				int index = data.ReadInt();
				int stage = data.ReadInt();
				
				bool open = data.ReadBool();
				
				int star = data.ReadInt();
				int score = data.ReadInt();
				bool pass = data.ReadBool();
				
				// Values are read in the order Serialize writes a cell: index, stage, open, star,
				// score, pass.
				Event5CellSaveData eccd = new Event5CellSaveData(index, stage, open, star, score, pass);
				
				np.Add(eccd);
			}
			
			e5sd.StageData.Add(np);
		}
		
		num1 = data.ReadInt();
		for (int index1 = 0; index1 < num1; index1++) {
			
			int num2 = data.ReadInt();
			List<int> np = new List<int>();
			
			for(int index2 = 0; index2 < num2; index2++) {
				
				int clearNum = data.ReadInt();
				np.Add(clearNum);
			}
			
			e5sd.RootClearCount.Add(np);
		}

		num = data.ReadInt();
		for (int index = 0; index < num; index++) {
			bool gift = data.ReadBool();
			e5sd.CookieGift.Add(gift);
		}
		
		num = data.ReadInt();
		for (int index = 0; index < num; index++) {
			bool gift = data.ReadBool();
			e5sd.MapGift.Add(gift);
		}
		
		num = data.ReadInt();
		for (int index = 0; index < num; index++) {
			int piece = data.ReadInt();
			e5sd.WallpaperPieces.Add(piece);
		}
		
		e5sd.CookieNum = data.ReadInt();
		
		e5sd.LastPlayFlag = data.ReadBool();
		e5sd.LastOpenFlag = data.ReadBool();
		e5sd.LastPassFlag = data.ReadBool();
		e5sd.LastPlayLevel = data.ReadInt();
		e5sd.LastPlayPage = data.ReadInt();
		e5sd.LastPlayRootNo = data.ReadInt();
		e5sd.LastPlayStageNo = data.ReadInt();
		e5sd.LastCookieNum = data.ReadInt();
		
		// LastPlayResult is not in the stream, so it is reset to NONE after loading.
		e5sd.InitWork();
		
		return e5sd;
	}
	
#endregion
	
}
