using UnityEngine;

/// <summary>
/// ごく簡単な、室内に対するイベント受信、室内判定を持つ
/// </summary>
public class MissionMansionRoom : MonoBehaviour
{
}
