/*
 * Keeps a sprite's position in field coordinates and turns it into a world position each frame. It
 * adds velocity terms for field position, rotation and scale scaled by GameMain.frameDeltaMul,
 * then projects the result through FieldPosToWorld into the base class's _pos. Every setter raises
 * the modified flag, and the per-frame step runs only while that flag and fposEnable are set. The
 * flag clears itself once all velocities are zero. FMoveTo and FMoveBy tween the field position
 * through iTween callbacks that write _fpos, so tweens go through the same projection.
 */
using UnityEngine;




public class MPScFSpriteState : ScSpriteState 
{
	
	protected delegate void SpeedUpdateFunc();
	protected SpeedUpdateFunc speedUpdateFunc;
	protected delegate void FixedUpdateFunc();
	protected FixedUpdateFunc fixedUpdateFunc;
	
	/// <summary>
	/// The projection constants: field z shifts the world y by 50 per unit and the world x by 10
	/// per unit, and every y is offset by -230.
	/// </summary>
	public const float FY_ADJUST_Y = -230.0f;
	public const float FZ_TO_FY_MUL = 50.0f;
	public const float FZ_TO_FX_ADJUST_MUL = 10.0f;
	public bool modified;
	
	protected Vector3 m_v_pos = new Vector3(0,0,0);
	protected Vector3 m_v_rot = new Vector3(0,0,0);
	protected Vector3 m_v_scl = new Vector3(0,0,0);
	protected Vector3 m_fpos = new Vector3(0,0,0);
	protected Vector3 m_v_fpos = new Vector3(0,0,0);
	float m_f_bottom_z = 0;
	
	public bool fposEnable = true;

	
	public Vector3 v_pos{get{return m_v_pos;} set{modified=true;m_v_pos=value;}}
	/// <summary>
	/// Vector3 is a struct, so each component setter copies the vector, changes one field and
	/// assigns it back through the full setter, which raises modified.
	/// </summary>
	public float v_posx{get{return v_pos.x;} set{Vector3 a=v_pos;a.x=value;v_pos=a;}}
	public float v_posy{get{return v_pos.y;} set{Vector3 a=v_pos;a.y=value;v_pos=a;}}
	public float v_posz{get{return v_pos.z;} set{Vector3 a=v_pos;a.z=value;v_pos=a;}}

	public Vector3 v_rot{get{return m_v_rot;} set{modified=true;m_v_rot=value;}}
	public float v_rotx{get{return v_rot.x;} set{Vector3 a=v_rot;a.x=value;v_rot=a;}}
	public float v_roty{get{return v_rot.y;} set{Vector3 a=v_rot;a.y=value;v_rot=a;}}
	public float v_rotz{get{return v_rot.z;} set{Vector3 a=v_rot;a.z=value;v_rot=a;}}
	
	public Vector3 v_scl{get{return m_v_scl;} set{modified=true;m_v_scl=value;}}
	public float v_sclx{get{return v_scl.x;} set{Vector3 a=v_scl;a.x=value;v_scl=a;}}
	public float v_scly{get{return v_scl.y;} set{Vector3 a=v_scl;a.y=value;v_scl=a;}}
	public float v_sclz{get{return v_scl.z;} set{Vector3 a=v_scl;a.z=value;v_scl=a;}}
	
	public Vector3 _fpos{get{return m_fpos;} set{m_fpos=value;modified=true;}}
	public float fposx{get{return _fpos.x;} set{Vector3 a=_fpos;a.x=value;_fpos=a;}}
	public float fposy{get{return _fpos.y;} set{Vector3 a=_fpos;a.y=value;_fpos=a;}}
	public float fposz{get{return _fpos.z;} set{Vector3 a=_fpos;a.z=value;_fpos=a;}}

	public Vector3 v_fpos{get{return m_v_fpos;} set{
			m_v_fpos=value;
			modified=true;}}
	public float v_fposx{get{return v_fpos.x;} set{Vector3 a=v_fpos;a.x=value;v_fpos=a;}}
	public float v_fposy{get{return v_fpos.y;} set{Vector3 a=v_fpos;a.y=value;v_fpos=a;}}
	public float v_fposz{get{return v_fpos.z;} set{Vector3 a=v_fpos;a.z=value;v_fpos=a;}}
	/// <summary>
	/// Unlike the other setters, this one raises modified only when the value really changes.
	/// </summary>
	public float f_bottom_z{get{return m_f_bottom_z;} set{if(m_f_bottom_z !=value){m_f_bottom_z=value;modified=true;}}}

