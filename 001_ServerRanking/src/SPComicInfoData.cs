/*
 * Reads a list of special comic entries from a binary stream: a skipped format byte and a short
 * count, then for each entry a short ID, a UTF name and a short icon sprite value, in that order.
 */
using System.Collections.Generic;


/// <summary>
/// スペシャルコミックユーザ情報.
/// </summary>
public class SPComicInfoData
{
	/// <summary>ID.</summary>
	public short ID { get; private set; }

	/// <summary>コミック名.</summary>
	public string Name { get; private set; }

	/// <summary>アイコンスプライト.</summary>
	public short IconSprite { get; private set; }

	public static List<SPComicInfoData> ReadFrom(JALTAROBinaryReader r)
	{
		r.ReadByte(); // format
		int count = r.ReadShort();
		List<SPComicInfoData> list = new List<SPComicInfoData>(count);
		for (int i = 0; i < count; ++i) {
			list.Add(new SPComicInfoData().ReadFromEx(r));
		}
		return list;
	}

	private SPComicInfoData ReadFromEx(JALTAROBinaryReader r)
	{
		ID = r.ReadShort();
		Name = r.ReadUTF();
		IconSprite = r.ReadShort();
		return this;
	}
}
