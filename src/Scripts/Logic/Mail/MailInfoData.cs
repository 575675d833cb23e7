/*
 * Provides three mail shapes: a brief for list rows, the full detail of one message, and an
 * outgoing message with its recipients, title, body and alliance.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public struct MailBrief {
    public long uid;
    public bool hasRead;
    public int type;
    public string title;
    public string senderIcon;
    public string senderName;
    public long timestamp;
    public string time;
    public string titleShow;
    public long sender_uid;
}

/// <summary>
/// Repeats the brief's read flag, type, title, sender and time fields, and adds the body,
/// recipient, protection flag, alliance name and illustration.
/// </summary>
public struct MailDetail {
    public long mailUid;
    public bool hasRead;
    public int type;
    public string title;
    public string senderName;
    public string time;
    public string body;
    public long recipientUid;
    public int isProtected;
    public string senderIcon;
    public string allianceName;
    public long sender_uid;
    public int icon;
    public string illustration;
    public string titleShow;
}

/// <summary>
/// to is a List reference and is null on a default SendMail, so it must be created before names are
/// added; copies of the struct share the same list.
/// </summary>
public struct SendMail {
    public int to_type;
    public List<string> to;
    public string title;
    public string body;
    public string alliance;
}
