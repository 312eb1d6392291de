using System;

/// <summary>
/// PhotonNetworkingMessage.cs を使いやすくするためのメッセージフラグ
/// 
/// </summary>
public class PhotonNetworkingMessageFlags
{
	/// <summary>
	/// フラグ
	/// </summary>
	private bool[] flags = new bool[System.Enum.GetNames (typeof(PhotonNetworkingMessage)).Length];
	
	/// <summary>
	/// コンストラクタ
	/// Clear呼び出し
	/// </summary>
	public PhotonNetworkingMessageFlags ()
	{
		Clear();	
	}
	
	/// <summary>
	/// クリア関数
	/// 内部フラグメンバーをclearする
	/// </summary>
	public void Clear()
	{
		// Resets every message flag to false. The constructor relies on this, so a new instance
		// starts with all flags cleared.
		for (int i = 0; i < flags.Length ; ++i) {
			flags[i] = false;	
		}
	}	
	
	public bool Get(PhotonNetworkingMessage type)
	{
		// The enum value is used directly as the array index, so PhotonNetworkingMessage values
		// must run from 0 with no gaps. The array is sized by the count of enum names.
		return flags[(int)type];	
	}
	
	/// <summary>
	/// メッセージのフラグを設定.
	/// </summary>
	public void Set(PhotonNetworkingMessage type,bool flag)
	{
		flags[(int)type] = flag;	
	}
}
