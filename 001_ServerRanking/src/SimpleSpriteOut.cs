/*
 * Variant of SimpleSprite that shows a Sprite supplied from outside; its empty Update stops the
 * base class from rebuilding the sprite from the atlas.
 */
using UnityEngine;

#region Class

public class SimpleSpriteOut : SimpleSprite
{
    #region Method

    #region Unity

    public void Init(Sprite _spr)
    {
        this.mSpriteRenderer.sprite = _spr;
    }
    #endregion

    #region Public
    public void SetSprite(Sprite _sprite)
    {
        // Skips the assignment when the same sprite is already shown.
        if (!ReferenceEquals(this.mSpriteRenderer.sprite, _sprite))
        {
            this.mSpriteRenderer.sprite = _sprite;
        }
    }

    protected override void Update() { }
    #endregion

    #endregion
}
#endregion
