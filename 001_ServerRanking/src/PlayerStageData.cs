/// <summary>
/// ステージユーザーデータ
/// </summary>
public class PlayerStageData : System.ICloneable
{
	public int StageNo { get; set; }	// ステージ番号
	public int HightScore{ get; set; }	// ハイスコア
	public int GotStars{ get; set; }	// 取得済みの星数

	public PlayerStageData()
	{
		StageNo = 0;
		HightScore = 0;
		GotStars = 0;
	}

	/// <summary>
	/// Equality compares only HightScore and GotStars. StageNo is not part of it, so records for
	/// different stages with the same results compare equal.
	/// </summary>
	public override bool Equals(System.Object obj)
	{
		PlayerStageData psd = obj as PlayerStageData;
		if(psd == null) {
			return false;
		}

		if(psd.HightScore == HightScore && psd.GotStars == GotStars) {
			return true;
		}
		return false;
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

	public PlayerStageData Clone()
	{
		return this.MemberwiseClone() as PlayerStageData;
	}

	object System.ICloneable.Clone()
	{
		return Clone();
	}

	/// <summary>
	/// Raises each value to the larger of the two and returns true if either rose. Example: this
	/// holds 1000 points and 2 stars, and _rhs holds 800 points and 3 stars. The result keeps 1000,
	/// takes 3 stars and returns true.
	/// </summary>
	public bool Update(PlayerStageData _rhs)
	{
		if (_rhs == null)
		{
			return false;
		}

		bool isUpdated = false;

		if( HightScore < _rhs.HightScore )
		{
			HightScore = _rhs.HightScore;
			isUpdated = true;
		}

		if( GotStars < _rhs.GotStars )
		{
			GotStars = _rhs.GotStars;
			return true;
		}

		return isUpdated;
	}

	public void Serialize(JALTAROBinaryWriter data, int reqVersion)
	{
		data.WriteInt(StageNo);
		data.WriteInt(HightScore);
		data.WriteInt(GotStars);
	}

	public static PlayerStageData Deserialize(JALTAROBinaryReader data, int reqVersion)
	{
		PlayerStageData psd = new PlayerStageData();
		// Reads the three ints in the same order Serialize writes them, with StageNo first.
		psd.StageNo = data.ReadInt();
		psd.HightScore = data.ReadInt();
		psd.GotStars = data.ReadInt();
		return psd;
	}
}
