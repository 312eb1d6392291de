/*
 * Gives event-data classes a shallow clone, a readable dump of their public readable properties,
 * and a copy of those properties into another instance of T, all done by reflection. ToString and
 * CopyTo both walk the runtime type's public properties. CopyTo matches each one to a property of
 * the same name on T.
 */
using System;
using System.Text;
using System.Reflection;

public class BaseEventData<T> : ICloneable where T : class
{
	#region ICloneable members
	
	object ICloneable.Clone()
	{
		return Clone();
	}

	public T Clone()
	{
		// MemberwiseClone makes a shallow copy of the fields, and the `as` cast gives null if the
		// runtime type is not a T.
		return this.MemberwiseClone() as T;
	}
		
	#endregion

	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();
		Type type = this.GetType();
		foreach (var p in type.GetProperties())
		{
			if (!p.CanRead)
				continue;
			if (sb.Length > 0)
				sb.Append(',');
			sb.Append(p.Name);
			sb.Append('=');
			object value = p.GetValue(this, null);
			if (value == null)
			{
				// Appending null adds nothing, so a null property shows as "Name=" with no value.
				sb.Append(value);
				continue;
			}
			value.ToDump(sb);
		}
		return string.Format("[{0}: {1}]", typeof(T).Name, sb.ToString());
	}

	public void CopyTo(T _obj)
	{
		if (_obj == null)
			return;
		Type typeThis = typeof(T);
		Type type = this.GetType();
		foreach (var p in type.GetProperties())
		{
			if (!p.CanRead)
				continue;
			PropertyInfo p2 = typeThis.GetProperty(p.Name);
			if (p2 == null)
				continue;
			// A readable source property whose same-named property on T has no setter aborts the
			// whole copy, and properties set before it stay changed.
			if (!p2.CanWrite)
				throw new Exception(string.Format("Not writable property {0}@{1}", typeThis.Name, p2.Name));
			p2.SetValue(_obj, p.GetValue(this, null), null);
		}
	}

}
