/*
 * Shows floating text: Make builds a child object holding a label, and Update animates it
 * according to its kind until the object destroys itself.
 */
using UnityEngine;


/// <summary>
/// ラベルエフェクト.
/// </summary>
public class UILabelEffect : MonoBehaviour {

    public enum KIND{
		UP_A_ERASE,
	}
	
	KIND mKind;
	
	UILabel		mLabel;
	Color		mColor;
	float		mTime;
	float		mScale;
	float		mDelayTime;
	Vector3		mPos;
	
	
	
	/// <summary>
	/// 生成.
	/// </summary>
	public static UILabelEffect Make( GameObject _parent, string _objname,  string _text, KIND _kind, Vector3 _bpos, int _basedepth, int _fontsize,  float _startScale, float _disptime, float delay, Color _color ) 
	{
		GameObject	obj = new GameObject( _objname );
		obj.transform.parent = _parent.transform;
		obj.layer = _parent.layer;
		
		UILabelEffect	label = obj.AddComponent< UILabelEffect >();
		
		label.mKind = _kind;
		label.mColor = _color;
		label.mLabel = Util.CreateLabel("label",label.gameObject, SDGraphics.LoadFont());
		Util.SetLabelInfo( label.mLabel, _text, _basedepth, new Vector3(0f,0f,0f), _fontsize, 0, 0, UIWidget.Pivot.Center );
		label.mLabel.color = label.mColor;
		// With a delay, the label starts hidden and Update shows it when the delay runs out.
		if(delay > 0.0f){
			label.mLabel.enabled = false;
		}
		label.mTime = _disptime;
		label.mScale = _startScale;
		label.mDelayTime = delay;
		label.mPos = _bpos;
		label.transform.localPosition = label.mPos;
		return label;
	}
	
	

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		switch( mKind )
		{
		case KIND.UP_A_ERASE:
			// Until the delay ends, the break skips the animation. On the frame it ends, the
			// animation also runs in that same frame.
			if(mDelayTime > 0.0f){
				mDelayTime -= Time.deltaTime;
				if(mDelayTime <= 0.0f){
					mLabel.enabled = true;
				}else{
					break;
				}
			}
			mTime -= Time.deltaTime;

			{
			// Alpha is four times the remaining time, so it falls below 1 only in the last 0.25 s;
			// with 0.1 s left it is 0.4.
			mLabel.color = new Color( mColor.r, mColor.g, mColor.b
			                 		  , mTime*4.0f );
			}
			// Scale grows by 0.5 per second and the object rises 50 units per second from mPos,
			// overriding any outside change to localPosition.
			mScale += Time.deltaTime*0.5f;
			gameObject.transform.localScale = new Vector3( mScale, mScale, 1.0f);
			mPos.y += Time.deltaTime*50.0f;
			gameObject.transform.localPosition = mPos;
			// Destroying the game object removes the label along with it.
			if(mTime <= 0){
				Destroy( gameObject );
			}
			break;
		}
	}
}
