/*
 * Stores the chosen map locations for death, squad and ranked play, plus the battle mode.
 */
using UnityEngine;

public class PlayerBattleChoose
{

    public string locationMapDeath;
    public string locationMapSquad;
    public string locationMapRanked;
    public TypeWindowInBattle modeBattle;
}
