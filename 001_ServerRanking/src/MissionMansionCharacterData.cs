/*
 * Defines a ScriptableObject holding per-character settings: a name, an ID, a flip flag, window
 * sprite names and animations.
 */
using UnityEngine;

public class MissionMansionCharacterData : ScriptableObject
{
	public enum CharacterID
	{
		NONE,
		CHARLIE,
		LINUS,
		LUCY,
		SALLY,
		PPTY,
		MARCIE,
		SPIKE,
		NUM
	}

	/// <summary>
	/// Eight slots, matching CharacterID.NUM, the count of NONE through SPIKE.
	/// </summary>
	[UnityEngine.SerializeField]
	public MissionMansionCharacterData.CharacterData[] mCharacterDatas = new MissionMansionCharacterData.CharacterData[8];

	[System.Serializable]
	public class CharacterData
	{
		public enum ANIMEKIND
		{
			WAIT,
			TALK,
			CLEAR,
			CLEAR_WAIT,
			NUM
		}

		public enum SPRITEKIND
		{
			WINDOW_NORMAL,
			WINDOW_COMPLETE,
			NUM
		}

		[UnityEngine.SerializeField]
		public string Name;

		[UnityEngine.SerializeField]
		public int ID;

		[UnityEngine.SerializeField]
		public bool flip;

		/// <summary>
		/// Two names, one per SPRITEKIND value.
		/// </summary>
		[UnityEngine.SerializeField]
		public string[] spriteTable = new string[2];

		/// <summary>
		/// Four animations, one per ANIMEKIND value.
		/// </summary>
		[UnityEngine.SerializeField]
		public SsAnimation[] animeTable = new SsAnimation[4];
	}
}
