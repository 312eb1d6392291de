/*
 * Holds an ad identifier and an enabled flag. Clone makes a shallow copy with MemberwiseClone, and
 * ToString lists every public property by reflection, for example "[AdInfo: Enabled=True,Id=abc]".
 */
using System;
using System.Text;
using System.Reflection;

public class AdInfo : ICloneable
{
	public AdInfo() : this(string.Empty, false) {}
	public AdInfo(string id, bool enabled) {
		Id = id;
		Enabled = enabled;
	}
	
	object ICloneable.Clone() {
		return Clone();
	}

	public bool Enabled { get; set; }
	public string Id { get; set; }
	public AdInfo Clone() { return MemberwiseClone() as AdInfo; }
	
	public override string ToString()
	{
		var sb = new StringBuilder();
		var type = GetType();
		// GetProperties does not guarantee any order, so the order of the pairs in the output can
		// vary.
		foreach (var prop in type.GetProperties())
		{
			if (sb.Length > 0) {
				sb.Append(',');
			}
			
			sb.Append(prop.Name);
			sb.Append('=');
			sb.Append(prop.GetValue(this, null));
		}
		return string.Format("[{0}: {1}]", type.Name, sb.ToString());
	}
}
