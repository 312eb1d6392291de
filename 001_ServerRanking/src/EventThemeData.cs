/*
 * Reads a list of event themes from a binary stream: a skipped format byte and a short count, then
 * an int ID and a UTF name for each entry.
 */
using System.Collections.Generic;


/// <summary>
/// イベントテーマ.
/// </summary>
public class EventThemeData
{
	/// <summary>ID.</summary>
	public int ID { get; private set; }

	/// <summary>イベントテーマ名。</summary>
	public string Name { get; private set; }

	public static List<EventThemeData> ReadFrom(JALTAROBinaryReader r)
	{
		r.ReadByte(); // format
		int count = r.ReadShort();
		List<EventThemeData> list = new List<EventThemeData>(count);
		for (int i = 0; i < count; ++i) {
			list.Add(new EventThemeData().ReadFromEx(r));
		}
		return list;
	}

	private EventThemeData ReadFromEx(JALTAROBinaryReader r)
	{
		ID = r.ReadInt();
		Name = r.ReadUTF();
		return this;
	}
}
