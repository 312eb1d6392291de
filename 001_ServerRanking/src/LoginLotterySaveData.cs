/*
 * Holds the player's login lottery state: whether a play is currently available, the last play
 * time, reserved rewards, view counters and flags. Serialize writes these in a fixed binary order,
 * and Deserialize must read them back in exactly that order.
 */
using System;
using System.Collections.Generic;

public class LoginLotterySaveData
{
	public EnumFlagTable<LoginLotterySaveData.FLAG_INDEX> mFlagTable { get; set; }

	public DateTime mLastPlayTime { get; set; }

	public bool mHaveRight { get; set; }

	public bool mAttentionOff { get; set; }

	public int mTodayViewNum { get; set; }

	public int mDispAdChanceNum { get; set; }

	public List<LoginLotteryReserveSaveData> mReservedReward { get; set; }

	public LoginLotterySaveData()
	{
		// A new save has its last play time at the epoch, so its first UpdateRight grants a right
		// once the remote time is at least a day later.
		this.mLastPlayTime = DateTimeUtil.UnitTimeEpoch;
		this.mFlagTable = new EnumFlagTable<LoginLotterySaveData.FLAG_INDEX>();
		this.mHaveRight = false;
		this.mReservedReward = new List<LoginLotteryReserveSaveData>();
	}

	/// <summary>
	/// Grants a play only while none is held: the remote time must be after mLastPlayTime and
	/// BetweenDays0 must report at least one day. A grant resets both counters. Because the method
	/// only reaches this point when the right was false, mAttentionOff is cleared on every new
	/// grant.
	/// </summary>
	public void UpdateRight()
	{
		if (!this.mHaveRight)
		{
			bool mHaveRight = this.mHaveRight;
			DateTime remoteTime = SingletonMonoBehaviour<GameMain>.Instance.GetRemoteTime();
			this.mHaveRight = (this.mLastPlayTime < remoteTime && DateTimeUtil.BetweenDays0(this.mLastPlayTime, remoteTime) >= 1L);
			if (this.mHaveRight)
			{
				this.mTodayViewNum = 0;
				this.mDispAdChanceNum = 0;
			}
			if (this.mHaveRight && !mHaveRight)
			{
				this.mAttentionOff = false;
			}
		}
	}

	public void Serialize(JALTAROBinaryWriter data)
	{
		this.mFlagTable.Serialize(data);
		data.WriteDateTime(this.mLastPlayTime);
		// A null reward list is written as count 0, which Deserialize reads back as an empty list.
		int num = 0;
		if (this.mReservedReward != null)
		{
			num = this.mReservedReward.Count;
		}
		data.WriteInt(num);
		for (int i = 0; i < num; i++)
		{
			this.mReservedReward[i].Serialize(data);
		}
		data.WriteBool(this.mHaveRight);
		data.WriteBool(this.mAttentionOff);
		data.WriteInt(this.mTodayViewNum);
		data.WriteInt(this.mDispAdChanceNum);
	}

	/// <summary>
	/// readDataVersion is only passed to each reserved reward's Deserialize; the fields here are
	/// read in the same order Serialize wrote them.
	/// </summary>
	public static LoginLotterySaveData Deserialize(JALTAROBinaryReader data, short readDataVersion)
	{
		JALTAROLog.I("LoginLotterySaveData Deserialize 0");
		LoginLotterySaveData loginLotterySaveData = new LoginLotterySaveData();
		loginLotterySaveData.mFlagTable = EnumFlagTable<LoginLotterySaveData.FLAG_INDEX>.Deserialize(data);
		loginLotterySaveData.mLastPlayTime = data.ReadDateTime();
		loginLotterySaveData.mReservedReward = new List<LoginLotteryReserveSaveData>();
		int num = data.ReadInt();
		for (int i = 0; i < num; i++)
		{
			loginLotterySaveData.mReservedReward.Add(LoginLotteryReserveSaveData.Deserialize(data, readDataVersion));
		}
		loginLotterySaveData.mHaveRight = data.ReadBool();
		loginLotterySaveData.mAttentionOff = data.ReadBool();
		loginLotterySaveData.mTodayViewNum = data.ReadInt();
		loginLotterySaveData.mDispAdChanceNum = data.ReadInt();
		return loginLotterySaveData;
	}

	public enum FLAG_INDEX
	{
		TUT_FIRST,
		MAXNUM
	}
}