	//-------------------------------------------------------------------------
	protected override void Start()
	{
		base.Start();
		// SUD_v is the default per-frame step, and subclasses may override it.
		speedUpdateFunc = new SpeedUpdateFunc(SUD_v);
	}

	//-------------------------------------------------------------------------
	protected override void Update()
	{
		// When time is paused, neither the field step nor the base update runs.
		if(Time.timeScale==0) return;//タイムがとまってたラなにもしない
		if(speedUpdateFunc!=null)
			speedUpdateFunc();
		// The field step runs first, so the values it writes are already in place when base.Update
		// runs.
		base.Update();
	}
	
	
	//-------------------------------------------------------------------------
	public virtual	void Reset()
	{
		// Writes the backing fields directly, so modified is not raised, and rotation and scale
		// velocities are kept. The world position is recomputed only once something later sets
		// modified.
		m_fpos = new Vector3(0,0,0);
		m_v_fpos = new Vector3(0,0,0);
		m_f_bottom_z = 0;
	}

	
	//---------------------------------------------
	protected virtual void SUD_v()
	{
		// Skips all work while nothing has changed. A single setter call, such as a tween update
		// with zero velocities, gives exactly one reprojection before the flag clears again.
		if(!modified||!fposEnable) return ;

		_fpos += m_v_fpos * GameMain.frameDeltaMul;
		_rot += m_v_rot * GameMain.frameDeltaMul;
		_scl += m_v_scl * GameMain.frameDeltaMul;
		
		
		_pos = FieldPosToWorld(_fpos,f_bottom_z);
		if(m_v_fpos.x==0 && m_v_fpos.y==0 && m_v_fpos.z==0
		  && m_v_rot.x==0 && m_v_rot.y==0 && m_v_rot.z==0
		  && m_v_scl.x==0 && m_v_scl.y==0 && m_v_scl.z==0)
				modified = false;
		

	}
	//-------------------------------------------------------------------------
	public static Vector3 FieldPosToWorld(Vector3 _fieldpos,float _f_bottom_z)
	{
		// Worked example: field (10, 20, 2) with bottom z 5 gives x = 10 + 2×10 = 30, y = -230 +
		// 20 + 2×50 = -110 and z = 5 + 2 = 7.
		return new Vector3(_fieldpos.x+_fieldpos.z*FZ_TO_FX_ADJUST_MUL,
						   FY_ADJUST_Y+_fieldpos.y+_fieldpos.z*FZ_TO_FY_MUL,
						   _f_bottom_z + _fieldpos.z);
	}
	
	//--------------------------------------------------------------
	public bool tweenMoving = false;
	public void FMoveTo( Vector3 _v3, iTween.EaseType _easetype, float _time, float _delay )
	{
		// Stops every iTween on this GameObject, not only earlier field moves, before the new one
		// starts.
		iTween.Stop(gameObject);
		iTween.ValueTo( gameObject, iTween.Hash( 
								"from", _fpos, "to", _v3, "time",_time, "easetype",_easetype, "delay",_delay, 
		                                        "onUpdate", "OnTweenUpdateFPos","oncomplete", "OnTweenCompleteFPos")
		              );
		tweenMoving = true;
	}
	//---------------------------------------------
	public void FMoveBy(Vector3 _v3, iTween.EaseType _easetype, float _time, float _delay )
	{
		iTween.Stop(gameObject);
		iTween.ValueTo( gameObject, iTween.Hash( 
								"from", _fpos, "to", _fpos+_v3, "time",_time, "easetype",_easetype, "delay",_delay, 
		                                        "onUpdate", "OnTweenUpdateFPos","oncomplete", "OnTweenCompleteFPos")
		              );
		tweenMoving = true;
	}

	//-------------------------------------------------------------------------
	void OnTweenUpdateFPos( Vector3 _v3 )
	{
		// Goes through the _fpos setter, so modified is raised and the next SUD_v projects the
		// tweened value to _pos.
		_fpos = _v3;
	}
	//-------------------------------------------------------------------------
	void OnTweenCompleteFPos()
	{	
		tweenMoving = false;
	}
	
}
