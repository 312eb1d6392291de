/*
 * Saved state of one bingo cell: its index, stage number, open flag, highest star count and
 * highest score. After construction, only UpdateData changes it.
 */
using System;

public class EventCellSaveData
{

    public EventCellSaveData()
    {
        this.Index = 0;
        this.Stage = 0;
        this.Open = false;
        this.Star = 0;
        this.Score = 0;
    }

    public EventCellSaveData(int Index, int Stage, bool Open, int Star, int Score)
    {
        this.Index = Index;
        this.Stage = Stage;
        this.Open = Open;
        this.Star = Star;
        this.Score = Score;
    }

    public int Index { get; private set; }
    public int Stage { get; private set; }
    public bool Open { get; private set; }
    public int Star { get; private set; }
    public int Score { get; private set; }

    /// <summary>
    /// Marks the cell open and raises Star and Score only when the new value is higher; e.g. stored
    /// 3 stars with new 2 keeps 3, while stored score 500 with new 800 becomes 800.
    /// </summary>
    public void UpdateData(int Star, int Score)
    {
        this.Open = true;
        if (this.Star < Star)
        {
            this.Star = Star;
        }
        if (this.Score < Score)
        {
            this.Score = Score;
        }
    }
}
