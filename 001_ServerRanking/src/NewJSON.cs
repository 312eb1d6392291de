// JSON text to Hashtable / ArrayList / string / double / bool / null; null when the text is not JSON.
public static class NewJSON
{
	public static object JsonDecode(string json)
	{
		return MiniJSON.jsonDecode(json);
	}
}
