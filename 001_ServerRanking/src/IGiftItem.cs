/// <summary>
/// Read-only gift record with sender ID and name, recipient ID, kinds, item ID and quantity.
/// </summary>
public interface IGiftItem
{
    string FromID { get; }
    string FromName { get; }
    string ToID { get; }
    int Kind { get; }
    int ItemKind { get; }
    int ItemID { get; }
    int Quantity { get; }
} 
