/*
 * Plays animations on the wrapped sprite and can repoint chosen animation parts to other cells of
 * an atlas before playback. ChangeAnime picks parts named "change_N" and takes the cell from an
 * int array at position N. ChangeAnimeAndChangePartsByDictionary maps part names to cell numbers
 * held as strings. Both rewrite each chosen part's UVs and quad vertices on the loaded animation's
 * part list, then reset, assign and play the sprite. Sound triggers hook a part's user-data key
 * event and play the effect that one shared dictionary maps the key's string to.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChangePartsSprite : ScSpriteObject {

    private GameMain mGame;

    /// <summary>
    /// Shared by every hooked part: AddSoundTrigger replaces it and RemoveSoundTrigger sets it to
    /// null, so removing one part silences any part still subscribed.
    /// </summary>
    private Dictionary<string, Res.SOUND_INDEX> mSoundTriggerDict;

    public int mKillCounter;

    protected override void Awake() {
        // Cached before base.Awake so OnUserDataKey can reach Sound.
        this.mGame = SingletonMonoBehaviour<GameMain>.Instance;
        base.Awake();
    }

    public bool IsAnimationFinished() {
        return _sprite.IsAnimationFinished();
    }

    public bool IsPlaying() {
        return _sprite.IsPlaying();
    }

    public virtual void AnimeStart(Res.ANIMATION_INDEX index, int playCount, JALTAROImage atlas)
    {
        AnimeStart(index, playCount, atlas, null);
    }

    /// <summary>
    /// A null replaceArray plays the animation unchanged; otherwise ChangeAnime runs, and it
    /// returns without playing anything when atlas is null.
    /// </summary>
    public virtual void AnimeStart(Res.ANIMATION_INDEX index, int playCount, JALTAROImage atlas, int[] replaceArray) {
        _animationIndex = index;
        if (replaceArray == null)
        {
            _sprite.ResetAnimationStatus();
            _sprite.Animation = SDGraphics.LoadAnimation( _animationIndex );
            _sprite.PlayCount = playCount;
            _sprite.Play();
        }
        else
        {
            ChangeAnime(_animationIndex, replaceArray, false, playCount, atlas);
        }
    }

    /// <summary>
    /// Same split as AnimeStart, but parts are chosen by name through changeImageDict.
    /// </summary>
    public virtual void AnimeStartAndChangePartDictionary(Res.ANIMATION_INDEX index, int playCount, JALTAROImage atlas, Dictionary<string, string> changeImageDict) {
        _animationIndex = index;
        if (changeImageDict == null)
        {
            _sprite.ResetAnimationStatus();
            _sprite.Animation = SDGraphics.LoadAnimation( _animationIndex );
            _sprite.PlayCount = playCount;
            _sprite.Play();
        }
        else
        {
            ChangeAnimeAndChangePartsByDictionary( SDGraphics.LoadAnimation( _animationIndex ), atlas, changeImageDict, playCount);
        }
    }

    public void RemoveSoundTrigger(string partName)
    {
        // Clears the dictionary for all parts, not only partName.
        this.mSoundTriggerDict = null;
        SsPart ssPart = _sprite.GetPart(partName);
        if (ssPart != null) {
            ssPart.OnUserDataKey -= this.OnUserDataKey;
        }
    }

    public void AddSoundTrigger(string partName, Dictionary<string, Res.SOUND_INDEX> dict)
    {
        this.mSoundTriggerDict = dict;
        SsPart ssPart = _sprite.GetPart(partName);
        if (ssPart != null) {
            ssPart.OnUserDataKey += this.OnUserDataKey;
        }
    }

    /// <summary>
    /// The key's String is the lookup; keys missing from the dictionary play nothing.
    /// </summary>
    public void OnUserDataKey(SsPart part, SsAttrValueInterface val) {
        SsUserDataKeyValue user_data = val as SsUserDataKeyValue;
        Res.SOUND_INDEX item;
        if (this.mSoundTriggerDict != null && this.mSoundTriggerDict.TryGetValue(user_data.String, out item))
        {
            this.mGame.Sound.PlaySe(item, -1, 1f);
        }
    }

    public bool ChangeAnimeAndChangePartsByDictionary(SsAnimation animation, JALTAROImage atlas, Dictionary<string, string> changeImageDict, int playCount, UISsSprite.AnimationCallback callBackFunc = null) {
        // Returns false with the sprite untouched; a null animation instead clears the sprite and
        // counts as success.
        if (atlas == null)
        {
            return false;
        }
        if (animation == null)
        {
            _sprite.Animation = null;
            return true;
        }
        if (changeImageDict != null)
        {
            SsPartRes[] partList = animation.PartList;
            for (int i = 0; i < partList.Length; i++)
            {
                // The root part has no image of its own, so it is never repointed.
                if (partList[i].IsRoot)
                {
                    continue;
                }
                string s;
                int item = 0;
                if (changeImageDict.TryGetValue(partList[i].Name, out s))
                {
                    // The value must parse as an integer cell number, or int.Parse throws.
                    item = int.Parse(s);
                }
                else
                {
                    continue;
                }
                Vector2 offset = atlas.GetOffset(item);
                Vector2 size = atlas.GetSize(item);
                float x = offset.x;
                float y = offset.y;
                float num5 = offset.x + size.x;
                float num6 = offset.y + size.y;
                // Corners run (left,top+h), (right,top+h), (right,top), (left,top) within the
                // atlas.
                partList[i].UVs = new Vector2[] { new Vector2(x, num6), new Vector2(num5, num6), new Vector2(num5, y), new Vector2(x, y) };
                Vector2 vector4 = atlas.GetPixelSize(item);
                Vector4 pixelPadding = atlas.GetPixelPadding(item);
                offset = new Vector2((float)partList[i].OriginX, (float)partList[i].OriginY);
                int num7 = partList[i].PicArea.Right - partList[i].PicArea.Left;
                int num8 = partList[i].PicArea.Bottom - partList[i].PicArea.Top;
                // A 1x1 PicArea moves the origin to the centre of the new cell, e.g. a 64x32 cell
                // gives origin (32,16).
                if ((num7 == 1) && (num8 == 1))
                {
                    offset.x = vector4.x * 0.5f;
                    offset.y = vector4.y * 0.5f;
                }
                // Padding is trimmed: x and z from the width, y and w from the height. With
                // padding (2,3,4,5) the origin (32,16) becomes (30,13) and the size becomes 58x24.
                offset.x -= pixelPadding.x;
                offset.y -= pixelPadding.y;
                vector4.x -= pixelPadding.x + pixelPadding.z;
                vector4.y -= pixelPadding.y + pixelPadding.w;
                // Continuing the example: the quad spans x from -30 to 28 and y from 13 down to
                // -11, so the origin sits at (0,0).
                x = -offset.x;
                y = -(vector4.y - offset.y);
                num5 = vector4.x - offset.x;
                num6 = offset.y;
                float num9 = 0f;
                partList[i].OrgVertices = new Vector3[] { new Vector3(x, num6, num9), new Vector3(num5, num6, num9), new Vector3(num5, y, num9), new Vector3(x, y, num9) };
            }
        }
        // The old animation is cleaned up and the status reset before the edited animation is
        // assigned and played.
        CleanupAnimation();
        _sprite.ResetAnimationStatus();
        _sprite.Animation = animation;
        _sprite.Play();
        _sprite.PlayCount = playCount;
        return true;
    }


    public bool ChangeAnime(Res.ANIMATION_INDEX index, int[] replaceArray, bool force, int playCount, JALTAROImage atlas) {
        if (atlas == null)
        {
            return false;
        }
        SsAnimation animation = SDGraphics.LoadAnimation(index);
        if (animation == null)
        {
            _sprite.Animation = null;
            return true;
        }
        if (replaceArray != null)
        {
            SsPartRes[] partList = animation.PartList;
            for (int i = 0; i < partList.Length; i++)
            {
                if (partList[i].IsRoot)
                {
                    continue;
                }
                // Only names that split into exactly two pieces, with "change" as the first, are
                // replaced.
                string[] array = partList[i].Name.Split(new char[] { '_' });
                if (array.Length != 2)
                {
                    continue;
                }
                if (array[0] != "change")
                {
                    continue;
                }
                // The number after the underscore indexes replaceArray, e.g. "change_2" reads
                // replaceArray[2]. A non-numeric suffix or an index past the array's end throws.
                int index2 = replaceArray[int.Parse(array[1])];
                if (index2 < 0)
                {
                    // A negative entry falls back to atlas cell 0.
                    index2 = 0;
                }
                Vector2 offset = atlas.GetOffset(index2);
                Vector2 size = atlas.GetSize(index2);
                float x = offset.x;
                float y = offset.y;
                float num5 = offset.x + size.x;
                float num6 = offset.y + size.y;
                // Same corner order as in ChangeAnimeAndChangePartsByDictionary.
                partList[i].UVs = new Vector2[] { new Vector2(x, num6), new Vector2(num5, num6), new Vector2(num5, y), new Vector2(x, y) };
                Vector2 vector4 = atlas.GetPixelSize(index2);
                Vector4 pixelPadding = atlas.GetPixelPadding(index2);
                offset = new Vector2((float)partList[i].OriginX, (float)partList[i].OriginY);
                int num7 = partList[i].PicArea.Right - partList[i].PicArea.Left;
                int num8 = partList[i].PicArea.Bottom - partList[i].PicArea.Top;
                // As in the dictionary path, a 1x1 PicArea centres the origin on the new cell
                // before the padding is trimmed.
                if ((num7 == 1) && (num8 == 1))
                {
                    offset.x = vector4.x * 0.5f;
                    offset.y = vector4.y * 0.5f;
                }
                offset.x -= pixelPadding.x;
                offset.y -= pixelPadding.y;
                vector4.x -= pixelPadding.x + pixelPadding.z;
                vector4.y -= pixelPadding.y + pixelPadding.w;
                x = -offset.x;
                y = -(vector4.y - offset.y);
                num5 = vector4.x - offset.x;
                num6 = offset.y;
                float num9 = 0f;
                partList[i].OrgVertices = new Vector3[] { new Vector3(x, num6, num9), new Vector3(num5, num6, num9), new Vector3(num5, y, num9), new Vector3(x, y, num9) };
            }
        }
        // The part edits are complete before the animation is handed to the sprite.
        CleanupAnimation();
        _sprite.ResetAnimationStatus();
        _sprite.Animation = animation;
        _sprite.Play();
        _sprite.PlayCount = playCount;
        return true;
    }
}
