/*
 * Stage data: clear score, clear time and metadata as raw bytes.
 */
using UnityEngine;

public interface IStageInfo
{
	int ClearScore { get; }
	int ClearTime { get; }

	byte[] GetMetaData();
}
