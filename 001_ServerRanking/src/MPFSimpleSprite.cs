/*
 * Keeps a sprite's position in a field space where z is depth, and projects it into the drawn
 * position through FieldPosToWorld. Setters mark the sprite modified. SUD_v, called from Update
 * through speedUpdateFunc, adds the field-position, rotation and scale velocities scaled by
 * GameMain.frameDeltaMul, projects again, and clears modified once all velocities are zero, so
 * still sprites do no work. FMoveTo and FMoveBy tween the field position with iTween, which calls
 * back by method name to write _fpos and to clear tweenMoving. Switching fposEnable off freezes
 * the projection so code can move the transform directly.
 */
using UnityEngine;

public class MPFSimpleSprite : SimpleSprite
{
	//------------------------------------------------
	// member variable.
	//------------------------------------------------
	public const float FY_ADJUST_Y		=	-230f;
	public const float FZ_TO_FY_MUL	=	+50f;
	public const float FZ_TO_FX_ADJUST_MUL	=	+10f;

	protected Vector3 m_v_pos	=	new Vector3( 0f, 0f, 0f );		//エンプティ座標
	protected Vector3 m_v_rot	=	new Vector3( 0f, 0f, 0f );		//エンプティ角度
	protected Vector3 m_v_scl	=	new Vector3( 0f, 0f, 0f );		//エンプティサイズ
	
    protected Vector3 m_fpos   =    new Vector3( 0f, 0f, 0f );      //フィールドの座標
	/// <summary>
	/// Velocity of the field position; SUD_v adds it times GameMain.frameDeltaMul on every active
	/// frame.
	/// </summary>
	protected Vector3 m_v_fpos =    new Vector3( 0f, 0f, 0f );      //フィールド移動量
	private float m_f_bottom_z;     //Z座標のYへの影響を反映させるための箱の底辺の距離（このパーツを含まない）
    /// <summary>
    /// Set by the setters and cleared by SUD_v only when all velocities are zero; while it is
    /// false, SUD_v returns at once.
    /// </summary>
    public bool modified;            //変更がされているか
    public bool fposEnable = true; //フィールド座標を適用するかどうか

	/// <summary>
	/// True from FMoveTo or FMoveBy until OnTweenCompleteFPos runs; subclasses poll it to wait for
	/// a move to end.
	/// </summary>
	public bool tweenMoving;

	//------------------------------------------------
	// getter/setter
	//------------------------------------------------
	public Vector3 v_pos {
		get {
			return m_v_pos;
		}
		set {
			this.modified	=	true;
			this.m_v_pos	=	value;
		}
	}
	
	public float v_posx {
		get {
			return v_pos.x;
		}
		set {
			Vector3		tmp	=	v_pos;
			tmp.x		=	value;
			v_pos		=	tmp;
		}
	}
	public float v_posy {
		get {
			return v_pos.y;
		}
		set {
			Vector3		tmp	=	v_pos;
			tmp.y		=	value;
			v_pos		=	tmp;
		}
	}
	public float v_posz {
		get {
			return v_pos.z;
		}
		set {
			Vector3		tmp	=	v_pos;
			tmp.z		=	value;
			v_pos		=	tmp;
		}
	}


	public Vector3 v_rot {
		get {
			return m_v_rot;
		}
		set {
			this.modified	=	true;
			this.m_v_rot	=	value;
		}
	}
	
	public float v_rotx {
		get {
			return v_rot.x;
		}
		set {
			Vector3		tmp	=	v_rot;
			tmp.x		=	value;
			v_rot		=	tmp;
		}
	}
	public float v_roty {
		get {
			return v_rot.y;
		}
		set {
			Vector3		tmp	=	v_rot;
			tmp.y		=	value;
			v_rot		=	tmp;
		}
	}
	public float v_rotz {
		get {
			return v_rot.z;
		}
		set {
			Vector3		tmp	=	v_rot;
			tmp.z		=	value;
			v_rot		=	tmp;
		}
	}

	
	public Vector3 v_scl {
		get {
			return m_v_scl;
		}
		set {
			this.modified	=	true;
			this.m_v_scl	=	value;
		}
	}
	
	public float v_sclx {
		get {
			return v_scl.x;
		}
		set {
			Vector3		tmp	=	v_scl;
			tmp.x		=	value;
			v_scl		=	tmp;
		}
	}
	public float v_scly {
		get {
			return v_scl.y;
		}
		set {
			Vector3		tmp	=	v_scl;
			tmp.y		=	value;
			v_scl		=	tmp;
		}
	}
	public float v_sclz {
		get {
			return v_scl.z;
		}
		set {
			Vector3		tmp	=	v_scl;
			tmp.z		=	value;
			v_scl		=	tmp;
		}
	}


