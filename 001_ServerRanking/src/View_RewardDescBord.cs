/*
 * A static helper that builds a reward description board under parent. It places a HUD-atlas board
 * sprite at pos, two balloon sprites behind it when rewardNum is 1, and a centred label on top.
 * The depths are bordDepth - 1 for the balloons, bordDepth for the board and bordDepth + 1 for the
 * label.
 */
using UnityEngine;

public class View_RewardDescBord
{
	public static void Create( GameObject parent, Vector3 pos, int bordDepth, string desc, int fontSize = 28, int rewardNum = 1)
	{
		JALTAROImage hudImage = SDGraphics.LoadImage( Res.IMAGE.HUD );

		UISprite bordSp = Util.CreateSprite("Bord", parent, hudImage );
		Util.SetSpriteInfo( bordSp, "268", bordDepth, pos, Vector3.one, false, UIWidget.Pivot.Center );

		// 小さいバルーン
		if (rewardNum == 1) {
			// The balloons are children of the board at x ±150 and y 40, so they move with it.
			UISprite balSp = Util.CreateSprite ("BalloonL", bordSp.gameObject, hudImage);
			Util.SetSpriteInfo (balSp, "267", bordDepth - 1, new Vector3 (-150f, 40f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			balSp = Util.CreateSprite ("BalloonR", bordSp.gameObject, hudImage);
			Util.SetSpriteInfo (balSp, "266", bordDepth - 1, new Vector3 (150f, 40f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		}

		
		UILabel descLabel = Util.CreateLabel("Desc", bordSp.gameObject, SDGraphics.LoadFont());
		Util.SetLabelInfo (descLabel, desc, bordDepth + 1, new Vector3 (0,-30,0), fontSize, 0, 0, UIWidget.Pivot.Center);
		// A 600-wide board gives a 500x56 label.
		descLabel.SetDimensions ((int)bordSp.width - 100, 56);		// ロングテキスト対応でレイアウトを調整
		descLabel.overflowMethod = UILabel.Overflow.ShrinkContent; // 縮小して収める.

	}


}
