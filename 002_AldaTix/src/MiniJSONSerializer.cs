/*
 * Maps C# objects to and from the dictionary-and-list trees that MiniJSON encodes and decodes,
 * using reflection over public properties. On the way in, FromJsonObject walks the decoded tree.
 * JSON objects fill writable properties by name or MiniJSONAlias, and JSON arrays fill lists or
 * arrays whose element type comes from MiniJSONArray or the collection type. Nested values recurse
 * through a generic method closed at run time. On the way out, ToJsonObject builds one dictionary
 * per object, and leaf values in both directions pass through a converter: one from the caller's
 * map for the exact type, else DefaultMiniJSONConverter. mCallDepth is instance state shared by
 * both directions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;

/// <summary>
/// Gives the JSON key for a property in place of its name. It is read in both directions, and an
/// empty alias keeps the property name.
/// </summary>
public class MiniJSONAliasAttribute : System.Attribute
{
  public MiniJSONAliasAttribute(string alias)
  {
    Alias = alias;
  }

  public string Alias
  {
    get;
    set;
  }
};

/// <summary>
/// Names the element type of a JSON array. On a class it also makes FromJsonObject treat the class
/// itself as a list. On a property it overrides the element type taken from the property's type.
/// </summary>
public class MiniJSONArrayAttribute : System.Attribute
{
  public MiniJSONArrayAttribute(System.Type entryType)
  {
    EntryType = entryType;
  }

  public System.Type EntryType
  {
    get;
    set;
  }
};

/// <summary>
/// Handles the leaf types that map directly to JSON scalars: enums, strings and eleven numeric
/// types. Boolean and char are not among them, so GetConverter returns null for them and callers
/// store the decoded value as it is.
/// </summary>
public class DefaultMiniJSONConverter : IMiniJSONConverter
{
  protected System.Type mReqType;

  public DefaultMiniJSONConverter(System.Type reqType)
  {
    mReqType = reqType;
  }

  #region IMiniJSONConverter properties and methods

  public bool IsHandle
  {
    get
    {
      if (mReqType.IsEnum)
      {
        return true;
      }
      if (typeof(string) == mReqType)
      {
        return true;
      }
      switch (Type.GetTypeCode(mReqType))
      {
        case TypeCode.Single:
        case TypeCode.Double:
        case TypeCode.Decimal:
        case TypeCode.SByte:
        case TypeCode.Int16:
        case TypeCode.Int32:
        case TypeCode.Int64:
        case TypeCode.Byte:
        case TypeCode.UInt16:
        case TypeCode.UInt32:
        case TypeCode.UInt64:
        return true;
      }

      return false;
    }
  }

  protected static string ToSS(object obj)
  {
    return obj != null ? obj.ToString() : string.Empty;
  }

  protected static bool IsEmpty(object obj)
  {
    return string.Empty.Equals(ToSS(obj));
  }

  /// <summary>
  /// Enums are written by name, so Color.Red becomes "Red", and a null value becomes an empty
  /// string. Numbers are returned unchanged for MiniJSON to format.
  /// </summary>
  public virtual object ConvertTo(object obj)
  {
    if (mReqType.IsEnum)
    {
      return ToSS(obj);
    }

    if (typeof(string) == mReqType && obj != null)
    {
      return obj.ToString();
    }

    return obj;
  }

  /// <summary>
  /// Enum names are matched case-insensitively, so "red" parses to Red, while an empty or unknown
  /// name makes Enum.Parse throw. Numbers go through Convert, which accepts a decoded number or
  /// numeric text, turns null into zero and throws on overflow, as with 300 into a byte.
  /// </summary>
  public virtual object ConvertFrom(object json)
  {
    if (mReqType.IsEnum)
    {
      return Enum.Parse(mReqType, ToSS(json), true);
    }

    if (typeof(string) == mReqType)
    {
      return Convert.ToString(json);
    }

    switch (Type.GetTypeCode(mReqType))
    {
      case TypeCode.Byte:
      {
        return Convert.ToByte(json);
      }
      case TypeCode.SByte:
      {
        return Convert.ToSByte(json);
      }
      case TypeCode.UInt16:
      {
        return Convert.ToUInt16(json);
      }
      case TypeCode.UInt32:
      {
        return Convert.ToUInt32(json);
      }
      case TypeCode.UInt64:
      {
        return Convert.ToUInt64(json);
      }
      case TypeCode.Int16:
      {
        return Convert.ToInt16(json);
      }
      case TypeCode.Int32:
      {
        return Convert.ToInt32(json);
      }
      case TypeCode.Int64:
      {
        return Convert.ToInt64(json);
      }
      case TypeCode.Decimal:
      {
        return Convert.ToDecimal(json);
      }
      case TypeCode.Double:
      {
        return Convert.ToDouble(json);
      }
      case TypeCode.Single:
      {
        return Convert.ToSingle(json);
      }
    }

    return json;
  }

  #endregion
}

public class MiniJSONSerializer : IMiniJSONSerializer
{
  /// <summary>
  /// Limits how many object levels ToJsonObject recurses into. mCallDepth counts the current level
  /// and is reset by Serialize and by Populate with a decoded object.
  /// </summary>
  private const int MAXT_CALL_DEPTH = 32;
  private int mCallDepth;

  /// <summary>
  /// Optional converters keyed by exact type. They win over the default converter, so a mapped int
  /// or string type can be handled differently.
  /// </summary>
  private Dictionary<System.Type, IMiniJSONConverter> mMapper;

  public MiniJSONSerializer(Dictionary<Type, IMiniJSONConverter> mapper = null)
  {
    mMapper = mapper;
  }

  /// <summary>
  /// Formatting errors are swallowed so a bad format string never throws out of a log call.
  /// </summary>
  private static void log(string format, params object[] args)
  {
    try
    {
      Debug.Log(string.Format(format, args));
    }
    catch (Exception)
    {
    }
  }

  private static void dbg(string format, params object[] args)
  {
    try
    {
      Debug.Log(string.Format(format, args));
    }
    catch (Exception)
    {
    }
  }

  /// <summary>
  /// A null result tells callers the type is a structure to walk (an object, list or array) rather
  /// than a leaf value. A new default converter is built on each call.
  /// </summary>
  private IMiniJSONConverter GetConverter(System.Type type)
  {
    IMiniJSONConverter cvt = null;

    if (mMapper != null && mMapper.TryGetValue(type, out cvt))
    {
      return cvt;
    }

    // try the default converter
    DefaultMiniJSONConverter dcvt = new DefaultMiniJSONConverter(type);
    if (dcvt.IsHandle)
    {
      return dcvt;
    }

    return null;
  }

  /// <summary>
  /// Reads only attributes declared directly on the type, because inherit is false, and returns the
  /// first one or null.
  /// </summary>
  private static T GetAttribute<T>(System.Type objType) where T : Attribute
  {
    T[] attrs = (T[])objType.GetCustomAttributes(typeof(T), false);
    return attrs != null && attrs.Length > 0 ? attrs[0] : null;
  }

  /// <summary>
  /// Looks the property up by name on objType. It is used for both the alias attribute and the
  /// array attribute.
  /// </summary>
  private static T GetFieldAttribute<T>(System.Type objType, string fieldName) where T : Attribute
  {
    T[] attrs = (T[])objType.GetProperty(fieldName).GetCustomAttributes(typeof(T), false);
    return attrs != null && attrs.Length > 0 ? attrs[0] : null;
  }

  /// <summary>
  /// The attribute's type wins first, then a generic list's indexer type, then an array's element
  /// type, so int[] yields int. Anything else, including ArrayList, or any reflection failure,
  /// yields object.
  /// </summary>
  private static System.Type GetArrayEntryType(System.Type type, MiniJSONArrayAttribute array_attr)
  {
    System.Type eType = typeof(System.Object);
    try
    {
      if (array_attr != null)
      {
        eType = array_attr.EntryType;
      }
      else if (type.IsArray || typeof(IList).IsAssignableFrom(type))
      {
        if (type.IsGenericType)
        {
          // The indexer's type gives the element type, so List<int> yields int.
          eType = type.GetProperty("Item").PropertyType;
        }
        else
        {
          eType = type.IsArray ? type.GetElementType() : typeof(System.Object);
        }
      }
      else
      {
        return typeof(System.Object);
      }
    }
    catch (Exception)
    {
      eType = typeof(System.Object);
    }

    return eType;
  }

  private static MethodInfo GetGenericeMethod(string methodName, Type[] paramTypes)
  {
    Type objType = typeof(MiniJSONSerializer);
    // Private instance methods are searched because FromJsonObject is private. Invoking the closed
    // method on this serializer lets recursion go from a run-time Type to a compile-time T.
    BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
    var methods = objType.GetMethods(flags);
    foreach (var method in methods)
    {
      // Returns the first private generic instance method with this name, closed over paramTypes;
      // a type that fails its class and new() constraints (int, string) gets null.
      if (method.IsGenericMethod && method.IsGenericMethodDefinition
        && method.ContainsGenericParameters && method.Name == methodName)
      {
        try { return method.MakeGenericMethod(paramTypes); } catch (ArgumentException) { return null; }
      }
    }

    return null;
  }

  /// <summary>
  /// A list is appended to, so items already in obj stay. A dictionary sets only properties whose
  /// key is present. Any other value replaces obj by a cast, which gives null when json is not a T.
  /// Depth is counted here but never checked.
  /// </summary>
  private void FromJsonObject<T>(ref T obj, object json) where T : class, new()
  {
    mCallDepth++;

    System.Type objType = typeof(T);
    MiniJSONArrayAttribute array_attr = GetAttribute<MiniJSONArrayAttribute>(objType);
    // The instance is tested, not T, so a plain List<Foo> works without the attribute as long as
    // the JSON is an array.
    if (array_attr != null || (obj is IList && json is IList))
    {
      IList arr = json as IList;
      System.Type eType = GetArrayEntryType(objType, array_attr);
      IMiniJSONConverter cvt = GetConverter(eType);

      var m = GetGenericeMethod("FromJsonObject", new System.Type[] {eType});
      for (int i = 0; i < arr.Count; ++i)
      {
        object val = arr[i];

        object item_obj;

        if (eType == typeof(string))
        {
          System.String si = val as System.String;
          // String has no parameterless constructor, so Activator cannot build one.
          item_obj = si != null ? new System.String(si.ToCharArray()) : String.Empty;
        }
        else
        {
          // Each element starts as a new instance, so a class element type needs a public
          // parameterless constructor.
          item_obj = Activator.CreateInstance(eType);
        }

        object jval = val;
        if (cvt != null)
        {
          jval = cvt.ConvertFrom(val);
        }

        // A converted value (string, enum, number) is the item itself.
        if (cvt != null || eType.IsPrimitive)
        {
          item_obj = jval;
        }
        else
        {
          // Invoke writes the ref result into its argument array, not into item_obj, so a class
          // item is filled in place.
          if (m != null) m.Invoke(this, new object[] {item_obj, jval});
        }

        ((IList)obj).Add(item_obj);
      }
    }
    else if (json is IDictionary)
    {
      // list of fields
      IDictionary jdict = json as IDictionary;
      // GetProperties() lists public properties, static ones included. Read-only properties are
      // skipped below.
      PropertyInfo[] fields = objType.GetProperties();
      foreach (var f in fields)
      {
        // get field's name
        string fName = f.Name;
        System.Type fType = f.PropertyType;

        if (!f.CanWrite)
        {
          // we are not able to write the value back, ignore it
          continue;
        }

        MiniJSONAliasAttribute f_alias = GetFieldAttribute<MiniJSONAliasAttribute>(objType, f.Name);
        if (f_alias != null && !string.IsNullOrEmpty(f_alias.Alias))
        {
          fName = f_alias.Alias;
        }

        // A missing key leaves the property untouched, which lets Populate update an existing
        // object partially.
        if (!jdict.Contains(fName))
        {
          continue;
        }

        object jVal = jdict[fName];

        // A converter means a leaf value, so enum, string and number properties stop here.
        IMiniJSONConverter cvt = GetConverter(fType);

        if (cvt != null)
        {
          f.SetValue(obj, cvt.ConvertFrom(jVal), null);
        }
        else
        {
          MiniJSONArrayAttribute f_array_attr = GetFieldAttribute<MiniJSONArrayAttribute>(objType, f.Name);
          // The attribute alone routes a property here, so the JSON value must then be an array
          // for the cast below.
          if (f_array_attr != null || jVal is IList) // JSON array?
          {
            // Start a list. Can only deserialize a list object when the field type is a list or an array
            object field_obj;

            if (fType == typeof(string))
            {
              System.String si = jVal as System.String;
              field_obj = si != null ? new System.String(si.ToCharArray()) : String.Empty;
            }
            else
            {
              // by default: create an object for this field; an array is gathered in a list first
              field_obj = fType.IsArray ? new ArrayList() : Activator.CreateInstance(fType);
            }

            System.Type eType = GetArrayEntryType(fType, f_array_attr);
            IList arr = (IList)jVal;
            // An empty JSON array skips the loop, so the property still receives a new empty list
            // or a zero-length array.
            if (arr.Count > 0)
            {
              cvt = GetConverter(eType);

              var m = GetGenericeMethod("FromJsonObject", new System.Type[] {eType});
              for (int i = 0; i < arr.Count; ++i)
              {
                object val = arr[i];

                object item_obj;

                if (eType == typeof(string))
                {
                  System.String si = val as System.String;
                  item_obj = si != null ? new System.String(si.ToCharArray()) : String.Empty;
                }
                else
                {
                  item_obj = Activator.CreateInstance(eType);
                }

                object jval = val;
                if (cvt != null)
                {
                  jval = cvt.ConvertFrom(val);
                }

                if (cvt != null || eType.IsPrimitive)
                {
                  item_obj = jval;
                }
                else
                {
                  if (m != null) m.Invoke(this, new object[] {item_obj, jval});
                }

                ((IList)field_obj).Add(item_obj);
              }
            }

            // The staging ArrayList is copied into a typed array, so [1,2] for an int[] property
            // becomes new int[] {1,2}. A list property gets the new list, which replaces any
            // existing one.
            f.SetValue(obj, fType.IsArray ? ((ArrayList)field_obj).ToArray(fType.GetElementType()) : field_obj, null);
          }
          else if (jVal is IDictionary)
          {
            // A nested JSON object gets a fresh instance of the property's type, filled by
            // FromJsonObject closed over that type.
            object field_obj = Activator.CreateInstance(fType);

            var m = GetGenericeMethod("FromJsonObject", new System.Type[] {fType});

            m.Invoke(this, new object[] {field_obj, jVal});

            f.SetValue(obj, field_obj, null);
          }
          else
          {
            // Anything else, such as a bool or null, is assigned as decoded, so its type must
            // already fit the property.
            f.SetValue(obj, jVal, null);
          }
        }
      }
    }
    else
    {
      obj = json as T;
    } // if (json is IDictionary)

    mCallDepth--;
  }

  public void Populate<T>(ref T obj, string json) where T : class, new()
  {
    // The text is decoded first. FromJsonObject then walks the dictionaries and lists of the
    // decoded tree.
    this.FromJsonObject<T>(ref obj, MiniJSON.jsonDecode(json, true));
  }

  public void Populate<T>(ref T obj, object jsonObject) where T : class, new()
  {
    this.mCallDepth = 0;
    this.FromJsonObject(ref obj, jsonObject);
  }

  /// <summary>
  /// T needs a public parameterless constructor. Properties missing from the JSON keep the values
  /// that constructor gives them.
  /// </summary>
  public T Deserialize<T>(string json) where T : class, new()
  {
    T obj = new T();
    this.Populate<T>(ref obj, json);
    return obj;
  }

  /// <summary>
  /// Builds a dictionary keyed by property name or alias. A null object returns null instead of a
  /// dictionary.
  /// </summary>
  private IDictionary<string, object> ToJsonObject(object obj)
  {
    mCallDepth++;

    if (obj == null)
    {
      // Undo the increment made above so the counter stays balanced on this early return.
      mCallDepth--;
      return null;
    }

    // intiialize the new json object
    Dictionary<string, object> jObj = new Dictionary<string, object>();

    // get the object type
    System.Type objType = obj.GetType();

    // visit each field of this type; static ones (DateTime.Now) are not the object's
    PropertyInfo[] fields = objType.GetProperties(BindingFlags.Instance | BindingFlags.Public);
    foreach (var f in fields)
    {
      // an indexer has no single value to write
      if (f.GetIndexParameters().Length > 0)
      {
        continue;
      }

      // get field type
      System.Type fType = f.PropertyType;

      // get current value
      object fVal = f.GetValue(obj, null);

      // get field's name
      string fName = f.Name;

      MiniJSONAliasAttribute f_alias = GetFieldAttribute<MiniJSONAliasAttribute>(objType, f.Name);
      if (f_alias != null && !string.IsNullOrEmpty(f_alias.Alias))
      {
        fName = f_alias.Alias;
      }

      // Converters are tried first, then values MiniJSON encodes natively, then recursion into the
      // value's public properties, down to MAXT_CALL_DEPTH levels; a value deeper is left out.
      IMiniJSONConverter cvt = GetConverter(fType);
      if (cvt != null)
      {
        // The converter sees the value even when it is null. An enum property then yields an empty
        // string.
        jObj[fName] = cvt.ConvertTo(fVal);
      }
      else if (MiniJSON.isHandledValue(fVal))
      {
        jObj[fName] = fVal;
      }
      else if (mCallDepth < MAXT_CALL_DEPTH)
      {
        // Serialize starts the root at depth 1, so dictionaries nest at most 32 levels. At the
        // last level, a complex property gets no key at all rather than a null.
        jObj[fName] = ToJsonObject(fVal);
      }
    }

    mCallDepth--;

    return jObj;
  }

  /// <summary>
  /// Serialize the specified object "obj", and return the JSON string.
  /// </summary>
  /// <param name="obj">Object. Must be non-null.</param>
  /// <returns>JSON string.</returns>
  /// <typeparam name="T">object type</typeparam>
  public string Serialize<T>(T obj)
  {
    // Resetting here means a previous call that threw, and so skipped its decrements, cannot
    // shrink the nesting limit.
    this.mCallDepth = 0;
    string json = MiniJSON.jsonEncode(ToJsonObject(obj));
    return json;
  }
}
