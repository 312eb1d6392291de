/*
 * Holds compile-time marketing switches; SwrveMode derives its value only from DISABLE_SWRVE,
 * never returning SWRVE_DEBUG.
 */
using UnityEngine;

public static class MarketingSettings  {
	public enum SWRVE_MODE
	{
		SWRVE_DISENABLE = 0,
		SWRVE_ENABLE,
		SWRVE_DEBUG
	}

	public static SWRVE_MODE SwrveMode
	{
		get
		{
			if( DISABLE_SWRVE )
				return SWRVE_MODE.SWRVE_DISENABLE;

			return SWRVE_MODE.SWRVE_ENABLE;
		}
		// Assigned values are discarded, so reads always follow the constant.
		set{}
	}

	public const bool USE_LOG				= true;
	public const bool DEBUG_MODE			= true;
	public const bool DISABLE_SWRVE		= false;

	public const bool DEBUG_SWRVE			= false; 

	public const bool DEBUG_METAPS			= true; 
}
