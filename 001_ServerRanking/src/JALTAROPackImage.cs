/*
 * Resolves named sprite rectangles inside a packed texture and turns them into pixel or normalized
 * UV values for the JALTAROImage base. Init loads an offset table, an optional sub-pack sheet that
 * groups offsets into fixed-size packs, and the texture, which is either the assigned MainTexture
 * or one loaded by ImageName. Uninit releases them. Every lookup goes through the two OffsetOf
 * overloads, which index the offset table as pack index times CountPerPack plus slot. When
 * mPackNames is set, lookups instead compute a grid layout from mCountOfPack, mPackRect and
 * mBlocksPerPack, which Rearrange fills through CalcPackMaxSizes and FitPack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using UnityEngine;

[ExecuteInEditMode]
public partial class JALTAROPackImage : JALTAROImage {
    /// <summary>
    /// Shared lock for reading mTexture in the Texture getter and for assigning it in Init.
    /// </summary>
    private object mTextureSync = new object();
    private Texture2D mTexture;
    private Texture2D mRearrangeTexture;
    private JALTAROPackOffset mOffset;
    private JALTAROSubPackSheet mSubPackSheet;
    /// <summary>
    /// Columns and rows of pack cells that fit in the maximum texture size; Uninit resets it to
    /// 1x1.
    /// </summary>
    private Vector2 mCountOfPack = new Vector2(1, 1);
    /// <summary>
    /// Size of one pack cell, written by FitPack during Rearrange; a cell's origin is its grid
    /// column and row multiplied by this size.
    /// </summary>
    private Rect mPackRect = new Rect(0, 0, 0, 0);
    /// <summary>
    /// One rectangle per slot of a pack, giving that slot's position and size inside a cell.
    /// </summary>
    private Rect[] mBlocksPerPack;
    /// <summary>
    /// When non-null, lookups use the rearranged grid, and a pack name's position in this
    /// collection is its cell number.
    /// </summary>
    private StringCollection mPackNames;
    [SerializeField]
    public string ImageName;
    [SerializeField]
    public string OffsetName;
    [SerializeField]
    public string SubPackSheetName;
    public Texture MainTexture;

    public override Texture Texture {
        get {
            lock (mTextureSync) {
                return mTexture;
            }
        }
    }

    /// <summary>
    /// Number of entries in the offset table, or 0 before Init or when OffsetName is empty.
    /// </summary>
    public override int Count {
        get {
            if (mOffset != null) {
                return mOffset.Count;
            }
            return 0;
        }
    }

    virtual public void Awake() {
    }

    virtual public void Start() {
    }

    /// <summary>
    /// Uninit never destroys mRearrangeTexture, so it is released here separately.
    /// </summary>
    virtual public void OnDestroy() {
        Uninit();

        if (mRearrangeTexture != null) {
            Destroy(mRearrangeTexture);
            mRearrangeTexture = null;
        }
    }

    virtual public void Init() {
        try {
            // Releasing first lets Init be called again, as Rearrange does, without leaking a
            // texture it loaded earlier.
            Uninit();

            // オフセットファイルを読み込む
            if (string.IsNullOrEmpty(OffsetName) == false) {
                mOffset = new JALTAROPackOffset(OffsetName);
            }

            // サブパックシートを読み込む
            if (string.IsNullOrEmpty(SubPackSheetName) == false) {
                mSubPackSheet = new JALTAROSubPackSheet(SubPackSheetName);
            }

            // テクスチャーを読み込む
            lock (mTextureSync) {
                // An assigned MainTexture takes precedence over ImageName; the as-cast leaves
                // mTexture null if MainTexture is not a Texture2D.
                if (MainTexture != null) {
                    mTexture = MainTexture as Texture2D;
                } else {
                    mTexture = JALTAROGraphics2D.LoadTextureFromResource(ImageName, TextureFormat.ARGB32, false);
                }
            }
        } catch (Exception error) {
            // Logs all three requested resource names, then rethrows so the caller still sees the
            // failure.
            JALTAROLog.W("Could not load the packing image. [image=" + ImageName + ",offset=" + OffsetName + ",subpack=" + SubPackSheetName + "]", error);
            throw error;
        }
    }

    virtual public void Uninit() {
        if (mTexture != null) {
            // Only a texture this class loaded is destroyed; MainTexture and the rearranged
            // texture are excluded.
            if ((mTexture != MainTexture) && (mTexture != mRearrangeTexture)) {
                // Unity does not allow Destroy in edit mode, where this component also runs, so
                // the editor uses DestroyImmediate.
                if (Application.isEditor) {
                    DestroyImmediate(mTexture);
                } else {
                    Destroy(mTexture);
                }
            }

            mTexture = null;
        }
        mOffset = null;
        mSubPackSheet = null;
        mCountOfPack.Set(1, 1);
        mPackRect.Set(0, 0, 0, 0);
        mBlocksPerPack = null;
        mPackNames = null;
    }

    /// <summary>
    /// Defaults: a 2x2 starting pack size that may grow, inside a 2048x2048 texture.
    /// </summary>
    public int Rearrange(string[] targets) {
        return Rearrange(targets, 2, 2, true);
    }

    public int Rearrange(string[] targets, int onePackWidth, int onePackHeight, bool canGrow) {
        return Rearrange(targets, onePackWidth, onePackHeight, canGrow, 2048, 2048);
    }

    /**
     * 指定した対象を再配置
     */
    public int Rearrange(string[] targets, int onePackWidth, int onePackHeight, bool canGrow, int maxTextureWidth, int maxTextureHeight) {
        // A null target list gives -1, while a missing sub-pack sheet or a CountPerPack below 1
        // gives 0.
        if (targets == null) {
            return -1;
        }

        // Reloads every resource, which also clears any earlier layout state, before measuring.
        Init();
        if ((mSubPackSheet == null) || (mSubPackSheet.CountPerPack < 1)) {
            return 0;
        }

        // １〜 Nパック目にそれぞれの最大のサイズを送る
        Rect[] blocksPerPack = this.CalcPackMaxSizes(targets);
        // FitPack takes the per-slot maximum sizes and writes the cell size to mPackRect; a null
        // result counts as failure.
        mBlocksPerPack = FitPack(blocksPerPack, onePackWidth, onePackHeight, canGrow, out mPackRect);
        if (mBlocksPerPack == null) {
            JALTAROLog.W("Failed to pack the Image");
            return -1;
        }

        // 最大の矩形を求める
        Rect rect = new Rect(0, 0, maxTextureWidth, maxTextureHeight);
        // Cells per row and column, e.g. a 2048x2048 limit with a 256x512 cell gives 8x4, so the
        // check below rejects 32 or more targets.
        mCountOfPack = new Vector2(rect.width / mPackRect.width, rect.height / mPackRect.height);
        if (targets.Length >= (int)(mCountOfPack.x * mCountOfPack.y)) {
            JALTAROLog.W("Packing images are over size");
            return -1;
        }

        return -1;
    }

    /// <summary>
    /// Returns the CountPerPack consecutive offsets of one pack, e.g. with CountPerPack 3 the pack
    /// at index 2 yields entries 6, 7 and 8. Requires Init with both a sub-pack sheet and an offset
    /// table.
    /// </summary>
    public JALTAROImageOffset[] GetTargetOffsets(string _targetname) {
        int offsetIndex = mSubPackSheet.IndexOf(_targetname);
        if (offsetIndex == -1) {
            JALTAROLog.W("Could not found target: " + _targetname);
            return null;
        }
        offsetIndex *= mSubPackSheet.CountPerPack;

        JALTAROImageOffset[] targetOffsets = new JALTAROImageOffset[mSubPackSheet.CountPerPack];
        for (int i = 0; i < mSubPackSheet.CountPerPack; i++) {
            targetOffsets[i] = mOffset[offsetIndex + i];
        }
        return targetOffsets;
    }

    // スプライトをパックに分けて、それぞれのパックの最大のサイズを求める
    private Rect[] CalcPackMaxSizes(string[] targets) {
        int offsetIndex;
        // The new array starts with zero-sized rectangles, so each slot ends up with the maximum
        // size over all found targets.
        Rect[] blocksPerPack = new Rect[mSubPackSheet.CountPerPack];
        for (int i = 0; i < targets.Length; i++) {
            offsetIndex = mSubPackSheet.IndexOf(targets[i]);
            if (offsetIndex == -1) {
                JALTAROLog.W("Could not found target: " + targets[i]);
                // Unknown targets are logged and skipped, so they add nothing to the sizes.
                continue;
            }
            offsetIndex *= mSubPackSheet.CountPerPack;

            // スプライトをパックに分ける
            for (int j = 0; j < mSubPackSheet.CountPerPack; j++) {
                JALTAROImageOffset offset = mOffset[offsetIndex + j];
                // Padding is included so each slot fits the sprite plus its margins, e.g. a 30x20
                // sprite with 2 px on every side needs 34x24; if another target's same slot needs
                // 40x14, the slot becomes 40x24.
                float width = offset.width + offset.paddingLeft + offset.paddingRight;
                float height = offset.height + offset.paddingTop + offset.paddingBottom;
                blocksPerPack[j].Set(0, 0,
                    Math.Max(blocksPerPack[j].width, width),
                    Math.Max(blocksPerPack[j].height, height)
                );
            }
        }

        return blocksPerPack;
    }

    // パック画像から指定インデックはオフセット情報を取り出す
    private JALTAROImageOffset OffsetOf(int index, string packName) {
        // Rearranged layout: the entry's name comes from the offset table, but its position and
        // size come from the grid.
        if (mPackNames != null) {
            int packNameIndex = mPackNames.IndexOf(packName);
            if (packNameIndex != -1) {
                int offsetIndex = (mSubPackSheet[packName] * mSubPackSheet.CountPerPack) + index;
                string name = mOffset[offsetIndex].name;
                // The cell column is packNameIndex modulo the column count and the row is the
                // quotient; e.g. with 4 columns cell 5 is column 1, row 1, so x is one cell width
                // plus the slot's own x.
                short x = (short)((packNameIndex % (int)mCountOfPack.x) * mPackRect.width + mBlocksPerPack[index].x);
                short y = (short)((packNameIndex / (int)mCountOfPack.x) * mPackRect.height + mBlocksPerPack[index].y);
                short width = (short)(mBlocksPerPack[index].width);
                short height = (short)(mBlocksPerPack[index].height);
                // Padding is returned as zero because the slot rectangle was already sized to
                // include it.
                return new JALTAROImageOffset(name, x, y, width, height, 0, 0, 0, 0);
            }
            // A pack name absent from the rearranged list yields null, even if the sub-pack sheet
            // knows it.
            return null;
        }

        int n = index;
        if (mOffset == null) {
            return null;
        }
        // Without a sub-pack sheet or a pack name, index is used as an absolute index into the
        // offset table.
        if ((mSubPackSheet != null) && (string.IsNullOrEmpty(packName) == false)) {
            n += mSubPackSheet[packName] * mSubPackSheet.CountPerPack;
        }
        return mOffset.OffsetOf(n);
    }

    // パック画像から指定したオフセット情報を取り出す
    private JALTAROImageOffset OffsetOf(string name, string packName) {
        JALTAROImageOffset offset = null;

        // 再配置されている場合
        if (mPackNames != null) {
            int packNameIndex = mPackNames.IndexOf(packName);
            if (packNameIndex != -1) {
                int offsetIndex = mSubPackSheet[packName] * mSubPackSheet.CountPerPack;
                int blocksIndex = -1;

                // 与えられた名称が何番目にあるか検索して、座標を求める
                for (int i = 0; i < mSubPackSheet.CountPerPack; i++) {
                    offset = mOffset[offsetIndex + i];
                    if (name.CompareTo(offset.name) == 0) {
                        blocksIndex = i;
                        break;
                    }
                }

                // 見つからない場合
                if (blocksIndex == -1) {
                    return null;
                }

                short x = (short)((packNameIndex % (int)mCountOfPack.x) * mPackRect.width + mBlocksPerPack[blocksIndex].x);
                short y = (short)((packNameIndex / (int)mCountOfPack.x) * mPackRect.height + mBlocksPerPack[blocksIndex].y);
                short width = (short)(mBlocksPerPack[blocksIndex].width);
                short height = (short)(mBlocksPerPack[blocksIndex].height);
                return new JALTAROImageOffset(name, x, y, width, height, 0, 0, 0, 0);
            }
            return null;
        }

        // オフセット情報が無い？
        if (mOffset == null) {
            return null;
        }

        // サブパックが有り、パック名が与えられた場合
        if ((mSubPackSheet != null) && (string.IsNullOrEmpty(packName) == false)) {
            int offsetIndex = mSubPackSheet[packName] * mSubPackSheet.CountPerPack;
            for (int i = 0; i < mSubPackSheet.CountPerPack; i++) {
                offset = mOffset[offsetIndex + i];
                if (name.CompareTo(offset.name) == 0) {
                    return offset;
                }
            }
        }
        // 全オフセットから検索する
        else {
            // With no pack name the whole table is scanned, and the first entry with a matching
            // name wins.
            for (int i = 0; i < mOffset.Count; i++) {
                offset = mOffset[i];
                if (name.CompareTo(offset.name) == 0) {
                    return offset;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// The name parameter is the pack name handed to OffsetOf, not a sprite name.
    /// </summary>
    public override bool Contains(int index, string name) {
        return (OffsetOf(index, name) != null);
    }

    public override string GetName(int index, string name) {
        JALTAROImageOffset offset = OffsetOf(index, name);
        if (offset != null) {
            return offset.name;
        }
        return null;
    }

    public override Vector2 GetOffset(int index, string name) {
        JALTAROImageOffset offset = this.OffsetOf(index, name);
        if (offset != null) {
            // Converts to UV with y flipped to a bottom-left origin: in a 256x256 texture a 64x64
            // rectangle at (64, 32) gives x 0.25 and y 1 - 96/256 = 0.625.
            float x = (float)offset.x / (float)Texture.width;
            float y = 1.0f - (((float)offset.y + offset.height) / Texture.height);
            return new Vector2(x, y);
        }

        return new Vector2(0, 0);
    }

    public override Vector2 GetSize(int index, string name) {
        JALTAROImageOffset offset = this.OffsetOf(index, name);
        if (offset != null) {
            float width = (float)offset.width / (float)Texture.width;
            float height = (float)offset.height / (float)Texture.height;
            return new Vector2(width, height);
        }

        // With no entry, the size covers the whole texture in UV terms.
        return new Vector2(1, 1);
    }

    public override Vector2 GetPixelOffset(int index, string name) {
        JALTAROImageOffset offset = this.OffsetOf(index, name);
        if (offset != null) {
            return new Vector2(offset.x, offset.y);
        }
        return new Vector2(0, 0);
    }

    public override Vector2 GetPixelSize(int index, string name) {
        JALTAROImageOffset offset = this.OffsetOf(index, name);
        if (offset != null) {
            return new Vector2(offset.width, offset.height);
        }
        // Falls back to the full texture size, or to zero when no texture is loaded.
        if (Texture != null) {
            return new Vector2(Texture.width, Texture.height);
        }
        return new Vector2(0, 0);
    }

    public override Vector4 GetPixelPadding(int index, string name) {
        JALTAROImageOffset offset = this.OffsetOf(index, name);
        if (offset != null) {
            return new Vector4(offset.paddingLeft, offset.paddingTop, offset.paddingRight, offset.paddingBottom);
        }
        return new Vector4(0, 0, 0, 0);
    }

    public override Vector4 GetPadding(int index, string name) {
        JALTAROLog.E("XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX");
        JALTAROLog.E("GetPadding is not Exist!!!! (作ってない!)");
        JALTAROLog.E("XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX");

        return new Vector4(0, 0, 0, 0);
    }

    /// <summary>
    /// Orders block indices by the length of each block's diagonal, largest first: a 6x8 block
    /// (diagonal 10) sorts before a 3x4 block (diagonal 5) because the difference -5 is negated to
    /// 5. Compare expects boxed int indices into mBlocks.
    /// </summary>
    private class BlockComparer : IComparer {
        private Rect[] mBlocks;

        public BlockComparer(Rect[] blocks) {
            mBlocks = blocks;
        }

        // sort by width and height
        public int Compare(object x, object y) {
            Rect bx = mBlocks[(int)x];
            Rect by = mBlocks[(int)y];

            float c = Mathf.Sqrt(Mathf.Pow(bx.width, 2) + Mathf.Pow(bx.height, 2)) -
                      Mathf.Sqrt(Mathf.Pow(by.width, 2) + Mathf.Pow(by.height, 2));

            return - Mathf.FloorToInt(c);
        }
    }
}
