/*
 * One chat message holding the sender's profile fields, a time and the text, with checks for
 * system messages.
 */
using UnityEngine.UI;
using System;

public class msgs
{
     public string uid;
     public string version;
     public long time;
     public string name;
     public string banner;
     public string avatar;
     public string squadAvatar;
     public string squadName;
     public int points;
     public int level;
     public string rank;
     public string text;

    public bool isSystem
    {
        get
        {
            // A null or empty sender name marks the message as a system message.
            return String.IsNullOrEmpty(name);
        }
    }

    public bool isSystemStartBattle
    {
        get
        {
            // Exact, case-sensitive match against one key; a null text throws here.
            return text.Equals("TK_SQUAD_BATTLE_START");
        }
    }
}
