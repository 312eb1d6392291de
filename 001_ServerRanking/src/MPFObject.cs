/*
 * Places a flag board sprite at a field position; from its first Update it loops its idle
 * animation and bobs vertically around mBasePos. Make sets the field position and bottom z.
 * Update's state machine passes 0 → 2048 → 4096 within the first frame, after which only AngleWait
 * does work.
 */
using UnityEngine;

public class MPFObject : MPScFSpriteState 
{
	//-----------------------------------------------------------------------------------
	/// <summary>
	/// フラグボード
	/// </summary>
	public enum KIND
	{
		FLAG_WOODSTOCK,
	};
	/// <summary>
	/// Indexes animeTable_idle, so its value must match an entry of that table.
	/// </summary>
	private KIND mKind;

    private int state;

	public const float SHORT_RADIUS = 10f;	//原点からの端からの離れ
	public const float LONG_RADIUS = 40f;	//原点からの端からの離れ

	private float angle						= 0f;				//角度

	//番号の配置情報
	public Vector3 mBasePos = new Vector3( 0f, 0f, 0f );	//総和位置
	private float radius = SHORT_RADIUS;         			//原点からの端からの離れ
	private float tgRadius = SHORT_RADIUS;       			//目標の離れ値
	private bool angleEffectFlag = true;					//角度の特殊処理を行うか

	private const float CHARS_ANGLE_SPEED = 0.05f;			//角度スピード

	private static readonly Res.ANIMATION_INDEX[] animeTable_idle = new Res.ANIMATION_INDEX[]{
		Res.ANIMATION_INDEX.MP_FLAG_WS_IDLE
	};
    //-----------------------------------------------------------------------------------
	/// <summary>
	/// フラグボードを作成
	/// </summary>
	/// <returns>フラグボード</returns>
	public static MPFObject Make(GameObject _parent, string _objname, MPTopScreen _MPTopScreen, KIND _kind, Vector3 _fbirthpos, float z_bottom)
	{
		GameObject obj = new GameObject(_objname);
		MPFObject prog = obj.AddComponent<MPFObject>();
		obj.transform.parent = _parent.transform;
		obj.layer = _parent.layer;

		//親にするものの設定
		prog.mKind = _kind;
		// The birth position is stored both as the current field position and as mBasePos, the
		// center of the bob.
		prog._fpos = _fbirthpos;
        prog.mBasePos = _fbirthpos;
        prog.f_bottom_z = z_bottom;        
		prog._scl = new Vector3(1f, 1f, 1f);

		return prog;
	}

	protected override void Start()
	{
		base.Start();
	}

    protected override void Update()
    {
        base.Update();

        // State 2048 runs once: it starts the idle animation and enables bobbing. State 4096 then
        // does nothing, so the animation isn't restarted every frame.
        switch (state) {
            case 0:
			//==================================================================================
			// 
			//==================================================================================

			state = 2048;
            goto case 2048;
            case 2048:
			SetAnim_Idle();
			angleEffectFlag = true;

			state = 4096;
            goto case 4096;
            case 4096:
	        break;
        }
		AngleWait();

    }

	//角度考慮
    public void AngleWait()
	{
        if( angleEffectFlag == true )
        {
            float a = 0;                //基準角度（デグリー）
            float b = a + angle;        //ラジアン角度
            float c = Mathf.Sin( b );   //sin値
            // Closes 1/8 of the gap to tgRadius per call. With both at 10 it stays 10, so the
            // board swings 10 units above and below mBasePos.y.
            radius += ( (tgRadius - radius)/8);
            float d = c*radius;         //値格納

            //Y座標情報
            //origin + c[i]
            _fpos = new Vector3( fposx, mBasePos.y + d, fposz );
            //==================================================================================
            // 角度に、角度スピードを加算
            //==================================================================================
            angle = angle + CHARS_ANGLE_SPEED;
            //==================================================================================
            // 角度が最大値（360°）を超えたら、最大値を引く
            //==================================================================================
            if( angle > (360.0f*KbMath.Deg2Rad) )
            {
                angle = angle - (360.0f*KbMath.Deg2Rad);
            }

        }
	}

	//目標の半径を入れる
	public void SetTgRadius( float _r )
	{
		// Takes effect gradually through the easing in AngleWait.
		tgRadius = _r;
	}


    void OnMoveCompleted()
    {
    }

	//アイドルアニメ
	public void SetAnim_Idle()
	{
		Res.ANIMATION_INDEX ind = animeTable_idle[ (int)mKind ];
		ChangeAnime( ind );
        _sprite.PlayCount = 0;//Repeatではダメ
	}
}
