// One command of a story demo script: a command name and up to three parameters.
public class StoryCommandData
{
	public string command { get; set; }
	public string param0 { get; set; }
	public string param1 { get; set; }
	public string param2 { get; set; }

	public StoryCommandData()
	{
		command = string.Empty;
		param0 = string.Empty;
		param1 = string.Empty;
		param2 = string.Empty;
	}

	public void deserialize(JALTAROResourceBinaryReader stream)
	{
		command = stream.ReadUTF();
		param0 = stream.ReadUTF();
		param1 = stream.ReadUTF();
		param2 = stream.ReadUTF();
	}
}
