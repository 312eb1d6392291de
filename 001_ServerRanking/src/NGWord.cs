/// <summary>
/// 禁止ワードデータクラス
/// </summary>
public class NGWord
{
    public string ngword	= System.String.Empty;
    
    
    /// <summary>
    /// データ格納関数
    /// </summary>
    /// <param name="data">バイナリ情報</param>
    /// <param name="index">配列の位置</param>
    public static NGWord Read(JALTAROBinaryReader data, ushort index)
    {
        NGWord info = new NGWord();
        var wordstr = data.ReadUTF();
        // A null from ReadUTF becomes an empty string, so ngword is never null.
        info.ngword = (wordstr != null) ? wordstr : string.Empty;
        return info;
    }
    
}
