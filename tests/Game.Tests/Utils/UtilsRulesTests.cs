/*
 * Checks rules of the shared helpers. These cover name validation by length and character,
 * ParseEnum falling back to its default, and Localization loading texts from a local GameServer's
 * web port. The localization test runs the frame loop with a 5 ms sleep per frame so the download
 * can finish, then sets the sleep back to 0.
 */
using SmartLocalization;
using StandInServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Utils
{
    [Collection("Engine")]
    public class UtilsRulesTests
    {
        [Theory]
        [InlineData("Ivan_77", 3, 10, true)]
        [InlineData("Иван Петров", 3, 12, true)]
        [InlineData("ab", 3, 10, false)]           // too short
        [InlineData("abcdefghijk", 3, 10, false)]  // too long
        [InlineData("a  b", 0, 10, false)]         // double space
        [InlineData(" ab", 0, 10, false)]          // leading space
        [InlineData("ab<c>", 0, 10, false)]        // rich-text tag characters
        [InlineData("", 0, 10, true)]              // empty while typing (minimum 0)
        public void NameValidationKeepsLengthAndCharacterRules(string name, int min, int max, bool valid)
        {
            // global:: reaches the top-level Utils class, since a bare Utils here would resolve to
            // the Game.Tests.Utils namespace.
            Assert.Equal(valid, global::Utils.ValidationsName(name, min, max));
        }

        [Fact]
        public void ParseEnumFallsBackOnUnknownEmptyOrNumericText()
        {
            Assert.Equal(LeagueId.league_gold_player, global::Utils.ParseEnum("league_gold_player", LeagueId.none));
            // The extension-method form must behave like the static call.
            Assert.Equal(UpgradeTypes.damage, "no_such_upgrade".ParseEnum(UpgradeTypes.damage));
            Assert.Equal(UpgradeTypes.health, global::Utils.ParseEnum<UpgradeTypes>(null, UpgradeTypes.health));
            // "3" gives the fallback rather than being read as a numeric enum value.
            Assert.Equal(UpgradeTypes.damage, Core.Utils.ParseEnum("3", UpgradeTypes.damage));
        }

        [Fact]
        public void LocalizationReadsDownloadedTextsAndUnknownKeysAsThemselves()
        {
            EngineLoop.Reset();
            // The web port is read back from the server rather than fixed; using var disposes the
            // server when the method ends.
            using var server = GameServer.Start(0, 0);
            string url = $"http://127.0.0.1:{server.WebPort}/localization/";
            var environment = new GameObject("GameEnvironment").AddComponent<GameEnvironment>();
            // Only the second URL, the localization address, matters to this test.
            environment.SetUrls("unused", url);
            bool done = false;
            // done is set by the completion callback, which the frame loop below waits for.
            Localization.InitLanguage("en", true, () => done = true);

            // A 5 ms sleep per frame gives the HTTP download real time, so the 2000-frame bound
            // allows at least about 10 seconds.
            EngineLoop.FrameSleepMs = 5;
            Assert.True(EngineLoop.RunUntil(() => done, 2000));
            // A text the web stand-in's file holds and the built-in fallback does not.
            Assert.Equal("M16", Localization.CheckKey("TK_WEAPON_M16_NAME"));
            Assert.Equal("M16", "TK_WEAPON_M16_NAME".Localize());
            // An unknown key comes back as itself, and IsKeyExist tells it apart from a real text.
            Assert.Equal("TK_NO_SUCH_KEY", Localization.CheckKey("TK_NO_SUCH_KEY"));
            Assert.False(Localization.IsKeyExist("TK_NO_SUCH_KEY"));
            Assert.Equal("en", Localization.GetCurrentLangCode());
            // The stored version for "en" is the URL the texts were loaded from.
            Assert.Equal(url, Prefs.GetLocalizationVersion("en"));
            EngineLoop.FrameSleepMs = 0;
            EngineLoop.Reset();
        }
    }
}
