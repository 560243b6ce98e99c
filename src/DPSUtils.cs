/*
 * Measures the local player's damage per second against each enemy it kills and keeps a running
 * mean over all kills. A shot from the local player opens a record for a target with the current
 * time. Hit events add damage to that record, and a killing hit turns it into a DPS value, updates
 * the mean, drops the record, sends an analytics event and writes both numbers to an on-screen
 * panel. Start finds that panel under CanvasFPS and sets its visibility before subscribing to the
 * battle model's shot and hit events.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Slash.Unity.DataBind.Foundation.Providers.Objects;
using UnityEngine.UI;


/// <summary>
/// Per-target record that ShotBroadcast creates and HitEnemy fills, then removes on the kill.
/// </summary>
public class EnemyData
{
    public int Id;

    //описывает состояние убийства игрока
    public float StartTime;//время начала
    public int Hp;//ХП перед началом
    public int Damage;//урон
}


public class DPSUtils : MonoBehaviour, ISetAction
{
    /// <summary>
    /// Holds at most one entry per target id, because ShotBroadcast adds one only when Find returns
    /// nothing.
    /// </summary>
    private List<EnemyData> enemyData = new List<EnemyData>(); //список живущих ботов

    private float middleDPS;//DPS среднестатистический
    private float allDPS;//При каждом убийстве сюда прибавляется DPS. Затем считается среднее и пишется в аналитику
    private int killCount;// количество убийств. 

    private Transform PanelDPSStat;
    private Text TextDPS;//отображается DPS за жизнь бота
    private Text TextMidleDPS;//отображается DPS в среднем
    /// <summary>
    /// Original label text, kept so each update writes label plus number instead of appending to
    /// the previous number.
    /// </summary>
    private string startValueTextDPS;
    private string startValueTextMidleDPS;

    private IBattleModel _battleModel;

    private void Start()
    {
        _battleModel = GameEnvironment.Instance.BattleModel;
        var fpsCanvas = GameObject.Find("CanvasFPS");

        var guiCanvas = BattleSceneManager.Instance.CanvasGUI;


        if (fpsCanvas)
        {
            // The BooleanObject's value decides whether both the stats panel and the disable-bots
            // button are shown; both stay visible when it is missing.
            BooleanObject ButtoonSubtitlesShow = fpsCanvas
                    ? fpsCanvas.GetComponentInChildren<BooleanObject>()
                    : null;
            bool buttonActive = true;
            if (ButtoonSubtitlesShow)
            {
                buttonActive = ButtoonSubtitlesShow.Boolean;
            }

            PanelDPSStat = fpsCanvas.transform.Find("PanelDPSStat");
            if (PanelDPSStat)
            {
                PanelDPSStat.gameObject.SetActive(buttonActive);
            }

            if (guiCanvas)
            {
                var buttonDisableBots = guiCanvas.transform.Find("ButtonDisableBots");
                buttonDisableBots.gameObject.SetActive(buttonActive);
            }

            if (PanelDPSStat)
            {

                TextDPS = PanelDPSStat.transform.Find("TextDPS").GetComponent<Text>();
                TextMidleDPS = PanelDPSStat.transform.Find("TextMidleDPS").GetComponent<Text>();
                startValueTextDPS = TextDPS.text;
                startValueTextMidleDPS = TextMidleDPS.text;
            }
        }
        else if (NetController.Instance != null)
        {
            Debug.LogError("CanvasFPS not found");
        }

        RegisterActions();                
    }

    public void RegisterActions()
    {
        Debug.Log("SetActions in DPSUtils");
        _battleModel.ActionShotBroadcast += ShotBroadcast;
        _battleModel.ActionHitEnemyBroadcast += HitEnemy;
    }

    public void UnregisterActions()
    {
        if (!GameEnvironment.HasInstance || _battleModel == null)
        {
            return;
        }
        _battleModel.ActionShotBroadcast -= ShotBroadcast;
        _battleModel.ActionHitEnemyBroadcast -= HitEnemy;
    }

    public void OnDestroy()
    {
        UnregisterActions();        
        if (PanelDPSStat)
        {
            PanelDPSStat.gameObject.SetActive(false);
        }
    }

    private void ShotBroadcast(List<ShotData> shotsDataList)
    {
        var playerHitBox = BattleSceneManager.Instance.GetPlayerHitBox();
        foreach (var shotData in shotsDataList)
        {
            // Targets with spawn id 0 are skipped.
            if (shotData.targetPlayerModel.GetSpawnId() == 0)
            {
                continue;//bad shoot
            }

            // The local player is recognised here by comparing the shooter's spawn id with the
            // scene's player hit box value.
            if (shotData.sourcePlayerModel.GetSpawnId() == playerHitBox)// свой игрок в кого то стреляет
            {
                IPrimitivePlayerModel target = shotData.targetPlayerModel;
                if (target != null)
                {
                    // The clock starts at the first shot at a target, not the first hit, so time
                    // spent missing counts against DPS; later shots leave the start time
                    // unchanged.
                    var data = enemyData.Find(f => f.Id == target.GetId());

                    if (data == null)
                    {
                        var newData = new EnemyData();
                        newData.Id = target.GetId();
                        newData.StartTime = Time.realtimeSinceStartup;
                        newData.Hp = 0;
                        newData.Damage = 0;


                        enemyData.Add(newData);
                    }
                }
            }
        }
    }

    private void HitEnemy(List<HitData> hitsDataList)
    {
        if (!BattleSceneManager.Instance)
        {
            return;
        }
        // Here the local player is matched by model id rather than by spawn id.
        var playerHitBox = _battleModel.PlayerModel.GetId();
        foreach (var hitData in hitsDataList)
        {
            if (hitData.sourceModel.GetId() == playerHitBox)
            {
                // Hits on targets with no open record are ignored.
                var data = enemyData.Find(f => f.Id == hitData.targetModel.GetId());

                if (data != null)
                {
                    data.Damage += hitData.damage;

                    if (hitData.isTargetDead)
                    {
                        var spendTime = Time.realtimeSinceStartup - data.StartTime;
                        // Example: 300 damage over 4 seconds gives 75; after kills at 75 and 125,
                        // allDPS is 200, killCount is 2 and the mean is 100.
                        var DPS = data.Damage / spendTime;

                        allDPS += DPS;
                        killCount += 1;
                        middleDPS = allDPS / killCount;

                        if (enemyData.Contains(data))
                        {
                            // Removing the record means a later fight with the same id starts a
                            // fresh timer and damage total.
                            enemyData.Remove(data);
                        }

                        Debug.Log("DPS = " + DPS);
                        Debug.Log("midleDPS = " + middleDPS);

                        // The event value is the running mean, with one parameter keyed by the
                        // active weapon id whose value is the upgrade level string.
                        CustomEventDelegate.OnEvent(new CEAnalytics { EventName = AnalyticsEventName.WeaponDPS_v1,
                            IsHasEventValue = true, EventValue = middleDPS, Parameters =
                            new Dictionary<string, object>() {{ GameEnvironment.Instance.Weapon.GetActiveWeapon().weaponId, GetUpgradesDPS()}} });
                        #region UI

                        // The text fields stay null when the panel was not found in Start.
                        if (TextDPS)
                        {
                            TextDPS.text = startValueTextDPS + string.Format("{0:0.00}", DPS);
                        }
                        if (TextMidleDPS)
                        {
                            TextMidleDPS.text = startValueTextMidleDPS + string.Format("{0:0.00}", middleDPS);
                        }

                        #endregion
                    }
                }
            }
        }
    }

    /// <summary>
    /// Concatenates upgrade levels in the fixed order recoil, noise accuracy, reload, damage, zoom,
    /// each defaulting to "0", so recoil 2 and damage 3 give "20030". A later upgrade of the same
    /// type overwrites an earlier one, and unknown types are ignored.
    /// </summary>
    private string GetUpgradesDPS()
    {
        string recoilLvl = "0";
        string noizeAccuracyLvl = "0";
        string reloadLvl = "0";
        string damageLvl = "0";
        string zoomLvl = "0";

        var upgrades = GameEnvironment.Instance.Weapon.GetActiveWeapon().upgrades;
        foreach (var upgradeId in upgrades)
        {
            var upgradesDPS = GameEnvironment.Instance.StaticData.GetUpgradeWeaponDataFromID(upgradeId);
            if(upgradesDPS != null)
            switch (upgradesDPS.type)
            {
                case "recoil":
                    recoilLvl = upgradesDPS.lvl.ToString();
                    break;
                case "noizeaccuracy":
                    noizeAccuracyLvl = upgradesDPS.lvl.ToString();
                    break;
                case "reload":
                    reloadLvl = upgradesDPS.lvl.ToString();
                    break;
                case "damage":
                    damageLvl = upgradesDPS.lvl.ToString();
                    break;
                case "zoom":
                    zoomLvl = upgradesDPS.lvl.ToString();
                    break;
            }                                   
            else
            {
                    // Upgrade ids missing from static data are logged and leave their level at the
                    // default.
                    Debug.LogError("upgrade not founnd in staticdata " + upgradeId);
                }
        }

        return recoilLvl + noizeAccuracyLvl + reloadLvl + damageLvl + zoomLvl;
    }
    
    

    }
