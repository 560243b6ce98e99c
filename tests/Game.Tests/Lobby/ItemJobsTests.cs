/*
 * Drives the lobby's item jobs end to end. Each test logs a client in through ClientRun and opens
 * the window the way a tap would. It then calls the controller or model method that a button
 * calls, and polls with RunUntil until the server's record and the client's player data agree on
 * the result. Record values set in the setup, before InLobby, shape the data the client logs in
 * with. Values set after login change only the server's side, and that is how the refusal cases
 * are produced. Upgrade tests read their state from the upgrades model's list, looking each entry
 * up by its next level's id.
 */
using System.Linq;
using Sfs2X.Entities.Data;
using Xunit;
using Game.Tests.Start;
using static Game.Tests.Start.ClientRun;

namespace Game.Tests.Lobby
{
    // The lobby's item jobs, each from its UI entry point in the Lobby the
    // host builds, against the server stand-in; asserts on the client's own model and the player's record.
    [Collection("Engine")]
    public class ItemJobsTests
    {
        static LobbySceneManager Scene => LobbySceneManager.Instance;
        static WeaponLobbyModel Weapons => Env.LobbyModel.WeaponLobbyModel;
        static ArmorLobbyModel Armors => Env.LobbyModel.ArmorLobbyModel;

        // The player opens the window first: the lower panel's button, then the window shows (the scene's binding of
        // the context's IsShow activates the controller's object, which registers its events).
        static T Open<T>(System.Action click, System.Func<bool> isShown, T window) where T : UnityEngine.MonoBehaviour
        {
            // The click only flips the context's IsShow. The assert proves that the click alone
            // did that much.
            click();
            Assert.True(isShown());
            // Nothing here binds IsShow to the object, so the controller is activated by hand. The
            // five frames then let its activation run before the test calls into it.
            window.gameObject.SetActive(true);
            UnityEngine.EngineLoop.Step(5);
            return window;
        }

        static WeaponContextController OpenWeapons() =>
            Open(Env.MainContext.OnWeaponWindowClick, () => Env.MainContext.WeaponContextLobby.IsShow, Scene.WeaponContextController);

        static EquipmentContextController OpenEquipment() =>
            Open(Env.MainContext.OnEquipmentWindowClick, () => Env.MainContext.EquipmentContextLobby.IsShow, Scene.EquipmentContextController);

        static bool OwnsWeapon(string id) => Me.weapon.Exists(w => w.weaponId == id);
        /// <summary>
        /// Returns the upgrade ids held by the record's entry whose key field equals id. First
        /// throws if no entry matches, so a missing weapon or armour fails the test there rather
        /// than producing an empty list.
        /// </summary>
        static string[] Upgrades(SFSObject record, string list, string key, string id) =>
            record.GetSFSArray(list).Cast<ISFSObject>().First(o => o.GetUtfString(key) == id).GetSFSArray("upgrades").Cast<object>().Select(o => (string)o).ToArray();

        [Fact]
        public void ChoosingAnOwnedWeaponEquipsIt()
        {
            using var lobby = new ClientRun().InLobby();
            OpenWeapons().GoToChooseGun(Env.StaticData.GetWeaponDataFromID("weapon_svd"));

            // The record's active weapon is the server's side of the change. The next assert
            // checks that the client's player data followed it.
            Assert.True(lobby.RunUntil(() => lobby.Record.GetUtfString("weaponActive") == "weapon_svd"));
            Assert.Equal("weapon_svd", Me.weaponActive);
        }

        [Fact]
        public void BuyingAWeaponAddsItAndTakesItsPrice()
        {
            using var lobby = new ClientRun().InLobby();
            OpenWeapons().GoToChooseGun(Env.StaticData.GetWeaponDataFromID("weapon_ak"));
            Scene.WeaponContextController.PressButtonBuy();

            Assert.True(lobby.RunUntil(() => OwnsWeapon("weapon_ak") && lobby.Record.GetUtfString("weaponActive") == "weapon_ak"));
            Assert.Equal(3500, Me.resource_money);
            Assert.Equal(3500, lobby.Record.GetInt("resource_money"));
            // The record starts with two weapons (see the unaffordable case), so a successful buy
            // makes three.
            Assert.Equal(3, lobby.Record.GetSFSArray("weapon").Size());
        }

