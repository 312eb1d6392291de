/// <summary>
/// Holds a running loss count and the count recorded at the moment a continue was used, and saves
/// both after a leading magic short.
/// </summary>
public class SpecialContinueSaveData
{
    private const int MagicNumber = 1560;

    public short LoseCount { get; private set; }

    public short FirstContinueLoseCount { get; private set; }

    public SpecialContinueSaveData()
    {
        this.LoseCount = 0;
        this.FirstContinueLoseCount = 0;
    }

    public void Reset()
    {
        this.LoseCount = 0;
        this.FirstContinueLoseCount = 0;
    }

    public void AddLose()
    {
        this.LoseCount++;
    }

    public void UseContinue()
    {
        // Snapshots the current count; later AddLose calls leave this value alone.
        this.FirstContinueLoseCount = this.LoseCount;
    }

    public void Serialize(JALTAROBinaryWriter data)
    {
        data.WriteShort(MagicNumber);
        data.WriteShort(this.LoseCount);
        data.WriteShort(this.FirstContinueLoseCount);
    }

    public static SpecialContinueSaveData Deserialize(JALTAROBinaryReader data)
    {
		JALTAROLog.I("SpecialContinueSaveData Deserialize 0");
		SpecialContinueSaveData saveData = new SpecialContinueSaveData();
		// The magic value is read only to keep the stream in step and is not checked; the fields
		// follow in the order Serialize writes them.
		data.ReadShort(); // Magic number
		saveData.LoseCount = data.ReadShort();
		saveData.FirstContinueLoseCount = data.ReadShort();
        return saveData;
    }
}
