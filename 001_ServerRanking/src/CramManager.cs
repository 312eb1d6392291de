/*
 * Holds only a nested enum with explicit values, so reordering its members keeps their numbers.
 */
using System;

public class CramManager
{
	// Kind sent with ServerCram.Transferred.
	public enum TransferServerType
	{
		FETCH_UUID_MAYBE_TRANSFERED = 0,
		REQUEST_TRANSFERCODE_ALREADY_TRANSFERED = 1,
		REQUEST_TRANSFERCODE_WILL_ALREADY_TRANSFERED_PROC = 2,
	}
}
