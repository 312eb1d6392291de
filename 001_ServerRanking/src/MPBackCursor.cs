/*
 * Makes a cursor sprite whose base scale comes from the x of the scale given to Make. Each frame
 * it pulses while a blink timer runs, and it can be mirrored horizontally.
 */
using UnityEngine;

public class MPBackCursor : SimpleSprite
{
	int state;
	public float mBaseScale = 1.0f;
	float mBrinkTime;
	float mAddBrinkScale = 0.0f;
	
	public bool flip;


	
	public static MPBackCursor Make(string _name, GameObject _parent, JALTAROImage _atlas, int _index, UIWidget.Pivot _pv, MPTopScreen _MPTopScreen, MPFCharacters _tg
	                                , Vector3 _position, Vector3 _scale){

		GameObject obj = new GameObject(_name);
		obj.transform.parent = _parent.transform;
		obj.layer = _parent.layer;
		
		MPBackCursor make = obj.AddComponent<MPBackCursor>();
		make.mAtlas = _atlas;
		make.Pivot = _pv;
		make.mSpriteIndex = _index;
		make.Init();
		make._pos = _position;
		make._scl = _scale;
		make.mBaseScale = _scale.x;
		
		return make;
	}

	public void Update()
	{
		switch( state ){
		case 0:
			state = 4096;
			break;
		case 4096:
			break;
		}

		BrinkWait();
	}
	
	/// <summary>
	/// While time remains, adds 0.05 per frame and wraps to 0 once the offset passes 0.5, so the
	/// pulse repeats every 10 or 11 frames. The timer counts down in seconds and stops at 0, which
	/// also drops the offset.
	/// </summary>
	void BrinkWait()
	{
		if( mBrinkTime > 0 ){
			mAddBrinkScale += 0.05f;
			if( mAddBrinkScale > 0.5f ){
				mAddBrinkScale = 0;
			}
			
			mBrinkTime -= Time.deltaTime;
			if( mBrinkTime < 0 ){
				mBrinkTime = 0;
			}
		}
		else{
			mAddBrinkScale = 0;
		}
		
		// Flip negates only the x scale, so the pulse grows both axes equally whichever way the
		// cursor faces.
		_scl = new Vector3( (mBaseScale + mAddBrinkScale)*((flip)?-1:1), mBaseScale + mAddBrinkScale, 1.0f );
	}
	
	public void SetBrinkTime( float _time )
	{
		mBrinkTime = _time;
	}
}
