/// <summary>
/// Stores a running loss count and saves it as two shorts, a magic value then the count, one field
/// fewer than SpecialContinueSaveData writes.
/// </summary>
public class SuperRainbowSaveData
{
    private const int MagicNumber = 1560;

    public short LoseCount { get; private set; }

    public SuperRainbowSaveData()
    {
        this.LoseCount = 0;
    }

    public void Reset()
    {
        this.LoseCount = 0;
    }

    public void AddLose()
    {
        this.LoseCount++;
    }

    public void Serialize(JALTAROBinaryWriter data)
    {
        data.WriteShort(MagicNumber);
        data.WriteShort(this.LoseCount);
    }

    public static SuperRainbowSaveData Deserialize(JALTAROBinaryReader data)
    {
		JALTAROLog.I("SuperRainbowSaveData Deserialize 0");
		SuperRainbowSaveData saveData = new SuperRainbowSaveData();
		// Discarded without a check; only the count that follows is kept.
		data.ReadShort(); // Magic number
		saveData.LoseCount = data.ReadShort();
        return saveData;
    }
}
