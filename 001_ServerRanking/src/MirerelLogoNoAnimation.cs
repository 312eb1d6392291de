/*
 * Builds a static title screen from one atlas: a centred logo sprite and a centred background
 * sprite stretched to cover the screen.
 */
using UnityEngine;

public class MirerelLogoNoAnimation : MonoBehaviour {

	// Use this for initialization
	void Start () {
		JALTAROImage atlme = SDGraphics.LoadImage (Res.IMAGE.LOCALIZETITLEUI);

		UISprite sp = Util.CreateSprite ("Logo", gameObject, atlme);
		Util.SetSpriteInfo (sp, "38", 2, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		UISprite bg = Util.CreateSprite("BackGround", gameObject, atlme);
		Util.SetSpriteInfo (bg, "39", 1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		Vector2 edge = Util.LogScreenSize ();
		// Sized from LogScreenSize plus 5 on each axis, so 1136x640 becomes 1141x645.
		bg.SetDimensions ((int)edge.x + 5, (int)edge.y + 5);
	}
}
