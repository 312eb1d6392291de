/*
 * Holds one stage's result: index, stage number, clear flag, stars and score. SetData and
 * UpdateData merge new results so the clear flag, stars and score only ever go up. ResetClearData
 * removes the clear flag and nothing else.
 */
using System;

public class TrialEventStageSaveData
{
    public int Index { get; private set; }
    public int Stage { get; private set; }
    public bool Clear { get; private set; }
    public int Star { get; private set; }
    public int Score { get; private set; }

    public TrialEventStageSaveData()
    {
        Index = 0;
        Stage = 0;
        Clear = false;
        Star = 0;
        Score = 0;
    }

    public TrialEventStageSaveData(int Index, int Stage, bool Clear, int Star, int Score)
    {
        this.Index = Index;
        this.Stage = Stage;
        this.Clear = Clear;
        this.Star = Star;
        this.Score = Score;
    }

    public void SetData(int Index, int Stage, bool Clear, int Star, int Score)
    {
        this.Index = Index;
        this.Stage = Stage;
        // Index and Stage are overwritten, but results are merged. Stored Star 2 and Score 500
        // given 1 and 800 become 2 and 800.
        if (!this.Clear)
        {
            this.Clear = Clear;
        }
        if (this.Star < Star)
        {
            this.Star = Star;
        }
        if (this.Score < Score)
        {
            this.Score = Score;
        }
    }

    public void UpdateData(bool Clear, int Star, int Score)
    {
        if (!this.Clear)
        {
            this.Clear = Clear;
        }
        if (this.Star < Star)
        {
            this.Star = Star;
        }
        if (this.Score < Score)
        {
            this.Score = Score;
        }
    }

    public void ResetClearData()
    {
        Clear = false;
    }
}
