/*
 * Same lookup as SpecialContinueInfo with values 3 and 4: level 100 gives 3, 101 gives 4, and any
 * level above 1000 is rejected, where GetLoseCount throws.
 */
using System.Collections.Generic;
using System.Linq;

public class SuperRainbowInfo
{
    private static readonly List<SpecialOfferLevelSegment> Segment = new List<SpecialOfferLevelSegment>(3)
    {
        new SpecialOfferLevelSegment(100, 3),
        new SpecialOfferLevelSegment(1000, 4),
        new SpecialOfferLevelSegment(10000, 0)
    };

    public static bool IsValid(int level)
    {
        return GetSegment(level) != null;
    }

    public static int GetLoseCount(int level)
    {
        return GetSegment(level).Value;
    }

    private static SpecialOfferLevelSegment GetSegment(int level)
    {
        return Segment.Where(t => t.IsValid(level)).FirstOrDefault();
    }
}
