/*
 * Maps a level to a lose count by taking the first of three segments whose bound covers it: level
 * 50 gives 2, 101 to 1000 gives 3, and above 1000 the zero-valued segment matches nothing.
 */
using System.Collections.Generic;
using System.Linq;

public class SpecialContinueInfo
{
    private static readonly List<SpecialOfferLevelSegment> Segment = new List<SpecialOfferLevelSegment>(3)
        {
            new SpecialOfferLevelSegment(100, 2),
            new SpecialOfferLevelSegment(1000, 3),
            new SpecialOfferLevelSegment(10000, 0)
        };

    public static bool IsValid(int level)
    {
        return GetSegment(level) != null;
    }

    public static int GetLoseCount(int level)
    {
        // Throws on a level that IsValid rejects, since GetSegment then returns null.
        return GetSegment(level).Value;
    }

    private static SpecialOfferLevelSegment GetSegment(int level)
    {
        return Segment.Where(t => t.IsValid(level)).FirstOrDefault();
    }
}
