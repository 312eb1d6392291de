using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// 文字列またはintをEnumに変換するヘルパークラス
/// Enumからそのほかの型への変換のように、逆変換が確実でない
/// 場合はToXXXではなくFromYYYとした
/// </summary>
public static class EnumHelper
{
	/// <summary>
	/// PathをCombineします
	/// 追加だけなら、Combine(a, b)でできるけど
	/// 連結なので、一個の文字列にパスが複数含まれているとき
	/// 使えない。
	/// </summary>
	/// <param name="a"></param>
	/// <param name="b"></param>
	/// <returns></returns>
	private static string PathCombine(string a, string b){
        // Both inputs are split on either slash kind with empty pieces dropped, so "a//b\\" and
        // "/c" join as "a/b/c"; leading slashes and any drive or root marker are lost, and the
        // result always uses '/'.
        char[] separator = {'/', '\\'};
        string[] splitA = a.Split(separator, StringSplitOptions.RemoveEmptyEntries);
        string[] splitB = b.Split(separator, StringSplitOptions.RemoveEmptyEntries);
        List<string> path = new List<string>(splitA.Length + splitB.Length);
        path.AddRange(splitA);
        path.AddRange(splitB);
        return string.Join("/", path.ToArray());
    }
    /// <summary>
	/// 文字列からEnumへ変換
	/// </summary>
	/// <typeparam name="T">変換後のEnum</typeparam>
	/// <param name="enum_value_string">変換元の文字列</param>
	/// <returns>変換後のEnum</returns>
    public static T FromString<T>( string enum_value_string )
    {
        // Enum.Parse throws on null, on an empty string and on a name the enum does not define;
        // matching is case-sensitive. A numeric string parses even when no member has that value.
        return (T)Enum.Parse( typeof( T ) , enum_value_string );
    }
	/// <summary>
	/// 文字列からEnumへ変換(失敗時のデフォルト値付き)
	/// </summary>
	/// <typeparam name="T">変換後のEnum</typeparam>
	/// <param name="enum_value_string">変換元の文字列</param>
	/// <param name="default_value">文字列が存在しなかった場合に設定する値</param>
	/// <returns>変換後のEnum</returns>
    public static T FromString<T>( string enum_value_string , T default_value )
    {
        try
        {
            // Any failure, including null input or a T that is not an enum, falls through to
            // default_value instead of propagating.
            return (T)Enum.Parse( typeof( T ) , enum_value_string );
        }
        catch ( Exception )
        {
            // nop
        }
        
        return default_value;
    }

	/// <summary>
	/// object型にボックス化されたEnumのvalueをEnumに戻したい場合
	/// 
	/// 使用例）　MyEnum enum_value = EnumHelper.FromObject<MyEnum>(_enum_value);
	/// 
	/// 型としてobject型にキャストされた時点で、もとのEnum型に戻せなくなったら
	/// System.Enum型は何の為に存在しているんだ！って話です。
	/// </summary>
	/// <typeparam name="T">Enumに戻したい型</typeparam>
	/// <param name="enum_value">戻し元のobject型の値</param>
	/// <returns></returns>
    public static T FromObject<T>(object enum_value)
    {
        // Enum.ToObject accepts any integral boxed value, including one that no member defines, so
        // the result can be outside the declared members.
        return (T)Enum.ToObject(typeof(T), enum_value);
    }

	/// <summary>
	/// object型にボックス化されたEnumのvalueをEnumに戻したい場合
	/// （変換失敗時のデフォの値付き）
	/// 
	/// </summary>
	/// <typeparam name="T">Enumに戻したい型</typeparam>
	/// <param name="enum_value">もどし元のobject型の値</param>
	/// <param name="default_value">変換失敗時に設定される値</param>
	/// <returns></returns>
    public static T FromObject<T>(object enum_value , T default_value)
    {
        try
        {
            // A null input or a non-integral object throws inside ToObject and yields
            // default_value here.
            return (T)Enum.ToObject(typeof(T), enum_value);
        }
        catch ( Exception )
        {
             // nop
        }
        return default_value;
    }

	/// <summary>
	/// Enumに設定した注釈情報を取得する
	/// 
	/// 注釈は[EnumMemberAttributeの継承クラス("ここに注釈を入力")]で定義する
	/// 
	/// 使用例)
	///　enum MyEnum
	///　{
	///　  [ EnumMemberAttribute("注釈なのでっせ") ]
	///　  ENUM_VALUE
	///　}
	/// 	
	///	string str = EnumHelper.GetAttribute<EnumMemberAttribute>(value).Value;
	///	ここでのvalueは単数がボックス化されたもの
	///　※ボックス化されてない状態の単数を渡したらコンパイルエラーになります。
	///		（引数がSystemあ.Enum型なので）
	/// 
	///  コードが少し邪魔な感じになりますが使いやすくはなります。
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="value"></param>
	/// <returns></returns>
	public static T GetAttribute<T>(System.Enum value) where T : System.Attribute
	{
		// T型のEnum定義クラスを取得する
		Type type	= value.GetType();
		// 値名を取得する
		string name	= Enum.GetName(type, value);
			
		// Enum定義から王のEnumのT型Attributeを取得する
		T[] attributes = (T[])type.GetField(name).GetCustomAttributes(typeof(T), false);

		// Attributeが見つかった場合：  それをかえす
		if ( attributes != null && attributes.Length > 0 )
			return attributes[0];
		// Attributeが見つからない場合:  nullを返す
		else
			return null;
	}
}
