/*
 * Next and HasNext share one page counter: each Next call rejoins the current page's rows with the
 * separator and moves the counter on, so pages come out in order and none can be read twice.
 */
using System;
using System.Collections.Generic;

// Splits a text at a separator and hands it out rowsPerPage rows at a time.
public class StringStorage
{
	private string[] mRows;
	private int mRowsPerPage;
	private int mPage;
	private char mSeparator;

	public StringStorage(string text, int rowsPerPage, int page, char separator)
	{
		mRows = (text ?? string.Empty).Split(separator);
		mRowsPerPage = Math.Max(1, rowsPerPage);
		mPage = Math.Max(0, page);
		mSeparator = separator;
	}

	public bool HasNext
	{
		get { return mPage * mRowsPerPage < mRows.Length; }
	}

	public string Next()
	{
		int start = mPage * mRowsPerPage;
		if (start >= mRows.Length)
		{
			return string.Empty;
		}
		// The last page may be shorter: 5 rows at 2 per page puts page 2 at row 4, taking 1 row.
		int count = Math.Min(mRowsPerPage, mRows.Length - start);
		mPage++;
		return string.Join(mSeparator.ToString(), mRows, start, count);
	}
}
