/*
 * Tracks whether a sprite's bounds overlap a clipping rectangle broadcast by ScClippingCamera, and
 * switches the sprite's visibility when that overlap changes. Start subscribes to the camera event
 * and OnDestroy unsubscribes. The received rect is cached so that DYNAMIC mode can re-test it each
 * frame.
 */
using UnityEngine;

public class ScSpriteState : ScSpriteObject {
    public enum ClippingState {
        NONE = 0,
        FIXED = 1,
        DYNAMIC = 2,
    }
    protected ClippingState _clippingState = ClippingState.NONE;
    public ClippingState clippingState {
        get { return _clippingState; }
        set { _clippingState = value; }
    }
    /// <summary>
    /// Starts true, so a sprite that overlaps from the outset gets no call, and its first
    /// non-overlap calls DoBecameInvisible.
    /// </summary>
    protected bool _clippingIntersects = true;
    private Vector4 _clippingRect = Vector4.zero;
    protected override void Start() {
        ScClippingCamera.UpdateClippingEvent += UpdateClippingRect;
        base.Start();
    }
    protected override void OnDestroy() {
        base.OnDestroy();
        ScClippingCamera.UpdateClippingEvent -= UpdateClippingRect;
    }
    /// <summary>
    /// Only DYNAMIC re-tests every frame, catching sprite movement against the cached rect; FIXED
    /// waits for the next camera event.
    /// </summary>
    protected override void Update() {
        if (clippingState == ClippingState.DYNAMIC) {
            DoUpdateClippingRect(_clippingRect);
        }
    }
    /// <summary>
    /// Reads rect as x=left, y=bottom, z=right, w=top; overlap holds unless one edge separates
    /// them.
    /// </summary>
    private bool IntersectsRect(Vector4 r2) {
        return !(r2.x > _sprite.bounds.max.x
                 || r2.z < _sprite.bounds.min.x
                 || r2.y > _sprite.bounds.max.y
                 || r2.w < _sprite.bounds.min.y);
    }
    public virtual void UpdateClippingRect(Camera camera, Vector4 rect) {
        if (clippingState == ClippingState.NONE) {
            return;
        }
        if (_sprite == null) {
            return;
        }
        _clippingRect = rect;
        DoUpdateClippingRect(rect);
    }
    protected void DoUpdateClippingRect(Vector4 rect) {
        // An all-zero rect is ignored, leaving visibility unchanged.
        if (rect.x == 0.0f && rect.y == 0.0f
            && rect.z == 0.0f && rect.w == 0.0f) {
            return;
        }
        bool newClippingIntersects = IntersectsRect(rect);
        if (newClippingIntersects == _clippingIntersects) {
            return;
        } 
        _clippingIntersects = newClippingIntersects;
        if (_clippingIntersects) {
            DoBecameVisible();
        } else {
            DoBecameInvisible();
        }
    }
    protected virtual void DoBecameVisible() {
        if (clippingState != ClippingState.NONE) {
            _sprite.DoBecameVisible();
        }
    }
    protected virtual void DoBecameInvisible() {
        if (clippingState != ClippingState.NONE) {
            _sprite.DoBecameInvisible();
        }
    }
}
