/*
 * Plain data for one mail message; its strings start empty rather than null, and deleteTime starts
 * at DateTime.MaxValue.
 */
using UnityEngine;
using System;

///<sammary>
///メール情報
///</sammary>
public class MailInfo
{
    public int uniqueId;
    public int fromUniqueId;
    public int toUniqueId;

    public string fromNickname = string.Empty;
    public string title = string.Empty;
    public string description = string.Empty;

    public int itemId;
    public int itemCount;

    public DateTime deleteTime = DateTime.MaxValue;
}
