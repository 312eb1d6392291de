/*
 * Stores a numeric kind for a list item, defaulting to zero.
 */
using UnityEngine;
public class MessageCardListItem : ListItem
{
	
	#region Constructor
	public MessageCardListItem()
	{
		Kind = 0;
	}

	public MessageCardListItem(int kind,string imageName)
	{
		Kind = kind;
	}
	#endregion
	
	public int Kind = 0;
}
