/*
 * Holds a code and a list of Status entries. The helpers bounds-check the index before reading, so
 * a null list or an out-of-range index gives false instead of an exception.
 */
using System;
using System.Collections.Generic;

using UnityEngine;



namespace ServerRanking
{
	public class StatusResponse : ParameterObject<StatusResponse>
	{
		public StatusResponse ()
		{

		}

		public List<Status> results { get; set; }

		public int code { get; set; }

		public bool IsNotError (int index = 0)
		{
			// An in-range index is required before code 0 counts as no error.
			if (null != results && index >= 0 && index < results.Count) {
				return (0 == code);
			}
			return false;
		}

		public bool IsInvalidRankID ()
		{
			// True when code is 0 but the list is null or empty.
			return ((0 == code) && (null == results || !(results.Count > 0)));
		}

		public bool IsEndStatus (int index = 0)
		{
			if (null != results && index >= 0 && index < results.Count) {
				// Compares the entry's status with 5; IsDecideStatus compares it with 4.
				return (5 == results [index].status);
			}
			return false;
		}

		public bool IsDecideStatus (int index = 0)
		{
			if (null != results && index >= 0 && index < results.Count) {
				return (4 == results [index].status);
			}
			return false;
		}

		//
		// Status
		//
		public class Status
		{
			public Status ()
			{

			}

			//
			// Properties
			//
			public string ranking_id { get; set; }

			public int starttime { get; set; }

			public int endtime { get; set; }

			public int status { get; set; }
		}
		
	}
}
