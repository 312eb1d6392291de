/*
 * Holds a deep link read from JSON: a campaign id, a code and an integer command exposed as the
 * COMMAND enum, plus a shallow copy and a text dump for logs.
 */
using System;
using System.Text;

public class DeepLink: ICloneable
{
	public enum COMMAND {
		NONE,
		FACEBOOK_LOGIN,
		SHOW_IAP,
		JOIN_EVENT,
		JOIN_DAYLY_EVENT,
		SPECIAL_SALE,
		MAILBOX,
		MEDALSTORE,
	};
	
	object ICloneable.Clone()
	{
		return Clone();
	}
	public DeepLink Clone()
	{
		return (DeepLink)this.MemberwiseClone();
	}

	/// <summary>
	/// Reflects over every public property, the computed command included, and joins name=value
	/// pairs with commas in the order reflection returns them, giving a result such as [DeepLink:
	/// campaign_id=abc,_command=2,...].
	/// </summary>
	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();
		System.Type type = this.GetType();
		foreach(var field in type.GetProperties())
		{
			if(sb.Length > 0)
			{
				sb.Append(',');
			}
			sb.Append(field.Name);
			sb.Append('=');
			sb.Append(field.GetValue(this, null));
		}
		return string.Format("[DeepLink: {0}]", sb.ToString());
	}
	
	public string campaign_id { get; set; }
	
	[MiniJSONAlias("command")] public int _command { get; set; }
	
	public DeepLink.COMMAND command {
		get
		{
			try
			{
				// Falls back to NONE, with an info log, only when the conversion throws.
				return (DeepLink.COMMAND)Enum.ToObject(typeof(DeepLink.COMMAND), _command);
			}
			catch {
				JALTAROLog.I("DeepLink: unknown command: " + _command);
			}
			return DeepLink.COMMAND.NONE;
		}
	}
	
	public string code { get; set; }
}
