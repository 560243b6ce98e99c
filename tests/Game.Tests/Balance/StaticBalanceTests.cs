/*
 * Checks that the client's staticBalance handler turns the server's JSON balance into
 * RoomLobbyBalanceData. Each test loads the same data file, may edit it, and passes it through
 * Receive. Receive wraps the JSON as an extension response and captures whatever the handler
 * reports as its success. One test compares the weapon table, the upgrades, the subleagues and the
 * settings with the raw entries. The other empties the weapon table and expects the handler to
 * throw.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Sfs2X.Core;
using Sfs2X.Protocol;
using Xunit;

namespace Game.Tests.Balance
{
    // The staticBalance push, as the server stand-in sends it from its data file, through the client's handler.
    public class StaticBalanceTests
    {
        /// <summary>
        /// The file is read from a data folder under the test output directory. It is parsed again
        /// on each call, so a test that edits the result (as the empty-table test does) leaves the
        /// other tests' data untouched.
        /// </summary>
        private static JObject ServerData() =>
            JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "staticBalance.json")));

        /// <summary>
        /// Builds the event that a network layer would deliver: the "cmd" key carries the handler's
        /// own name and "params" holds the JSON converted to an SFS object. The method returns null
        /// if ResponseSuccess never fires, and any exception the handler throws reaches the caller.
        /// </summary>
        private static RoomLobbyBalanceData Receive(JObject data)
        {
            RoomLobbyBalanceData received = null;
            var handler = new StaticBalanceEvent();
            handler.ResponseSuccess += d => received = d;
            handler.HandleResponse(new BaseEvent("extensionResponse", new Hashtable { { "cmd", handler.Name }, { "params", SFSCodec.ObjectFromPlainJson(data.ToString()) } }));
            return received;
        }

        [Fact]
        public void StaticBalanceFillsWeaponTablesAndSettingsWithEachRawListEntryOnce()
        {
            JObject data = ServerData();
            RoomLobbyBalanceData balance = Receive(data);

            // The ids are compared as sequences, so the parsed table must keep the server's order
            // as well as its contents.
            Assert.Equal(data["weapon"].Select(w => (string)w["id"]), balance.weapon.Select(w => w.id));
            JToken m16 = data["weapon"].First(w => (string)w["id"] == "weapon_m16");
            WeaponBalanceData weapon = balance.weapon.Single(w => w.id == "weapon_m16");
            Assert.Equal(((string)m16["type"], (int)m16["damage"], (int)m16["cage"], (float)m16["shootTimeout"]),
                (weapon.type, weapon.damage, weapon.cage, weapon.shootTimeout));
            // Every upgrade must name a weapon that appears in the parsed table.
            Assert.All(balance.weaponUpgrades, u => Assert.Contains(balance.weapon, w => w.id == u.weaponName));
            Assert.Equal(data["subleagues"].Count(), balance.subLeagues.Count);

            SettingsBalanceData settings = balance.SettingsBalanceData;
            Assert.Equal((int)data["settings"]["lobby"]["energyMax"], settings.lobby.energyMax);
            Assert.Equal((int)data["settings"]["tickets"]["items"][0]["packAmount"], settings.tickets.items[0].packAmount);
            // Boost timings end up sorted by period, zoom steps in the server's order; the JSON pass
            // over the sections adds neither list, so every raw entry appears exactly once.
            Assert.Equal(data["settings"]["lobby"]["timeBoostValues"].Select(t => (int)t["period"]).OrderBy(p => p),
                settings.lobby.timeBoostValues.Select(t => t.period));
            Assert.Equal(data["settings"]["battle"]["zoom"].Select(z => (float)z["fovValue"]),
                settings.battle.zoom.Select(z => z.fovValue));
        }

        [Fact]
        public void AnEmptyWeaponTableFailsTheWholeStaticBalance()
        {
            JObject data = ServerData();
            // A present but empty array, rather than a missing key, is what makes the handler fail
            // here.
            data["weapon"] = new JArray();

            Exception e = Assert.ThrowsAny<Exception>(() => Receive(data));
            Assert.Contains("staticBalance HandleResponse error", e.Message);
        }
    }
}
