// Stand-in for the game server's lobby item commands: weapons and armour (buy, equip, upgrade, camouflage), avatars,
// squad emblems, the nickname and the banner. Prices, levels and timers come from the balance data; every change is
// kept in the player's record (the customPlayer object), so the next request and the next login see it. Error codes
// are the ones the client's ErrorsEntity names.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Sfs2X.Entities.Data;

namespace StandInServer
{
    public sealed partial class Commands
    {
        private static readonly Regex NameChars = new Regex(@"^[A-Za-z0-9А-Яа-яЁё _\-]*$");

        // The two equipment kinds: the player's list, its id key, the active/upgrade fields and the balance lists.
        private sealed class Kind
        {
            public string List, IdKey, Active, Upgrade, UpgradeTime, UpgradeTarget, Balance, UpgradeBalance, UpgradeOwner, Camouflages;
        }

        private static readonly Kind WeaponKind = new Kind
        {
            List = "weapon", IdKey = "weaponId", Active = "weaponActive", Upgrade = "weaponUpgrade", UpgradeTime = "weaponUpgradeTime",
            UpgradeTarget = "weaponUpgradeTargetId", Balance = "weapon", UpgradeBalance = "weaponUpgrades", UpgradeOwner = "weaponName",
            Camouflages = "weaponCamouflages",
        };

        private static readonly Kind ArmorKind = new Kind
        {
            List = "armory", IdKey = "armorId", Active = "armoryActive", Upgrade = "armoryUpgrade", UpgradeTime = "armoryUpgradeTime",
            UpgradeTarget = "armoryUpgradeTargetId", Balance = "armory", UpgradeBalance = "armoryUpgrades", UpgradeOwner = "armoryName",
            Camouflages = "armoryCamouflages",
        };

        partial void RegisterLobbyItems()
        {
            Handlers["setWeapon"] = (s, p) => SetActive(s.Player.Data, WeaponKind, p.GetUtfString("uweapon"), 220, 219);
            Handlers["setArmory"] = (s, p) => SetActive(s.Player.Data, ArmorKind, p.GetUtfString("uarmor"), 222, 221);
            Handlers["buyWeapon"] = (s, p) => BuyEquipment(s.Player.Data, WeaponKind, p.GetUtfString("uweapon"), 209, 210, 213, 211, 212);
            Handlers["buyArmory"] = (s, p) => BuyEquipment(s.Player.Data, ArmorKind, p.GetUtfString("uarmor"), 214, 215, 218, 216, 217);
            // Codes: not found, invalid target, duplicate, previous level missing, not enough money, already running.
            Handlers["startUpgradeWeapon"] = (s, p) => StartUpgrade(s.Player.Data, WeaponKind, p.GetUtfString("wupgrade"), new[] { 223, 320, 224, 225, 226, 227 });
            Handlers["startUpgradeArmory"] = (s, p) => StartUpgrade(s.Player.Data, ArmorKind, p.GetUtfString("aupgrade"), new[] { 231, 321, 232, 233, 234, 235 });
            Handlers["forceUpgradeWeapon"] = (s, p) => EndUpgrade(s.Player.Data, WeaponKind, true, 228, 230, 229);
            Handlers["forceUpgradeArmory"] = (s, p) => EndUpgrade(s.Player.Data, ArmorKind, true, 236, 238, 237);
            Handlers["finishUpgradeWeapon"] = (s, p) => EndUpgrade(s.Player.Data, WeaponKind, false, 280, 281, 0);
            Handlers["finishUpgradeArmory"] = (s, p) => EndUpgrade(s.Player.Data, ArmorKind, false, 282, 283, 0);
            Handlers["buyWeaponPaint"] = (s, p) => BuyPaint(s.Player.Data, WeaponKind, p.GetUtfString("wpaint"), 239, 240, 413, 241, 242);
            Handlers["buyArmoryPaint"] = (s, p) => BuyPaint(s.Player.Data, ArmorKind, p.GetUtfString("apaint"), 243, 244, 411, 245, 246);
            Handlers["buyAvatar"] = (s, p) => BuyAvatar(s.Player.Data, p.GetUtfString("uavatar"));
            Handlers["setAvatar"] = (s, p) => SetAvatar(s.Player.Data, p.GetUtfString("uavatar"));
            Handlers["buyEmblem"] = (s, p) => BuyEmblem(s, p.GetUtfString("eid"));
            Handlers["setEmblem"] = (s, p) => SetEmblem(s, p.GetUtfString("eid"));
            Handlers["updateUsername"] = (s, p) => UpdateUsername(s.Player.Data, p.GetUtfString("uname"));
            Handlers["updateBanner"] = (s, p) => UpdateBanner(s.Player.Data, p.GetUtfString("uname"));
        }

