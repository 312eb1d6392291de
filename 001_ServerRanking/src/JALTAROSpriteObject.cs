/*
 * A component for one sprite handled by a JALTAROSpriteManager. It stores the sprite's index,
 * flip, anchor, anchor offset and auto-resize setting as serialized state, and it exposes
 * shortcuts for position, rotation and scale. Each setter, and enabling or disabling the
 * component, sets the manager's Modified flag when a manager is assigned. Awake caches the
 * Transform that the transform properties use, and Start registers the object with the manager
 * through Resister. OnEvent forwards an int to any subscribers of OnEventFunc.
 */
using UnityEngine;

[ExecuteInEditMode]
public class JALTAROSpriteObject : MonoBehaviour {
    public bool Clickable = false;
    [SerializeField]
    public JALTAROSpriteManager SpriteManager;

    /* アンカー情報 */
    public enum AnchorFlags : byte { TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BottomLeft, BottomCenter, BottomRight };

    [HideInInspector, SerializeField]
    private int mIndex = 0;

    /* 水平方向反転 */
    [HideInInspector, SerializeField]
    private bool mFlip = false;

    /* Transformキャッシュ */
    private Transform mTransform;

    /* アンカー情報 */
    [HideInInspector, SerializeField]
    public AnchorFlags mAnchor = AnchorFlags.MiddleCenter;

    /* 自動リサイズ */
    [HideInInspector, SerializeField]
    private bool mAutoResize = true;

    /* オフセット情報 */
    [HideInInspector, SerializeField]
    private Vector2 mAnchorOffset = new Vector2(0.0f, 0.0f);

    /* イベント用デリゲート */
    public delegate void EventFunc(int param);

    /// <summary>
    /// Raised only through OnEvent.
    /// </summary>
    public event EventFunc OnEventFunc;

    // プロパティ： インデックス
    [JALTAROExposePropertyAttribute]
    public int Index {
        get {
            return mIndex;
        }
        set {
            // Every setter stores the value unchecked and then flags the manager.
            mIndex = value;
            SetModified(true);
        }
    }

    // プロパティ： オートリサイズ
    [JALTAROExposePropertyAttribute]
    public bool AutoResize {
        get {
            return mAutoResize;
        }
        set {
            mAutoResize = value;
            SetModified(true);
        }
    }

    // プロパティ： 反転
    [JALTAROExposePropertyAttribute]
    public bool Flip {
        get {
            return mFlip;
        }
        set {
            mFlip = value;
            SetModified(true);
        }
    }

    // プロパティ： アンカー
    [JALTAROExposePropertyAttribute]
    public AnchorFlags Anchor {
        get {
            return mAnchor;
        }
        set {
            mAnchor = value;
            SetModified(true);
        }
    }

    // プロパティ：アンカーオフセット
    [JALTAROExposePropertyAttribute]
    public Vector2 AnchorOffset {
        get {
            return mAnchorOffset;
        }
        set {
            mAnchorOffset = value;
            SetModified(true);
        }
    }

    // プロパティ： 座標
    public Vector3 Position {
        // World-space position, unlike Rotation and Scale, which are local; it relies on
        // mTransform, which is set only in Awake.
        get {
            return mTransform.position;
        }
        set {
            mTransform.position = value;
            SetModified(true);
        }
    }

    // プロパティ： Ｘ座標
    public float X {
        get {
            return this.Position.x;
        }
        set {
            // A Vector3 property returns a copy, so the vector is edited and written back whole;
            // writing through Position also flags the manager.
            Vector3 position = this.Position;
            position.x = value;
            this.Position = position;
        }
    }

    // プロパティ： Ｙ座標
    public float Y {
        get {
            return this.Position.y;
        }
        set {
            Vector3 position = this.Position;
            position.y = value;
            this.Position = position;
        }
    }

    // プロパティ： Ｚ座標
    public float Z {
        get {
            return this.Position.z;
        }
        set {
            Vector3 position = this.Position;
            position.z = value;
            this.Position = position;
        }
    }

    // プロパティ： 回転
    public Vector3 Rotation {
        get {
            // Unity reports these Euler angles in degrees normalized to 0..360, so a value set as
            // -90 reads back as 270.
            return mTransform.localRotation.eulerAngles;
        }
        set {
            // Builds a new rotation from the given angles instead of rotating the current one.
            Quaternion quaternion = Quaternion.identity;
            quaternion.eulerAngles = value;
            mTransform.localRotation = quaternion;
            SetModified(true);
        }
    }

    // プロパティ： Ｘ軸回転
    public float Rx {
        get {
            return this.Rotation.x;
        }
        set {
            // Reads all three angles, replaces one and sets them together through Rotation, which
            // also flags the manager.
            Vector3 rotation = this.Rotation;
            rotation.x = value;
            this.Rotation = rotation;
        }
    }

    // プロパティ： Ｙ軸回転
    public float Ry {
        get {
            return this.Rotation.y;
        }
        set {
            Vector3 rotation = this.Rotation;
            rotation.y = value;
            this.Rotation = rotation;
        }
    }

    // プロパティ： Ｚ軸回転
    public float Rz {
        get {
            return this.Rotation.z;
        }
        set {
            Vector3 rotation = this.Rotation;
            rotation.z = value;
            this.Rotation = rotation;
        }
    }

    // プロパティ： スケール
    public Vector3 Scale {
        get {
            // Scale relative to the parent transform.
            return mTransform.localScale;
        }
        set {
            mTransform.localScale = value;
            SetModified(true);
        }
    }

    // プロパティ： Ｘ軸スケール
    public float Sx {
        get {
            return this.Scale.x;
        }
        set {
            Vector3 scale = this.Scale;
            scale.x = value;
            this.Scale = scale;
        }
    }

    // プロパティ： Ｙ軸スケール
    public float Sy {
        get {
            return this.Scale.y;
        }
        set {
            Vector3 scale = this.Scale;
            scale.y = value;
            this.Scale = scale;
        }
    }

    // プロパティ： Ｚ軸スケール
    public float Sz {
        get {
            return this.Scale.z;
        }
        set {
            Vector3 scale = this.Scale;
            scale.z = value;
            this.Scale = scale;
        }
    }

    void Awake() {
        mTransform = transform;
    }

    void OnDestroy() {
    }

    void OnEnable() {
        // Enabling and disabling both flag the manager as modified.
        this.SetModified(true);
    }

    void OnDisable() {
        this.SetModified(true);
    }

    /// <summary>
    /// Only ever called with true here; it does nothing when no manager is assigned.
    /// </summary>
    private void SetModified(bool modified) {
        if (SpriteManager != null) {
            SpriteManager.Modified = modified;
        }
    }

    void Start() {
        // Registration happens in Start, after Awake, so mTransform is already cached when the
        // manager first sees this object.
        if (SpriteManager != null) {
            SpriteManager.Resister(this);
        }
    }

    public void OnEvent(int param) {
        // Calls every subscriber with param; it does nothing when none are attached.
        if (OnEventFunc != null) {
            OnEventFunc(param);
        }
    }
}
