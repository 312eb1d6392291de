/*
 * Carries one SNS post's text, image, link, attachment details and recipients. MiniJSONAlias binds
 * the JSON keys title, msg, img and link to Title, Message, ImageURL and LinkURL.
 */
using UnityEngine;
using System.Collections.Generic;


public class EventSNSMessage : BIJSNSData<EventSNSMessage>
{
    /// <summary>
    /// Sets nothing, so every property, the lists and arrays included, starts as null.
    /// </summary>
    public EventSNSMessage()
    {
        
    }
    /// <summary>
    /// LINEとSMSで使用するパラメータ
    /// </summary>
    public string ToID { get; set; }
    public string PostID { get; set; }

    /// <summary>
    /// Requestパラメータ用複数指定時
    /// </summary>
    public string[] ToIDs{ get; set; }
    public string[] PostIDs{ get; set; }

    [MiniJSONAlias("title")]
    public string Title{ get; set; }

    [MiniJSONAlias("msg")]
    public string Message{ get; set; }

    [MiniJSONAlias("img")]
    public string ImageURL{ get; set; }

    [MiniJSONAlias("link")]
    public string LinkURL{ get; set; }

    public string MimeType { get; set; }
    public string FileName { get; set; }
    
    public List<string> ExcludeIds { get; set; }

}
