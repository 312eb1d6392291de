/*
 * Maps relative paths onto files and folders under JALTAROUnity.getTempPath() and checks, reads,
 * writes or deletes them. Write creates a missing folder first and puts a one-byte ".nomedia" file
 * in each folder it creates.
 */
using System.IO;

/// <summary>
/// ローカルにキャッシュ情報を保存し、ロードする場合
/// </summary>
public class LocalStorageCache
{
	/// <summary>
	/// The private constructor stops instances from being made; every member is static.
	/// </summary>
	private LocalStorageCache ()
	{
	}

	/// <summary>
	/// ファイルにするパス一致
	/// </summary>
	private static string LocalDir {
		get {
			return JALTAROUnity.getTempPath();
		}
	}

	/// <summary>
	/// ファイルのパスを渡す
	/// </summary>
	private static string LocalFilePath (string filePath)
	{
		// Path.Combine returns filePath unchanged when filePath is rooted, so an absolute path
		// ignores the cache folder.
		return Path.Combine (LocalDir, filePath);
	}

	private static string LocalFolder(string folderPath)
	{
		return Path.Combine (LocalDir, folderPath);
	}

	/// <summary>
	/// 指定したフォルダ内を全て削除する(BootLoaderキャッシュクリア系)
	/// </summary>
	public static void BootLoadCacheClear(string folderPath)
	{
		if (Directory.Exists (LocalFolder(folderPath))) {
			// true makes the delete recursive, so all files and subfolders go with the folder.
			Directory.Delete (System.IO.Path.Combine (LocalDir, folderPath), true);
		}
	}

	/// <summary>
	/// ファイルがあるか判定
	/// </summary>
	public static bool IsExist(string filePath)
	{
		if (!File.Exists (LocalFilePath (filePath))) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// ローカルキャッシュにあるファイルのバイナリをバイト型の配列で返してくれる
	/// </summary>
	public static byte[] ReadAllBytes(string filePath)
	{
		// File.ReadAllBytes throws when the file is missing, so callers check IsExist first.
		return File.ReadAllBytes (LocalFilePath(filePath));
	}

	/// <summary>
	/// この関数でキャッシュに書き込み
	/// </summary>
	public static void Write(string filePath, byte[] binData)
	{
		string localFilePath = LocalFilePath(filePath);
		// The parent folder is created first because File.WriteAllBytes does not create folders.
		CreateDirectory(Path.GetDirectoryName(localFilePath));
		File.WriteAllBytes (localFilePath, binData);
	}

	/// <summary>
	/// 指定されたパスのキャッシュを削除する
	/// </summary>
	public static void Delete(string filePath)
	{
		//ファイルが存在するか調べる
		if(IsExist(filePath)) {
			// Does nothing when the file is missing.
			File.Delete(LocalFilePath(filePath));
		}
	}

	/// <summary>
	/// フォルダがなかった時用に作る
	/// </summary>
	private static void CreateDirectory(string folderPath) {
		if (Directory.Exists(folderPath)) {
			return;
		}

		Directory.CreateDirectory(folderPath);
		// The marker is written only when the folder is new. Directory.CreateDirectory may also
		// create parent folders, but they get no marker.
		File.WriteAllBytes(Path.Combine(folderPath, ".nomedia"), new byte[1]);
	}
}
