// Stand-in for the game's native helper (SDNative): the storage check answers from this machine's free disk space.
using System;
using System.IO;

public class SDNative
{
	static readonly SDNative sInstance = new SDNative();
	public static SDNative Instance { get { return sInstance; } }

	public void Init() {}

	// needKB: free space asked for, in kilobytes. Unknown space counts as available.
	public bool IsAvailableStrageSpace(string path, int needKB)
	{
		try {
			return new DriveInfo(Path.GetFullPath(path)).AvailableFreeSpace >= (long)needKB * 1024;
		} catch (Exception) {
			return true;
		}
	}
}
