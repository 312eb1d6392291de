/*
 * Defines the steps of the dungeon tutorial. Most steps are consecutive numbered pairs, and the
 * lose step is a triple. Values are implicit from zero, so inserting one shifts every later
 * ordinal.
 */
using UnityEngine;

/** ダンジョンのチュートリアルで使う情報を提供するclass */
public class DungeonTutorial
{
	public enum TYPE
	{
		/** 初回プレイ時 */
		TUTO_FIRSTPLAY0,
		TUTO_FIRSTPLAY1,

		/** ルールボタンを押した時 */
		TUTO_COOKIE0,
		TUTO_COOKIE1,

		/** ゴールに到達した時 */
		TUTO_FIRSTGOAL0,
		TUTO_FIRSTGOAL1,

		/** クリア後に壁紙の報酬を解放した時 */
		TUTO_WALLPAPER0,
		TUTO_WALLPAPER1,

		/** 新しいマップを解放した時 */
		TUTO_NEWMAP,

		/** 新しい報酬を解放した時 */
		TUTO_MAPBONUS0,
		TUTO_MAPBONUS1,
		
		/** リトライ時に新しい報酬がなかった時 */
		TUTO_OLDMAP,

		/** 負けた時 */
		TUTO_FIRSTLOSE0,
		TUTO_FIRSTLOSE1,
		TUTO_FIRSTLOSE2,

		/** 引き換え可能な景品がある時 */
		TUTO_ROOTCOMP0,
		TUTO_ROOTCOMP1,
		TUTO_LASTPLAY0, TUTO_LASTPLAY1,
	}
}
