/*
 * Holds five integer notification counters for lobby sections, each kept in a Property and exposed
 * through an int property for data binding. Callers can set a counter directly or change it by
 * lobby state through AddNotification and ClearNotifications. Both of those methods find the
 * matching Property through GetPropertyByState and then write its Value, so a state-based change
 * and a direct set touch the same stored number.
 */
using Slash.Unity.DataBind.Core.Data;

public class MainNotificationsContextLobby : Context {
    private readonly Property<int> profileNotificationsCountProperty = new Property<int>();

    private readonly Property<int> squadNotificationsCountProperty = new Property<int>();

    private readonly Property<int> inBattleNotificationsCountProperty = new Property<int>();

    private readonly Property<int> equipmentNotificationsCountProperty = new Property<int>();

    private readonly Property<int> weaponNotificationsCountProperty = new Property<int>();

    #region api

    public int ProfileNotificationsCount
    {
        get { return this.profileNotificationsCountProperty.Value; }
        set { this.profileNotificationsCountProperty.Value = value; }
    }

    public int SquadNotificationsCount {
        get { return this.squadNotificationsCountProperty.Value; }
        set { this.squadNotificationsCountProperty.Value = value; }
    }

    public int InBattleNotificationsCount
    {
        get { return this.inBattleNotificationsCountProperty.Value; }
        set { this.inBattleNotificationsCountProperty.Value = value; }
    }

    public int EquipmentNotificationsCount {
        get { return this.equipmentNotificationsCountProperty.Value; }
        set { this.equipmentNotificationsCountProperty.Value = value; }
    }

    public int WeaponNotificationsCount {
        get { return this.weaponNotificationsCountProperty.Value; }
        set { this.weaponNotificationsCountProperty.Value = value; }
    }

    /// <summary>
    /// Adds count to the matching counter with no upper or lower bound, so a negative count lowers
    /// it; for example, a counter at 2 becomes 5 after AddNotification(state, 3).
    /// </summary>
    public void AddNotification(StateTypeLobby lobbyStateType, int count = 1)
    {
        var targetProp = GetPropertyByState(lobbyStateType);
        targetProp.Value += count;
    }

    /// <summary>
    /// Resets only the counter for this state to zero, whatever its current value is, and leaves
    /// the other four counters as they are.
    /// </summary>
    public void ClearNotifications(StateTypeLobby lobbyStateType)
    {
        var targetProp = GetPropertyByState(lobbyStateType);
        targetProp.Value = 0;
    }

    #endregion

    #region implimentation

    private Property<int> GetPropertyByState(StateTypeLobby stateType)
    {
        var @out = (Property<int>)null;

        switch (stateType)
        {
            case StateTypeLobby.MyProfileContextLobby:
                @out = profileNotificationsCountProperty;
                break;
            case StateTypeLobby.SquardContextLobby:
                @out = squadNotificationsCountProperty;
                break;
            case StateTypeLobby.InBattleContextLobby:
                @out = inBattleNotificationsCountProperty;
                break;
            case StateTypeLobby.EquipmentContextLobby:
                @out = equipmentNotificationsCountProperty;
                break;
            case StateTypeLobby.WeaponContextLobby:
                @out = weaponNotificationsCountProperty;
                break;
        }

        return @out;
    }

    #endregion
}
