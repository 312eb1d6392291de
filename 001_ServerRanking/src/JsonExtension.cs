/*
 * Loads and saves StageDataImpl as JSON through MiniJSONSerializer, registering GridDataConverter
 * so that each GridData in the stage uses the per-cell layout. Loading fills the object, resets
 * booster and bonus fields for data whose FormatVersion is below certain thresholds, and then
 * calls OnLoaded. Saving stamps the requested version before serializing and calls OnSaved
 * afterward.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Json への変換拡張
/// </summary>
public static class JsonExtension
{
	/// <summary>
	/// デフォルト変換 Mapper.
	/// </summary>
	private static readonly Dictionary<Type, IMiniJSONConverter> DEFAULT_MAPPER;
	
	static JsonExtension()
	{
		DEFAULT_MAPPER = new Dictionary<Type, IMiniJSONConverter>();
		DEFAULT_MAPPER[typeof(GridData)] = new GridDataConverter();
	}

	/// <summary>
	/// Jsonの文字からデータを作成します
	/// </summary>
	public static void LoadFromJson(this StageDataImpl data, string json, int reqVersion)
	{
		// Any exception from Populate is swallowed, so data keeps whatever state Populate left it
		// in, and the version resets and OnLoaded still run.
		try {
			new MiniJSONSerializer(DEFAULT_MAPPER).Populate<StageDataImpl>(ref data, json);
		}
		catch(Exception) {
		}
		
		// Below version 30, the slots become 0, 1 and 2 and the frequencies become 0; below 40,
		// the limits are cleared as well, so version 25 gets both resets.
		int formatVersion = data.FormatVersion;
		if(formatVersion < 30) {
			data.BoosterSlot1 = 0;
			data.BoosterSlot2 = 1;
			data.BoosterSlot3 = 2;
			data.BonusFreq1 = 0f;
			data.BonusFreq2 = 0f;
		}
		
		if (formatVersion < 40) {
			data.BonusLimit1 = 0;
			data.BonusLimit2 = 0;
		}
		
		data.OnLoaded();
	}
	
	/// <summary>
	/// Jsonファイルからデータを作成します
	/// </summary>
	public static void LoadFromJsonFile(this StageDataImpl data, string path, int reqVersion)
	{
		using(StreamReader sr = new StreamReader(path)) {
			string srJson = sr.ReadToEnd();
			LoadFromJson(data, srJson, reqVersion);
			sr.Close();
		}
	}
	
	/// <summary>
	/// データをJsonの文字に変換します
	/// </summary>
	public static void SaveToJson(this StageDataImpl data, out string json, int reqVersion)
	{
		// FormatVersion is set before serializing so that the written JSON carries reqVersion.
		data.FormatVersion = reqVersion;
		json = new MiniJSONSerializer(DEFAULT_MAPPER).Serialize(data);
		data.OnSaved();
	}
	
	/// <summary>
	/// データをJsonファイルに保存します
	/// </summary>
	public static void SaveToJsonFile(this StageDataImpl data, string path, int reqVersion)
	{
		using(StreamWriter sw = new StreamWriter(path)) {
			string json = null;
			SaveToJson(data, out json, reqVersion);
			sw.Write(json);
			sw.Flush();
			sw.Close();
		}
	}
}