        // ---- equip and buy ----

        private ISFSObject SetActive(SFSObject player, Kind kind, string id, int notFound, int notOwned)
        {
            if (FindById(_server.StaticBalance.GetSFSArray(kind.Balance), "id", id) == null) return Error(notFound);
            if (Owned(player, kind, id) == null) return Error(notOwned);
            player.PutUtfString(kind.Active, id);
            return Ok();
        }

        private ISFSObject BuyEquipment(SFSObject player, Kind kind, string id, int notFound, int duplicate, int locked, int noMoney, int noReal)
        {
            ISFSObject item = FindById(_server.StaticBalance.GetSFSArray(kind.Balance), "id", id);
            if (item == null) return Error(notFound);
            if (Owned(player, kind, id) != null) return Error(duplicate);
            int refused = Pay(player, item, locked, locked, noMoney, noReal);
            if (refused != 0) return Error(refused);
            var entry = new SFSObject();
            entry.PutUtfString(kind.IdKey, id);
            entry.PutSFSArray("upgrades", new SFSArray());
            entry.PutUtfString("paint", string.Empty);
            entry.PutInt("paintLeft", 0);
            entry.PutInt("battles", 0);
            ((SFSArray)player.GetSFSArray(kind.List)).AddSFSObject(entry);
            return Ok();
        }

        private ISFSObject BuyPaint(SFSObject player, Kind kind, string id, int notFound, int levelLocked, int needUnlock, int noMoney, int noReal)
        {
            ISFSObject cam = FindById(_server.StaticBalance.GetSFSArray(kind.Camouflages), "id", id);
            ISFSObject active = Owned(player, kind, player.GetUtfString(kind.Active));
            if (cam == null || active == null) return Error(notFound);
            int refused = Pay(player, cam, levelLocked, needUnlock, noMoney, noReal);
            if (refused != 0) return Error(refused);
            ((SFSObject)active).PutUtfString("paint", id);
            ((SFSObject)active).PutInt("paintLeft", cam.GetInt("battles"));
            AddString(player, "camouflagesUsed", id);
            return Ok();
        }

        // ---- upgrades ----

        private ISFSObject StartUpgrade(SFSObject player, Kind kind, string id, int[] codes)
        {
            ISFSArray upgrades = _server.StaticBalance.GetSFSArray(kind.UpgradeBalance);
            ISFSObject upgrade = FindById(upgrades, "id", id);
            if (upgrade == null) return WithTime(Error(codes[0]));
            string target = upgrade.GetUtfString(kind.UpgradeOwner);
            ISFSObject owned = Owned(player, kind, target);
            if (owned == null || target != player.GetUtfString(kind.Active)) return WithTime(Error(codes[1]));
            if (!string.IsNullOrEmpty(player.GetUtfString(kind.Upgrade))) return WithTime(Error(codes[5]));
            List<string> have = Strings(owned.GetSFSArray("upgrades"));
            if (have.Contains(id)) return WithTime(Error(codes[2]));
            // A level above 1 needs the level below it of the same type on this item.
            int lvl = upgrade.GetInt("lvl");
            string type = upgrade.GetUtfString("type");
            if (lvl > 1 && !have.Any(u => FindById(upgrades, "id", u) is ISFSObject o && o.GetUtfString("type") == type && o.GetInt("lvl") == lvl - 1))
                return WithTime(Error(codes[3]));
            if (!Spend(player, "resource_money", "resource_moneyBonus", upgrade.GetInt("moneyPrice"))) return WithTime(Error(codes[4]));
            long end = GameServer.NowMs + upgrade.GetInt("timeout") * 1000L; // milliseconds, as customPlayer carries it
            player.PutUtfString(kind.Upgrade, id);
            player.PutUtfString(kind.UpgradeTarget, target);
            player.PutLong(kind.UpgradeTime, end);
            return WithTime(Ok(), end);
        }

