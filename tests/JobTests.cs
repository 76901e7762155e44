/*
 * Tests the game end to end: each test rebuilds the scene through GameScene.Load, runs a first
 * frame, feeds commands as a player would, and checks the one-line summary that comes back. Where
 * a case cannot be typed, a test reaches into the scene directly by sending a message, setting a
 * field or calling a script method, then reads the summary or the objects again. Most assertions
 * match only the summary's start or one of its sections, so other sections can change without
 * breaking unrelated tests.
 */
using System;
using System.IO;
using System.Reflection;
using Assigment;
using Data;
using Environment;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The jobs, driven through the start's scene and commands. One class, so that the tests, which
    /// share the engine stand-in's one scene, run one at a time.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// With no commands it returns the summary after the first frame, in which every shown
        /// script's Start has run; otherwise it returns the last command's output.
        /// </summary>
        private static string Play(params string[] commands)
        {
            GameScene.Load();
            StandIn.RunFrame(GameScene.Step);
            string shown = GameScene.Describe();
            foreach (string command in commands)
            {
                shown = GameScene.Run(command);
            }
            return shown;
        }

        /// <summary>
        /// Looked up on each use, so after a reload it names the new scene's GameSettings.
        /// </summary>
        private static GameSettings Settings => GameScene.Find<GameSettings>("GameSettings");

        [Fact]
        public void IntroFreezesTheGameUntilItsButtonIsClicked()
        {
            // The first frame alone leaves the game paused behind the intro, with time stopped and
            // no level shown; after the click, Head and the Play button appear while the game is
            // still paused.
            Assert.StartsWith("Paused, time scale 0 | shown: Intro | levels: none | player sprite off", Play());
            Assert.False(GameScene.Find<Button>("Next").gameObject.activeSelf);
            Assert.StartsWith("Paused, time scale 0 | shown: GamePlay Play | levels: Head | player sprite on", GameScene.Run("click Intro"));
        }

        [Fact]
        public void PlayRunsTheGame()
        {
            Assert.StartsWith("Running, time scale 1 | shown: GamePlay | levels: Head |", Play("click Intro", "click Play"));
        }

        [Fact]
        public void EscapePausesTheGame()
        {
            Assert.StartsWith("Paused, time scale 0 | shown: Pause Continue RestartEnd | levels: Head | player sprite off",
                Play("click Intro", "click Play", "key escape"));
        }

        [Fact]
        public void ContinueResumesTheGame()
        {
            Assert.StartsWith("Running, time scale 1 | shown: GamePlay | levels: Head | player sprite on",
                Play("click Intro", "click Play", "key escape", "click Continue"));
        }

        [Fact]
        public void OnlyThePlayerPicksUpTheGoalItemWhichStaysWhileTimeIsFrozen()
        {
            string shown = Play("click Intro", "click Play");
            // A contact from another item's collider, not the player's, goes straight to HeadItem;
            // 25 frames later the summary is unchanged, so nothing was picked up.
            GameScene.Find<ObjectToPick>("HeadItem").gameObject.SendMessage("OnTriggerEnter2D", GameScene.Find<Collider2D>("LArmItem"));
            Assert.Equal(shown, GameScene.Run("wait 0.5"));
            // The player's touch ends the level: time stops, Pause offers Next, and both
            // checklists' Head slots take the item's sprite.
            Assert.Equal("LevelEnd, time scale 0 | shown: Pause Next RestartEnd | levels: Head | player sprite off | RestartEnd reads end"
                + " | slots: CheckList.Head=HeadItem PlayerTip.Head=HeadItem", GameScene.Run("touch HeadItem"));
            GameScene.Run("wait 1");
            // A second of frames at time scale 0 moves no scaled time; since Find sees hidden
            // objects, only a destroyed item would give null.
            Assert.NotNull(GameScene.Find<ObjectToPick>("HeadItem"));
        }

        [Fact]
        public void AChecklistSlotShowsTheSpriteOnlyOnTheBodyPartLayer()
        {
            Play();
            Sprite boot = new Sprite();
            Image rLeg = GameScene.Find<Image>("CheckList.RLeg");
            Image lLeg = GameScene.Find<Image>("CheckList.LLeg");
            // LLeg's slot is moved off the BodyPart layer, while RLeg's slot stays on it.
            lLeg.gameObject.layer = 0;
            GameScene.Find<CheckListBehaviour>("CheckList").ChangeAssigment(boot, PlayerBodyList.RLeg);
            GameScene.Find<CheckListBehaviour>("CheckList").ChangeAssigment(boot, PlayerBodyList.LLeg);
            // Both slots are shown whatever their layer, but only the one on the BodyPart layer
            // takes the sprite.
            Assert.True(rLeg.gameObject.activeSelf && lLeg.gameObject.activeSelf);
            Assert.Same(boot, rLeg.sprite);
            Assert.Null(lLeg.sprite);
        }

        [Fact]
        public void ABodyPartButtonShowsTheLevelOfItsNameAndAnUnknownNameNone()
        {
            Play("click Intro", "click Play", "touch HeadItem");
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            // Console output is captured for this one click and restored before any assert can
            // throw, so later tests write to the real console.
            Console.SetOut(log);
            string shown = GameScene.Run("click LArm");
            Console.SetOut(console);
            // Exactly one line is logged during the click and its frame.
            Assert.Equal("Go: LArm" + System.Environment.NewLine, log.ToString());
            Assert.Contains(" | levels: Head LArm | ", shown);
            // A name that matches no level changes nothing in the summary.
            Settings.LoadScene("Tail");
            Assert.Equal(shown, GameScene.Describe());
        }

        [Fact]
        public void NextLevelResumesAndHidesThePreviousLevelAfterAFifthOfASecond()
        {
            // The click's own frame plus seven waited frames make at most 0.16 s of scaled time,
            // and Head is still shown; three more frames pass 0.2 s, and Head is gone.
            Assert.StartsWith("Running, time scale 1 | shown: GamePlay | levels: Head LArm |",
                Play("click Intro", "click Play", "touch HeadItem", "click LArm", "click Next", "wait 0.14"));
            Assert.Contains(" | levels: LArm | ", GameScene.Run("wait 0.06"));
            // HeadItem is gone from the scene, not just hidden.
            Assert.Null(GameScene.Find<ObjectToPick>("HeadItem"));
            // The game is running again, so Escape pauses it with Continue rather than Next.
            Assert.Contains("shown: Pause Continue RestartEnd |", GameScene.Run("key escape"));
        }

        [Fact]
        public void RestartEndRestartsWhenDeadAndQuitsOtherwise()
        {
            bool quit = false;
            // Application.quitting is static and outlives the scene, so the handler sets a flag
            // local to this test.
            Application.quitting += () => quit = true;
            Play("click Intro", "click Play", "key escape");
            Transform player = GameScene.Find<Transform>("Player");
            player.position = new Vector3 { x = 3 };
            Settings.State = GameState.Dead;
            // No frame runs before Describe, so the label follows the State assignment itself.
            Assert.Contains("RestartEnd reads restart", GameScene.Describe());
            Assert.StartsWith("Running, time scale 1 | shown: GamePlay | ", GameScene.Run("click RestartEnd"));
            // -4 is where Load placed the player and where the first frame's Start recorded it.
            Assert.Equal(new Vector3 { x = -4 }, player.position);
            Assert.False(quit);
            // Once the state is no longer Dead the label reads end again, and the next click on it
            // quits.
            Assert.Contains("RestartEnd reads end", GameScene.Run("key escape"));
            GameScene.Run("click RestartEnd");
            Assert.True(quit);
        }

        [Fact]
        public void NextSceneShowsTheFirstLevelLeftUntilNoneIsLeft()
        {
            Play();
            // No frames run between these direct calls. Each call adds the next level in enum
            // order to those shown, Head is gone after the first call, and the fifth call, with no
            // level left, changes nothing.
            foreach (string shown in new[] { "LArm", "LArm RArm", "LArm RArm LLeg", "LArm RArm LLeg RLeg", "LArm RArm LLeg RLeg" })
            {
                Settings.NextScene();
                Assert.Contains(" | levels: " + shown + " | ", GameScene.Describe());
            }
        }

        [Fact]
        public void ScriptsWithoutTheirPartsThrowMissingComponentException()
        {
            // The new object is shown, so AddComponent wakes ObjectToPick at once and the
            // exception comes straight out of that call.
            Assert.Throws<MissingComponentException>(() => new GameObject("Item").AddComponent<ObjectToPick>());
            GameScene.Load();
            // The menu's Awake has already run in Load, so clearing settings here makes the throw
            // come from the next frame's Start or Update.
            typeof(MenuBehaviour).GetField("settings", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(GameScene.Find<MenuBehaviour>("Menu"), null);
            Assert.Throws<MissingComponentException>(() => StandIn.RunFrame(GameScene.Step));
        }
    }
}
