/*
 * Checks the client's start-up against the JSON files in the data folder beside the test assembly.
 * The first test drives a ClientRun to the lobby, then compares the active scene, the shared
 * MainContext and the player's name and money fields with player.json. The second test copies the
 * data folder to a fresh temporary directory and hides router.json there, so the start stops at a
 * MsgError window. It then puts the file back and uses the window's button to retry. The temporary
 * directory is always deleted afterwards.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Start
{
    /// <summary>
    /// Every engine-driven test class joins this one collection, so xUnit never runs them alongside
    /// each other on the process-wide scene and frame loop.
    /// </summary>
    [Collection("Engine")]
    public class StartTests
    {
        /// <summary>
        /// The folder is resolved next to the test assembly, so the data files must be copied into
        /// the build output.
        /// </summary>
        private static readonly string DataDir = Path.Combine(AppContext.BaseDirectory, "data");

        [Fact]
        public void StartReachesTheLobbyWithThePlayerFromTheServer()
        {
            // The expected values come from the file itself rather than fixed literals, so editing
            // player.json does not break the test.
            var player = JObject.Parse(File.ReadAllText(Path.Combine(DataDir, "player.json")));
            // The using block disposes the run even when an assertion throws.
            using (var run = new ClientRun())
            {
                Assert.True(run.ToLobby(), "the lobby did not start");

                Assert.Equal(SceneSetup.LobbyScene, SceneManager.GetActiveScene().name);
                var env = GameEnvironment.Instance;
                // Assert.Same checks reference identity: the lobby must hold the environment's own
                // MainContext object, not an equal copy.
                Assert.Same(env.MainContext, LobbySceneManager.Instance.MainContext);
                var data = env.Player.GetData();
                Assert.Equal((string)player["name"], data.name);
                Assert.Equal((int)player["resource_money"], data.resource_money);
                Assert.Equal((int)player["resource_real"], data.resource_real);
            }
        }

        [Fact]
        public void MissingRouterOpensTheErrorWindowWhoseButtonRetries()
        {
            // A web stand-in whose data holds no router.json answers the router URL with 404.
            string dataDir = Path.Combine(Path.GetTempPath(), "data-" + Guid.NewGuid().ToString("N"));
            // The copy goes to a unique folder (the Guid's "N" form has no dashes), so renaming
            // router.json leaves the shared DataDir untouched.
            CopyDir(DataDir, dataDir);
            File.Move(Path.Combine(dataDir, "router.json"), Path.Combine(dataDir, "router.json.off"));
            try
            {
                using (var run = new ClientRun(dataDir))
                {
                    MsgError window = null;
                    // The predicate assigns the window as a side effect, so the found instance is
                    // in hand once RunUntil returns true.
                    Assert.True(run.RunUntil(() => (window = UnityEngine.Object.FindObjectOfType<MsgError>()) != null, 600));
                    Assert.Equal("Error loading router path", window.TitleText.text);

                    // The router is back: the window's button asks again and the start goes on to the lobby.
                    File.Move(Path.Combine(dataDir, "router.json.off"), Path.Combine(dataDir, "router.json"));
                    // router.json is restored before the button is pressed, so the retry the
                    // button starts can find it.
                    window.Button_Close();
                    Assert.True(run.ToLobby(), "the lobby did not start after the retry");
                }
            }
            finally
            {
                // The recursive delete runs in finally, so a failed assertion still removes the
                // temporary copy.
                Directory.Delete(dataDir, true);
            }
        }

        /// <summary>
        /// Copies each file under from to the same relative path under to, creating folders per
        /// file. Empty folders are not copied, and File.Copy throws on an existing target, which a
        /// fresh folder avoids.
        /// </summary>
        private static void CopyDir(string from, string to)
        {
            foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
        }
    }
}
