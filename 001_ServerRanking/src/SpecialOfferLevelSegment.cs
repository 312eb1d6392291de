/// <summary>
/// One level bound and its value; a zero value disables the segment, otherwise it matches any level
/// up to and including the bound.
/// </summary>
public class SpecialOfferLevelSegment
{
    public int Level { get; set; }

    public int Value { get; set; }

    public SpecialOfferLevelSegment(int lvl, int val)
    {
        this.Level = lvl;
        this.Value = val;
    }

    public bool IsValid(int lvl)
    {
        if (this.Value == 0)
        {
            return false;
        }

        return lvl <= this.Level;
    }
}
