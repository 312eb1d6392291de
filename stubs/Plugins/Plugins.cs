// Stand-in for the native social and photo plug-ins (InstagramPlugin/InstagramIF, GooglePlusPlugin, PhotoAlbumPlugin): a device without these apps, whose photo album (album/ in the data folder) the app may write to.
using System;
using System.IO;
using UnityEngine;

public class InstagramIF
{
	public static event Action<string> previewSucceededEvent;
	public static event Action<string> previewFailedEvent;

	public void enableLogging(bool enable, bool verbose) {}
	public void setup(string key, string secret, bool enableRecursion) {}
	public void onPause() {}
	public void onResume() {}
	public bool isCanceled() { return false; }
	// Instagram is not installed: nothing is opened.
	public bool preview(string title, string message, string link, string imageUrl, string extra)
	{
		Debug.Log("device: no Instagram app to post \"" + title + "\": " + message);
		return false;
	}
}

public static class InstagramPlugin
{
	static readonly InstagramIF sPlugin = new InstagramIF();
	public static InstagramIF PluginIF { get { return sPlugin; } }
}

public class GooglePlusPlugin : GooglePlusIF
{
	static GooglePlusPlugin sInstance;

	public static GooglePlusIF PluginIF
	{
		get
		{
			if (sInstance == null) {
				GameObject go = new GameObject("GooglePlusPlugin");
				DontDestroyOnLoad(go);
				sInstance = go.AddComponent<GooglePlusPlugin>();
			}
			return sInstance;
		}
	}

	public override void enableLogging(bool enable, bool verbose) {}
	public override void setSigningInMessage(string message) {}
	public override void setSigningOutMessage(string message) {}
	public override void setup(string clientid, bool autoConnect) {}
	public override void onPause() {}
	public override void onResume() {}
	public override bool isCanceled() { return false; }
	public override bool isSignedIn() { return false; }
	// No Google account app: sign-in fails on the next frame.
	public override void authenticate() { PluginNextFrame.Post(() => _PluginCB_onSignInFailed("cancelled")); }
	public override void signOut() {}
	public override bool loadPerson(string userid) { return false; }
	public override bool loadVisiblePeople(string userid) { return false; }
	public override bool getUserImageURL(string userid) { return false; }
	public override bool interactivePost(string title, string message, string link, string attachUrl, string attachMime,
		string actionLabel, string actionUri, string deepLinkID, string description, string thumbnailUri) { return false; }
	public override bool unlockAchievement(string id) { return false; }
	public override bool incrementAchievement(string id, int step) { return false; }
	public override bool showAchievements() { return false; }
}

public class PhotoAlbumPlugin : IDisposable
{
	public enum AccessStatus { NONE, NG_ACCESS_ALLOW, NG_NO_ACCESS }

	public static PhotoAlbumPlugin Create() { return new PhotoAlbumPlugin(); }
	// The app may write to the device's album: the album folder of the data folder.
	public AccessStatus GetAccessStatus() { return AccessStatus.NONE; }
	public void WriteImageToPhotoAlbum(string path, Action<AccessStatus> callback)
	{
		string album = Path.Combine(EnginePlayer.DataFolder, "album");
		Directory.CreateDirectory(album);
		File.Copy(path, Path.Combine(album, Path.GetFileName(path)), true);
		Debug.Log("device: " + Path.GetFileName(path) + " saved to the album");
		if (callback != null) PluginNextFrame.Post(() => callback(AccessStatus.NONE));
	}
	public void Dispose() {}
}
