/// <summary>
/// Exposes a read-only isSingletonObject flag, visible only within this assembly.
/// </summary>
internal interface ISingletonMonoBehaviour
{
	bool isSingletonObject { get; }
}
