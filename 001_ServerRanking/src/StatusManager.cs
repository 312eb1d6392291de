/*
 * Tracks a status with a one-update delay. Change only records the requested status, and the next
 * Update applies it, keeps the old one as previous, flags the change for that single update and
 * restarts the stay counter. Otherwise the counter counts updates spent unchanged. Reset switches
 * at once.
 */
using UnityEngine;

public class StatusManager<Type>
{
	Type nowStatus;
	Type nextStatus;
	Type prevStatus;
	int stay_count;
	bool bChange;

	bool mIsLogInChange;
	string mLogTitle = string.Empty;
    
	public StatusManager(Type aStatus)
	{
		nowStatus = prevStatus = nextStatus = aStatus;
		stay_count = 0;
		bChange = false;
	}

	public void SetLogInChange(bool a_flg,string a_title)
	{
		mLogTitle = a_title;
		mIsLogInChange = a_flg;
	}

	~StatusManager(){}
    
    public void Update()
    {
		// Statuses are compared as integers, so Type must convert to int, such as an enum.
		if( System.Convert.ToInt32((object)nowStatus) != System.Convert.ToInt32((object)nextStatus))
		{
			bChange = true;
			prevStatus = nowStatus;
			nowStatus = nextStatus;
			stay_count = 0;
			if(mIsLogInChange)
			{
				JALTAROLog.D(string.Format("####{0} Change to : {1}", mLogTitle, GetStatus() ) );
			}
		}
		else
		{
			bChange = false;
			stay_count++;
		}
    }
    
    public void Change(Type aStatus)
	{
		nextStatus = aStatus;
	}
	
	public void Reset(Type aStatus, bool aReset=false)
	{
		prevStatus = nowStatus;
		nowStatus = nextStatus = aStatus;
		stay_count = 0;
		// aReset lets the caller make IsChanged report the reset until the next Update.
		bChange = aReset;
	}
    
    public bool IsChanged()
    {
        return bChange;
    }
        
    public Type GetStatus()
    {
        return nowStatus;
    }
        
    public Type GetPreStatus()
    {
        return prevStatus;
    }

    public Type GetNextStatus()
    {
        return nextStatus;
    }

    public int GetCount()
    {
        return stay_count;
    }
}
