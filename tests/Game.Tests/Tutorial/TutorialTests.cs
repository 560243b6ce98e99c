/*
 * Runs three tutorial paths and checks both the client's state and run.Record, which the tests
 * read as the player record the server stores. That record holds a tutorialStep stage number and a
 * tutorialSteps array of objects carrying a "step" string. One path starts from a new player file
 * and walks the range into the lobby's saved stages. Another edits the player to stage 3, and a
 * third uses the default player, who must skip the tutorial.
 */
using System.Linq;
using Game.Tests.Start;
using Sfs2X.Entities.Data;
using StandInServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Tutorial
{
    // A new player (no weapons) goes from the start to the shooting range, shoots its targets until the final button
    // shows, back to the lobby with Button_Final, and the lobby's tutorial FSM saves its stages on the server (trackTutorial);
    // the steps go as trackTutorialStep.
    [Collection("Engine")]
    public class TutorialTests
    {
        /// <summary>
        /// Flattens tutorialSteps into its step strings; for example [{step:"01_GameStart"}] gives
        /// ["01_GameStart"]. When the array is absent, ?. and ?? return an empty array, so Any,
        /// Contains and Empty still work.
        /// </summary>
        static string[] Steps(SFSObject data) =>
            data.GetSFSArray("tutorialSteps")?.Cast<ISFSObject>().Select(o => o.GetUtfString("step")).ToArray() ?? new string[0];

        [Fact]
        public void ANewPlayerShootsThroughTheRangeToTheLobbyWhoseStagesAreSaved()
        {
            // Starts from Commands.NewPlayerFile instead of the default player file used by the
            // other tests.
            using (var run = new ClientRun(playerFile: Commands.NewPlayerFile))
            {
                // FindObjectOfType is only called after the tutorial scene is active, since the
                // manager does not exist before then.
                TutorialSceneManager range = null;
                Assert.True(run.RunUntil(() => SceneManager.GetActiveScene().name == SceneSetup.TutorialScene));
                range = UnityEngine.Object.FindObjectOfType<TutorialSceneManager>();
                // The gun loads, the range starts: the look-around dialog, and its step reaches the server.
                Assert.True(run.RunUntil(() => range.Ready), "the range did not start");
                // The dialog flags live in the canvas's data-bind context; the cast throws if that
                // context is of another type.
                var dialogs = (TutorialUIContext)range.CanvasTitorial.GetComponent<Slash.Unity.DataBind.Core.Presentation.ContextHolder>().Context;
                Assert.True(dialogs.Dialog_MoveCam_Show);
                // Steps are matched by substring rather than equality.
                Assert.True(run.RunUntil(() => Steps(run.Record).Any(x => x.Contains("02_0LocationLoaded"))), "the range's step did not reach the server");
                Assert.Contains(Steps(run.Record), x => x.Contains("01_GameStart"));
                // The stage number is still 0 here even though step strings were recorded, so
                // steps and stages are stored separately.
                Assert.Equal(0, run.Record.GetInt("tutorialStep"));

                // Looking around (a drag) shows the first target; each target shown is aimed at and shot until it falls.
                var player = range.PlayerPrefabController;
                // The drag is raised on the recognizer directly with a 32-unit horizontal move,
                // without any real input; the Ended phase afterwards closes the gesture.
                player.DragRecognizer.Raise(new DragGesture { Phase = ContinuousGesturePhase.Updated, DeltaMove = new Vector2(32f, 0f) });
                Assert.True(run.RunUntil(() => dialogs.Dialog_2_Show, 100), "turning the camera did not advance the range");
                player.DragRecognizer.Raise(new DragGesture { Phase = ContinuousGesturePhase.Ended });
                // Targets are taken in list order, and each one must be shown before it is aimed
                // at.
                foreach (var target in range.TargetsList)
                {
                    Assert.True(run.RunUntil(() => target.activeSelf, 300), target.name + " was not shown");
                    var mob = target.GetComponentInChildren<PlayersDataBattle>();
                    // Points the player straight at the target by turning the vector from player
                    // to target into a rotation.
                    player.transform.rotation = Quaternion.LookRotation(target.transform.position - player.transform.position);
                    // Fire is held from ShotBegin until the target goes inactive, then released
                    // with ShotEnd.
                    range.ShotBegin();
                    Assert.True(run.RunUntil(() => !target.activeSelf, 300), target.name + " did not fall");
                    range.ShotEnd();
                    // The mob was fetched before the target fell, so hp at or below 0 shows it
                    // fell from damage, not only from being hidden.
                    Assert.True(mob.hp <= 0);
                }
                Assert.True(run.RunUntil(() => dialogs.ShowFinalButton, 300), "the final button did not show");

                range.Button_Final();
                Assert.True(run.ToLobby(), "the lobby did not start after the range");

                var tutorial = UnityEngine.Object.FindObjectOfType<TutorialLobbyManager>();
                // The stage is checked on the client right away, while the save to the server is
                // awaited on the next lines.
                Assert.Equal(ETutorialStageType.TutorialShowWeaponOnly, tutorial.GetState());
                Assert.True(run.RunUntil(() => run.Record.GetInt("tutorialStep") == 2, 300), "the stage was not saved");
                // Both the server record and the client's own player data must reach stage 2.
                Assert.True(run.RunUntil(() => GameEnvironment.Instance.Player.GetData().tutorialStep == 2, 300));

                // The weapon window's stages: buying the weapon, then its camouflage; each saved. The armour click blinks its buy button.
                LobbySceneManager.Instance.MainContext.OnWeaponWindowClick();
                // Opening the weapon window alone moves the saved stage from 2 to 3;
                // BuyWeaponComplete then moves it to 4.
                Assert.True(run.RunUntil(() => run.Record.GetInt("tutorialStep") == 3, 300), "the buy stage was not saved");
                tutorial.BuyWeaponComplete();
                Assert.True(run.RunUntil(() => run.Record.GetInt("tutorialStep") == 4, 300), "the camouflage stage was not saved");
                LobbySceneManager.Instance.MainContext.OnEquipmentWindowClick();
                // GetComponentInChildren(true) also searches inactive children, so the effect is
                // found even on a hidden object.
                Assert.True(tutorial.PanelButtonEquipmentBuy.GetComponentInChildren<UIAttentionEffectComponent>(true).LeftArrow.GetComponent<UnityEngine.UI.Image>().enabled);
            }
        }

        [Fact]
        public void APlayerBackAtTheBuyStageSeesTheUpgradesPanelClosed()
        {
            // The player data is edited before the run starts, putting the saved stage at 3.
            using (var run = new ClientRun(editPlayer: p => p["tutorialStep"] = 3))
            {
                Assert.True(run.ToLobby());
                var tutorial = UnityEngine.Object.FindObjectOfType<TutorialLobbyManager>();
                Assert.True(run.RunUntil(() => tutorial.GetState() == ETutorialStageType.TutorialBuyWeaponOnly, 300));
                // Ten extra frames give any delayed panel change time to happen before the panel
                // is checked.
                EngineLoop.Step(10);
                Assert.False(LobbySceneManager.Instance.MainContext.WeaponContextLobby.IsShowPanelUpgrades);
            }
        }

        [Fact]
        public void AReturningPlayerWithWeaponsGoesStraightToTheLobby()
        {
            using (var run = new ClientRun())
            {
                Assert.True(run.ToLobby());
                Assert.Null(UnityEngine.Object.FindObjectOfType<TutorialSceneManager>());
                // No steps at all may be recorded for a player who skips the tutorial.
                Assert.Empty(Steps(run.Record));
            }
        }
    }
}