        // Force (for gold, while it runs) or finish (once its time is over) the running upgrade.
        private ISFSObject EndUpgrade(SFSObject player, Kind kind, bool force, int notFound, int wrongTime, int noReal)
        {
            ISFSArray upgrades = _server.StaticBalance.GetSFSArray(kind.UpgradeBalance);
            ISFSObject upgrade = FindById(upgrades, "id", player.GetUtfString(kind.Upgrade));
            ISFSObject owned = Owned(player, kind, player.GetUtfString(kind.UpgradeTarget));
            if (upgrade == null || owned == null) return Error(notFound);
            // Whole seconds, as the client counts the end: finished once the end's second has come.
            long left = player.GetLong(kind.UpgradeTime) / 1000 - GameServer.NowMs / 1000;
            if (force ? left <= 0 : left > 0) return Error(wrongTime);
            if (force && !Spend(player, "resource_real", "resource_realBonus", ForceCost(left))) return Error(noReal);
            // One level per type: the new one replaces the one of its type.
            var kept = new SFSArray();
            foreach (string u in Strings(owned.GetSFSArray("upgrades")))
                if ((FindById(upgrades, "id", u)?.GetUtfString("type")) != upgrade.GetUtfString("type")) kept.AddUtfString(u);
            kept.AddUtfString(upgrade.GetUtfString("id"));
            ((SFSObject)owned).PutSFSArray("upgrades", kept);
            player.PutUtfString(kind.Upgrade, string.Empty);
            player.PutUtfString(kind.UpgradeTarget, string.Empty);
            player.PutLong(kind.UpgradeTime, 0);
            return Ok();
        }

        // Gold for the seconds left: each band up to a boost period at that period's seconds-per-gold interval, the
        // time beyond the last period at the base interval; rounded up (lobby.timeBoostValues, timeBoostBaseInterval).
        private int ForceCost(long left)
        {
            ISFSObject lobby = _server.StaticBalance.GetSFSObject("settings").GetSFSObject("lobby");
            var boosts = new List<(int period, int interval)>();
            foreach (ISFSObject b in lobby.GetSFSArray("timeBoostValues")) boosts.Add((b.GetInt("period"), b.GetInt("interval")));
            boosts.Sort();
            double cost = 0;
            int last = 0;
            foreach (var (period, interval) in boosts)
            {
                cost += (double)(Math.Min(left, period) - last) / interval;
                last = period;
                if (left <= period) return (int)Math.Ceiling(cost);
            }
            cost += (double)(left - last) / lobby.GetInt("timeBoostBaseInterval");
            return (int)Math.Ceiling(cost);
        }

        private static ISFSObject WithTime(SFSObject reply, long time = 0)
        {
            reply.PutLong("time", time);
            return reply;
        }

        // ---- avatars, emblems, name, banner ----

        private ISFSObject BuyAvatar(SFSObject player, string id)
        {
            ISFSObject avatar = FindById(_server.StaticBalance.GetSFSArray("avatars"), "id", id);
            if (avatar == null) return Error(335);
            if (FindById(player.GetSFSArray("avatars"), "id", id) != null) return Error(336);
            int refused = Pay(player, avatar, 337, 338, 339, 340);
            if (refused != 0) return Error(refused);
            var entry = new SFSObject();
            entry.PutUtfString("id", id);
            ((SFSArray)player.GetSFSArray("avatars")).AddSFSObject(entry);
            var reply = Ok();
            reply.PutUtfString("uavatar", id);
            return reply;
        }

