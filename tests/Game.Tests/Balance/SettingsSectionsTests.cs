using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Xunit;

namespace Game.Tests.Balance
{
    public class SettingsSectionsTests
    {
        // A trimmed "settings" object as the server sends it, arrays included.
        private const string SettingsJson =
            "{\"lobby\":{\"energyMax\":10,\"energyTimeout\":600,\"timeBoostBaseInterval\":60," +
            "\"timeBoostValues\":[{\"period\":3600,\"interval\":120},{\"period\":600,\"interval\":30}]}," +
            "\"battle\":{\"maxHp\":100.0,\"headDamageScale\":2,\"grenadeCooldown\":30,\"positionHpRegenPercent\":20," +
            "\"zoom\":[{\"fovValue\":60.0,\"zoom\":1.0},{\"fovValue\":30.0,\"zoom\":2.0}]}," +
            "\"tickets\":{\"items\":[{\"packAmount\":5,\"realPrice\":10}]}," +
            "\"advertisement\":{\"delayTimeInterstitialAndroid\":120}," +
            "\"vip\":{\"moneyRewardFactorAdd\":0.5,\"ticketsDaily\":2},\"rewards\":{\"dailyBonusWinsCount\":3}}";

        [Fact]
        public void SettingsSectionsFillFromJsonAndTheAppendedListsHoldOnlyTheRawArrayEntries()
        {
            SettingsBalanceData settings = JsonConvert.DeserializeObject<SettingsBalanceData>(SettingsJson);

            Assert.Equal(10, settings.lobby.energyMax);
            Assert.Equal(600, settings.lobby.energyTimeout);
            Assert.Equal(2f, settings.battle.headDamageScale);
            Assert.Equal(30f, settings.battle.grenadeCooldown);
            Assert.Equal(5, settings.tickets.items.Single().packAmount);
            Assert.Equal(120, settings.advertisement.delayTimeInterstitialAndroid);
            Assert.Equal(0.5f, settings.vip.moneyRewardFactorAdd);
            Assert.Equal(3, settings.rewards.dailyBonusWinsCount);

            // RoomLobbyBalanceData appends the raw "timeBoostValues" and "zoom" entries after the
            // JSON pass, so the lists exist but start empty: each entry ends up there exactly once.
            Assert.Empty(settings.lobby.timeBoostValues);
            Assert.Empty(settings.battle.zoom);
            settings.lobby.timeBoostValues.Add(new TimeBoostValue { period = 3600, interval = 120 });
            settings.lobby.timeBoostValues.Add(new TimeBoostValue { period = 600, interval = 30 });
            settings.battle.zoom.Add(new ZoomData { fovValue = 60f, zoom = 1f });
            settings.battle.zoom.Add(new ZoomData { fovValue = 30f, zoom = 2f });
            Assert.Equal(2, settings.lobby.timeBoostValues.Count);
            Assert.Equal(new[] { 60f, 30f }, settings.battle.zoom.Select(z => z.fovValue));
        }

        [Fact]
        public void WeaponRowsKeepWholeDamageAndCageWhilePaintCageStaysFractional()
        {
            const string weapons = "[{\"id\":\"weapon_m16\",\"type\":\"rifle\",\"model3d\":\"weapon_m16\",\"damage\":25,\"cage\":30," +
                                   "\"shootTimeout\":0.1,\"zoom\":1.5,\"noiseScaleZ\":0.1,\"needUnlock\":true}]";
            const string paints = "[{\"id\":\"weapon_cam_1\",\"texture\":\"cam_1\",\"cage\":2.5,\"damageFactorAdd\":0.1,\"noiseScale\":0.2}]";

            WeaponBalanceData weapon = JsonConvert.DeserializeObject<List<WeaponBalanceDataDeserialize>>(weapons)
                .Select(d => new WeaponBalanceData(d)).Single();
            WeaponCamouflagesBalanceData paint = JsonConvert.DeserializeObject<List<WeaponCamouflagesBalanceDataDeserialize>>(paints)
                .Select(d => new WeaponCamouflagesBalanceData(d)).Single();

            Assert.Equal(25, weapon.damage);
            Assert.Equal(30, weapon.cage);
            Assert.Equal(0.1f, weapon.shootTimeout);
            Assert.True(weapon.needUnlock);
            Assert.Equal(2.5f, paint.cage);
            Assert.Equal(0.2f, paint.noiseScale);
        }
    }
}
