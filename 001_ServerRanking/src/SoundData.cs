/*
 * Describes one sound resource: its kind, name and preload flag. The constructor builds a resource
 * path by prefixing the name with a folder chosen from the kind.
 */
using System;
using System.Text;

/// <summary>
/// サウンドデータ.
/// </summary>
public struct SoundData
{
	#region Kind Enum
	public enum Kind
	{
		BGM,
		SE
	}
	#endregion

	#region Property
	public Kind soundKind { get; private set; }

	public string Name { get; private set; }

	public string ResourcePath { get; private set; }

	public bool IsPreload { get; private set; }
	#endregion

	#region Public Method
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="_kind">種類</param>
	/// <param name="_name">リソース名</param>
	/// <param name="isPreload">プリロードしているかどうか</param>
	public SoundData(Kind _kind, string _name, bool isPreload) : this()
	{
		soundKind = _kind;

		Name = _name;
		IsPreload = isPreload;

		ResourcePath = string.Empty;
		// soundKind must already be set, because GetResourceDir reads it. For example, BGM with
		// name "title" gives "Audio/Music/title".
		ResourcePath = GetResourceDir() + this.Name;
	}
	#endregion

	#region Private Method
	/// <summary>
	/// リソースディレクトリパス取得
	/// </summary>
	/// <returns></returns>
	private string GetResourceDir()
	{
		var sb = new StringBuilder();
		// A kind other than BGM or SE leaves the prefix empty, so the path is just the name.
		switch (soundKind)
		{
		case Kind.BGM:
			sb.Append("Audio/Music/");
			break;
		case Kind.SE:
			sb.Append("Audio/Se/");
			break;
		}

		return sb.ToString();
	}
	#endregion
}