        private ISFSObject SetAvatar(SFSObject player, string id)
        {
            if (FindById(_server.StaticBalance.GetSFSArray("avatars"), "id", id) == null) return Error(333);
            if (FindById(player.GetSFSArray("avatars"), "id", id) == null) return Error(334);
            player.PutUtfString("avatar", id);
            CountAchievement(player, 1, "NEWFACE");
            return Ok();
        }

        // A squad emblem is bought by a member and set by the commander; the squad's members hear of it by push.
        private ISFSObject BuyEmblem(Session s, string id)
        {
            SFSObject squad = SquadRecordOf(s.Player);
            if (squad == null) return Error(341);
            ISFSObject emblem = FindById(_server.StaticBalance.GetSFSArray("emblems"), "id", id);
            if (emblem == null) return Error(342);
            ISFSArray owned = squad.GetSFSArray("avatars");
            if (owned == null) squad.PutSFSArray("avatars", owned = new SFSArray());
            if (FindById(owned, "id", id) != null) return Error(343);
            int refused = Pay(s.Player.Data, emblem, 368, 415, 345, 346);
            if (refused != 0) return Error(refused);
            var entry = new SFSObject();
            entry.PutUtfString("id", id);
            ((SFSArray)owned).AddSFSObject(entry);
            AddString(s.Player.Data, "emblemsBought", id);
            CountAchievement(s.Player.Data, 1, "ENSIGN");
            PushToSquad(s, "squadEmblemBought", id, false);
            var reply = Ok();
            reply.PutUtfString("eid", id);
            return reply;
        }

        private ISFSObject SetEmblem(Session s, string id)
        {
            SFSObject squad = SquadRecordOf(s.Player);
            if (squad == null) return Error(347);
            if (squad.GetUtfString("commander") != s.Player.Data.GetUtfString("id")) return Error(348);
            if (FindById(_server.StaticBalance.GetSFSArray("emblems"), "id", id) == null) return Error(349);
            if (FindById(squad.GetSFSArray("avatars"), "id", id) == null) return Error(350);
            squad.PutUtfString("avatar", id);
            PushToSquad(s, "squadEmblemChanged", id, true);
            return Ok();
        }

        /// <summary>
        /// The squad the player belongs to, as the squad jobs keep it (an object with "avatar", "avatars" [{id}] and the
        /// commander's id under "commander"); null when the player has none.
        /// </summary>
        private SFSObject SquadRecordOf(PlayerRecord player)
        {
            string id = player.Data.GetUtfString("squad");
            if (string.IsNullOrEmpty(id)) return null;
            SFSObject squad = null;
            FindSquad(id, ref squad);
            return squad;
        }

        /// <summary>Looks a squad up by id in the squad jobs' store (stubs/Server/Jobs/SquadCommands.cs).</summary>
        partial void FindSquad(string squadId, ref SFSObject squad);

        // To the squad's members online (the sender too when asked).
        private void PushToSquad(Session from, string cmd, string emblemId, bool includeSender)
        {
            string squad = from.Player.Data.GetUtfString("squad");
            var push = new SFSObject();
            push.PutUtfString("eid", emblemId);
            foreach (Session u in _server.Sessions.ToList())
                if (u.LoggedIn && (u != from || includeSender) && u.Player?.Data.GetUtfString("squad") == squad) u.Send(cmd, push);
        }

        private ISFSObject UpdateUsername(SFSObject player, string name)
        {
            ISFSObject settings = _server.StaticBalance.GetSFSObject("settings").GetSFSObject("player");
            // The client's own rule (Utils.ValidationsName): letters, digits, space, '_' and '-', no leading or double
            // space, 3 characters up to the settings' maximum.
            if (name == null || name.Length < 3 || name.Length > settings.GetInt("maxPlayerNameLength") || name[0] == ' '
                || name.Contains("  ") || !NameChars.IsMatch(name))
                return Error(205);
            // The first name is free, and so is a change while a free one is allowed.
            int price = string.IsNullOrEmpty(player.GetUtfString("name")) || player.GetBool("freeNameChangeAllowed")
                ? 0 : settings.GetInt("updateNamePrice");
            if (!Spend(player, "resource_real", "resource_realBonus", price)) return Error(204);
            player.PutUtfString("name", name);
            player.PutBool("freeNameChangeAllowed", false);
            CountAchievement(player, 1, "NEWNAME");
            return Ok();
        }

