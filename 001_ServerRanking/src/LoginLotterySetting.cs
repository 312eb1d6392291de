/*
 * Holds login-lottery settings and checks whether a given moment falls inside any configured
 * special window. The parameterless overload checks against remote time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoginLotterySetting
{
	public bool Enabled { get; set; }
	public int BeginnerSeg { get; set; }
	public int ExpartSeg { get; set; }
	public List<List<int>> SpecialTime { get; set; }
	public int MovieNum { get; set; }

	public bool IsSpecialTime()
	{
		var now = GameMain.Instance.GetRemoteTime();
		return IsSpecialTime( now );
	}

	public bool IsSpecialTime( System.DateTime now )
	{

		// Null or empty means no special window is configured.
		if( SpecialTime == null || SpecialTime.Count <= 0 ) {
			return false;
		}

		foreach( var tr in SpecialTime ) {
			// Each entry holds Unix start and end timestamps converted to local time. Both ends
			// count as inside the window.
			if( ToDateTime( tr[ 0 ] ) <= now && now <= ToDateTime( tr[ 1 ] ) ) {
				return true;
			}
		}
		return false;
	}

	private DateTime ToDateTime( int time )
	{
		return DateTimeUtil.UnixTimeStampToDateTime( time ).ToLocalTime();
	}
}
