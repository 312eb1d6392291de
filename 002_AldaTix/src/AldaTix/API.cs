/*
 * Supplies three API calls: setup does nothing, the device ID comes from Unity's SystemInfo, and
 * the original unique ID is always "debug".
 */
using UnityEngine;

namespace AldaTix {
	internal static partial class API {
		public static void	JALTAROUnity_setup(string _gameObject, string _callback, bool _isEditor = false) {}
		public static string	JALTAROUnity_getDeviceID() { return SystemInfo.deviceUniqueIdentifier; }
		public static string	JALTAROUnity_getOriginalUniqueId() { return "debug"; }
	}
}