        [Fact]
        public void AWeaponThePlayerCannotPayForIsNotBought()
        {
            // The money is set in setup, before login, so the client already knows it is short.
            // The refusal then comes from the client's own check, raised as ActionNotHaveMoney,
            // rather than from the server.
            using var lobby = new ClientRun(setup: r => r.Record.PutInt("resource_money", 100)).InLobby();
            bool shortOfMoney = false; // the lobby offers the shop for it (OpenWindowNotEnoughResourceMoney)
            Env.LobbyModel.PlayerLobbyModel.ActionNotHaveMoney += () => shortOfMoney = true;
            OpenWeapons().GoToChooseGun(Env.StaticData.GetWeaponDataFromID("weapon_ak"));
            Scene.WeaponContextController.PressButtonBuy();
            // The condition never holds, so this runs for the whole limit. That gives any buy
            // request time to go out and be answered before the record is checked.
            lobby.RunUntil(() => false, 30);

            Assert.True(shortOfMoney);

            Assert.False(OwnsWeapon("weapon_ak"));
            Assert.Equal(100, Me.resource_money);
            Assert.Equal(2, lobby.Record.GetSFSArray("weapon").Size());
        }

        [Fact]
        public void AWeaponTheServerRefusesStaysUnowned()
        {
            using var lobby = new ClientRun().InLobby();
            // Set after login: the client still believes it can pay, so the buy reaches the
            // server, and the server's refusal shows up as a MsgError.
            lobby.Record.PutInt("resource_money", 0); // spent elsewhere: the server answers BUY_WEAPON_NOT_ENOUGH_MONEY
            OpenWeapons().GoToChooseGun(Env.StaticData.GetWeaponDataFromID("weapon_ak"));
            Scene.WeaponContextController.PressButtonBuy();

            Assert.True(lobby.RunUntil(() => UnityEngine.Object.FindObjectOfType<MsgError>() != null));
            Assert.False(OwnsWeapon("weapon_ak"));
            Assert.Equal(2, lobby.Record.GetSFSArray("weapon").Size());
        }

