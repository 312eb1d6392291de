/*
 * Saved progress for one event map cell: whether it is open and passed, and its best star count
 * and score.
 */
using System;

public class Event5CellSaveData
{
	public int Index { get; private set; }

	public int Stage { get; private set; }

	public bool Open { get; private set; }

	public int Star { get; private set; }

	public int Score { get; private set; }

	public bool Pass { get; private set; }

	public Event5CellSaveData()
	{
		this.Index = 0;
		this.Stage = 0;
		this.Open = false;
		this.Star = 0;
		this.Score = 0;
		this.Pass = false;
	}

	public Event5CellSaveData(int Index, int Stage, bool Open, int Star, int Score, bool Pass)
	{
		this.Index = Index;
		this.Stage = Stage;
		this.Open = Open;
		this.Star = Star;
		this.Score = Score;
		this.Pass = Pass;
	}

	/// <summary>
	/// Marks the cell open and passed, and keeps the higher of the stored and new values. For
	/// example, a stored 2 stars and 500 updated with 1 and 800 becomes 2 stars and 800.
	/// </summary>
	public void UpdateData(int Star, int Score)
	{
		this.Open = true;
		this.Pass = true;
		if (this.Star < Star)
		{
			this.Star = Star;
		}
		if (this.Score < Score)
		{
			this.Score = Score;
		}
	}

	/// <summary>
	/// Clears only Pass, leaving Open, Star and Score as they are.
	/// </summary>
	public void ResetPass()
	{
		this.Pass = false;
	}
}
