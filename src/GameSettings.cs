/*
 * Defines two value structs carrying an ID, a position number, names, a self-flag and Unity
 * sprites for top-player and top-clan entries.
 */
using UnityEngine;

public struct TopPlayersInfo
{
    public string ID;
    public int Number;
    public string NamePlayer;
    public string Alias;
    public bool IsIm;
    public Sprite Rang;
    public Sprite Avatar;
    public Sprite Flag;
}

public struct TopClansInfo
{
    public string ID;
    public int Number;
    public string NameClan;
    public bool IsMyClan;
    public Sprite Avatar;
}