        [Fact]
        public void AWeaponUpgradeStartsIsForcedForGoldAndFinishes()
        {
            using var lobby = new ClientRun().InLobby();
            OpenWeapons();
            var upgrades = Weapons.WeaponUpgradesModel;
            // Finds the upgrade entry whose next level has the given id. An entry at its last
            // level has no next data, hence the null-conditional. If no entry matches, reading
            // state throws.
            TypeStateUpgrades State(string next) => upgrades._upgradesList.Find(u => u.nextData?.id == next).state;
            // The arguments are the current level's id and the next one. The first click starts
            // the upgrade and charges money, and the entry then offers to force it (state Force)
            // while it runs.
            upgrades.ClickUpgrade("weapon_m16_damage_1", "weapon_m16_damage_2");
            Assert.True(lobby.RunUntil(() => State("weapon_m16_damage_2") == TypeStateUpgrades.Force));
            Assert.Equal("weapon_m16_damage_2", lobby.Record.GetUtfString("weaponUpgrade"));
            Assert.Equal(4600, Me.resource_money);

            // The same click on a running upgrade forces it. With 120 s left at 30 s per gold it
            // costs four gold, so the record's gold drops to 116.
            upgrades.ClickUpgrade("weapon_m16_damage_1", "weapon_m16_damage_2"); // forced: 120 s left at 30 s a gold
            // The recoil line showing means the damage upgrade is done and the list was rebuilt
            // from the new state.
            Assert.True(lobby.RunUntil(() => State("weapon_m16_recoil_1") == TypeStateUpgrades.Show));
            Assert.Contains("weapon_m16_damage_2", Upgrades(lobby.Record, "weapon", "weaponId", "weapon_m16"));
            Assert.Contains("weapon_m16_damage_2", Me.weapon.Find(w => w.weaponId == "weapon_m16").upgrades);
            Assert.Equal(116, Me.resource_real);
            Assert.Equal(116, lobby.Record.GetInt("resource_real"));

            // An empty current id starts a line's first level.
            upgrades.ClickUpgrade(string.Empty, "weapon_m16_recoil_1");
            Assert.True(lobby.RunUntil(() => State("weapon_m16_recoil_1") == TypeStateUpgrades.Force));
            // Its minute runs out (on both sides) 999 ms into a second: the lobby shows it finished from that second
            // on, and the finish clicked at once is accepted.
            long end = (StandInServer.GameServer.NowMs / 1000 + 2) * 1000 + 999;
            lobby.Record.PutLong("weaponUpgradeTime", end);
            Me.SetWeaponUpgradeTime(end / 1000);
            // The limit leaves room for the roughly two to three seconds before the end time
            // passes.
            Assert.True(lobby.RunUntil(() => State("weapon_m16_recoil_1") == TypeStateUpgrades.Finish, 3500));
            upgrades.ClickUpgrade(string.Empty, "weapon_m16_recoil_1");

            Assert.True(lobby.RunUntil(() => upgrades._upgradesList.Exists(u => u.currentData?.id == "weapon_m16_recoil_1")));
            Assert.Contains("weapon_m16_recoil_1", Upgrades(lobby.Record, "weapon", "weaponId", "weapon_m16"));
            Assert.Contains("weapon_m16_recoil_1", Me.weapon.Find(w => w.weaponId == "weapon_m16").upgrades);
            // Finishing clears the running upgrade from the record.
            Assert.Equal(string.Empty, lobby.Record.GetUtfString("weaponUpgrade"));
        }

        [Fact]
        public void AWeaponUpgradeTheServerRefusedStartsOnTheNextTry()
        {
            using var lobby = new ClientRun().InLobby();
            OpenWeapons();
            // The money is taken after login, so the client sends the request and the server
            // refuses it.
            lobby.Record.PutInt("resource_money", 0); // spent elsewhere: the server answers UPGRADE_WEAPON_NOT_ENOUGH_MONEY
            Weapons.WeaponUpgradesModel.ClickUpgrade("weapon_m16_damage_1", "weapon_m16_damage_2");
            MsgError error = null;
            Assert.True(lobby.RunUntil(() => (error = UnityEngine.Object.FindObjectOfType<MsgError>()) != null));
            // The money is restored before the relogin that closing the dialog triggers, so the
            // reloaded player data can afford the second try.
            lobby.Record.PutInt("resource_money", 5000);
            bool relogged = false;
            Env.ActionStartLobby += () => relogged = true;
            error.Button_Close(); // the error's dialog logs in again
            Assert.True(lobby.RunUntil(() => relogged));

            Weapons.WeaponUpgradesModel.ClickUpgrade("weapon_m16_damage_1", "weapon_m16_damage_2");
            // The short limit shows that the second try starts at once: nothing left over from the
            // refused one blocks it.
            Assert.True(lobby.RunUntil(() => lobby.Record.GetUtfString("weaponUpgrade") == "weapon_m16_damage_2", 300));
        }

