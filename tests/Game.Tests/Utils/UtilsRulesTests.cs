using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using SmartLocalization;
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
            Assert.Equal(valid, global::Utils.ValidationsName(name, min, max));
        }

        [Fact]
        public void ParseEnumFallsBackOnUnknownEmptyOrNumericText()
        {
            Assert.Equal(LeagueId.league_gold_player, global::Utils.ParseEnum("league_gold_player", LeagueId.none));
            Assert.Equal(UpgradeTypes.damage, "no_such_upgrade".ParseEnum(UpgradeTypes.damage));
            Assert.Equal(UpgradeTypes.health, global::Utils.ParseEnum<UpgradeTypes>(null, UpgradeTypes.health));
            Assert.Equal(UpgradeTypes.damage, Core.Utils.ParseEnum("3", UpgradeTypes.damage));
        }

        [Fact]
        public void LocalizationReadsDownloadedTextsAndUnknownKeysAsThemselves()
        {
            EngineLoop.Reset();
            using var listener = new HttpListener();
            int port = FreePort();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            string requested = null;
            _ = Task.Run(() =>
            {
                var ctx = listener.GetContext();
                requested = ctx.Request.Url.AbsolutePath;
                byte[] body = Encoding.UTF8.GetBytes("{\"TK_QUIT_TITLE\": \"Leave the game\"}");
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            });

            var environment = new GameObject("GameEnvironment").AddComponent<GameEnvironment>();
            environment.SetUrls("unused", $"http://127.0.0.1:{port}/localization/4.2/");
            bool done = false;
            Localization.InitLanguage("en", true, () => done = true);

            EngineLoop.FrameSleepMs = 5;
            Assert.True(EngineLoop.RunUntil(() => done, 2000));
            Assert.Equal("/localization/4.2/en.json", requested);
            Assert.Equal("Leave the game", Localization.CheckKey("TK_QUIT_TITLE"));
            Assert.Equal("Leave the game", "TK_QUIT_TITLE".Localize());
            Assert.Equal("TK_NO_SUCH_KEY", Localization.CheckKey("TK_NO_SUCH_KEY"));
            Assert.False(Localization.IsKeyExist("TK_NO_SUCH_KEY"));
            Assert.Equal("en", Localization.GetCurrentLangCode());
            Assert.Equal($"http://127.0.0.1:{port}/localization/4.2/", Prefs.GetLocalizationVersion("en"));
            EngineLoop.FrameSleepMs = 0;
            EngineLoop.Reset();
        }

        static int FreePort()
        {
            var l = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint) l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }
}
