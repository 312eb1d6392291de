/// <summary>
/// Holds a bingo count and a stage number, both zero until SetData overwrites them together.
/// </summary>
public class CellData
{
    public CellData()
    {
        this.Bingo = 0;
        this.Stage = 0;
    }
    public int Bingo { get; private set; }
    public int Stage { get; private set; }

    public void SetData(int b_num, int s_num)
    {
        this.Bingo = b_num;
        this.Stage = s_num;
    }

}
