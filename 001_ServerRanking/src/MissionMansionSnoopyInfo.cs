/*
 * Plain data pairing an id with a sprite number and a line of text.
 */
using UnityEngine;

/// <summary>
/// マークのためのスヌーピーのしゃべる台詞と図柄データ
/// </summary>
public class MissionMansionSnoopyInfo
{
	public int id { get; set; }
	public int mSpriteNumber { get; set; }
	public string mWord { get; set; }
}
