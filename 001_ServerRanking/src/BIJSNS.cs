/*
 * Two small data classes, for user details and a logout flag, share a generic base that makes
 * shallow clones, copies public properties by name through reflection, and prints them as
 * name=value pairs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using System;
using System.Text;

// ユーザー情報
public class BIJSNSUser : BIJSNSData<BIJSNSUser>, IBIJSNSUser
{
	public string ID { get; set; }
	public string Name { get; set; }

	// "male"/"female"
	public string Gender { get; set; }
}

public class BIJSNSLogout : BIJSNSData<BIJSNSLogout>, IBIJSNSLogout
{
	public BIJSNSLogout()
		: this(false)
	{
	}

	public BIJSNSLogout( bool flag )
	{
		Logout = flag;
	}
	
	public bool Logout { get; set; }
}

public class BIJSNSData<T> : ICopyable, ICloneable where T : class
{
	#region ICloneable

	object ICloneable.Clone()
	{
		return Clone();
	}

	public T Clone()
	{
		// MemberwiseClone makes a shallow copy, so reference-typed properties stay shared with the
		// source.
		return MemberwiseClone() as T;
	}

	#endregion

	public override string ToString()
	{
		var vars = new StringBuilder();
		Type t = GetType();
		foreach (PropertyInfo pi in t.GetProperties())
		{
			if (vars.Length > 0)
				vars.Append(',');
			vars.Append(pi.Name);
			vars.Append('=');
			vars.Append(pi.GetValue(this, null));
		}
		return string.Format("[{0}: {1}]", typeof(T).Name, vars);
	}

	#region ICopyable

	void ICopyable.CopyTo(object _obj)
	{
		// A target that is not a T becomes null through the as cast, so the call does nothing.
		CopyTo(_obj as T);
	}
	
	public void CopyTo(T _obj)
	{
		if (_obj == null)
			return;

		Type t1 = typeof(T);
		Type t2 = GetType();
		foreach (PropertyInfo pi in t2.GetProperties())
		{
			// Properties that the runtime type has but T lacks are skipped.
			PropertyInfo target = t1.GetProperty(pi.Name);
			if (target == null)
				continue;
			
			target.SetValue(_obj, pi.GetValue(this, null), null);
		}
	}

	#endregion
}
