/*
 * Downloads a wallpaper image from the CDN's wallpaper path and writes it to local storage. It
 * reports either success or an error title and body through callbacks. Only one request is held at
 * a time.
 */
using UnityEngine;
using System;
using System.IO;

public class WallpaperDownloader {

    HttpAsync httpAsync;
    private string baseURL;

    public WallpaperDownloader()
    {
        this.baseURL = string.Format("https://{0}/wallpaper/", SingletonMonoBehaviour<Network>.Instance.CDNServer_EdgeHostName);
    }

    public void Dispose()
    {
        if(httpAsync != null){
            httpAsync.Dispose();
            httpAsync = null;
        }
    }

    public void DownloadImg(Wallpaper data, System.Action didSuccess, System.Action<string, string> dispErrorDialogEvent)
    {
        JALTAROLog.I("[WallpaperDownloader] DownloadImg : " + data.DispName);

        // Any earlier request is released first, so a new call replaces the one in flight.
        Dispose();

        // An image already in local storage counts as success without any network call.
        if(data.IsExistInLocalStorage){
            JALTAROLog.I("[WallpaperDialogController] Exists in local : " + data.FileName);
            didSuccess();
            return ;
        }

        // Times out after 15000 ms. The callback rejects a null handle, a failed result, missing
        // data or data that IsValidData refuses.
        httpAsync = Network.ConnectHttpGetForCDNAsync(data.GetDownloadURL(baseURL), 15 *1000, 
            (HttpAsync async) => {

                if(async == null){
                    dispErrorDialogEvent(Localization.Get("Generic_Error_Title"), Localization.Get("Wallpaper_DL_Error_Exception_Desc"));
                    return ;
                }
                if(async.Result != HttpAsync.RESULT.SUCCESS || async.ResponseData == null || 
                    !data.IsValidData(async.ResponseData))
                {
                    dispErrorDialogEvent(Localization.Get("Generic_Error_Title"), Localization.Get("Wallpaper_DL_Error_Exception_Desc"));
                    return ;
                }


                // A failed write deletes the partial file and reports IOExceptions with their own
                // message. The handle is always disposed, and success is reported only if no
                // exception occurred.
                bool hasException = false;
                try{
                    data.WriteToLocalStorage(async.ResponseData);
                }catch(IOException ioex){
                    JALTAROLog.E("[WallpaperDialogController] ERROR : write to local storage : " + ioex.Message);
                    data.DeleteFromLocalStorage();
                    dispErrorDialogEvent(Localization.Get("Generic_Error_Title"), Localization.Get("Wallpaper_DL_Error_IOException_Desc"));

                    hasException = true;
                }catch{
                    data.DeleteFromLocalStorage();
                    dispErrorDialogEvent(Localization.Get("Generic_Error_Title"), Localization.Get("Wallpaper_DL_Error_Exception_Desc"));

                    hasException = true;
                }finally{
                    async.Dispose();
                }
                
                if(!hasException){
                    didSuccess();
                }
            }, 
            true
        );
    }

    public void Abort()
    {
        if(httpAsync != null){
            httpAsync.Abort();
        }
    }
}
