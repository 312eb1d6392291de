/*
 * Base for the ServerRanking request and response types, with T set to the derived class. Clone
 * makes a shallow memberwise copy and returns null if the instance is not a T. ToString lists
 * every readable public property, writing nothing after "=" for null values. CopyTo copies
 * properties by name through reflection.
 */
using System;
using System.Reflection;
using System.Text;

using UnityEngine;



public class ParameterObject<T> : ICloneable where T : class, new()
{
	object ICloneable.Clone ()
	{
		return Clone();
	}
	public T Clone ()
	{
		return MemberwiseClone() as T;
	}

	public override string ToString()
	{
		StringBuilder __builder = new StringBuilder ();
		
		System.Type __type = GetType ();
		foreach (PropertyInfo __info in __type.GetProperties ()) {
			if( !__info.CanRead ) {
				continue;
			}
			if (__builder.Length > 0) {
				__builder.Append (',');
			}
			__builder.Append (__info.Name);
			__builder.Append ('=');
			object __obj = __info.GetValue (this, null);
			if( null == __obj ) {
				__builder.Append (__obj);
			}
			else {
				__obj.ToDump (__builder);
			}
		}
		return string.Format ("[{0}: {1}]", typeof(T).Name, __builder.ToString ());
	}
	
	public void CopyTo( T _obj ) {
		if (null == _obj) {
			return;
		}
		
		// Each readable property of the runtime type is copied into the property with the same
		// name on T, and names that T lacks are skipped. A read-only match throws, and properties
		// copied before it stay copied. A null target does nothing.
		Type __type_a = typeof(T);
		Type __type_b = GetType ();
		foreach (PropertyInfo __info in __type_b.GetProperties ()) {
			if( !__info.CanRead ) {
				continue;
			}
			PropertyInfo __info_a = __type_a.GetProperty( __info.Name );
			if (null == __info_a) {
				continue;
			}
			if( !__info_a.CanWrite ) {
				throw new Exception( string.Format( "Not writable property {0}@{1}", __type_a.Name, __info_a.Name ) );
			}
			__info_a.SetValue( _obj, __info.GetValue( this, null ), null );
		}
	}
}
