/*
 * Holds data classes for asset bundles: each AssetBundleMap names a bundle and lists its asset
 * names, and AssetBundleInfo finds which bundle holds a given asset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

//--------------------------------------------------------------
/// <summary>
/// アセットバンドルマップファイル 
/// </summary>
public class AssetBundleMap
{
    public AssetBundleMap()
    {
    }

    /// <summary>
    /// Copies the name and builds a fresh list containing the same strings. a_map.AssetList must
    /// not be null.
    /// </summary>
    public AssetBundleMap(AssetBundleMap a_map)
    {
        Name = a_map.Name;
        if (AssetList == null)
            AssetList = new List<string>();
        for (int ii = 0; ii < a_map.AssetList.Count; ii++)
        {
            AssetList.Add(a_map.AssetList[ii]);
        }
    }

    public String Name { get; set; }
    [MiniJSONArray(typeof(string))]
    public List<String> AssetList { get; set; }
}

//--------------------------------------------------------------
/// <summary>
/// アセットバンドル情報
/// </summary>
public class AssetBundleInfo
{
    public AssetBundleInfo()
    {
    }

    public List<AssetBundleMap> AssetBundleMapList { get; set; }

    public string GetBundleName(string a_name)
    {
        string name = String.Empty;

        // Returns the first map in list order that has an asset containing a_name as a substring;
        // for example, "icon" matches "ui/icon_01". If nothing matches, it returns an empty string
        // without adding a suffix.
        for (int ii = 0; ii < AssetBundleMapList.Count; ii++)
        {
            AssetBundleMap map = AssetBundleMapList[ii];
            int ret_find;
            ret_find = map.AssetList.FindIndex(item => item.IndexOf(a_name) >= 0);
            if (ret_find >= 0)
            {
                name = map.Name;
                break;
            }
        }

        if (name == String.Empty)
            return name;

        // Adds the extension only when it is missing, so "hud" becomes "hud.unity3d" and
        // "hud.unity3d" stays unchanged.
        if (name.Contains(".unity3d") == false)
            name += ".unity3d";

        return name;
    }
}
