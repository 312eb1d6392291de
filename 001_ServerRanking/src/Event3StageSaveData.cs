/*
 * Keeps one stage's best result in a treasure event: whether it was ever cleared, its highest star
 * count and its highest score, plus the two numbers that identify the stage.
 */
using UnityEngine;

public class Event3StageSaveData
{

    public Event3StageSaveData()
    {
        Index = 0;
        Stage = 0;
        Clear = false;
        Star = 0;
        Score = 0;
    }

    public Event3StageSaveData(int Index, int Stage, bool Clear, int Star, int Score)
    {
        this.Index = Index;
        this.Stage = Stage;
        this.Clear = Clear;
        this.Star = Star;
        this.Score = Score;
    }
    public int Index
    {
        get;
        private set;
    }
    public int Stage
    {
        get;
        private set;
    }
    public bool Clear
    {
        get;
        private set;
    }
    public int Star
    {
        get;
        private set;
    }
    public int Score
    {
        get;
        private set;
    }

    /// <summary>
    /// Overwrites Index and Stage but merges the rest like UpdateData: Clear never goes back to
    /// false, Star 2 updated with 1 stays 2, and Score 800 updated with 1200 becomes 1200.
    /// </summary>
    public void SetData(int Index, int Stage, bool Clear, int Star, int Score)
    {
        this.Index = Index;
        this.Stage = Stage;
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
}