        [Fact]
        public void AWeaponUpgradeThatEndsWhileAnotherWeaponIsShownCanBeFinished()
        {
            using var lobby = new ClientRun().InLobby();
            var weapons = OpenWeapons();
            var upgrades = Weapons.WeaponUpgradesModel;
            WeaponUpgradeModelData Running() => upgrades._upgradesList.Find(u => u.nextData?.id == "weapon_m16_damage_2");
            upgrades.ClickUpgrade("weapon_m16_damage_1", "weapon_m16_damage_2");
            Assert.True(lobby.RunUntil(() => Running().state == TypeStateUpgrades.Force));
            // The client's upgrade time is kept in seconds and the record's in milliseconds, so
            // the same end is written in both units.
            long end = StandInServer.GameServer.NowMs / 1000 + 2;
            lobby.Record.PutLong("weaponUpgradeTime", end * 1000);
            Me.SetWeaponUpgradeTime(end);

            // While another weapon is shown, the m16's upgrade entry is not on screen to see its
            // time run out.
            weapons.GoToChooseGun(Env.StaticData.GetWeaponDataFromID("weapon_svd")); // its time runs out meanwhile
            // The wait ends once the client's server time is past end + 1, so the upgrade has
            // surely ended before the m16 is shown again.
            Assert.True(lobby.RunUntil(() => Env.Timers.GetServerTimeSeconds() > end + 1, 3500));
            weapons.GoToChooseGun(Env.StaticData.GetWeaponDataFromID("weapon_m16"));
            // The short limit requires the list built for the m16 to show Finish right away,
            // without waiting for a later tick.
            Assert.True(lobby.RunUntil(() => Running().state == TypeStateUpgrades.Finish, 100));
            upgrades.ClickUpgrade("weapon_m16_damage_1", "weapon_m16_damage_2");
            Assert.True(lobby.RunUntil(() => upgrades._upgradesList.Exists(u => u.currentData?.id == "weapon_m16_damage_2")));
            Assert.Contains("weapon_m16_damage_2", Upgrades(lobby.Record, "weapon", "weaponId", "weapon_m16"));
        }

        [Fact]
        public void BuyingArmourEquipsIt()
        {
            using var lobby = new ClientRun(setup: r => r.Record.PutInt("level", 3)).InLobby();
            // Armour sold for gold only offers its gold price.
            OpenEquipment().GoToChooseArmory(Env.StaticData.GetArmorDataFromID("armory_military_tier3"));
            // The buy button's context gives its mode and the price it shows. For this gold-only
            // armour that is BuyDonate with "80".
            var button = (ButtonBuyDataLobby)Scene.EquipmentContextController.ContextButtonBuy.Context;
            Assert.Equal((TypeStateButtonBuy.BuyDonate, "80"), (button.StateButtonBuy, button.ConditionButtonBuy));
            // Tier 2 is the one actually bought, and it is paid with money, as the asserts on
            // resource_money show.
            Scene.EquipmentContextController.GoToChooseArmory(Env.StaticData.GetArmorDataFromID("armory_military_tier2"));
            Scene.EquipmentContextController.PressButtonBuy();

            Assert.True(lobby.RunUntil(() => lobby.Record.GetUtfString("armoryActive") == "armory_military_tier2"));
            Assert.Equal("armory_military_tier2", Me.armoryActive);
            Assert.Equal("armory_military_tier2", Armors.GetActiveArmor().idArmor);
            Assert.Equal(3000, Me.resource_money);
            Assert.Equal(3000, lobby.Record.GetInt("resource_money"));
        }

