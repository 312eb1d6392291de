/*
 * Shows a fixed START or GOAL image from the multiplayer atlas at a field position and bobs it
 * vertically around mBasePos, at half the angle step the box and flag classes use. Make looks up
 * the pivot and sprite index by kind, sets the field position and projects it at once. Update's
 * states reach the idle state 4096 in the first frame, after which only AngleWait runs.
 */
using UnityEngine;

public class MPFSimpleSpriteObject : MPFSimpleSprite 
{
	//-----------------------------------------------------------------------------------
	/// <summary>
	/// オブジェクトの種類
	/// </summary>
	public enum KIND
	{
        START,
        GOAL,
	};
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

	private const float CHARS_ANGLE_SPEED = 0.025f;			//角度スピード

	/// <summary>
	/// Both tables are indexed by (int)mKind: START takes the first entry and GOAL the second.
	/// </summary>
	private static readonly int[] imageTable_idle = new int[] {
		131,
        130
	};

	private static readonly UIWidget.Pivot[] pivotTable = new UIWidget.Pivot[] {
		UIWidget.Pivot.Center,
        UIWidget.Pivot.Right,
	};

    //-----------------------------------------------------------------------------------
	/// <summary>
	/// スプライトオブジェクトを作成
	/// </summary>
	/// <returns>スプライトオブジェクト</returns>
	public static MPFSimpleSpriteObject Make( GameObject _parent, string _objname, MPTopScreen _MPTopScreen, KIND _kind, Vector3 _fbirthpos, float z_bottom )
	{
		GameObject obj = new GameObject(_objname);
		MPFSimpleSpriteObject prog = obj.AddComponent<MPFSimpleSpriteObject>();
		obj.transform.parent = _parent.transform;
		obj.layer = _parent.layer;

		//親にするものの設定
		prog.mKind = _kind;
		prog.mAtlas = SDGraphics.LoadImage( Res.IMAGE.MULTIPLAY );
        prog.Pivot  = pivotTable[ (int)prog.mKind ];
        prog.mSpriteIndex = imageTable_idle[ (int)prog.mKind ];
		prog.Init();

		prog._fpos = _fbirthpos;
        prog.mBasePos = _fbirthpos;
        prog.f_bottom_z = z_bottom;        
		prog._scl = new Vector3(1f, 1f, 1f);

        // Projects the birth position at once, because speedUpdateFunc isn't set until Start.
        prog.SUD_v();

		return prog;
	}

	protected override void Start()
	{
		base.Start();
	}

    protected override void Update()
    {
        // base.Update projects the previous frame's _fpos before AngleWait writes the new one, so
        // the drawn bob runs one frame behind.
        base.Update();

        switch (state) {
            case 0:
			//==================================================================================
			// 
			//==================================================================================

			state = 2048;
            goto case 2048;
            case 2048:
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
            // Closes 1/8 of the gap to tgRadius per call. With the 0.025 step, one full sine cycle
            // takes about 251 calls.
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
		// Only sets the target; AngleWait eases the amplitude toward it over later frames.
		tgRadius = _r;
	}


    void OnMoveCompleted()
    {
    }

}
