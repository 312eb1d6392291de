/*
 * Base MonoBehaviour that moves its transform's local position, rotation and scale by per-frame
 * velocities. Subclasses can plug in per-frame delegates and a wait timer. Each Update calls
 * updateFunc and then speedUpdateFunc, and Start installs SUD_v as the speed step. The v_*
 * properties hold velocities and raise modified, while the _* properties read and write the
 * transform directly through the reference cached in Awake.
 */
using UnityEngine;

public class ScPSState : MonoBehaviour
{
	protected delegate void UpdateFunc();
	protected delegate void SpeedUpdateFunc();

	private Transform _transform;

	protected UpdateFunc updateFunc = null;
	protected SpeedUpdateFunc speedUpdateFunc = null;

	protected bool waittimeflag = false;
	protected float waittime = 0;
	protected float duration = 0;
	protected float lastTime = 0;

	protected Vector3 m_v_pos = new Vector3(0.0f, 0.0f, 0.0f);
	protected Vector3 m_v_rot = new Vector3(0.0f, 0.0f, 0.0f);
	protected Vector3 m_v_scl = new Vector3(0.0f, 0.0f, 0.0f);


	/// <summary>
	/// Gates SUD_v. Any velocity setter sets it, and it is cleared only after a step finds every
	/// velocity component zero.
	/// </summary>
	public bool modified;
	public Vector3 v_pos
	{ get { return m_v_pos; } set { modified = true; m_v_pos = value; } }
	/// <summary>
	/// The single-component setters write back through v_pos, so they also raise modified.
	/// </summary>
	public float v_posx
	{ get { return v_pos.x; } set { Vector3 tmp = v_pos; tmp.x = value; v_pos = tmp; } }
	public float v_posy
	{ get { return v_pos.y; } set { Vector3 tmp = v_pos; tmp.y = value; v_pos = tmp; } }
	public float v_posz
	{ get { return v_pos.z; } set { Vector3 tmp = v_pos; tmp.z = value; v_pos = tmp; } }

	public Vector3 v_rot
	{ get { return m_v_rot; } set { modified = true; m_v_rot = value; } }
	public float v_rotx
	{ get { return v_rot.x; } set { Vector3 tmp = v_rot; tmp.x = value; v_rot = tmp; } }
	public float v_roty
	{ get { return v_rot.y; } set { Vector3 tmp = v_rot; tmp.y = value; v_rot = tmp; } }
	public float v_rotz
	{ get { return v_rot.z; } set { Vector3 tmp = v_rot; tmp.z = value; v_rot = tmp; } }

	public Vector3 v_scl
	{ get { return m_v_scl; } set { modified = true; m_v_scl = value; } }
	public float v_sclx
	{ get { return v_scl.x; } set { Vector3 tmp = v_scl; tmp.x = value; v_scl = tmp; } }
	public float v_scly
	{ get { return v_scl.y; } set { Vector3 tmp = v_scl; tmp.y = value; v_scl = tmp; } }
	public float v_sclz
	{ get { return v_scl.z; } set { Vector3 tmp = v_scl; tmp.z = value; v_scl = tmp; } }


	public Vector3 _pos
	{ get { return _transform.localPosition; } set { _transform.localPosition = value; } }
	public float _posx
	{ get { return _pos.x; } set { Vector3 tmp = _pos; tmp.x = value; _pos = tmp; } }
	public float _posy
	{ get { return _pos.y; } set { Vector3 tmp = _pos; tmp.y = value; _pos = tmp; } }
	public float _posz
	{ get { return _pos.z; } set { Vector3 tmp = _pos; tmp.z = value; _pos = tmp; } }

	public Vector3 _rot
	{ get { return _transform.localRotation.eulerAngles; } set { Quaternion qt = Quaternion.identity; qt.eulerAngles = value; _transform.localRotation = qt; } }
	public float _rotx
	{ get { return _rot.x; } set { Vector3 tmp = _rot; tmp.x = value; _rot = tmp; } }
	public float _roty
	{ get { return _rot.y; } set { Vector3 tmp = _rot; tmp.y = value; _rot = tmp; } }
	public float _rotz
	{ get { return _rot.z; } set { Vector3 tmp = _rot; tmp.z = value; _rot = tmp; } }

	public Vector3 _scl
	{ get { return _transform.localScale; } set { _transform.localScale = value; } }
	public float _sclx
	{ get { return _scl.x; } set { Vector3 tmp = _scl; tmp.x = value; _scl = tmp; } }
	public float _scly
	{ get { return _scl.y; } set { Vector3 tmp = _scl; tmp.y = value; _scl = tmp; } }
	public float _sclz
	{ get { return _scl.z; } set { Vector3 tmp = _scl; tmp.z = value; _scl = tmp; } }

	public virtual void Awake()
	{
		_transform = transform;
	}

	public virtual void Start()
	{
		speedUpdateFunc = new SpeedUpdateFunc(SUD_v);
	}

	public virtual void Reset()
	{
		// Clearing speedUpdateFunc stops velocities from being applied until something assigns it
		// again, because Start runs only once.
		updateFunc = null;
		speedUpdateFunc = null;

		_pos = Vector3.zero;
		_rot = Vector3.zero;
		_scl = Vector3.one;

		// These setters raise modified even when given zero. The next SUD_v step, if one is
		// installed, clears it.
		v_pos = Vector3.zero;
		v_rot = Vector3.zero;
		v_scl = Vector3.zero;
	}

	public virtual void OnDestroy()
	{
	}

	public virtual void Update()
	{
		if (updateFunc != null)
			updateFunc();

		if (speedUpdateFunc != null)
			speedUpdateFunc();
	}

	protected virtual void SUD_v()
	{
		if (!modified)
			return;

		// Velocities are scaled by GameMain.frameDeltaMul. For example, v_pos of (0,2,0) with a
		// multiplier of 1.5 moves y by 3 per step.
		_pos += m_v_pos * GameMain.frameDeltaMul;
		_rot += m_v_rot * GameMain.frameDeltaMul;
		_scl += m_v_scl * GameMain.frameDeltaMul;

		// The zero check runs after the step, so the step that applies all-zero velocities is the
		// one that clears modified.
		if (m_v_pos.x == 0.0f && m_v_pos.y == 0.0f && m_v_pos.z == 0.0f &&
			m_v_rot.x == 0.0f && m_v_rot.y == 0.0f && m_v_rot.z == 0.0f &&
			m_v_scl.x == 0.0f && m_v_scl.y == 0.0f && m_v_scl.z == 0.0f
		)
		{
			modified = false;
		}
	}

	protected void SetTickWait(float _time)
	{
		// Starts a wait. This must be called before CheckTickWait, or the first check counts all
		// the time since lastTime was last set.
		lastTime = Time.realtimeSinceStartup;
		duration = 0.0f;
		waittime = _time;
	}

	protected bool CheckTickWait()
	{
		float nowtime = Time.realtimeSinceStartup;
		// Real elapsed time is scaled by timeScale, so time spent paused at timeScale 0 does not
		// count. For example, a wait of 1.0 with 0.5 s frames at timeScale 2 reaches 1.0 on the
		// first check, which is not enough, and returns true on the second.
		duration += (nowtime - lastTime) * Time.timeScale;
		lastTime = nowtime;

		return (duration > waittime);
	}
}
