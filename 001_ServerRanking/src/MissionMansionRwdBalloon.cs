/*
 * Shows a reward icon at 55x55 and keeps it pulsing between scale 1 and 1.05.
 */
using UnityEngine;

/// <summary>
/// 報酬を得られるかもしれないバルーン
/// </summary>
public class MissionMansionRwdBalloon : MonoBehaviour {

	[SerializeField] private UISprite mIconSprite;

	public void UpdateDisplay(Res.IMAGE _resimage, string _imgNumber)
	{
		Util.SetSpriteAtlas(this.mIconSprite, _resimage);
		Util.SetSpriteImageName(this.mIconSprite, _imgNumber, Vector3.one, false);
		mIconSprite.SetDimensions(55, 55);
		gameObject.transform.localScale = Vector3.one;
		TweenUtil.ScaleTo(gameObject, new Vector3(1.05f, 1.05f, 1.0f), iTween.EaseType.linear, iTween.LoopType.pingPong, 0.5f);

	}
	void Update()
	{
		// Restarts the pulse whenever no iTween component is present on the object, for example
		// after something removed it.
		if (GetComponent<iTween>() == null)
		{
			gameObject.transform.localScale = Vector3.one;
			TweenUtil.ScaleTo(gameObject, new Vector3(1.05f, 1.05f, 1.0f), iTween.EaseType.linear, iTween.LoopType.pingPong, 0.5f);
		}
	}
}
