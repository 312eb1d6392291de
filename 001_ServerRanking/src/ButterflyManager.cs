/*
 * Plain field holder for butterfly state: a count, two flags, a counter and attribute list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ButterflyManager {
	//チョウチョの数
	public int ButterFlyNum;
	//チェックフラグ
	public bool mCheck;
	//出現フラグ
	public bool mAppear;
	//それぞれの蝶がいるかのカウント
	public int mCount;
	//その蝶に紐づいてるリスト
	public List<PuzzleAttribute> FlowerList = new List<PuzzleAttribute>();

}
