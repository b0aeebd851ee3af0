/*
 * Builds each sample scene through Program, drives it frame by frame with EngineLoop.Step or for
 * whole seconds with EngineLoop.Run, and asserts on transforms, components and animator states.
 * The tests share engine-wide state: the loop's clock, EngineLoop.Exceptions and static managers
 * such as AdManager, SDKManager and LocalDataMgr. That is why each test resets the world first,
 * and why the AI, ship, walker and tools tests end by asserting that no script threw. StepLength
 * measures how far a component moves in one frame, and Near compares vectors by distance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BlackHole;
using Samples;
using SoulEngine;
using UnityEngine;
using UnityEngine.UI;
using XXEngine;
using XXEngine.AI;
using XXEngine.Character;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The engine-side scripts in the objects the samples build, checked against what their comments tell. Each test
    /// starts with GameHarness.ResetWorld (EngineLoop.Reset, then the game's statics afresh: a CommonData.GameOver
    /// left over would keep an eaten ship from restarting).
    /// </summary>
    public class SampleTests
    {
        /// <summary>
        /// Follows the hero through one whole task: it takes the task at the NPC, kills three of
        /// four enemies, hands in at the same NPC and then sees all four enemies come back.
        /// </summary>
        [Fact]
        public void AiTakesTheTaskKillsThreeEnemiesHandsInAndStartsTheNextRound()
        {
            GameHarness.ResetWorld();
            // Four enemies: Repeat's count of 3 leaves one standing.
            Player hero = Program.BuildAi(4).GetComponent<Player>();
            // One step lets the AI pick its task NPC, and that NPC is also the first target, so
            // the hero walks there before any fighting.
            EngineLoop.Step();
            Transform npc = hero.TrCurTaskNpc;
            Assert.Same(npc, hero.TrTarget);
            // The walk ends once strictly in range; ActiveSelector then switches to the task, which waits 1 s.
            while (!hero.IsInAttackRange()) EngineLoop.Step();
            Vector3 stop = hero.transform.position;
            // Running 0.9 s, short of the 1 s wait, must leave the hero exactly where it stopped,
            // with no enemy gone yet.
            EngineLoop.Run(0.9f);
            Assert.Equal(stop, hero.transform.position);
            Assert.Equal(4, Program.ActiveEnemies(hero));
            while (hero.TrTarget == npc) EngineLoop.Step();
            // Search, range check, attack: each kill within the limit (the hero moves on in the kill's frame).
            var kills = new List<int>();
            // The frame is declared outside the loop so its count carries on into the hand-in loop
            // and into the gap checked against kills[2].
            int frame = 0;
            // The loop ends when the target turns back to the NPC, which starts the hand-in, or
            // after 1000 frames.
            for (; frame < 1000 && hero.TrTarget != npc; frame++)
            {
                Transform target = hero.TrTarget;
                Vector3 at = hero.transform.position;
                int before = Program.ActiveEnemies(hero);
                EngineLoop.Step();
                // A kill shows as a drop in the active-enemy count across one step, and the
                // 1-based frame of that step is recorded.
                if (Program.ActiveEnemies(hero) < before)
                {
                    kills.Add(frame + 1);
                    Assert.False(target.gameObject.activeSelf);
                    // Distance is taken from where the hero stood before the step, because it may
                    // already have moved in the kill's frame.
                    Assert.True(Vector3.Distance(at, target.position) < hero.LimitDistance);
                }
            }
            Assert.Equal(3, kills.Count);
            // Every attack takes its second of RUNNING before the enemy goes.
            Assert.True(kills[1] - kills[0] >= 50 && kills[2] - kills[1] >= 50);
            Assert.Equal(1, Program.ActiveEnemies(hero));
            // Hand-in at the same NPC after its second, then the next round brings every enemy back.
            for (int end = frame + 500; frame < end && Program.ActiveEnemies(hero) < 4; frame++) EngineLoop.Step();
            Assert.Equal(4, Program.ActiveEnemies(hero));
            Assert.True(Vector3.Distance(hero.transform.position, npc.position) < 1.5f);
            // The hand-in needs at least 50 frames after the last kill.
            Assert.True(frame - kills[2] >= 50);
            Assert.Empty(EngineLoop.Exceptions);
        }

        /// <summary>
        /// With the hero at the origin, a target 1.5 away makes CndRoleInRange fail and one 1.49
        /// away makes it succeed, so the range comparison is strict.
        /// </summary>
        [Fact]
        public void RangeIsStrictlyLessThanTheLimit_AndTheHeroWalksAtTheTargetWhicheverWayItFaces()
        {
            GameHarness.ResetWorld();
            AiController ai = Program.BuildAi();
            EngineLoop.Step();
            ai.transform.position = Vector3.zero;
            ai.Player.TrTarget.position = new Vector3(1.5f, 0, 0);
            Assert.Equal(Status.FAILURE, new CndRoleInRange(ai).Tick());
            ai.Player.TrTarget.position = new Vector3(1.49f, 0, 0);
            Assert.Equal(Status.SUSCCESS, new CndRoleInRange(ai).Tick());

            // After a 90° turn about Y, Move still carries the hero along +x toward the target, at
            // 10 units per second of deltaTime, so it steers by direction to the target rather
            // than by facing.
            ai.transform.Rotate(new Vector3(0, 90, 0));
            ai.Player.Move();
            Near(new Vector3(10 * Time.deltaTime, 0, 0), ai.transform.position, 0.001f);
        }

        [Fact]
        public void TweensMoveRelativeAndYoyo()
        {
            GameHarness.ResetWorld();
            Basics basics = Program.BuildBasics();
            // After 1 s cubeA has moved (-2,2,0) from its start and cubeB by the same offset, so
            // both tweens are relative; a further second returns cubeA to its start, which is the
            // yoyo.
            Vector3 a0 = basics.cubeA.position, b0 = basics.cubeB.position;
            EngineLoop.Run(1f);
            Near(a0 + new Vector3(-2, 2, 0), basics.cubeA.position);
            Near(basics.cubeA.position - a0, basics.cubeB.position - b0, 0.001f);
            EngineLoop.Run(1f);
            Near(a0, basics.cubeA.position);

            // Only EngineLoop.Reset, not a full ResetWorld, separates the sequences scene from the
            // basics one.
            EngineLoop.Reset();
            Transform cube = Program.BuildSequences().target;
            EngineLoop.Run(2f);
            Near(new Vector3(4, 2, 0), cube.position);
            // Assert.Equal with a precision rounds both values to that many decimals, so the angle
            // is checked to whole degrees and the scale to one decimal.
            Assert.Equal(135f, cube.eulerAngles.y, 0);
            Assert.Equal(0.2f, cube.localScale.y, 1);
            // Four yoyo loops of 2 s end where it started, and it stays there.
            EngineLoop.Run(7f);
            Near(Vector3.zero, cube.position, 0.01f);
            Assert.Equal(1f, cube.localScale.y, 2);
        }

        [Fact]
        public void ShipStaysUprightAndSailsFromTheStartTwoSecondsAfterItIsEaten()
        {
            GameHarness.ResetWorld();
            ShipAIManager manager = Program.BuildShips();
            Transform ship = manager.transform.GetChild(0), other = manager.transform.GetChild(1);
            Vector3 start = ship.position, otherStart = other.position;
            // In 1 s the ship advances 3 units along +x from its start.
            EngineLoop.Run(1f);
            Near(start + new Vector3(3, 0, 0), ship.position);
            // A tilted ship has its up axis back on world up after a single step.
            ship.localEulerAngles = new Vector3(20, 0, 10);
            EngineLoop.Step();
            Near(Vector3.up, ship.up, 0.001f);

            // Deactivating the ship sets isDead at once. The loop below adds up game time until
            // the ship is active again, capped at 3 s so a ship that never returns fails the range
            // check instead of looping forever.
            ship.gameObject.SetActive(false);
            Assert.True(ship.GetComponent<ShipTrigger>().isDead);
            float gone = 0;
            while (!ship.gameObject.activeSelf && gone < 3f)
            {
                EngineLoop.Step();
                gone += Time.deltaTime;
            }
            // The ship returns about 2 s later, with a small margin for frame size, at its start
            // position.
            Assert.InRange(gone, 1.99f, 2.03f);
            Near(start, ship.position, 0.001f);

            // ReStart by name: it sails on marked dead, then starts over 2 s later.
            ShipAIManager.Instance.ReStart(other.name);
            Assert.True(other.GetComponent<ShipTrigger>().isDead);
            // At 1.9 s the other ship, still marked dead, is more than 1 unit from its start.
            // Another 0.12 s passes the 2 s mark, which clears isDead and puts it back within 0.4
            // of its start.
            EngineLoop.Run(1.9f);
            Assert.True(Vector3.Distance(otherStart, other.position) > 1f);
            EngineLoop.Run(0.12f);
            Assert.False(other.GetComponent<ShipTrigger>().isDead);
            Assert.True(Vector3.Distance(otherStart, other.position) < 0.4f);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void WalkerLoopsItsWaypointsRunsThreeTimesAsFastAndRests()
        {
            GameHarness.ResetWorld();
            PersonActor person = Program.BuildWalker();
            Animator animator = person.GetComponent<Animator>();
            // The walker starts in the Walk state.
            Assert.Equal("Walk", animator.CurrentState);
            // After the last waypoint it wraps to the first and goes on to the second again.
            var reached = new List<int>();
            for (int frame = 0; frame < 300; frame++)
            {
                EngineLoop.Step();
                // A waypoint counts as reached within 0.15 units. Only a change of index is
                // recorded, so lingering near one waypoint adds it once.
                int near = person.wayList.FindIndex(p => Vector3.Distance(p, person.transform.position) < 0.15f);
                if (near >= 0 && (reached.Count == 0 || reached[reached.Count - 1] != near)) reached.Add(near);
            }
            Assert.Equal(new[] { 0, 1, 2, 3, 0, 1 }, reached.Take(6));
            Assert.Equal(0.04f, StepLength(person), 3);

            // A hole built at (1,0,1) triples the walker's step from 0.04 to 0.12 and switches it
            // to Run.
            BasePlayer hole = Program.BuildHole(new Vector3(1, 0, 1));
            Assert.Equal(0.12f, StepLength(person), 3);
            Assert.Equal("Run", animator.CurrentState);
            // Once the hole is hidden, a single step puts the walker in Idle with no movement, and
            // after 2.1 s it is walking again.
            hole.gameObject.SetActive(false);
            EngineLoop.Step();
            Assert.Equal("Idle", animator.CurrentState);
            Assert.Equal(0f, StepLength(person));
            EngineLoop.Run(2.1f);
            Assert.Equal("Walk", animator.CurrentState);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void ToolsDoWhatTheirCommentsSay()
        {
            GameHarness.ResetWorld();
            // Only Flats gets AddApartmentsCollider: no child of House may carry a BoxCollider,
            // while the root of Flats gets one of size (5,1,5).
            AddBoxCollider house = Program.BuildBuilding("House"), flats = Program.BuildBuilding("Flats");
            flats.AddApartmentsCollider();
            ButtonAnim button = Program.BuildButton();
            var entered = new List<string>();
            CharacterMove role = Program.BuildRole(go => entered.Add(go.name));
            FollowCamera follow = Program.BuildCamera(role.transform);
            // The language is set to English before LanguageMgr.Init so that the label built with
            // "10011" reads "Player".
            Application.systemLanguage = SystemLanguage.English;
            LanguageMgr.Init("Config/Language");
            Text label = Program.BuildLabel("10011");
            // Each anchor gets a step of its own. The 1125×2436 one ends at 600 − 720/1125 × 96 =
            // 600 − 61.44 = 538.56, and the 1080×1920 one stays at 600.
            SBangScreenAdaptive tall = Program.BuildAnchor(1125, 2436);
            EngineLoop.Step();
            SBangScreenAdaptive usual = Program.BuildAnchor(1080, 1920);
            EngineLoop.Step();

            Assert.All(house.transform.Cast<Transform>(), child => Assert.Null(child.GetComponent<BoxCollider>()));
            Assert.Equal(new Vector3(5, 1, 5), flats.GetComponent<BoxCollider>().size);
            // Pointer down moves MoveImg to TargetPosition, and pointer up puts it at (0,10,0).
            Program.Pointer(button.gameObject, true);
            Assert.Equal(button.TargetPosition, button.MoveImg.transform.localPosition);
            Program.Pointer(button.gameObject, false);
            Assert.Equal(new Vector3(0, 10, 0), button.MoveImg.transform.localPosition);
            Assert.Equal("Player", label.text);
            Assert.Equal(600 - 720f / 1125 * 96, tall.transform.localPosition.y, 3);
            Assert.Equal(600f, usual.transform.localPosition.y);

            // In 1.5 s the role enters only the object named Coin, and the follow camera sits
            // exactly on the role.
            EngineLoop.Run(1.5f);
            Assert.Equal(new[] { "Coin" }, entered);
            Assert.Equal(role.transform.position, follow.transform.position);
            // Off the line from the origin, and turned, the role still heads for its target.
            role.transform.Rotate(new Vector3(0, 90, 0));
            Vector3 from = role.transform.position;
            role.TrTarget.position = from + new Vector3(0, 0, 4);
            EngineLoop.Step();
            // The role moves Speed × deltaTime along +z, toward the target it was given.
            Near(from + new Vector3(0, 0, role.Speed * Time.deltaTime), role.transform.position, 0.001f);

            // Each run gets a fresh data directory, so the saved JSON cannot come from an earlier
            // run.
            Application.persistentDataPath = GameHarness.NewDataDir();
            Directory.CreateDirectory(Application.persistentDataPath);
            LocalDataMgr.JsonData = "{\"coin\":7}";
            // The JSON held while the first LocalData object exists must be read back by a second
            // object after the static is emptied.
            UnityEngine.Object.DestroyImmediate(Program.BuildLocalData().gameObject);
            LocalDataMgr.JsonData = string.Empty;
            Program.BuildLocalData();
            Assert.Equal("{\"coin\":7}", LocalDataMgr.JsonData);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void ServicesOnTheDesktopPlatform()
        {
            GameHarness.ResetWorld();
            // Clearing the recorded analytics events leaves only this test's events in the list.
            Umeng.Analytics.Events.Clear();
            Assert.True(AdManager.Instance.IsReady(ADType.RewardVideo));
            int calls = 0;
            AdManager.Instance.ShowAd(ADType.RewardVideo, () => calls++);
            // After AdHandler, the reward callback has run exactly once and one RewardVideo event
            // has been logged.
            AdManager.Instance.AdHandler(string.Empty);
            Assert.Equal(1, calls);
            Assert.Equal(new[] { ADType.RewardVideo }, Umeng.Analytics.Events);

            TextWriter error = Console.Error;
            // Vibrate writes to Console.Error, so the stream is swapped for a StringWriter and
            // restored before the asserts run.
            var log = new StringWriter();
            Console.SetError(log);
            SDKManager.Instance.Vibrate(50);
            // With IsVibrate false, the second call writes nothing.
            SDKManager.IsVibrate = false;
            SDKManager.Instance.Vibrate(150);
            Console.SetError(error);
            Assert.Contains("Vibrate:50", log.ToString());
            Assert.DoesNotContain("Vibrate:150", log.ToString());

            UMManager.Instance.Event("tap_freeskin", "skin 3");
            // The event name and its label are recorded as one string joined by a space.
            Assert.Equal("tap_freeskin skin 3", Umeng.Analytics.Events.Last());
        }

        /// <summary>
        /// Each call advances the world by one frame, so calls made one after another measure
        /// consecutive frames.
        /// </summary>
        static float StepLength(Component c)
        {
            Vector3 before = c.transform.position;
            EngineLoop.Step();
            return Vector3.Distance(before, c.transform.position);
        }

        /// <summary>
        /// The tolerance is inclusive and defaults to 0.1, and a failure prints both vectors.
        /// </summary>
        static void Near(Vector3 want, Vector3 got, float tolerance = 0.1f)
        {
            Assert.True(Vector3.Distance(want, got) <= tolerance, "expected " + want + ", got " + got);
        }
    }
}
