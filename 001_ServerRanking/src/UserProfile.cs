/*
 * Holds a user's id, name and two integer flags, and supports copying and a readable dump. Both
 * Clone methods make a shallow memberwise copy, and ToString lists the public properties found by
 * reflection.
 */
using System;
using System.Text;
using System.Reflection;

/// <summary>
/// ユーザープロフィール
/// </summary>
public class UserProfile : ICloneable
{
    /// <summary>
    /// Clone実体
    /// </summary>
    /// <returns>The clone.</returns>
    object ICloneable.Clone()
    {
        return this.Clone();
    }

    /// <summary>
    /// Clone実体
    /// </summary>
    /// <returns>The clone.</returns>
    public UserProfile Clone()
    {
        // For the string and int members declared here a shallow copy is enough, since strings are
        // immutable.
        return this.MemberwiseClone() as UserProfile;
    }


    /// <summary>
    /// ToString
    /// </summary>
    /// <returns>The string.</returns>
    public override string ToString()
    {
        StringBuilder _sb = new StringBuilder();
        Type t = this.GetType();
        // GetType also picks up properties of derived types. The output is name=value pairs joined
        // by commas, e.g. [UserProfile: uid=a1,name=b2,privateFlag=0,cheaterFlag=0]; a null value
        // adds nothing after the equals sign.
        foreach (PropertyInfo pinfo in t.GetProperties())
        {
            if (_sb.Length > 0)
            {
                _sb.Append(',');
            }
            _sb.Append(pinfo.Name);
            _sb.Append('=');
            _sb.Append(pinfo.GetValue(this, null));
        }
        return string.Format("[UserProfile: {0}]", _sb.ToString());
    }

    public string uid { get; set;}				//ユーザID
    public string name { get; set;}				//ユーザー名
    /// <summary>
    /// The alias carries the key name "private", a C# keyword that the property cannot use as its
    /// plain name.
    /// </summary>
    [MiniJSONAlias("private")]
    public int privateFlag { get; set;}			//プライベート
    [MiniJSONAlias("cheater")]
    public int cheaterFlag { get; set;}			//不正ユーザー
}
