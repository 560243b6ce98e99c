/*
 * Turns battle events into lines for the history feed. Ability use, broadcast bonus pickups and
 * kills each build a text-and-colour HistoryData and enqueue it. Update takes at most one entry
 * per frame and passes it to BattleHistoryContext after frameCountDelay frames, shown for ShowTime
 * seconds.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One feed line: its text and the colour to draw it in.
/// </summary>
class HistoryData
{
	public string Text;
	public Color ColorText;
}

public class HistoryManager : MonoBehaviour, ISetAction
{
    /// <summary>
    /// Number of frames LazyAction waits before an entry is shown.
    /// </summary>
    private const int frameCountDelay = 2; //setup delay for frame

    private IBattleModel _battleModel;
    private IPlayerBattleModel _playerModel;
    private float ShowTime = 5.0f;

    /// <summary>
    /// Holds entries of every kind; Update takes them out in arrival order.
    /// </summary>
    private Queue<HistoryData> HitQueueDeath = new Queue<HistoryData>();
	
	private void Start()
	{
        _battleModel = MonoBehaviourSingleton<GameEnvironment>.Instance.BattleModel;
        _playerModel = _battleModel.PlayerModel;

        RegisterActions();
	}

    public void RegisterActions()
    {
        _battleModel.ActionKill += OnKillEvent;
        _battleModel.ActionHitBonusBroadcast += HitBonusBroadcast;
        _playerModel.ActionUseAbility += OnUseAbility;
    }

    public void UnregisterActions()
    {
        if (MonoBehaviourSingleton<GameEnvironment>.HasInstance)
        {
            if (_battleModel != null)
            {
                _battleModel.ActionKill -= OnKillEvent;
                _battleModel.ActionHitBonusBroadcast -= HitBonusBroadcast;
            }

            if (_playerModel != null)
            {
                _playerModel.ActionUseAbility -= OnUseAbility;
            }
        }
    }

    public void OnDestroy()
    {
        UnregisterActions();
    }

    private void OnUseAbility(AbilityType abilityType, AbilityResourceType abilityResourceType)
    {
        // Ability uses paid with Frag produce no entry.
        if (abilityResourceType == AbilityResourceType.Frag)
            return;
			
        // Ability types outside the switch keep an empty title but are still enqueued.
        string title = string.Empty;
        switch (abilityType)
        {
            case AbilityType.ThrowGrenade:
                // Ticket selects the "successful" key; any other resource selects the "no tickets"
                // key.
                title = Localization.CheckKey(abilityResourceType == AbilityResourceType.Ticket
                    ? "TK_THROW_GRENADE_SUCCESSFUL_TITLE"
                    : "TK_THROW_GRENADE_NO_TICKETS_TITLE");
                break;
            case AbilityType.NightVision:
                title = Localization.CheckKey(abilityResourceType == AbilityResourceType.Ticket
                    ? "TK_NIGHT_VISION_SUCCESSFUL_TITLE"
                    : "TK_NIGHT_VISION_NO_TICKETS_TITLE");
                break;
            case AbilityType.ChangePosition:
                title = Localization.CheckKey(abilityResourceType == AbilityResourceType.Ticket
                    ? "TK_CHANGE_POSITION_SUCCESSFUL_TITLE"
                    : "TK_CHANGE_POSITION_NO_TICKETS_TITLE");
                break;
        }

        HistoryData data = new HistoryData
        {
            Text = string.Format("{0}", title),
            ColorText = abilityResourceType == AbilityResourceType.Ticket
                    ? Utils.ColorForObject(TypeColors.NORMAL_BLUE)
                    : Utils.ColorForObject(TypeColors.NORMAL_RED)
        };
        HitQueueDeath.Enqueue(data);
    }

    // Обработчик запроса о взятии бонуса
    private void HitBonusBroadcast(hitBonusBroadcastEvent data)
    {
        // Finds the player by uid from the broadcast; the text reads name, "PickedUp", "Bonus".
        IPrimitivePlayerModel playerWithBonus = _battleModel.GetPlayerModelById(data.uid);

        string namePlayerWithBonus = playerWithBonus.GetName();
        string nameBonus = Localization.CheckKey("Bonus");
        string takePickedUp = Localization.CheckKey("PickedUp");

        HistoryData dataHistory = new HistoryData
        {
            Text = string.Format("{0} {1} {2}", namePlayerWithBonus, takePickedUp, nameBonus),
            ColorText = Color.white
        };

        HitQueueDeath.Enqueue(dataHistory);
    }

    // Обработчик запроса об убийстве
    private void OnKillEvent(HitData data)
    {
        IPrimitivePlayerModel source = data.sourceModel;
        IPrimitivePlayerModel target = data.targetModel;
        // Kills missing either the source or the target model are dropped.
        if (source != null && target!= null)
        {
            // A negative id marks a bot, whose display name comes from GetBotName using its name
            // and id.
            string nameSource = source.GetId() >= 0 ? source.GetName() : string.Format("{0}", BattleSceneManager.Instance.GetBotName(source.GetName(), source.GetId()));
            string nameTarget = target.GetId() >= 0 ? target.GetName() : string.Format("{0}", BattleSceneManager.Instance.GetBotName(target.GetName(), target.GetId()));
            string info = Localization.CheckKey("TK_INFODEATH");

            HistoryData dataHistory = new HistoryData
            {
                Text = string.Format("{0} {1} {2}", nameSource, info, nameTarget),
                ColorText = Color.white
            };

            HitQueueDeath.Enqueue(dataHistory);
        }
    }

    private void Show(HistoryData data)
    {
        // Display is deferred by frameCountDelay frames.
        BattleSceneUtils.Instance.LazyAction(frameCountDelay, () =>
        {
            BattleSceneManager.Instance.MainContext.BattleHistoryContext.ShowHistoryEvent(data.Text, data.ColorText, ShowTime);
        });
    }

	private void Update()
	{
		// Only one entry is shown per frame. Three events in one frame appear on three consecutive
		// frames, each delayed by a further two frames.
		if (HitQueueDeath.Count > 0)
		{
			Show(HitQueueDeath.Dequeue());
		}
	}
}
