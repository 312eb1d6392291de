/*
 * Builds an NGUI UIAtlas at run time from an image file and a JSON offset file, and provides small
 * logging and timing helpers. LoadAsync is a coroutine that checks both files exist, clones an
 * atlas prefab from Resources, loads the image through WWW into a Texture2D and wraps it in a
 * material. It then decodes the JSON and hands the table to LoadSpriteData, which rebuilds the
 * sprite list. Each failure logs, destroys what was built so far and ends the coroutine. ps and pe
 * share a static stopwatch dictionary keyed by level, so a pe only reports a time after a ps of
 * the same level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Hashtable = System.Collections.Hashtable;
using UnityEngine;

/// <summary>
/// アトラスの作成を補助するユーティリティクラス.
/// NGUIatlasMakerを参考に作成。
/// </summary>
public class JALTAROAtlasUtil
{
    #region -- Log
    internal static void log(string _log)
    {
        JALTAROAtlasUtil.log(_log, null);
    }

    /// <summary>
    /// Errors thrown by the logger are swallowed so that logging can never interrupt atlas loading.
    /// </summary>
    internal static void log(string _log, Exception _ex)
    {
        try {
            JALTAROLog.I(_log, _ex);
        } catch(Exception) {
        }
    }

    internal static void dbg(string _log)
    {
        JALTAROAtlasUtil.dbg(_log, null);
    }

    internal static void dbg(string _log, Exception _ex)
    {
        try {
            JALTAROLog.I(_log, _ex);
        } catch(Exception) {
        }
    }

    //for profile
    private static Dictionary<int, Stopwatch> PTIMER = null;

    /// <summary>
    /// Starts or replaces the stopwatch for a level, so a second ps at the same level restarts its
    /// timing.
    /// </summary>
    internal static void ps(int level, string _log)
    {
        try {
            if(PTIMER == null) {
                PTIMER = new Dictionary<int, Stopwatch>();
            }
            PTIMER[level] = Stopwatch.StartNew();
        } catch(Exception) {
        }
    }

    internal static void pe(int level, string _log)
    {
        try{
            Stopwatch _stopwatch = null;
            // A level with no stopwatch prints 0 ms. If ps was never called, PTIMER is null, the
            // lookup throws and the catch drops the message.
            PTIMER.TryGetValue(level, out _stopwatch);
            JALTAROLog.I(string.Format("{0} - {1} ms", _log
                                   , ((_stopwatch == null) ? 0 : _stopwatch.ElapsedMilliseconds)));
        } catch(Exception) {
        }
    }
    #endregion

    /// <summary>
    /// JSON形式のアトラスをロード.
    /// 画像とjson形式のオフセットからアトラスを作成して返却。
    /// </summary>
    /// <returns>コルーチン.</returns>
    /// <param name="atlasName">Atlas name.</param>
    /// <param name="texturePath">Texture path.</param>
    /// <param name="offsetPath">Offset json path.</param>
    public static IEnumerator LoadAsync(string atlasName, string texturePath, string offsetPath)
    {
#region -- Work Flow

        // Level 1 times the whole load, while each stage below reuses level 5 and restarts it.
        ps(1, "LoadAsync -- START");
#region > Texture path check
        // 画像の存在確認
        if(string.IsNullOrEmpty(texturePath) ||
           !File.Exists(texturePath)) {
            JALTAROAtlasUtil.log("Texture not exist: " + texturePath);
            yield break;
        }
        // オフセットの存在確認
        if(string.IsNullOrEmpty(offsetPath) ||
           !File.Exists(offsetPath)) {
            JALTAROAtlasUtil.log("Offsets not exist: " + offsetPath);
            yield break;
        }
#endregion

#region > Create Altas Instance
        ps(5, "ATLAS object creation");
        // ATLAS作成
        UIAtlas atlas = null;
        // The prefab must carry a UIAtlas component. Instantiate gives a separate copy, so the
        // sprite list and material set below do not touch the prefab.
        var _resAtlas = Resources.Load("Prefabs/_Atlas", typeof(UIAtlas)) as UIAtlas;
        if(_resAtlas != null) {
            atlas = UIAtlas.Instantiate(_resAtlas)as UIAtlas;
        }
        if(atlas == null) {
            JALTAROAtlasUtil.log("Failed to create the ATLAS.");
            yield break;
        }
        atlas.name = atlasName;
        pe(5, "ATLAS object creation");
#endregion

#region > Load Texture
        ps(5, "Texture loading");
        // 画像名とパスを作る
        string _texName = atlasName;
        // The file URL lets WWW read a local path, and the coroutine is suspended on the request
        // until it finishes.
        string _url = "file:///" + texturePath;
        // ロード
        WWW _reqTex = new WWW(_url);
        yield return _reqTex;
        // The bytes are taken before Dispose releases the request.
        byte[] imgBytes = _reqTex.bytes;
        _reqTex.Dispose();
        _reqTex = null;
        Texture2D _texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
        // LoadImage resizes the 1x1 placeholder to the decoded image. Clamp stops sampling at a
        // border from wrapping to the opposite edge.
        if(_texture.LoadImage(imgBytes) == true) {
            _texture.name = _texName;
            _texture.filterMode = FilterMode.Bilinear;
            _texture.wrapMode = TextureWrapMode.Clamp;
            _texture.anisoLevel = 1;
        } else {
            // A texture that failed to decode is destroyed at once and then treated as missing by
            // the check below.
            Texture2D.Destroy(_texture);
            _texture = null;
        }
        if(_texture == null) {
            JALTAROAtlasUtil.log("Failed to load texture: " + Path.GetFileName(texturePath));
            if(atlas != null) {
                UIAtlas.Destroy(atlas);
            }
            yield break;
        }
        pe(5, "Texture loading");
#endregion
        
#region > Create Material
        ps(5, "Material creation");
        Material _mat = null;
        // This is the same Resources path as the atlas prefab, but requested as a Material. When
        // none is found, a material is built on the NGUI unlit shader instead.
        var _resMat = Resources.Load("Prefabs/_Atlas", typeof(Material)) as Material;
        if(_resMat != null) {
            _mat = Material.Instantiate(_resMat)as Material;
        }
        if(_mat == null) {
            Shader shader = Shader.Find("Unlit/Transparent Colored");
            _mat = new Material(shader);
        }
        if(_mat == null) {
            JALTAROAtlasUtil.log("Failed to create material: " + Path.GetFileName(texturePath));
            _texture = null;
            if(atlas != null) {
                UIAtlas.Destroy(atlas);
            }
            atlas = null;
            yield break;
        }
        _mat.name = atlasName;
        _mat.mainTexture = _texture;
        atlas.spriteMaterial = _mat;
        pe(5, "Material creation");
#endregion

#region > Set Offsets
        ps(5, "Offset settings");
        {
            try {
                // オフセットデータ読み込み
                string json = BIJIOUtils.ReadFromFileAsUTF8(offsetPath);
                // Any exception from here is caught below, whether from reading the file, a
                // missing key or a bad number inside LoadSpriteData.
                Hashtable offsets = MiniJSON.jsonDecode(json, true) as Hashtable;
                // ATLASから作る
                LoadSpriteData(atlas, offsets);
            } catch(Exception _ex) {
                JALTAROAtlasUtil.log("Failed to setting the ATLAS offsets.", _ex);
                _texture = null;
                // The material is already assigned to the atlas, so it is destroyed through
                // atlas.spriteMaterial before the atlas itself.
                if(atlas.spriteMaterial != null) {
                    Material.DestroyImmediate(atlas.spriteMaterial);
                }
                _mat = null;
                if(atlas != null) {
                    UIAtlas.Destroy(atlas);
                }
                atlas = null;
                yield break;
            }
        }
        pe(5, "Offset settings");
#endregion

        pe(1, "LoadAsync -- F I N");
        // The atlas is the last value yielded, so a caller driving this enumerator reads it from
        // Current after the final step. Failure paths end without ever yielding it.
        yield return atlas;
#endregion
    }



    #region Hepler

    /// <summary>
    /// ロードしたjsonをもとにAltasを補間.
    /// </summary>
    /// <param name="atlas">Atlas.</param>
    /// <param name="decodedHash">Decoded hash.</param>
    private static void LoadSpriteData(UIAtlas atlas, Hashtable decodedHash)
    {
        // Replaces the atlas's sprite list with one UISpriteData per entry of the "frames" table.
        // It returns without change when either argument is null, and throws when "frames" is
        // missing.
        if(decodedHash == null || atlas == null) {
            return;
}
        //--- クリアー
        List<UISpriteData> sprites = atlas.spriteList;
        // The old list is kept only to look up existing names below, and the atlas gets a fresh
        // empty list.
        atlas.spriteList = new List<UISpriteData>();

        Hashtable frames = (Hashtable)decodedHash[ "frames" ];
        foreach(DictionaryEntry i in frames) {
            UISpriteData sprite = new UISpriteData();
            sprite.name = i.Key.ToString();

            //拡張子の無いものはtailを付けない
            bool _nothas = false;
            // If an old sprite already has this exact name, ignoring case, the name is kept as it
            // is. Otherwise every ".png" and ".tga" substring is removed, so "icon.png" becomes
            // "icon".
            foreach(UISpriteData n in sprites) {
                if(n.name.Equals(sprite.name, StringComparison.OrdinalIgnoreCase)) {
                    _nothas = true;
                    break;
                }
            }
            if(!_nothas) {
                sprite.name = sprite.name.Replace(".png", "");
                sprite.name = sprite.name.Replace(".tga", "");
            }

            Hashtable values = (Hashtable)i.Value;
            Hashtable frame = (Hashtable)values[ "frame" ];

            // Each value is turned into text and parsed, so any numeric type from the decoder
            // works as long as its text is a whole number. Anything else makes Parse throw, and
            // LoadAsync then discards the atlas.
            int _x = int.Parse(frame[ "x" ].ToString());
            int _y = int.Parse(frame[ "y" ].ToString());
            int _width = int.Parse(frame[ "w" ].ToString());
            int _height = int.Parse(frame[ "h" ].ToString());

            // Sprite size is not relevant for NGUI's atlases.
            sprite.x = _x;
            sprite.y = _y;
            sprite.width = _width;
            sprite.height = _height;

            Hashtable _sourceSize = (Hashtable)values[ "sourceSize"];
            Hashtable _spriteSource = (Hashtable)values[ "spriteSourceSize"];
            // Padding needs both size tables; without either, the paddings keep their defaults.
            // Example: original width 100, trimmed x 10 and trimmed w 70 give paddingLeft 10 and
            // paddingRight 100 - (10 + 70) = 20.
            if(_spriteSource != null && _sourceSize != null) {

                if(_width > 0) {
                    int _paddingLeft = int.Parse(_spriteSource[ "x" ].ToString());
                    int _trimmedWidth = int.Parse(_spriteSource[ "w" ].ToString());
                    int _originalWidth = int.Parse(_sourceSize[ "w" ].ToString());
                    sprite.paddingLeft = _paddingLeft;
                    sprite.paddingRight = _originalWidth - (_paddingLeft + _trimmedWidth);
                }
                if(_height > 0) {
                    int _paddingTop = int.Parse(_spriteSource[ "y" ].ToString());
                    int _trimmedHeight = int.Parse(_spriteSource[ "h" ].ToString());
                    int _originalHeight = int.Parse(_sourceSize[ "h" ].ToString());
                    sprite.paddingTop = _paddingTop;
                    sprite.paddingBottom = _originalHeight - (_paddingTop + _trimmedHeight);
                }
            }

            // Borders are optional, but when the table is present all four keys must exist. A
            // missing key gives null, and its ToString call throws.
            Hashtable _spriteBorders = (Hashtable)values[ "spriteBorders"];
            if(_spriteBorders != null) {
                sprite.borderLeft = int.Parse(_spriteBorders[ "left" ].ToString());
                sprite.borderRight = int.Parse(_spriteBorders[ "right" ].ToString());
                sprite.borderBottom = int.Parse(_spriteBorders[ "bottom" ].ToString());
                sprite.borderTop = int.Parse(_spriteBorders[ "top" ].ToString());
            }
            atlas.spriteList.Add(sprite);
        }
        // Sorting by name gives a fixed order no matter how the Hashtable iterates its entries.
        atlas.spriteList.Sort(CompareSprites);
        JALTAROAtlasUtil.dbg("Imported " + atlas.spriteList.Count + " sprites");
    }

    private static int CompareSprites(UISpriteData a, UISpriteData b)
    {
        // string.CompareTo is culture-sensitive, so this order can differ from an ordinal sort.
        return a.name.CompareTo(b.name);
    }
    #endregion

}
