// One cell of the store list: an SD (gem) item, or an empty DUMMY cell.
public class PLItem : ListItem
{
	public enum KIND
	{
		DUMMY = 0,
		SD,
	}

	public KIND kind;
	public PItem pitem;

	public PLItem()
	{
	}
}
