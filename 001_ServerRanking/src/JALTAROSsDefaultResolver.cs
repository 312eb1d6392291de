/*
 * Resolves Ss image files against a base folder, loading each image once and giving it one
 * material per shader. ResolveToSave copies an image from the project folder into BasePath and
 * rewrites its path to the bare file name. ResolveToLoad rebuilds the full path from BasePath,
 * reuses or loads the texture through textureCache, and fills imgFile.materials through
 * GetMaterial and materialCache. Both caches live until Clear or Dispose empties them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UObject = UnityEngine.Object;

/// <summary>
/// JALTAROSsのParameters.ResolverのデフォルトのImage解決実装メソッドを提供するクラスです。
/// </summary>
public class JALTAROSsDefaultResolver : JALTAROSs.IResolver, IDisposable
{
    // TEXTURE CACHE
    private readonly Dictionary<string, Texture2D>
            textureCache = new Dictionary<string, Texture2D>();

    /// <summary>
    /// Keys are texture hash code plus shader key, as built in GetMaterial. The values are
    /// instances that this class creates and later destroys.
    /// </summary>
    private readonly Dictionary<string, Material>
            materialCache = new Dictionary<string, Material>();

    public MonoBehaviour Owner {get; private set;}
    /// <summary>
    /// Images are copied into this folder on save and read from it on load.
    /// </summary>
    private string BasePath;


    public JALTAROSsDefaultResolver() 
        : this(null, null){
    }
    
    /// <summary>
    /// A null or empty basePath falls back to the parent of Application.dataPath, which is the
    /// project folder in the editor. The parameterless constructor also leaves Owner null.
    /// </summary>
    public JALTAROSsDefaultResolver(MonoBehaviour owner, string basePath){
        Owner = owner;
        if(!String.IsNullOrEmpty(basePath)){
            BasePath = basePath;
        }else{
            BasePath = Path.GetDirectoryName(Application.dataPath);
        }
    }
    
    #region -- Helpers
    private static bool CheckAsyncResult(object _result)
    {
        bool b = false;
        try {
            b = (_result != null && _result.ToString().Equals("1"));
        } catch(Exception) {
            b = false;
        }
        return b;
    }
    #endregion

    #region -- Dispose pattern
    private bool disposed = false;

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The caches are cleared only on the disposing path, and the disposed flag makes repeated
    /// calls do nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if(disposed){
            return;
        }
        if(disposing){
            ClearMaterials();
            ClearTextures();
        }
        disposed = true;
    }
    #endregion
    
    /// <summary>
    /// A file without a texture ends the coroutine without yielding anything.
    /// </summary>
    public IEnumerator ResolveToSave(SsImageFile imgFile)
    {
        if (imgFile.texture == null) {
            yield break;
        }
        string pngPath = System.IO.Path.GetDirectoryName( Application.dataPath );
        // imgFile.path is taken as relative to the project folder. An existing file at outPath is
        // never replaced, because Copy runs only when outPath is absent.
        string imgPath = System.IO.Path.Combine( pngPath, imgFile.path ); //元の場所はプロジェクトフォルダ内とする
        
        JALTAROSs.dbg("ResolveToSave: "+imgPath+" => "+BasePath);
        
        string texName = System.IO.Path.GetFileName(imgPath);
        string outPath = Path.Combine(BasePath, texName);
        
        if(File.Exists(imgPath)){
            if(!File.Exists(outPath)){
                File.Copy(imgPath, outPath, true);
            }
        }
        // The path becomes just the file name whether or not a copy happened, which matches
        // ResolveToLoad combining it with BasePath.
        imgFile.path = texName;
        
        yield return imgFile;
    }
    
    /// <summary>
    /// 指定条件でImage解決を実施し要求済の情報をパラメータにセットします。
    /// </summary>
    /// <returns>コルーチン.</returns>
    /// <param name="imgFile">画像情報.</param>
    /// <param name="shaderNames">Shader names.</param>
    public IEnumerator ResolveToLoad(SsImageFile imgFile, string[] shaderNames)
    {
        // This normalized full path is the texture cache key.
        string imgPath = PathUtil.Normalize(Path.Combine(BasePath, imgFile.path));

        JALTAROSs.dbg("ResolveToLoad: "+imgPath);

        //すでにロード済みの場合。
        if (this.textureCache.TryGetValue(imgPath, out imgFile.texture) == true 
            && imgFile.texture != null) {
        }
        //テクスチャーをに設定
        else {
            // On a cache miss, the file is read through a file URL.
            string texName = Path.GetFileNameWithoutExtension(imgPath);
            string url = "file:///" + imgPath;
          	WWW req = new WWW(url);
            yield return req;
            
			byte[] imgBytes = req.bytes;
			req.Dispose();
			req = null;
            
            imgFile.texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
            // The texture is cached even when LoadImage fails, so that path is not read again
            // until the cache is cleared.
            if (imgFile.texture.LoadImage(imgBytes) == true) {
                imgFile.texture.name = texName;
                imgFile.texture.filterMode = FilterMode.Bilinear;
                imgFile.texture.wrapMode = TextureWrapMode.Clamp;
                imgFile.texture.anisoLevel = 1;
            }
            this.textureCache[imgPath] = imgFile.texture;
        }

        // The materials array matches shaderNames by index. An entry is null when its shader name
        // is null or its shader cannot be found.
        if (shaderNames != null && shaderNames.Length > 0) {
            imgFile.materials = new Material[shaderNames.Length];
            for (int i = 0; i < imgFile.materials.Length; i++) {
                imgFile.materials[i] = GetMaterial(imgFile, shaderNames[i]);
            }
        }
        
        yield return imgFile;
    }

    private Material GetMaterial(SsImageFile imgFile, string shaderName)
    {
        if (shaderName == null) {
            return null;
        }
        
        // For example, "Ss/Add" gives "_Mat_Add", which is also the name looked up for a material
        // prefab under Prefabs.
        string _shaderKey = "_Mat_"+shaderName.Replace("Ss/", string.Empty);
        
        // One material per texture instance and shader; with no texture the key is made
        // from the shader alone.
        string matkey = ((imgFile.texture != null) ? imgFile.texture.GetHashCode().ToString() : string.Empty)
                        + _shaderKey;
        Material mat = null;
        if (this.materialCache.TryGetValue(matkey, out mat) == true 
            && mat != null) {
            return mat;
        }
        
        // A prefab material takes priority over Shader.Find; either way the result is a new
        // instance held by the cache.
        var _resMat = Resources.Load("Prefabs/"+_shaderKey, typeof(Material)) as Material;
        if(_resMat != null){
            mat = Material.Instantiate(_resMat)as Material;
        }
        
        if (mat == null) // res is Nothing.
        {
            Shader shader = null;
            if (string.IsNullOrEmpty(shaderName) == false) {
                shader = Shader.Find(shaderName);
            }
            // Failures are not cached, so the next call for this key tries again.
            if (shader == null) {
                JALTAROLog.W("shader not found: " + shaderName);
                return null;
            }
            mat = new Material(shader);
        }
        mat.name = matkey;
        mat.mainTexture = imgFile.texture;
        this.materialCache[matkey] = mat;
        return mat;
    }
    
    private void ClearMaterials ()
    {
        if (this.materialCache.Count < 1) {
            return;
        }

		// Keys are copied first because assigning into the dictionary while enumerating its Keys
		// would invalidate the enumerator.
		List<string> _matkeys = new List<string>(this.materialCache.Keys);
        foreach (string key in _matkeys) {
            if(this.materialCache[key] == null) {
                continue;
            }
            this.materialCache[key].mainTexture = null;
            // The texture reference is dropped before the material is destroyed at once.
            Material.DestroyImmediate(this.materialCache[key], false);
            this.materialCache[key] = null;
        }
        this.materialCache.Clear();
    }
    
    private void ClearTextures()
    {
        if (this.textureCache.Count < 1) {
            return;
        }
		List<string> _keys = new List<string>(this.textureCache.Keys);
        foreach (string key in _keys) {
            if(this.textureCache[key] == null) {
                continue;
            }
            // Textures are only dereferenced here, not destroyed. Their memory is reclaimed when
            // Unity unloads unused assets, which Clear can request.
            this.textureCache[key] = null;
        }
        this.textureCache.Clear();
    }    

    /// <summary>
    /// テクスチャとマテリアルを破棄.
    /// </summary>
    /// <param name="_unloadAssets">Resources.UnloadUnusedAssetsを実行します.</param>
    /// <param name="_gc">GCを実行します.</param>
    public IEnumerator Clear(bool _unloadAssets = true, bool _gc = true)
    {
        // With both caches empty, the coroutine ends at once and skips asset unloading and GC.
        if (this.materialCache.Count < 1 && this.textureCache.Count < 1) {
            yield break;
        }

        ClearMaterials();
        // Yielding 0 waits one frame in a Unity coroutine, which spreads the clearing over frames.
        yield return 0;
        ClearTextures();
        yield return 0;
        
        if(_unloadAssets){
            yield return Resources.UnloadUnusedAssets();
        }
        
        if(_gc){
            System.GC.Collect();
        }
        
        // The final value 1 marks completion.
        yield return 1;
    }

}
