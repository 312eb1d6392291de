/*
 * Shared enums and interfaces for the game: road tile shapes, format version codes, blend and
 * shader modes, part and source types, play directions, interpolation, network sync options,
 * rarity and balloon positions. Most enums are plain labels. SsShaderType packs the color, alpha
 * and material-color blend enums into one integer. Several enums end in a Num member whose value
 * equals the number of members before it.
 */
using UnityEngine;
using System;

public enum RoadType
{
    /// <summary>
    /// NONE is 0, so a default-initialised RoadType means no road; the shapes use 1 to 15 in groups
    /// of one, two bars, four corners, four three-ways and four ends.
    /// </summary>
    NONE = 0,

    CROSS = 1,
    BAR_H = 2,
    BAR_V = 3,
    CORNER_LT = 4,
    CORNER_TR = 5,
    CORNER_RB = 6,
    CORNER_BL = 7,

    THREE_L = 8,
    THREE_T = 9,
    THREE_R = 10,
    THREE_B = 11,

    END_L = 12,
    END_T = 13,
    END_R = 14,
    END_B = 15,
}

public enum SsAnimeFormatVersion  : int {
    /// <summary>
    /// The codes rise with each version, from V100 to V400, so two versions can be ordered by
    /// comparing their integer values.
    /// </summary>
    V100 = 0x0010070,
    V199 = 0x0019900,
    V200 = 0x0020000,
    V300 = 0x0030000,
    V315 = 0X0031500,
    V320 = 0X0032000,
    V332 = 0x0033200,
    V400 = 0X0040000
};

public enum SsSceneFormatVersion  : int {
    V300 = 0x0030000,
    V315 = 0X0031500,
    V320 = 0X0032000,
    V332 = 0x0033200,
};

public enum SsColorBlendOperation  : int {
    Non = 0,
    Mix,
    Mul,
    Add,
    Sub,
    /// <summary>
    /// Num is 5, the count of the members before it; the other enums with a trailing Num follow the
    /// same rule.
    /// </summary>
    Num
};
public enum SsColorBlendTarget  : int{
    None = 0,
    Overall,
    Vertex,
    Num
};

public enum SsMaterialColorBlendOperation  : int{
    Non = 0,
    Mul,
    Num
};
public enum SsAlphaBlendOperation  : int{
    Non = 0,
    Mix,
    Mul,
    Add,
    Sub,
    Num
};

[Flags]
public enum SsShaderType : int {
    /// <summary>
    /// The color operation sits in bits 0-3, the alpha operation in bits 4-7 and the material color
    /// in bit 8. For example, MixColor | AddAlpha is 1 | (3 &lt;&lt; 4) = 0x31, and (0x31 &amp;
    /// AlphaMask) &gt;&gt; AlphaShift gives 3, which is Add. NonColor and NonAlpha are both 0, so
    /// they add no bits.
    /// </summary>
    NonColor = (int)SsColorBlendOperation.Non << 0,
    MixColor = (int)SsColorBlendOperation.Mix << 0,
    MulColor = (int)SsColorBlendOperation.Mul << 0,
    AddColor = (int)SsColorBlendOperation.Add << 0,
    SubColor = (int)SsColorBlendOperation.Sub << 0,
    ColorMask = 0xF,
    AlphaShift = 4,
    NonAlpha = (int)SsAlphaBlendOperation.Non << 4,
    MixAlpha = (int)SsAlphaBlendOperation.Mix << 4,
    MulAlpha = (int)SsAlphaBlendOperation.Mul << 4,
    AddAlpha = (int)SsAlphaBlendOperation.Add << 4,
    SubAlpha = (int)SsAlphaBlendOperation.Sub << 4,
    AlphaMask = 0xF0,
    MatColShift = 8,
    NonMatColor = (int)SsMaterialColorBlendOperation.Non << 8,
    MulMatColor = (int)SsMaterialColorBlendOperation.Mul << 8,
    Mask = 0x1FF,
    Num = 50
};


public enum SsSourceObjectType  : int{
    Anim = 0,
    Root,
    Null,
    Num
};

public enum SsPartType  : int {
    Normal = 0,
    Root,
    Null,
    Bound,
    Sound,
    Num
};

[Flags]
public enum SsSoundKeyFlags: int {
    /// <summary>
    /// Each flag is its own bit, so they combine; Note | Volume is 3.
    /// </summary>
    Note = 0x0001,
    Volume = 0x0002,
    UserData = 0x0004,
}

public enum SsAnimePlayDirection  : int{
    Forward = 0,
    Reverse,
    RoundTrip,
    ReverseRoundTrip
};

public interface SsAttrValueInterface
{
    SsAttrValueInterface Clone();
};

public interface SsAttrValue
{
    bool HasValue
    {
        get;
    }
    int RefKeyIndex
    {
        get;
        set;
    }
    void SetValue(object v);
};

public enum SsInheritanceType  : int{
    Parent = 0,
    Self,
    Num
};

public enum LAMP_FRAME
{
    HORIZONTAL,
    VERTICAL,
    LEFT_UP,
    RIGHT_UP,
    ALL,
}

public enum SsInterpolationType
{
    None = 0,
    Linear,
    Hermite,
    Bezier,
    Num
};

public enum OnSerializeTransform
{
    OnlyPosition,
    OnlyRotation,
    OnlyScale,
    PositionAndRotation,
    All
}

public enum OnSerializeRigidBody
{
    OnlyVelocity,
    OnlyAngularVelocity,
    All
}

public enum OwnershipOption
{
    Fixed,
    Takeover,
    Request
}

public enum SsKeyCastType
{
    Int=0,
    Float,
    Bool,
    Hex,
    Degree,
    Other,
    Num
};

public enum RarityType
{
    COMMON,
    UNCOMMON,
    RARE,
    STARCOMP
}

public enum RallyBaloonType
{
    NONE = 0,
    TOP,
    TOP_LEFT,
    TOP_RIGHT,
    BOTTOM_LEFT,
    BOTTOM_RIGHT
}
