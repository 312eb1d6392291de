/*
 * Maps story demo names to atlas numbers: COMMON uses 0, and every listed collaboration story uses
 * 1.
 */
using System.Collections.Generic;

public static class CollaboStoryDemoAtlasInfo
{
    public static Dictionary<string, int> Atlas = new Dictionary<string, int>()
	{
        {"COMMON", 0},
        {"COLLABO_000", 1},
        {"COLLABO_001", 1},
        {"COLLABO_002", 1},
        {"COLLABO_003", 1},
        {"COLLABO_004", 1},
        {"COLLABO_999", 1},
    };
}
