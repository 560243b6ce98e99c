/*
 * Drives the lobby profile screen: it fills a StatisticPlayerContextLobby with general, per-weapon
 * and per-armor statistic tables, lets the player step through owned weapons and armor, and
 * handles renaming, copying the player ID and wiping. ActivateStatisticPlayerContextController
 * must run first, because it sets the models, static-data lists, scene manager and context that
 * OnEnable and the click handlers read. A single tab list (_weaponSubmeniList) is shared by the
 * weapon and armor tabs and is rebuilt whenever either tab opens, so tab indices always refer to
 * the list built last. OnEnable registers data, username, language and connection handlers.
 * OnDisable removes most of them and OnDestroy removes the language handler.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class StatisticPlayerContextController : MonoBehaviour
{
    /// <summary>
    /// Bounds passed to Utils.ValidationsName in ButtonChangeName. These are separate from the
    /// settings value maxPlayerNameLength, which only limits typing in the input field.
    /// </summary>
    private const int NAME_MINCHAR = 3;
    private const int NAME_MAXCHAR = 10;

    /// <summary>
    /// Filled with the current name when the settings tab opens or player data updates, trimmed by
    /// InputChangeName, and read by ButtonChangeName and SetPlayerNameSucces.
    /// </summary>
    public InputField InputFieldName;
    /// <summary>
    /// Centred on the selected tab by SetTabSubMenuWeapon while the weapon tab is visible;
    /// PanelSubMenuArmor plays the same role for the armor tab.
    /// </summary>
    public SetCenterPositionSubMenu PanelSubMenu;
    public SetCenterPositionSubMenu PanelSubMenuArmor;

    /// <summary>
    /// Replaced wholesale by UpdateProfileContext when the player data changes; it is the source of
    /// the weapon and armor lists and the name.
    /// </summary>
    private CustomPlayerDatas _playerData;
    /// <summary>
    /// Used only by UpdateProfileContext, to reread the active weapon after a data update.
    /// </summary>
    private IWeapon _weaponEntity;

    /// <summary>
    /// Lookup tables by id for names, ratings and weapon types. Items from static data are appended
    /// here instead of the returned collections being stored.
    /// </summary>
    private List<WeaponBalanceData> _weaponDataList = new List<WeaponBalanceData>();
    private List<ArmoryBalanceData> _armoryDataList = new List<ArmoryBalanceData>();
    /// <summary>
    /// Shared by the weapon and armor tabs. AddListTabsSubMenuWeapon and AddListTabsSubMenuArmor
    /// both clear and refill it, and the same list object is handed to the context and returned by
    /// ListTabsSubMenu.
    /// </summary>
    private List<TabsSubMenu> _weaponSubmeniList = new List<TabsSubMenu>();
    /// <summary>
    /// Row objects are created once, on the first fill, and then updated in place. Later refreshes
    /// therefore change objects the context already holds.
    /// </summary>
    private List<NoSpecialContextTextData> _generalStatisticsList = new List<NoSpecialContextTextData>();
    private List<NoSpecialContextTextData> _weaponStatisticsList = new List<NoSpecialContextTextData>();
    private List<NoSpecialContextTextData> _armorStatisticsList = new List<NoSpecialContextTextData>();

    private StatisticPlayerContextLobby _statisticContext;
    private LobbySceneManager _lobbySceneManager;

    private PlayerLobbyModel _playerLobbyModel;
    private SquadLobbyModel _squadLobbyModel;
    /// <summary>
    /// Starts as a placeholder record with an empty id (set in SetDefaultValues and OnEnable), so
    /// the id comparisons in the Select methods have something to compare against. Selecting a tab
    /// replaces it with the result of a Find on the player's list.
    /// </summary>
    private CustomPlayerDataWeapon _activeWeapon;
    private CustomPlayerDataArmor _activeArmor;
    /// <summary>
    /// Tab positions used by the arrow buttons and to restore the selection when a tab is reopened.
    /// </summary>
    private int currentTabWeaponID = 0;
    private int currentTabArmorID = 0;

    /// <summary>
    /// Kept so a second copy while the label is still fading can kill the running sequence first.
    /// </summary>
    private Sequence _copiedIdTitleSeq;

    /// <summary>
    /// Pulls the lobby models and scene context, copies weapon and armor static data, and shows the
    /// player's name and squad. It then sets the name-change cost and opens the general tab through
    /// SetDefaultValues.
    /// </summary>
    public void ActivateStatisticPlayerContextController(CustomPlayerDatas playerData, IWeapon weapon, IArmory armory)
    {
        _playerLobbyModel = GameEnvironment.Instance.LobbyModel.PlayerLobbyModel;
        _squadLobbyModel = GameEnvironment.Instance.LobbyModel.SquadLobbyModel;

        _playerData = playerData;
        _weaponEntity = weapon;

        var weaponDataClone = GameEnvironment.Instance.StaticData.GetWeaponData();
        foreach (var item in weaponDataClone) _weaponDataList.Add(item);

        var armoryDataClone = GameEnvironment.Instance.StaticData.GetArmorData();
        foreach (var item in armoryDataClone) _armoryDataList.Add(item);

        _lobbySceneManager = LobbySceneManager.Instance;
        _statisticContext = _lobbySceneManager.MainContext.StatisticPlayerContextLobby;

        // The squad name stays empty when the player has no squad, so UpdateInfoPlayer gets a
        // string in both cases.
        var isHaveSquad = _squadLobbyModel.IsHaveSquad();
        string squadName = isHaveSquad ? _squadLobbyModel.GetMySquadName() : string.Empty;
        _statisticContext.UpdateInfoPlayer(isHaveSquad, playerData.name, squadName);

        RecalculateChangeNameCost();
        SetDefaultValues();
    }

    /// <summary>
    /// The cost is 0 while freeNameChangeAllowed is set and the settings updateNamePrice otherwise.
    /// It is recomputed on activation, on enable and after a successful rename, so the shown price
    /// follows the flag.
    /// </summary>
    public void RecalculateChangeNameCost()
    {
        _statisticContext.CostChangeName = GameEnvironment.Instance.Player.GetData().freeNameChangeAllowed ? 0 : GameEnvironment.Instance.StaticData.GetSettings().player.updateNamePrice;
    }

    /// <summary>
    /// Handles OnChangeLanguage and is also called directly with null; the argument is never read.
    /// Each title is the localized text followed by a colon. The ID line is upper-cased as a whole,
    /// including the sid, so "Your id" with sid "ab12" becomes "YOUR ID: AB12".
    /// </summary>
    private void ChangeLanguage(SmartLocalization.LanguageManager languageManager)
    {
        _statisticContext.TitleActiveBattles = string.Format("{0}:", Localization.CheckKey("TK_ACTIVEBATTLES_NAME"));
        _statisticContext.TitlePlayerAvatar = string.Format("{0}:", Localization.CheckKey("TK_PLAYERAVATAR_NAME"));
        _statisticContext.TitlePlayerName = string.Format("{0}:", Localization.CheckKey("TK_PLAYERNAME_NAME"));
        _statisticContext.TitlePlayerFlag = string.Format("{0}:", Localization.CheckKey("TK_PLAYERFLAG_NAME"));
        _statisticContext.ShotIdPlayer = string.Format("{0}: {1}", Localization.CheckKey("TK_YOURID_NAME"), _playerData.sid).ToUpper();
    }

    /// <summary>
    /// Opens the general tab first, then resets the weapon tab index; the armor tab index keeps its
    /// value.
    /// </summary>
    private void SetDefaultValues()
    {
        ClickGeneralStatistic();
        currentTabWeaponID = 0;
        _statisticContext.IsShowButtonCopy = true;
        // Placeholder records with empty ids and paint. With these, the first real tab selection
        // always counts as a change of item.
        _activeArmor = new CustomPlayerDataArmor(new List<string>(), 0, 0, string.Empty, string.Empty, 0);
        _activeWeapon = new CustomPlayerDataWeapon(new List<string>(), 0, 0, 0, 0, 0, 0, string.Empty, 0, string.Empty, 0);

        // The armor tab is offered only when the player owns at least one armor item.
        _statisticContext.IsHaveArmorStatisticShow = _playerData.armory.Count > 0;
        _statisticContext.AlphaCopiedIdTitle = 0;
        ChangeLanguage(null);
    }

    /// <summary>
    /// Returns the live shared list rather than a copy, so callers see whichever tab set (weapon or
    /// armor) was built last.
    /// </summary>
    public List<TabsSubMenu> ListTabsSubMenu()
    {
        return _weaponSubmeniList;
    }

    /// <summary>
    /// Builds one tab per owned weapon whose id exists in the static weapon data, sorts the tabs by
    /// rating and hands them to the context.
    /// </summary>
    private void AddListTabsSubMenuWeapon()
    {
        var weaponsPlayer = _playerData.weapon;
        _weaponSubmeniList.Clear();

        foreach (var gun in weaponsPlayer)
        {
            // Ids missing from static data are skipped, so the Find used for the localized name
            // below always finds a match.
            if (_weaponDataList.Exists(f => f.id == gun.weaponId))
                _weaponSubmeniList.Add(new TabsSubMenu()
                {
                    idTab = _weaponSubmeniList.Count,
                    idContainer = gun.weaponId,
                    nameTab = Localization.CheckKey(_weaponDataList.Find(f => f.id == gun.weaponId).name),
                });
        }

        // Ascending rating order: ratings 30, 10, 20 end up as 10, 20, 30. Each comparison runs
        // two Finds over the static list.
        _weaponSubmeniList.Sort((weaponX, weaponY) => 
            (_weaponDataList.Find(f => f.id == weaponX.idContainer).rating.CompareTo(_weaponDataList.Find(f => f.id == weaponY.idContainer).rating)
        ));

        // idTab was assigned in insertion order before sorting. In the example above, the sorted
        // entries carry idTab 1, 2, 0 and are renumbered to 0, 1, 2 so idTab matches list position
        // again.
        for (int i = 0; i < _weaponSubmeniList.Count; i++) _weaponSubmeniList[i].idTab = i;

        _statisticContext.AddItemSubMenu(_weaponSubmeniList);
    }

    /// <summary>
    /// Same as the weapon version but unsorted, so idTab follows the order of the player's armory
    /// list.
    /// </summary>
    private void AddListTabsSubMenuArmor()
    {
        var armorsPlayer = _playerData.armory;
        // Clears the shared list, so this replaces any weapon tabs built earlier.
        _weaponSubmeniList.Clear();

        foreach (var arm in armorsPlayer)
        {
            if (_armoryDataList.Exists(f => f.id == arm.armorId))
                _weaponSubmeniList.Add(new TabsSubMenu()
                {
                    idTab = _weaponSubmeniList.Count,
                    idContainer = arm.armorId,
                    nameTab = Localization.CheckKey(_armoryDataList.Find(f => f.id == arm.armorId).name),
                });
        }
            
        _statisticContext.AddItemSubMenu(_weaponSubmeniList);
    }

    /// <summary>
    /// Moves the selection to a weapon tab: it recentres the panel, and if the tab points at a
    /// different weapon it swipes the 3D model, refreshes the table and camouflage info, and plays
    /// a sound.
    /// </summary>
    public void SelectTabSubMenuWeapon(int idTab, FingerGestures.SwipeDirection direction)
    {
        // Only DefaultNone triggers direction inference; None and the real directions pass through
        // unchanged. For example, with the current tab at 1, choosing tab 3 gives Left and
        // choosing tab 0 gives Right.
        if (direction == FingerGestures.SwipeDirection.DefaultNone)
            direction = idTab > currentTabWeaponID ? FingerGestures.SwipeDirection.Left : FingerGestures.SwipeDirection.Right;

        var tab = _weaponSubmeniList.Find(f => f.idTab == idTab);
        // Centring and colouring happen even when the tab is not found or the weapon is already
        // active.
        SetTabSubMenuWeapon(idTab);
        
        // Reselecting the weapon already shown does nothing more, so there is no repeated swipe,
        // table refresh or sound.
        if (tab != null && _activeWeapon.weaponId != tab.idContainer)
        {
            _activeWeapon = _playerData.weapon.Find(f => f.weaponId == tab.idContainer);
            // The tab index is stored before the null check, so it changes even when the player no
            // longer owns that weapon.
            currentTabWeaponID = idTab;
            if (_activeWeapon != null)
            {
                _lobbySceneManager.FirstSwipeWeapon(direction, _activeWeapon.weaponId);
                // The weapon id goes onto the scene manager's swipe stack after the swipe starts.
                _lobbySceneManager.StackSwipeWeapon.Push(_activeWeapon.weaponId);
                AddListItemsWeaponStatistic(_activeWeapon.weaponId);

                // The camouflage view is matched by the weapon's paint id. Camouflage data is then
                // matched by comparing the enum name of CamouflageType with the view's texture
                // string. The per-weapon entry is matched by target id.
                var cam = GameEnvironment.Instance.LobbyModel.WeaponLobbyModel.WeaponCamouflageModel.GetCamouflagesView().ToList().Find(f => f.idCamouflage == _activeWeapon.paint);
                var camData = cam != null ? GameEnvironment.Instance.GetCamouflagesData().Find(f => f.CamouflageType.ToString() == cam.textureCamouflage) : null;
                var weaponCam = GameEnvironment.Instance.LobbyModel.WeaponLobbyModel.WeaponCamouflageModel.GetCamouflagesDataList().ToList().Find(wCam => wCam.idTarget.Equals(_activeWeapon.weaponId));

                _lobbySceneManager.MainContext.WeaponContextLobby.SetInfoCamuflage(camData, cam, weaponCam);
                // With no camouflage view, a localized "no camouflage" title is shown; otherwise
                // the title is cleared.
                _lobbySceneManager.MainContext.WeaponContextLobby.TitleBuyCamouflage = cam == null ? Localization.CheckKey("TK_NOCAMOUFLAGE_NAME") : string.Empty;
            }
            // The sound plays on every change of tab target, even if the weapon lookup returned
            // null.
            SoundManager.Instance.PlayOptionScreenSwipe();
        }
    }

    /// <summary>
    /// Armor counterpart of SelectTabSubMenuWeapon. It does not infer a direction, reuses
    /// SetTabSubMenuWeapon for centring, and stores the tab index only when the armor item is
    /// found.
    /// </summary>
    public void SelectTabSubMenuArmor(int idTab, FingerGestures.SwipeDirection direction)
    {
        var tab = _weaponSubmeniList.Find(f => f.idTab == idTab);
        SetTabSubMenuWeapon(idTab);
        if (tab != null && _activeArmor.armorId != tab.idContainer)
        {
            _activeArmor = _playerData.armory.Find(f => f.armorId == tab.idContainer);

            if (_activeArmor != null)
            {
                _lobbySceneManager.FirstSwipeArmor(direction, _activeArmor.armorId);
                currentTabArmorID = idTab;
                _lobbySceneManager.StackSwipeArmor.Push(_activeArmor.armorId);
                AddListItemsArmorStatistic(_activeArmor.armorId);

                var armorController = GameEnvironment.Instance.LobbyModel.ArmorLobbyModel.ArmorCamouflageModel;
                var camData = armorController.GetCamouflageArmor(_activeArmor.armorId);
                // For armor, the camouflage data is matched against the texture held in the armor
                // camouflage's own data rather than against a view.
                var cam = camData != null ? GameEnvironment.Instance.GetCamouflagesData().Find(f => f.CamouflageType.ToString() == camData.data.texture) : null;

                _lobbySceneManager.MainContext.EquipmentContextLobby.SetInfoCamuflage(camData, cam);
                _lobbySceneManager.MainContext.EquipmentContextLobby.TitleBuyCamouflage = camData == null ? Localization.CheckKey("TK_NOCAMOUFLAGE_NAME") : string.Empty;

                // Passes the camouflage entry, possibly null, to the equipment context to fill the
                // remaining-count display.
                _lobbySceneManager.MainContext.EquipmentContextLobby.AddItemsCountLeftCam(camData);
            }

            SoundManager.Instance.PlayOptionScreenSwipe();
        }
    }

    /// <summary>
    /// Steps through the weapon tabs with wrap-around. With 4 tabs, next from 3 goes to 0 and
    /// previous from 0 goes to 3. Next swipes Left and previous swipes Right.
    /// </summary>
    public void ChooseTabByArrow(bool isNext)
    {
        int idTab = 0;
        if (isNext)
        {
            idTab = currentTabWeaponID + 1 < _weaponSubmeniList.Count ? currentTabWeaponID + 1 : 0;
            SelectTabSubMenuWeapon(idTab, FingerGestures.SwipeDirection.Left);
        }
        else
        {
            idTab = currentTabWeaponID - 1 >= 0 ? currentTabWeaponID - 1 : _weaponSubmeniList.Count - 1;
            SelectTabSubMenuWeapon(idTab, FingerGestures.SwipeDirection.Right);
        }
    }

    /// <summary>
    /// Puts the active weapon's saved camouflage back on the model. With no paint it restores the
    /// default. With an id unknown to static data it logs an error and leaves the model unchanged.
    /// </summary>
    public void UnPaintGun()
    {
        if (string.IsNullOrEmpty(_activeWeapon.paint))
        {
            _lobbySceneManager.SetСamouflageDefault();
            return;
        }

        var camData = GameEnvironment.Instance.StaticData.GetWeaponCamouflagesFromID(_activeWeapon.paint);
        if (camData == null)
        {
            Debug.LogError("camuflages paint " + _activeWeapon.paint + "not found");
            return;
        }

        _lobbySceneManager.SetСamouflageWeapon(camData.id);
    }

    /// <summary>
    /// Armor version of UnPaintGun, using the armor camouflage table.
    /// </summary>
    public void UnPaintArmor()
    {
        if (string.IsNullOrEmpty(_activeArmor.paint))
        {
            _lobbySceneManager.SetСamouflageDefault();
            return;
        }

        var camData = GameEnvironment.Instance.StaticData.GetArmoryCamouflagesFromID(_activeArmor.paint);
        if (camData == null)
        {
            Debug.LogError("camuflages paint " + _activeArmor.paint + "not found");
            return;
        }

        _lobbySceneManager.SetСamouflageArmor(camData.id);
    }

    /// <summary>
    /// Centres whichever tab panel is visible (both, if both flags are set) on idTab using the
    /// shared list's count, then recolours the tabs for the player's current rank.
    /// </summary>
    private void SetTabSubMenuWeapon(int idTab)
    {
        if (_statisticContext.IsWeaponStatisticShow)
            PanelSubMenu.InitCenterPosition(idTab, _weaponSubmeniList.Count);

        if (_statisticContext.IsArmorStatisticShow)
            PanelSubMenuArmor.InitCenterPosition(idTab, _weaponSubmeniList.Count);

        _statisticContext.SetColorSubmenu(idTab, GameEnvironment.Instance.Player.GetCurrentRankLevel());
    }

    /// <summary>
    /// Maps a swipe to a step: Down and Right give -1, and every other direction gives +1.
    /// </summary>
    private int GetMoveForSwipe(FingerGestures.SwipeDirection direction)
    {
        var move = 1;
        if (direction == FingerGestures.SwipeDirection.Down || direction == FingerGestures.SwipeDirection.Right) move = -move;
        return move;
    }

    /// <summary>
    /// Finds the active weapon's position in the tab list, moves one step and wraps. With 3 tabs,
    /// at index 2 swiping Left gives 3, which wraps to 0. If the active weapon is not in the list,
    /// FindIndex gives -1, so +1 lands on 0 and -1 gives -2, which wraps to the last tab.
    /// </summary>
    public void ShowModel(FingerGestures.SwipeDirection direction)
    {
        var move = GetMoveForSwipe(direction);
        int maxStat = _weaponSubmeniList.Count;
        int idWeaponStat = 0;

        if (maxStat > 0)
        {
            idWeaponStat = _weaponSubmeniList.FindIndex(f => f.idContainer == _activeWeapon.weaponId);

            idWeaponStat += move;
            if (idWeaponStat < 0) idWeaponStat = maxStat - 1;
            if (idWeaponStat >= maxStat) idWeaponStat = 0; 
        }

        var res = _weaponSubmeniList[idWeaponStat];
        SelectTabSubMenuWeapon(res != null ? res.idTab : 0, direction);
    }

    /// <summary>
    /// Steps through the player's armory list order rather than the tab list, then maps the chosen
    /// armor id back to its tab. If no tab carries that id, tab 0 is used. IndexOf compares against
    /// the current record, so the placeholder gives -1 and behaves as in ShowModel.
    /// </summary>
    public void ShowModelArmor(FingerGestures.SwipeDirection direction)
    {
        var move = GetMoveForSwipe(direction);
        var armorsPlayer = _playerData.armory;
        var maxStat = armorsPlayer.Count;
        var idArmorStat = 0;

        if (maxStat > 0)
        {
            idArmorStat = armorsPlayer.IndexOf(_activeArmor);
            idArmorStat += move;
            if (idArmorStat < 0) idArmorStat = maxStat - 1;
            if (idArmorStat >= maxStat) idArmorStat = 0;
        }

        var res = _weaponSubmeniList.Find(f => f.idContainer == armorsPlayer[idArmorStat].armorId);
        SelectTabSubMenuArmor(res != null ? res.idTab : 0, direction);
    }

    /// <summary>
    /// Returns an empty statistics object when the player does not own the weapon. Accuracy is hits
    /// over shots as a rounded percentage: 37 of 120 gives 30.83, which rounds to 31. Zero shots
    /// give 0 instead of dividing by zero.
    /// </summary>
    private WeaponStatisticPlayerData WeaponStatistic(string weaponID)
    {
        var statistic = new WeaponStatisticPlayerData();
        var weaponsPlayer = _playerData.weapon.Find(f => f.weaponId == weaponID);
        if (weaponsPlayer != null)
        {
            statistic.Name = weaponsPlayer.weaponId;
            statistic.CountBattles = weaponsPlayer.battles;
            statistic.CountKills = weaponsPlayer.kills;
            statistic.CountWins = weaponsPlayer.wins;
            statistic.CountHeadShots = weaponsPlayer.killsHead;
            // Mathf.Round sends exact halves to the even integer, so 12.5 becomes 12 and 13.5
            // becomes 14.
            if (weaponsPlayer.shots > 0) statistic.Accur = Mathf.Round(((float)weaponsPlayer.shotsGoal / (float)weaponsPlayer.shots) * 100);
            else statistic.Accur = 0;
            statistic.Cam = weaponsPlayer.paint;

            var upgradesCount = 0;
            // The upgrade count is the sum of the levels of the upgrades found in static data, so
            // upgrades at levels 1 and 2 count as 3. Unknown ids add nothing.
            weaponsPlayer.upgrades.ForEach((upgradeId) =>
            {
                var item = GameEnvironment.Instance.StaticData.GetUpgradeWeaponDataFromID(upgradeId);
                if (item != null) upgradesCount += item.lvl;
            });

            statistic.CountUpgrades = upgradesCount;
        }

        return statistic;
    }

    /// <summary>
    /// Armor counterpart of WeaponStatistic: battles, hits, summed upgrade levels and paint, or an
    /// empty object when the armor is not owned.
    /// </summary>
    private ArmorStatisticPlayerData ArmorStatistic(string armorID)
    {
        var statistic = new ArmorStatisticPlayerData();
        var armory = _playerData.armory.Find(f => f.armorId == armorID);
        if (armory != null)
        {
            statistic.Name = armory.armorId;
            statistic.CountBattles = armory.battles;
            statistic.CountHits = armory.hits;

            var upgradesCount = 0;
            armory.upgrades.ForEach((upgradeId) =>
            {
                var item = GameEnvironment.Instance.StaticData.GetUpgradeArmorDataFromID(upgradeId);
                if (item != null) upgradesCount += item.lvl;
            });
            statistic.CountUpgrades = upgradesCount;
            statistic.Cam = armory.paint;
        }

        return statistic;
    }

    /// <summary>
    /// Fills the weapon table rows from WeaponStatistic and pushes them to the context. The label
    /// list must have at least six entries.
    /// </summary>
    private void AddListItemsWeaponStatistic(string weaponID)
    {
        var strItems = Utils.ListTableWeaponStatistic();
        var statistic = WeaponStatistic(weaponID);

        // Rows are created only once, one per label; later calls reuse them.
        if (_weaponStatisticsList.Count == 0)
        {
            int count = strItems.Count;
            for (int i = 0; i < count; i++)
                _weaponStatisticsList.Add(new NoSpecialContextTextData());
        }

        UpdateItemListStatistic(_weaponStatisticsList[0], Localization.CheckKey(strItems[0]), statistic.CountBattles, 0, TypeStringText.withspaces);
        UpdateItemListStatistic(_weaponStatisticsList[1], Localization.CheckKey(strItems[1]), statistic.CountWins, 0, TypeStringText.withspaces);
        // Labels and rows are not paired in order: labels 2, 3 and 4 (kills, headshots, accuracy)
        // go to rows 3, 4 and 2, so accuracy shows in the third row.
        UpdateItemListStatistic(_weaponStatisticsList[3], Localization.CheckKey(strItems[2]), statistic.CountKills, 0, TypeStringText.withspaces);
        UpdateItemListStatistic(_weaponStatisticsList[4], Localization.CheckKey(strItems[3]), statistic.CountHeadShots, 0, TypeStringText.withspaces);
        UpdateItemListStatistic(_weaponStatisticsList[2], Localization.CheckKey(strItems[4]), statistic.Accur, 0, TypeStringText.percent);
        UpdateItemListStatistic(_weaponStatisticsList[5], Localization.CheckKey(strItems[5]), statistic.CountUpgrades, 0, TypeStringText.withspaces);

        _statisticContext.AddItemsTableStatistic(_weaponStatisticsList, _statisticContext.ItemsTableWeaponStatistic);

        // The "active weapon" marker is added after the rows are handed over, so it appears after
        // them and only for the equipped weapon.
        if (weaponID == _playerData.weaponActive)
            _statisticContext.ItemsTableWeaponStatistic.Add(new NoSpecialContextTextData()
            { Title = Localization.CheckKey("TK_ACTIVEWEAPON_NAME"), Color = Color.white });
    }

    /// <summary>
    /// Armor table version with three rows (battles, hits, upgrades) in label order, plus a marker
    /// row for the equipped armor.
    /// </summary>
    private void AddListItemsArmorStatistic(string armorID)
    {
        var strItems = Utils.ListTableArmorStatistic();
        var statistic = ArmorStatistic(armorID);

        if (_armorStatisticsList.Count == 0)
        {
            int count = strItems.Count;
            for (int i = 0; i < count; i++)
                _armorStatisticsList.Add(new NoSpecialContextTextData());
        }

        UpdateItemListStatistic(_armorStatisticsList[0], Localization.CheckKey(strItems[0]), statistic.CountBattles, 0, TypeStringText.withspaces);
        UpdateItemListStatistic(_armorStatisticsList[1], Localization.CheckKey(strItems[1]), statistic.CountHits, 0, TypeStringText.withspaces);
        UpdateItemListStatistic(_armorStatisticsList[2], Localization.CheckKey(strItems[2]), statistic.CountUpgrades, 0, TypeStringText.withspaces);

        _statisticContext.AddItemsTableStatistic(_armorStatisticsList, _statisticContext.ItemsTableArmorStatistic);

        if (armorID == _playerData.armoryActive)
            _statisticContext.ItemsTableArmorStatistic.Add(new NoSpecialContextTextData() 
            { Title = Localization.CheckKey("TK_ACTIVEARMOR_NAME"), Color = Color.white });
    }

    /// <summary>
    /// Totals battles, wins, kills and headshots over every owned weapon. Accuracy is pooled per
    /// weapon type from the static "rifle" and "sniper" lists, so weapons of any other type add to
    /// the totals but not to either accuracy.
    /// </summary>
    private GeneralStatisticPlayerData GeneralStatistic()
    {
        var statistic = new GeneralStatisticPlayerData();
        var rifleList = _weaponDataList.FindAll(f => f.type == "rifle");
        var sniperList = _weaponDataList.FindAll(f => f.type == "sniper");

        statistic.Name = _playerData.name;
        statistic.CountBattles = 0;
        statistic.CountWins = 0;
        var riffleGoals = (float)0;
        var riffleShots = (float)0;
        var sniperhoals = (float)0;
        var sniperShots = (float)0;
        statistic.CountKills = 0;
        statistic.CountHeadShots = 0;
        foreach (CustomPlayerDataWeapon gun in _playerData.weapon)
        {
            statistic.CountBattles += gun.battles;
            statistic.CountWins += gun.wins;
            statistic.CountKills += gun.kills;
            statistic.CountHeadShots += gun.killsHead;

            // Pooling weights by shots: rifles at 40/100 and 10/100 give 50/200, which is 25%, not
            // an average of per-weapon percentages.
            if (rifleList.Exists(f => f.id == gun.weaponId))
            {
                riffleGoals += gun.shotsGoal;
                riffleShots += gun.shots;
            }

            if (sniperList.Exists(f => f.id == gun.weaponId))
            {
                sniperhoals += gun.shotsGoal;
                sniperShots += gun.shots;
            }
        }

        // A type with no recorded shots shows 0% instead of dividing by zero.
        if (riffleShots > 0) statistic.AccurRifle = Mathf.Round((float)(riffleGoals / riffleShots) * 100f);
        else statistic.AccurRifle = 0;
        if (sniperShots > 0) statistic.AccurSniper = Mathf.Round((float)(sniperhoals / sniperShots) * 100f);
        else statistic.AccurSniper = 0;
        return statistic;
    }

    /// <summary>
    /// Writes the six general rows in label order and pushes them to the general table.
    /// </summary>
    private void AddListItemsGeneralPlayerStatistic()
    {
        var strItems = Utils.ListTableGeneralPlayerStatistic();
        var statistic = GeneralStatistic();

        if (_generalStatisticsList.Count == 0)
        {
            int count = strItems.Count;
            for (int i = 0; i < count; i++)
                _generalStatisticsList.Add(new NoSpecialContextTextData());
        }

        UpdateItemListStatistic(_generalStatisticsList[0], Localization.CheckKey(strItems[0]), statistic.CountBattles, 0, TypeStringText.withspaces);
        UpdateItemListStatistic(_generalStatisticsList[1], Localization.CheckKey(strItems[1]), statistic.CountWins, 0, TypeStringText.withspaces);
        UpdateItemListStatistic(_generalStatisticsList[2], Localization.CheckKey(strItems[2]), statistic.AccurRifle, 0, TypeStringText.percent);
        UpdateItemListStatistic(_generalStatisticsList[3], Localization.CheckKey(strItems[3]), statistic.AccurSniper, 0, TypeStringText.percent);
        UpdateItemListStatistic(_generalStatisticsList[4], Localization.CheckKey(strItems[4]), statistic.CountKills, 0, TypeStringText.withspaces);
        UpdateItemListStatistic(_generalStatisticsList[5], Localization.CheckKey(strItems[5]), statistic.CountHeadShots, 0, TypeStringText.withspaces);
        _statisticContext.AddItemsTableStatistic(_generalStatisticsList, _statisticContext.ItemsTableGeneralPlayerStatistic);
    }

    /// <summary>
    /// Stores the numeric value and the formatted text on the row. Every caller here passes 0 as
    /// the second value and picks plain or percent formatting through type.
    /// </summary>
    private void UpdateItemListStatistic(NoSpecialContextTextData item, string name, float value, float valueDop, TypeStringText type)
    {
        item.Title = name;
        item.IntValueText = value;

        item.AddInfoText = Utils.FormatString(value, valueDop, type);
    }

    public void ClickChangeAvatar()
    {
        _lobbySceneManager.GoToShopWindow(SubTabType.avatars);
    }

    /// <summary>
    /// Switches to the general tab: it stops the progress indicator, hides both model targets and
    /// refreshes the tournament places and cup icons. The table is filled only when the tab was not
    /// already showing.
    /// </summary>
    public void ClickGeneralStatistic()
    {
        _lobbySceneManager.ProgressIndicator.StopIndicator();

        _lobbySceneManager.MainContext.IsShowTargetGun = false;
        _lobbySceneManager.MainContext.IsShowTargetArmor = false;

        var tournamentsModel = GameEnvironment.Instance.TournamentsModel;

        // The month place is requested only after the week place callback has run. A place of 0 or
        // less is shown as "--".
        tournamentsModel.ReceiveMyPlace(TournamentId.PLAYER_WEEK_TOURNAMENT, weekPlace =>
        {
            var weekPlaceText = weekPlace > 0 ? weekPlace.ToString() : "--";
            _statisticContext.NumberPlayerInCupWeek = string.Format("№ {0}", weekPlaceText);

            tournamentsModel.ReceiveMyPlace(TournamentId.PLAYER_MONTH_TOURNAMENT, mothPlace =>
            {
                var mothPlaceText = mothPlace > 0 ? mothPlace.ToString() : "--";
                _statisticContext.NumberPlayerInCupMonth = string.Format("№ {0}", mothPlaceText);
            });
        });

        // Cup icons are set at once from the league id, without waiting for the place callbacks.
        var leagueId = GameEnvironment.Instance.TournamentsModel.GetLeagueId();
        _statisticContext.ImageWeekCupIcon = LobbySceneManager.Instance.spritesLobbyContainer.GetTournamentCupByLeagueId(
            TournamentId.PLAYER_WEEK_TOURNAMENT,
            leagueId
        );
        _statisticContext.ImageMonthCupIcon = LobbySceneManager.Instance.spritesLobbyContainer.GetTournamentCupByLeagueId(
            TournamentId.PLAYER_MONTH_TOURNAMENT,
            leagueId
        );

        if (!_statisticContext.IsGeneralStatisticShow)
        {
            _statisticContext.GoToStateTabs(StateTabsSettingWindow.general);
            AddListItemsGeneralPlayerStatistic();
        }
    }

    /// <summary>
    /// Opens the armor tab. The armor target flag is set even when the tab is already showing.
    /// </summary>
    public void ClickArmorStatistic()
    {
        _lobbySceneManager.MainContext.IsShowTargetArmor = true;
        if (_activeArmor != null && !_statisticContext.IsArmorStatisticShow)
        {
            _lobbySceneManager.ProgressIndicator.StopIndicator();

            _lobbySceneManager.StackSwipeArmor.Push(_activeArmor.armorId);
            _statisticContext.GoToStateTabs(StateTabsSettingWindow.armor);

            _lobbySceneManager.MainContext.IsShowTargetGun = false;

            // The armor tabs replace the shared list before the saved tab is selected, so
            // currentTabArmorID indexes the armor tabs.
            AddListTabsSubMenuArmor();
            // The weapon swipe sequence is killed without completing it before the armor selection
            // starts its own swipe.
            _lobbySceneManager.AnimationsManager.WeaponSwipeSequence.Kill(false);

            // Selection runs before the 3D model call, so the model is shown for the armor chosen
            // by the tab rather than for the placeholder.
            SelectTabSubMenuArmor(currentTabArmorID, FingerGestures.SwipeDirection.None);

            _lobbySceneManager.ShowArmorModel3d(_activeArmor.armorId, Vector3.zero);
            AddListItemsArmorStatistic(_activeArmor.armorId);
        }
    }

    /// <summary>
    /// Weapon version of ClickArmorStatistic. It also clears the armor target flag and rebuilds the
    /// shared list with weapon tabs.
    /// </summary>
    public void ClickWeaponStatistic()
    {
        if (_activeWeapon != null && !_statisticContext.IsWeaponStatisticShow)
        {
            _lobbySceneManager.ProgressIndicator.StopIndicator();

            _lobbySceneManager.StackSwipeWeapon.Push(_activeWeapon.weaponId);
            _statisticContext.GoToStateTabs(StateTabsSettingWindow.weapon);

            _lobbySceneManager.MainContext.IsShowTargetGun = true;
            _lobbySceneManager.MainContext.IsShowTargetArmor = false;

            AddListTabsSubMenuWeapon();
            _lobbySceneManager.AnimationsManager.WeaponSwipeSequence.Kill(false);

            SelectTabSubMenuWeapon(currentTabWeaponID, FingerGestures.SwipeDirection.None);

            _lobbySceneManager.ShowGunModel3d(_activeWeapon.weaponId, Vector3.zero);
            AddListItemsWeaponStatistic(_activeWeapon.weaponId);
        }
    }

    /// <summary>
    /// Opens the settings tab, loads the current name into the field and sets the character limit
    /// to the settings maximum plus one.
    /// </summary>
    public void ClickSettingsProfile()
    {
        _lobbySceneManager.ProgressIndicator.StopIndicator();

        _lobbySceneManager.MainContext.IsShowTargetGun = false;
        _lobbySceneManager.MainContext.IsShowTargetArmor = false;

        if (!_statisticContext.IsSettingsProfileShow)
        {
            _statisticContext.GoToStateTabs(StateTabsSettingWindow.settings);

            InputFieldName.text = _playerData.name;
            // With the limit one above the maximum, the field can briefly hold one extra
            // character, which InputChangeName removes. With a maximum of 12, typing a 13th
            // character is trimmed back to 12.
            InputFieldName.characterLimit = GameEnvironment.Instance.StaticData.GetSettings().player.maxPlayerNameLength + 1;
        }
    }

    /// <summary>
    /// Does nothing for an unchanged name. It shows a message with empty callbacks when validation
    /// fails. Otherwise it charges the settings price, or 0 when the free change is allowed, and
    /// opens the not-enough-currency window if the price exceeds real currency.
    /// </summary>
    public void ButtonChangeName()
    {
        var newName = InputFieldName.text;
        if (newName == _playerData.name) return;
        if (Utils.ValidationsName(newName, NAME_MINCHAR, NAME_MAXCHAR) == false)
        {
            MsgInfo.Open(Localization.CheckKey("TK_ERROR_VALIDATIONSNAME_TITLE"),
                                Localization.CheckKey("TK_SETMYNAME_DESC"), ()=>
                                { 
                                },()=>{ });
        }
        else
        {
            var env = GameEnvironment.Instance;
            int finalPrice = env.StaticData.GetSettings().player.updateNamePrice;
            if(GameEnvironment.Instance.Player.GetData().freeNameChangeAllowed) {
                finalPrice = 0;
            }
            if (finalPrice > env.Resources.GetCurrencyReal())
            {
                _lobbySceneManager.OpenWindowNotEnoughResourceReal();
            }
            else
            {
                // The success path continues through ActionUpdateUsername, which calls
                // SetPlayerNameSucces.
                env.Player.UpdateUsername(newName);
            }
        }
    }

    /// <summary>
    /// Uses the text still in the input field as the shown name, then recomputes the cost because
    /// the free-change flag may have changed.
    /// </summary>
    private void SetPlayerNameSucces()
    {
        _lobbySceneManager.MainContext.MyName = InputFieldName.text;

        RecalculateChangeNameCost();
    }

    /// <summary>
    /// Asks for confirmation. Confirming marks the client as disconnected and then wipes the
    /// player; cancelling does nothing.
    /// </summary>
    public void WipePlayer()
    {
        MsgWarning.Open(Localization.CheckKey("TK_QUESTION_WIPEPLAYER_TITLE"),
                Localization.CheckKey("TK_QUESTION_WIPEPLAYER_DESC"),
                () =>
        {
            GameEnvironment.Instance.NetProvider.SetClientDisconnect(true);
            GameEnvironment.Instance.Player.WipePlayer();
        }, () => { });
    }

    /// <summary>
    /// Removes one trailing character per call when the text is longer than the settings maximum.
    /// </summary>
    public void InputChangeName()
    {
        if (InputFieldName.text.Length > GameEnvironment.Instance.StaticData.GetSettings().player.maxPlayerNameLength)
        { 
            InputFieldName.text = InputFieldName.text.Substring(0, InputFieldName.text.Length - 1);
        }
    }

    /// <summary>
    /// Copies the sid and fades in a "copied" label. The running sequence is killed first; its
    /// OnKill resets alpha to 0 before the new fade-in.
    /// </summary>
    public void CopyMyIdToClipboard()
    {
        UniClipboard.SetText(_playerData.sid);

        if(_copiedIdTitleSeq != null && _copiedIdTitleSeq.IsActive())
        {
            _copiedIdTitleSeq.Kill();
        }

        _copiedIdTitleSeq = DOTween.Sequence();
        // The getters return fixed start values, so each fade runs from 0 to 1 and from 1 to 0
        // whatever the current alpha is. The timing is 0.3 s in, a 2 s hold and 0.3 s out, 2.6 s
        // in total.
        _copiedIdTitleSeq
            .Append(DOTween.To(
                () => 0f, 
                (val) => _statisticContext.AlphaCopiedIdTitle = val,
                1, 
                0.3f
            ))
            .AppendInterval(2)
            .Append(DOTween.To(
                () => 1f, 
                (val) => _statisticContext.AlphaCopiedIdTitle = val,
                0, 
                0.3f
            ))
            .OnKill(() => _statisticContext.AlphaCopiedIdTitle = 0);
    }    

    #region check_re_login
    /// <summary>
    /// Reacts only to CEError events whose server response is "OnConnectionLost"; every other event
    /// is ignored.
    /// </summary>
    void CheckLostConnection(CustomEvent error)
    {
        if (error is CEError)
        {
            if ((error as CEError).ServerResponseEvent == "OnConnectionLost")
            {
                GameEnvironment.Instance.NetProvider.Reconnect(false);
            }
        }
    }

    /// <summary>
    /// Runs on player data updates. It refreshes the general table even when another tab is showing
    /// and rereads the active weapon from the weapon entity.
    /// </summary>
    private void UpdateProfileContext(CustomPlayerDatas player)
    {
        _playerData = player;

        AddListItemsGeneralPlayerStatistic();

        _activeWeapon = _weaponEntity.GetActiveWeapon();
        InputFieldName.text = _playerData.name;

        var isHaveSquad = _squadLobbyModel.IsHaveSquad();
        string squadName = isHaveSquad ? _squadLobbyModel.GetMySquadName() : string.Empty;
        _statisticContext.UpdateInfoPlayer(isHaveSquad, player.name, squadName);
    }

    /// <summary>
    /// The language handler is removed before it is added so that it is subscribed only once. The
    /// other handlers rely on OnDisable to remove them before the next OnEnable.
    /// </summary>
    private void RegisterEventProfileContext()
    {
        CustomEventDelegate.ActionCustomEvent += CheckLostConnection;

        SmartLocalization.LanguageManager.Instance.OnChangeLanguage -= ChangeLanguage;
        SmartLocalization.LanguageManager.Instance.OnChangeLanguage += ChangeLanguage;

        GameEnvironment.Instance.Player.ActionUpdateData += UpdateProfileContext;

        GameEnvironment.Instance.Player.ActionUpdateUsername += SetPlayerNameSucces;
    }

    /// <summary>
    /// Player events are removed only while a GameEnvironment instance exists. The language handler
    /// is left attached until OnDestroy, so ChangeLanguage still runs while the object is disabled.
    /// </summary>
    private void UnregisterEventProfileContext()
    {
        CustomEventDelegate.ActionCustomEvent -= CheckLostConnection;

        if (GameEnvironment.HasInstance) {
            GameEnvironment.Instance.Player.ActionUpdateData -= UpdateProfileContext;

            GameEnvironment.Instance.Player.ActionUpdateUsername -= SetPlayerNameSucces;
        }
    }
    #endregion

    /// <summary>
    /// Returns early when the lobby main context does not exist yet. Otherwise it resets the active
    /// records and swipe stacks, registers handlers, restores the previous tab and refreshes every
    /// displayed value.
    /// </summary>
    private void OnEnable()
    {
        if (!LobbySceneManager.HasInstanceMainContext) return;
        
        _activeArmor = new CustomPlayerDataArmor(new List<string>(), 0, 0, string.Empty, string.Empty, 0);
        _activeWeapon = new CustomPlayerDataWeapon(new List<string>(), 0, 0, 0, 0, 0, 0, string.Empty, 0, string.Empty, 0);

        _lobbySceneManager.StackSwipeWeapon.Clear();
        _lobbySceneManager.StackSwipeArmor.Clear();

        RegisterEventProfileContext();

        bool showWeapon = _statisticContext.IsWeaponStatisticShow;
        bool showArmor = _statisticContext.IsArmorStatisticShow;
        // The state is switched to general first, so the "not already shown" checks in the Click
        // methods pass and the weapon or armor tab is rebuilt.
        if (showWeapon || showArmor) _statisticContext.GoToStateTabs(StateTabsSettingWindow.general);
        if (showWeapon) ClickWeaponStatistic();
        if (showArmor) ClickArmorStatistic();
        if (!showWeapon && !showArmor) ClickGeneralStatistic();

        ChangeLanguage(null);
        AddListItemsGeneralPlayerStatistic();

        if (_playerData != null) _statisticContext.IsHaveArmorStatisticShow = _playerData.armory.Count > 0;

        // The wipe panel is shown only when the debug flag is set.
        _statisticContext.IsShowWipePanel = Utils.IsDebugShow;
        // Each ability is white once the rank reaches its unlock level; otherwise it is grey with
        // a lock and a rank label. At rank 5 with a grenade level of 8, the label reads "RANK: 8"
        // (if the key localizes to "Rank"). The lock flags are only ever set here, never cleared.
        var currentRank = GameEnvironment.Instance.Player.GetCurrentRankLevel();
        if (currentRank >= (GameEnvironment.Instance.StaticData.GetSettings().battle.grenadeUnlockLevel))
            _statisticContext.AbilityGranadeColor = Color.white;
        else
        {
            _statisticContext.AbilityGranadeColor = Color.gray;
            _statisticContext.IsShowAbilityGranadeLocked = true;
            _statisticContext.AbilityGranadeRank = string.Format("{0}: {1}"
                , Localization.CheckKey("TK_TABLE_RANK_NAME").ToUpper()
                , GameEnvironment.Instance.StaticData.GetSettings().battle.grenadeUnlockLevel);
        }        
        if (currentRank >= (GameEnvironment.Instance.StaticData.GetSettings().battle.positionUnlockLevel))
            _statisticContext.AbilityCOPColor = Color.white;
        else
        {
            _statisticContext.AbilityCOPColor = Color.gray;
            _statisticContext.IsShowAbilityCOPLocked = true;
            _statisticContext.AbilityCOPRank = string.Format("{0}: {1}"
                , Localization.CheckKey("TK_TABLE_RANK_NAME").ToUpper()
                , GameEnvironment.Instance.StaticData.GetSettings().battle.positionUnlockLevel);
        }
        if (currentRank >= (GameEnvironment.Instance.StaticData.GetSettings().battle.nightVisionUnlockLevel))
            _statisticContext.AbilityNVColor = Color.white;
        else
        {
            _statisticContext.AbilityNVColor = Color.gray;
            _statisticContext.IsShowAbilityNVLocked = true;
            _statisticContext.AbilityNVRank = string.Format("{0}: {1}"
                , Localization.CheckKey("TK_TABLE_RANK_NAME").ToUpper()
                , GameEnvironment.Instance.StaticData.GetSettings().battle.nightVisionUnlockLevel);
        }
        RecalculateChangeNameCost();

        // Squad info is refreshed on every enable because membership can change while the screen
        // is hidden.
        var isHaveSquad = _squadLobbyModel.IsHaveSquad();
        string squadName = isHaveSquad ? _squadLobbyModel.GetMySquadName() : string.Empty;
        _statisticContext.UpdateInfoPlayer(
            GameEnvironment.Instance.LobbyModel.SquadLobbyModel.IsHaveSquad(),
            _playerData.name, squadName
        );
    }

    private void OnDisable()
    {
        UnregisterEventProfileContext();
    }

    /// <summary>
    /// The language handler is removed here, guarded by HasInstance, because
    /// UnregisterEventProfileContext does not remove it.
    /// </summary>
    void OnDestroy()
    {
        UnregisterEventProfileContext();

        if(SmartLocalization.LanguageManager.HasInstance) {
            SmartLocalization.LanguageManager.Instance.OnChangeLanguage -= ChangeLanguage;
        }
    }
}
