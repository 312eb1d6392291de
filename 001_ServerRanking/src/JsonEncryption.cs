/*
 * Holds a hash string and a JSON string, mapped to the "hash" and "original_json" keys through
 * MiniJSONAlias; Clone makes a shallow memberwise copy.
 */
using System;

using UnityEngine;



public class JsonEncryption : ICloneable
{
	object ICloneable.Clone ()
	{
		return Clone ();
	}
	public JsonEncryption Clone ()
	{
		return MemberwiseClone() as JsonEncryption;
	}
	
	/// <summary>
	/// パラメータのハッシュ値
	/// </summary>
	[MiniJSONAlias("hash")]
	public string Hash { get; set; }

	/// <summary>
	/// 本当のJSON.
	/// </summary>
	[MiniJSONAlias("original_json")]
	public string OriginalJson { get; set; }
}
