/// <summary>
/// メッセージカード処理済みデータ
/// </summary>
public class MessageCardURLData
{
	public int ID { get; private set; }				// ID
	public string Url { get; private set; }			// URL
}
