/*
 * Builds a five-slot stage progress bar out of UI sprites under this object, showing stages
 * before, at and after the index given to Init. Init, SetBaseDepth and SetPlayState need to be
 * called before Start, because Start calls CreateStages and only that method reads the values. A
 * pin marks the last slot that is not a future slot, and a WIN state adds a clear animation on
 * that slot. Sprite depths stack upward from the base depth: the bar, then the connector and
 * slots, then the numbers, pin and animation.
 */
using UnityEngine;

public class PlanetTourProgressMap:MonoBehaviour
{
	public enum PlayState
	{
		PLAY = 0,
		WIN  = 1,
		LOSE = 2
	}
	/// <summary>
	/// Defaults to PLAY when SetPlayState is never called, so no clear animation is shown.
	/// </summary>
	PlanetTourProgressMap.PlayState mPlayState;
	int mBaseDepth = 60;
	int PlayStageIndex;
	
	public void Init ( int playStageIndex )
	{
		PlayStageIndex = playStageIndex;
	}
	
	void OnDestroy ()
	{
	}
	
	void Awake ()
	{
	}
	
	public void SetBaseDepth ( int depth )
	{
		mBaseDepth = depth;
	}
	
	public void SetPlayState ( PlanetTourProgressMap.PlayState state )
	{
		mPlayState = state;
	}
	
	void Start ()
	{
		// Each call to CreateStages adds another full set of sprites; this is its only call here.
		CreateStages ();
	}
	
	void Update ()
	{
	}
	
	public void CreateStages ()
	{
		GameMain gameMain = SingletonMonoBehaviour<GameMain>.Instance;
		JALTAROImage atlas = SDGraphics.LoadImage (Res.IMAGE.ANIMATIONHUD);
		UISprite sprMapBase = Util.CreateSprite ("MapBase", this.gameObject, atlas);
		Util.SetSpriteInfo (sprMapBase, "13", mBaseDepth, Vector3.zero, Vector3.one, false);
		sprMapBase.SetDimensions (500, 70);
		sprMapBase.type = UIBasicSprite.Type.Sliced;
		UISprite sprConnect = Util.CreateSprite ("Connect", sprMapBase.gameObject, atlas);
		string connectMapPanel = "15";
		// The connector shares the slots' depth.
		Util.SetSpriteInfo (sprConnect, connectMapPanel, mBaseDepth + 1, Vector3.zero, Vector3.one, false);;
		
		Vector2[] POSITION_LIST = new Vector2[]
		{
			new Vector2 (-200, 0),	new Vector2 (-100, 0),	new Vector2 (0, 0),	new Vector2 (100, 0),	new Vector2 (200, 0),
		};
		Vector3 factor = Vector3.one;
		factor = new Vector3 (0.6f, 0.6f, 1.0f);
		
		GameObject current = null;
		// Example: with index 2, slots 0 and 1 use "21", slot 2 uses "22", and slots 3 and 4 use
		// "23" with number sprites "19" and "20".
		for (int i = 0; i < POSITION_LIST.Length; ++i) {
			string mapPanel = "0";
			bool showNumber = true;
			if (PlayStageIndex > i) {
				mapPanel = "21";
			}
			else if (i == PlayStageIndex) {
				mapPanel = "22";
			}
			else {
				mapPanel = "23";
				showNumber = false;
			}
			UISprite sprStage = Util.CreateSprite (string.Format ("Stage_{0}", i), sprMapBase.gameObject, atlas);
			Util.SetSpriteInfo (sprStage, mapPanel, mBaseDepth + 1, new Vector3 (POSITION_LIST [i].x, POSITION_LIST [i].y, 0), factor, false);
			if (showNumber == true) {
				// The last slot that is not a future slot wins, so an index of 5 or more pins slot
				// 4, and a negative index leaves no pin.
				current = sprStage.gameObject;
			}
			else {
				// Number sprites are added only to future slots.
				UISprite sprStageCount = Util.CreateSprite (string.Format ("StageNum_{0}", i), sprStage.gameObject, atlas);
				Util.SetSpriteInfo (sprStageCount, (16 + i).ToString (), mBaseDepth + 2, Vector3.zero, Vector3.one, false);
			}
		}
		
		if (current != null) {
			UISprite sprStageMark = Util.CreateSprite ("Pin", current, atlas);
			// The pin sits 25 units above the chosen slot.
			Util.SetSpriteInfo (sprStageMark, "24", mBaseDepth + 2, new Vector3 (0, 25, 0), Vector3.one, false);
			if (mPlayState == PlanetTourProgressMap.PlayState.WIN) {
				// クリアアニメーション
				UISsSprite ss = Util.CreateGameObject ("Clear", current).AddComponent<UISsSprite> ();
				ss.Animation = SDGraphics.LoadAnimation (Res.ANIMATION_INDEX.TE_STAGE_CLEAR);
				ss.transform.localPosition = Vector3.zero;
				ss.depth = mBaseDepth + 2;
				ss.PlayCount = 1;
				ss.Play ();
			}
		}
	}
}
