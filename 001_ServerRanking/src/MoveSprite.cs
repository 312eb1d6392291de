/*
 * Drives one sprite that circles its start point, flies along a curved path to a target with a
 * particle trail, and destroys itself once the trail is gone. Init creates the sprite and sets
 * both points, and Start attaches and plays the particle. Update then steps a state machine from
 * ENTER through MOVE to KILL, firing the callback given to SetFinishedCallback when the flight
 * ends. Init has to run before the flight ends, because MOVE hides the sprite that Init creates.
 */
using UnityEngine;

public class MoveSprite : MonoBehaviour 
{
	private UISprite mSprite = null;
	
	// 該当座標
	private Vector3 mBasePos			= new Vector3();
	private Vector3 mTargetPos			= new Vector3();

	// 軌道補正用のフラグ
	private bool	mEffectFlip			= false;
	
	// 位置補正用
	private float	mAngle				= 0.0f;
	private float	mDistanceCount		= 0.0f;
	
	// タイマー
	private float	mTimer				= 0.0f;
	private float	mParticleKillTimer	= 0.0f;
	
	// キラキラ
	private ParticleSystem mParticle = null;
	
	// ステータス
	public enum STATE
	{
		ENTER = 0,
		MOVE,
		STOP,
		STAY,
		KILL,
	}
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.ENTER);

	// メインのクラス
	private GameMain	mGame;
	private OnMoveFinished mCollectFinishedCallback;
	
	public delegate void OnMoveFinished();

	private void Awake()
	{
		mGame = SingletonMonoBehaviour<GameMain>.Instance;
	}

	private void Start()
	{
		mTimer = 1.5f;
		mAngle = 0.0f;
		
		mParticle = SDGraphics.GetParticle("Particles/HappinessParticle", null).GetComponent<ParticleSystem>();
		
		mParticle.gameObject.transform.parent = transform;
		mParticle.gameObject.layer = gameObject.layer;
		
		mParticle.gameObject.transform.localScale = Vector3.one;
		mParticle.gameObject.transform.localPosition = Vector3.zero;
		ParticleSystem.MainModule particleMain = mParticle.main;
		particleMain.startDelay = 0.05f;
		mParticle.Play();
	}
	
	void Update () 
	{
		switch(mState.GetStatus())
		{
		// オープン開始まで
		case STATE.ENTER:
			
			// Circles the base point with a radius of 20 at 550 degrees per second for the 1.5
			// seconds set in Start. It then switches to MOVE, plays the flying sound and resets
			// the distance counter.
			mAngle -= Time.deltaTime * 550.0f;
			float x = Mathf.Cos(mAngle * Mathf.Deg2Rad) * 20.0f;
			float y = Mathf.Sin(mAngle * Mathf.Deg2Rad) * 20.0f;
			
			gameObject.transform.localPosition = new Vector3(mBasePos.x + x, mBasePos.y + y, -2.0f);
			
			mTimer -= Time.deltaTime;
			if (mTimer <= 0.0f)
			{
				mState.Change(STATE.MOVE);
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_WSP_FLYING, -1, 1.0f);
				mDistanceCount = 0.0f;
			}
			break;
		
		// 移動中
		case STATE.MOVE:

			// 差分座標取得ー
			Vector3 distance = mTargetPos - mBasePos;
			
			// 進んだ距離を稼ぐ
			mDistanceCount += Time.deltaTime*150.0f;
			
			// イージング
			float par = Mathf.Sin(mDistanceCount * Mathf.Deg2Rad);
			x = distance.x * par;
			y = distance.y * par;
	
			// 軌道を少しずらす計算入れとく
			if (mEffectFlip) x += Mathf.Sin((mDistanceCount * 2.0f) * Mathf.Deg2Rad)*200.0f;
			else x -= Mathf.Sin((mDistanceCount * 2.0f) * Mathf.Deg2Rad)*200.0f;
	
			// 移動しきったら
			if (mDistanceCount >= 90.0f)
			{
				// On arrival the base becomes the target and the offsets are zeroed so the sprite
				// lands exactly there. The sprite is hidden, the particle stops emitting and gets
				// a 2 second kill timer, and the callback fires once.
				mBasePos = mTargetPos;
				
				mTimer = 0.2f;
				
				// 時間でパーティクルが消えるように
				mParticleKillTimer = 2.0f;
				mParticle.Stop();
				
				// 移動したー
				x = 0.0f;
				y = 0.0f;
				
				mSprite.enabled = false;
				mState.Change(STATE.KILL);

				if (mCollectFinishedCallback != null)
				{
					mCollectFinishedCallback();
				}
			}

			gameObject.transform.localPosition = new Vector3(mBasePos.x + x, mBasePos.y + y, -2.0f);
			
			break;
			
		// 停止＆エフェクト出してから消える
		case STATE.STOP:
			
			// Waits for mTimer to run out, then enters STAY, which bobs the sprite 10 units up and
			// down at 240 degrees per second.
			mTimer -= Time.deltaTime;
			if (mTimer <= 0.0f)
			{
				mAngle = 0.0f;
				mState.Change(STATE.STAY);
			}
			break;
			
		// 止まってる時の動き
		case STATE.STAY:
			
			mAngle -= Time.deltaTime * 240.0f;
			y = Mathf.Sin(mAngle * Mathf.Deg2Rad) * 10.0f;
			
			gameObject.transform.localPosition = new Vector3(mBasePos.x, mBasePos.y + y, -2.0f);
			
			break;

		case STATE.KILL:

			// Particleが消えたな？ならオブジェクトも消すぜ
			if(mParticle == null) 
			{
				GameObject.Destroy(gameObject);
				return;
			}
			
			break;
		}
		
		mState.Update();
		
		// パーティクル消す
		if(mParticleKillTimer > 0.0f)
		{
			mParticleKillTimer -= Time.deltaTime;
			if(mParticleKillTimer <= 0.0f)
			{
				GameObject.Destroy(mParticle.gameObject);
				mParticle = null;
			}
		}
	}
	
	/**
	 * @brief 初期化設定
	 * x_矢印の画像をそのまま使えると良いんだが 別スプライトなので置いてあったベースを作ることにした
	 */
	public void Init(Vector3 basePos, Vector3 targetPos, string spriteName, bool effectFlip, bool spriteFlip)
	{
		mBasePos = basePos;
		mTargetPos = targetPos;
		mEffectFlip = effectFlip;

		// 画像を作る
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		mSprite = Util.CreateSprite("Box", gameObject, atlas);
		string spritePassName = spriteName;
		Util.SetSpriteInfo(mSprite, spritePassName, 48, Vector3.zero, new Vector3(Def.TILE_SCALE, Def.TILE_SCALE, 1.0f), spriteFlip, UIWidget.Pivot.Center);
		
		gameObject.transform.localPosition = new Vector3(mBasePos.x, mBasePos.y, -2.0f);
	}

	public void SetFinishedCallback(OnMoveFinished callBack)
	{
		mCollectFinishedCallback = callBack;
	}
}