        private ISFSObject UpdateBanner(SFSObject player, string id)
        {
            if (FindById(_server.StaticBalance.GetSFSArray("emblems"), "id", id) == null) return Error(207);
            player.PutUtfString("banner", id);
            return Ok();
        }

        // ---- the record ----

        private static ISFSObject Owned(SFSObject player, Kind kind, string id) =>
            string.IsNullOrEmpty(id) ? null : FindById(player.GetSFSArray(kind.List), kind.IdKey, id);

        private static ISFSObject FindById(ISFSArray list, string key, string id)
        {
            if (list == null || id == null) return null;
            foreach (object o in list)
                if (o is ISFSObject item && item.GetUtfString(key) == id) return item;
            return null;
        }

        private static List<string> Strings(ISFSArray list) =>
            list == null ? new List<string>() : list.Cast<object>().OfType<string>().ToList();

        private static void AddString(SFSObject player, string key, string value)
        {
            ISFSArray list = player.GetSFSArray(key);
            if (list == null) player.PutSFSArray(key, list = new SFSArray());
            if (!Strings(list).Contains(value)) ((SFSArray)list).AddUtfString(value);
        }

        /// <summary>
        /// Checks an item's level and unlock, then takes its prices (gold, then money; base before bonus). Returns 0 when
        /// paid, otherwise the refusing code, with nothing taken.
        /// </summary>
        private int Pay(SFSObject player, ISFSObject item, int levelLocked, int needUnlock, int noMoney, int noReal)
        {
            if (item.GetInt("unlockLevel") > RankLevel(player)) return levelLocked;
            if (item.GetBool("needUnlock") && !Strings(player.GetSFSArray("unlocks")).Contains(item.GetUtfString("id"))) return needUnlock;
            int real = item.GetInt("realPrice"), money = item.GetInt("moneyPrice");
            if (player.GetInt("resource_real") + player.GetInt("resource_realBonus") < real) return noReal;
            if (player.GetInt("resource_money") + player.GetInt("resource_moneyBonus") < money) return noMoney;
            Spend(player, "resource_real", "resource_realBonus", real);
            Spend(player, "resource_money", "resource_moneyBonus", money);
            return 0;
        }

        // Every debit of the stand-in (items, squads, chat, energy, tickets): the main field, then the bonus (none for energy), as
        // the client's ResourcesEntity.DebitMoney/DebitReal spend; false, with nothing taken, when both together fall short.
        private static bool Spend(SFSObject player, string main, string bonus, long value)
        {
            long have = player.GetLong(main), extra = bonus == null ? 0 : player.GetLong(bonus);
            if (value <= 0) return true;
            if (have + extra < value) return false;
            long fromMain = Math.Min(have, value);
            player.PutInt(main, (int)(have - fromMain));
            if (bonus != null) player.PutInt(bonus, (int)(extra - (value - fromMain)));
            return true;
        }

        private static bool Debit(PlayerRecord r, string key, int price) => Spend(r.Data, key, null, price);

        // The rank the client shows (PlayerEntity.GetCurrentRankLevel): the highest rank whose exp the level's base exp
        // plus the points on the level reach.
        private int RankLevel(SFSObject player)
        {
            var ranks = _server.StaticBalance.GetSFSArray("ranks").Cast<ISFSObject>().OrderBy(r => r.GetInt("lvl")).ToList();
            int level = player.GetInt("level");
            int points = (ranks.FirstOrDefault(r => r.GetInt("lvl") == level)?.GetInt("exp") ?? 0) + player.GetInt("pointsOnLevel");
            foreach (ISFSObject r in ranks)
                if (points >= r.GetInt("exp")) level = r.GetInt("lvl");
            return level;
        }
    }
}
