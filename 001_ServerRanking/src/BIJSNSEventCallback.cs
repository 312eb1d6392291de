// Plain event callback of one SNS request; network-specific ones subscribe to their plugin's events in Register.
public class BIJSNSEventCallback : BIJSNS.IEventCallback
{
	public BIJSNS Parent { get; private set; }
	public int SeqNo { get; private set; }

	public BIJSNSEventCallback(BIJSNS parent, int seqno)
	{
		Parent = parent;
		SeqNo = seqno;
	}

	public virtual void Register()
	{
	}

	public virtual void Unregister()
	{
	}

	public string ToSS(object o)
	{
		return BIJSNS.ToSS(o);
	}

	public override string ToString()
	{
		return string.Format("[{0} #{1}]", GetType().Name, SeqNo);
	}
}
