/*
 * Holds one optional message per social network and maps an SNS value to the matching message
 * through GetMessage.
 */
using UnityEngine;

public class EventSNSMessageTemplate : BaseEventData<EventSNSMessageTemplate> {
    /// <summary>
    /// The constructor assigns nothing, so any network missing from the loaded data keeps a null
    /// message.
    /// </summary>
    public EventSNSMessageTemplate() {
    }
    public EventSNSMessage Facebook {
        get;
        set;
    }

    public EventSNSMessage GameCenter {
        get;
        set;
    }

    public EventSNSMessage GooglePlus {
        get;
        set;
    }

    public EventSNSMessage LINE {
        get;
        set;
    }

    public EventSNSMessage Twitter {
        get;
        set;
    }

    public EventSNSMessage SMS {
        get;
        set;
    }

    public EventSNSMessage Mail {
        get;
        set;
    }

    /// <summary>
    /// SNS名からメッセージデータを取得する
    /// </summary>
    /// <param name="_kind">MessageTemplateのSNS名で指定する</param>
    /// <returns> _kindが指定されてない、存在しない時はnullを返す</returns>
    public EventSNSMessage GetMessage(SNS _kind) {
        EventSNSMessage message = null;

        // Each known SNS value returns its property of the same name, which can itself be null
        // when that network was not set. Any other value logs a warning and returns null, so
        // callers must check for null in both cases.
        switch (_kind) {
            case SNS.Facebook:
                message = this.Facebook;
                break;
            case SNS.GameCenter:
                message = this.GameCenter;
                break;
            case SNS.GooglePlus:
                message = this.GooglePlus;
                break;
            case SNS.LINE:
                message = this.LINE;
                break;
            case SNS.Twitter:
                message = this.Twitter;
                break;
            case SNS.SMS:
                message = this.SMS;
                break;
            case SNS.Mail:
                message = this.Mail;
                break;
            default:
                    JALTAROLog.W("Unknown SNS kind: " +  _kind);
                message = null;
                break;
        }

        return message;
    }
}