        [Fact]
        public void AnArmourUpgradeStartsAndIsForced()
        {
            using var lobby = new ClientRun().InLobby();
            OpenEquipment();
            var upgrades = Armors.ArmorUpgradesModel;
            // The first level of the health line, started from no current level.
            upgrades.ClickUpgrade(string.Empty, "armory_military_tier1_health_1");
            Assert.True(lobby.RunUntil(() => upgrades._upgradesList.Find(u => u.nextData?.id == "armory_military_tier1_health_1").state == TypeStateUpgrades.Force));
            Assert.Equal("armory_military_tier1_health_1", lobby.Record.GetUtfString("armoryUpgrade"));
            Assert.Equal(4850, Me.resource_money);
            // A new login while it runs: the player data it brings still has it running.
            bool relogged = false;
            Env.ActionStartLobby += () => relogged = true;
            // The relogin reloads the player data from the record. The next assert checks that the
            // running upgrade's end came back 1 to 60 seconds ahead of the server's time.
            Env.NetProvider.Reconnect();
            Assert.True(lobby.RunUntil(() => relogged, 3000));
            Assert.InRange(Me.armoryUpgradeTime - Env.Timers.GetServerTimeSeconds(), 1, 60);

            // 60 s at 30 s per gold is two gold, so the gold drops to 118.
            upgrades.ClickUpgrade(string.Empty, "armory_military_tier1_health_1"); // forced: 60 s left at 30 s a gold
            Assert.True(lobby.RunUntil(() => upgrades._upgradesList.Exists(u => u.currentData?.id == "armory_military_tier1_health_1")));
            Assert.Contains("armory_military_tier1_health_1", Upgrades(lobby.Record, "armory", "armorId", "armory_military_tier1"));
            Assert.Contains("armory_military_tier1_health_1", Me.armory.Find(a => a.armorId == "armory_military_tier1").upgrades);
            Assert.Equal(118, Me.resource_real);
        }

        [Fact]
        public void CamouflageIsBoughtForTheActiveWeaponAndArmour()
        {
            using var lobby = new ClientRun().InLobby();
            // The daily award window may be open after login, and it is closed first so it does
            // not cover the weapon window.
            UnityEngine.Object.FindObjectOfType<MsgDailyVisitAward>()?.Button_Close(); // the day's award window comes first
            var weapons = OpenWeapons();
            weapons.PressButtonBuyCam("weapon_cam_1");
            Assert.True(lobby.RunUntil(() => Me.weapon.Find(w => w.weaponId == "weapon_m16").paint == "weapon_cam_1"));

            // Another paint over it asks first (MsgInfo), then replaces it.
            weapons.PressButtonBuyCam("weapon_cam_2");
            MsgInfo ask = null;
            Assert.True(lobby.RunUntil(() => (ask = UnityEngine.Object.FindObjectOfType<MsgInfo>()) != null));
            ask.Button_Agree();
            Assert.True(lobby.RunUntil(() => Me.weapon.Find(w => w.weaponId == "weapon_m16").paint == "weapon_cam_2"));

            OpenEquipment().PressButtonBuyCam("armor_cam_1");
            Assert.True(lobby.RunUntil(() => Me.armory.Find(a => a.armorId == "armory_military_tier1").paint == "armor_cam_1"));
            // Three paints were bought in all: two for the m16 and one for the armour.
            Assert.Equal(3, lobby.Record.GetSFSArray("camouflagesUsed").Size());
            Assert.Equal(4400, Me.resource_money);
            Assert.Equal(4400, lobby.Record.GetInt("resource_money"));
            Assert.Equal(110, lobby.Record.GetInt("resource_real"));
        }

        [Fact]
        public void TheShopOpensOnItsFirstTabAndItsArrowTurnsToTheNext()
        {
            using var lobby = new ClientRun().InLobby();
            var shop = Open(Env.MainContext.OnShopClick, () => Env.MainContext.ShopContextLobby.IsShow, Scene.ShopController);
            // True moves to the next tab, which is the gold tab.
            shop.ChooseTabByArrow(true); // from money, the first tab, to gold
            Assert.True(lobby.RunUntil(() => Env.MainContext.ShopContextLobby.ToggleRealWindows));
        }

        [Fact]
        public void AnAvatarIsBoughtThenSet()
        {
            using var lobby = new ClientRun().InLobby();
            // BuyAvatar on an avatar not yet owned both buys it and sets it, as the record's
            // avatar shows.
            Env.MainContext.ShopContextLobby.ItemsMoneyAvatars.First(a => a.ID == "avatar_2").BuyAvatar();

            Assert.True(lobby.RunUntil(() => lobby.Record.GetUtfString("avatar") == "avatar_2"));
            Assert.Equal("avatar_2", Me.avatar);
            Assert.True(Me.IsAvailableAvatar("avatar_2"));
            Assert.Equal(4500, Me.resource_money);
        }

