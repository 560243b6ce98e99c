/*
 * Data-binding context subclass that adds no properties or methods of its own.
 */
using DG.Tweening;
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;
using UnityEngine.UI;

public class ClanChatContextLobby : Context
{
    

}