    //---------------------------------------
    //フィールド座標
    //---------------------------------------
    //フィールドの座標
    public Vector3 _fpos
    {
        get
        {
            return m_fpos;
        }
        set
        {
            m_fpos = value;
            modified = true;                   
        }
    }
	public float fposx
    {
        get
		{
			return _fpos.x;
		}
		set
		{
			Vector3		tmp	=	_fpos;
			tmp.x		=	value;
			_fpos		=	tmp;
		}
	}
	public float fposy
    {
        get
		{
			return _fpos.y;
		}
		set
		{
			Vector3		tmp	=	_fpos;
			tmp.y		=	value;
			_fpos		=	tmp;
		}
	}
	public float fposz
    {
        get
		{
			return _fpos.z;
		}
		set
		{
			Vector3		tmp	=	_fpos;
			tmp.z		=	value;
			_fpos		=	tmp;
		}
	}
    //フィールド移動量
	public Vector3 v_fpos
    {
        get
        {
            return m_v_fpos;
        }
        set
        {
            m_v_fpos = value;
            modified = true;                   
        }
    }
	public float v_fposx
    {
        get
		{
			return v_fpos.x;
		}
		set
		{
			Vector3		tmp	=	v_fpos;
			tmp.x		=	value;
			v_fpos		=	tmp;
		}
	}
	public float v_fposy
    {
        get
		{
			return v_fpos.y;
		}
		set
		{
			Vector3		tmp	=	v_fpos;
			tmp.y		=	value;
			v_fpos		=	tmp;
		}
	}
	public float v_fposz
    {
        get
		{
			return v_fpos.z;
		}
		set
		{
			Vector3		tmp	=	v_fpos;
			tmp.z		=	value;
			v_fpos		=	tmp;
		}
	}
    //Z座標のYへの影響を反映させるための箱の底辺の距離（このパーツを含まない）
    public float f_bottom_z
    {
        get
        {
            return m_f_bottom_z;
        }
        set
        {
            // Only a real change marks the sprite modified, so assigning the same bottom again
            // doesn't force a new projection.
            if ( m_f_bottom_z != value )
            {
                m_f_bottom_z = value;
                modified = true;
            }
        }
    }

    
    //プロパティのガバガバを防ぐための可視化記述 引数無し戻り値無し
    protected delegate void SpeedUpdateFunc();
    protected   SpeedUpdateFunc speedUpdateFunc;

    //プロパティのガバガバを防ぐための可視化記述 引数無し戻り値無し
    protected delegate void FixedUpdateFunc();
    protected   FixedUpdateFunc fixedUpdateFunc;





	protected override void Start()
	{
		base.Start();

		// speedUpdateFunc stays null until Start, so code that needs placement earlier calls SUD_v
		// directly.
		speedUpdateFunc   = SUD_v;
	}

	protected override void Update()
	{
        // A zero timeScale skips both SUD_v and the base update, freezing the sprite.
        if( Time.timeScale == 0 ){ return; }
		if( this.speedUpdateFunc != null ) this.speedUpdateFunc();
        base.Update();
	}
	
    public virtual void Reset()
    {
        // Writes the backing fields, not the properties, so modified isn't set; the change is
        // projected only once something else marks the sprite.
        m_fpos = new Vector3( 0f, 0f, 0f );
        m_v_fpos    =    new Vector3( 0f, 0f, 0f );
        m_f_bottom_z    =    0f;
    }
    //---------------------------------------
    //フィールド座標・毎フレーム処理
    //---------------------------------------
    protected virtual void SUD_v()
    {
        if( modified == false || fposEnable == false )
        {
            return;
        }

        _fpos               += m_v_fpos*GameMain.frameDeltaMul;
        _rot                += m_v_rot*GameMain.frameDeltaMul;
        _scl                += m_v_scl*GameMain.frameDeltaMul;
        _pos                = FieldPosToWorld(_fpos, f_bottom_z);
        if ( m_v_fpos.x == 0.0f && m_v_fpos.y == 0.0f  && m_v_fpos.z == 0.0f  && m_v_rot.x == 0.0f && m_v_rot.y == 0.0f && m_v_rot.z == 0.0f && m_v_scl.x == 0.0f && m_v_scl.y == 0.0f && m_v_scl.z == 0.0f )
        {
            modified = false;
        }
    }

    //フィールド座標をワールドに変換
	public static Vector3 FieldPosToWorld( Vector3 _fieldpos, float _f_bottom_z )
    {
        // Example: field (10, 20, 2) with bottom 5 gives x = 10 + 2·10 = 30, y = -230 + 20 + 2·50
        // = -110, z = 5 + 2 = 7.
        return new Vector3( _fieldpos.x + _fieldpos.z*FZ_TO_FX_ADJUST_MUL, FY_ADJUST_Y + _fieldpos.y + _fieldpos.z*FZ_TO_FY_MUL, _f_bottom_z + ( _fieldpos.z) );
    }
    //-----------------------------------------------------------------------------------
	/// <summary>
	/// フィールド座標移動
	/// </summary>
	/// <returns>なし</returns>
	public void FMoveTo(Vector3 _v3, iTween.EaseType _easetype, float _time, float _delay)
	{
        //補間終了
        iTween.Stop(gameObject);

		// Any running tween on the object is stopped first, so an earlier move can't keep writing
		// _fpos. Each step of this value tween goes to OnTweenUpdateFPos, and its end goes to
		// OnTweenCompleteFPos.
		iTween.ValueTo( gameObject, iTween.Hash( "from",_fpos, "to",_v3, "time",_time, "easetype",_easetype, "delay",_delay,
												"onUpdate", "OnTweenUpdateFPos", "oncomplete", "OnTweenCompleteFPos" ) );

        tweenMoving = true;
    }
    public void FMoveBy( Vector3 _v3, iTween.EaseType _easetype, float _time, float _delay )
    {
        //補間終了
        iTween.Stop(gameObject);

		// The destination is _fpos + _v3 taken at call time, and each tween step replaces the
		// whole _fpos.
		iTween.ValueTo( gameObject, iTween.Hash( "from",_fpos, "to", ( _fpos + _v3 ), "time",_time, "easetype",_easetype, "delay",_delay,
												"onUpdate", "OnTweenUpdateFPos", "oncomplete", "OnTweenCompleteFPos" ) );

        tweenMoving = true;
    }
    private void OnTweenUpdateFPos( Vector3 _v3 )
    {
        _fpos = _v3;
    }
    private void OnTweenCompleteFPos()
    {
        tweenMoving = false;
    }

}