        [Fact]
        public void ASquadEmblemIsBoughtThenSetByTheCommander()
        {
            using var lobby = new ClientRun().InLobby();
            var squads = Env.LobbyModel.SquadLobbyModel;
            squads.CreateSquad("Wolves");
            // Only once the new squad lists this player as commander can the emblem be bought and
            // set for it.
            Assert.True(lobby.RunUntil(() => squads.GetMySquadLobbyData()?.commanderUID == Me.id));
            ShopEmblemItemData Emblem2() => Env.MainContext.ShopContextLobby.ItemsMoneyEmblems.First(e => e.ID == "emblem_2");

            // While the squad does not have the emblem, BuyEmblem buys it into the squad's list of
            // avatars and charges money.
            Emblem2().BuyEmblem();
            Assert.True(lobby.RunUntil(() => squads.GetMySquadLobbyData().data.avatars.Exists(a => a.id == "emblem_2")));
            Assert.Contains("emblem_2", Me.emblemsBought);
            Assert.Equal(4500, Me.resource_money);

            // Once the squad owns the emblem, the same call sets it, and the money stays at 4500.
            Emblem2().BuyEmblem(); // now the squad's own: the commander sets it
            Assert.True(lobby.RunUntil(() => squads.GetMySquadLobbyData().data.avatar == "emblem_2"));
            Assert.Equal(4500, lobby.Record.GetInt("resource_money"));
        }

        [Fact]
        public void TheNicknameChangesForGoldAndAnInvalidOneIsRefused()
        {
            // With the free change allowed, the first valid new name costs nothing, and the price
            // shown afterwards is 50.
            using var lobby = new ClientRun(setup: r => r.Record.PutBool("freeNameChangeAllowed", true)).InLobby(); // a new player's first change is free
            var statistic = Open(Scene.MainContextController.OnStatisticPlayerClick, () => Env.MainContext.StatisticPlayerContextLobby.IsShow,
                Scene.StatisticPlayerContextController);
            // The name with "<" is refused. The valid name is sent straight after without waiting,
            // and only the valid one changes the name.
            statistic.InputFieldName.text = "a<b";
            statistic.ButtonChangeName();
            statistic.InputFieldName.text = "Fox";
            statistic.ButtonChangeName();
            Assert.True(lobby.RunUntil(() => Me.name == "Fox"));
            Assert.Equal(50, Env.MainContext.StatisticPlayerContextLobby.CostChangeName);

            statistic.InputFieldName.text = "Hunter";
            statistic.ButtonChangeName();
            Assert.True(lobby.RunUntil(() => Me.name == "Hunter"));
            Assert.Equal("Hunter", lobby.Record.GetUtfString("name"));
            // The paid change costs the 50 shown, which leaves 70 gold in both the client and the
            // record.
            Assert.Equal(70, Me.resource_real);
            Assert.Equal(70, lobby.Record.GetInt("resource_real"));
        }

        [Fact]
        public void TheBannerIsKeptAndAnUnknownOneRefused()
        {
            using var lobby = new ClientRun().InLobby();
            // The emblem is not bought first, yet the record stores it as the banner.
            Env.Player.UpdateBanner("emblem_2");
            Assert.True(lobby.RunUntil(() => lobby.Record.GetUtfString("banner") == "emblem_2"));

            // An id the server does not know brings a MsgError, and the record keeps the banner
            // set before.
            Env.Player.UpdateBanner("no_such_emblem");
            Assert.True(lobby.RunUntil(() => UnityEngine.Object.FindObjectOfType<MsgError>() != null));
            Assert.Equal("emblem_2", lobby.Record.GetUtfString("banner"));
        }
    }
}
