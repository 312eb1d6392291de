using System.Collections.Generic;

// What a post/invite carries to a network; ToIDs are the invited users the network reports back.
public interface IBIJSNSPostData
{
	string Title { get; set; }
	string Message { get; set; }
	string ImageURL { get; set; }
	string LinkURL { get; set; }
	string FileName { get; set; }
	string[] ToIDs { get; set; }
}

public class BIJSNSPostData : BIJSNSData<BIJSNSPostData>, IBIJSNSPostData
{
	public string Title { get; set; }
	public string Message { get; set; }
	public string ImageURL { get; set; }
	public string LinkURL { get; set; }
	public string FileName { get; set; }
	public string[] ToIDs { get; set; }
	public List<string> ExcludeIds { get; set; }
}

public interface IBIJSNSUser
{
	string ID { get; set; }
	string Name { get; set; }
	string Gender { get; set; }
}

public interface IBIJSNSLogout
{
	bool Logout { get; set; }
}
