/*
 * Models a tile as a kind and form, with an optional chain of tiles beneath it linked through
 * mNext. Clone copies only the top tile and shares the chain, while DeepClone copies every link.
 * Serialize and Deserialize walk the chain in the same order. Equality and hashing look only at
 * the top tile.
 */
using System;
using System.Linq;

public class AttributeTile : IAttributeTile, ICloneable, ITile
{
    // kind of each facet
    protected Def.TILE_KIND mKind;

    // form of each facet
    protected Def.TILE_FORM mForm;

    // next pointer specifing under-tile
    protected AttributeTile mNext;

    public AttributeTile()
    {
        mKind = Def.TILE_KIND.NONE;
        mForm = Def.TILE_FORM.NORMAL;
        mNext = null;
    }

    public AttributeTile(Def.TILE_KIND kind, Def.TILE_FORM form)
    {
        mKind = kind;
        mForm = form;
        mNext = null;
    }

    object ICloneable.Clone()
    {
        return this.Clone();
    }

    public object Clone()
    {
        // MemberwiseClone makes a shallow copy, so the clone shares this tile's mNext chain and a
        // change below the top shows in both.
        return this.MemberwiseClone() as AttributeTile;
    }

    public object DeepClone()
    {
        AttributeTile clone = this.Clone() as AttributeTile;
        clone.mForm = this.mForm;
        clone.mKind = this.mKind;

        if (this.mNext != null)
        {
            // The recursion copies each tile down the chain, so the clone owns a separate chain.
            clone.mNext = this.mNext.DeepClone() as AttributeTile;
        }
        else
        {
            clone.mNext = null;
        }

        return clone;
    }

    public override bool Equals(object obj)
    {
        AttributeTile tile = obj as AttributeTile;

        if (tile != null)
        {
            // compare kind & form
            return tile.Kind == this.Kind && tile.Form == this.Form;
        }

        return false;
    }

    public override string ToString()
    {
        return string.Format("Kind={0} Form={1}", Kind, Form);
    }

    public override int GetHashCode()
    {
        unchecked { return (this.mKind.GetHashCode() * 397) ^ this.mForm.GetHashCode(); }
    }

    /// <summary>
    /// Writes this tile and the tiles under it to the writer.
    /// </summary>
    internal void Serialize(ref JALTAROBinaryWriter data, int reqVersion)
    {
        data.WriteInt((int)this.mKind);
        data.WriteInt((int)this.mForm);

        // Each tile is followed by a flag saying whether another tile comes next; tile A over tile
        // B writes A.kind, A.form, true, B.kind, B.form, false.
        if (mNext == null)
        {
            data.WriteBool(false);
        }
        else
        {
            data.WriteBool(true);
            this.mNext.Serialize(ref data, reqVersion);
        }
    }

    /// <summary>
    /// Reads this tile and the tiles under it from the reader.
    /// </summary>
    internal void Deserialize(ref JALTAROBinaryReader data, int savedVersion)
    {
        this.mKind = (Def.TILE_KIND)data.ReadInt();
        this.mForm = (Def.TILE_FORM)data.ReadInt();

        // Data saved before version 70 has no next flag, so those tiles load without a chain.
        if (savedVersion >= 70)
        {
            bool bNext = data.ReadBool();
            if (bNext)
            {
                this.mNext = new AttributeTile();
                this.mNext.Deserialize(ref data, savedVersion);
            }
        }
        else
        {
            this.mNext = null;
        }
    }

    #region Properties
    public Def.TILE_KIND Kind
    {
        get { return this.mKind; }
    }

    public Def.TILE_FORM Form
    {
        get { return this.mForm; }
    }

    // for double (next) tiles
    public IAttributeTile Next
    {
        get { return mNext; }
        // A value that is not an AttributeTile becomes null through the as cast.
        set { mNext = value as AttributeTile; }
    }

    #endregion
}
