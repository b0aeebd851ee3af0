using System;
using System.Collections.Generic;
using BlackHole;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    // A panel that records what reaches it.
    public class ProbePanel : UiPanel
    {
        /// <summary>
        /// Names of the buttons whose clicks reached this panel's BtnClick, in order. The first
        /// test expects the host's list to stay empty, so a click is routed only to the nearest
        /// panel.
        /// </summary>
        public List<string> Clicks = new List<string>();
        /// <summary>
        /// The test expects this to be the host even though the view was built inactive and woken
        /// later, so ParentPanel is already set when Awake runs.
        /// </summary>
        public UiPanel ParentAtAwake;

        protected override void Awake()
        {
            base.Awake();
            ParentAtAwake = ParentPanel;
        }

        public override void BtnClick(GameObject btn)
        {
            // The base handling runs before the name is recorded, so the probe adds to UiPanel's
            // behaviour rather than replacing it.
            base.BtnClick(btn);
            Clicks.Add(btn.name);
        }
    }

    // The UI, event, singleton and timer framework, through the classes that use it (the behaviour tree: SampleTests, ai).
    public class FrameworkTests
    {
        /// <summary>
        /// Adds each listed component type in order; with no types the object is bare, which the
        /// panel test uses for its Tr_ and Obj_ entries.
        /// </summary>
        private static GameObject Node(string name, Transform parent, params Type[] components)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            foreach (var type in components) go.AddComponent(type);
            return go;
        }

        [Fact]
        public void Panel_RegistersItsWholeView_RoutesItsButtons_AndManagesChildPanels()
        {
            GameHarness.ResetWorld();
            var host = new GameObject("Host").AddComponent<ProbePanel>();
            // A view made as a prefab is: built inactive, woken when shown.
            var root = Node("ProbeView", host.transform);
            root.SetActive(false);
            Node("Lab_Title", root.transform, typeof(Text));
            Node("Btn_Ok", root.transform, typeof(Image), typeof(Button));
            var hidden = Node("Obj_Hidden", root.transform);
            hidden.SetActive(false);
            Node("Btn_Later", hidden.transform, typeof(Button));
            var first = Node("Lab_Dup", hidden.transform, typeof(Text));
            Node("Lab_Dup", root.transform, typeof(Text));
            Node("Tr_Grid", root.transform);
            Node("RectTr_Content", root.transform, typeof(RectTransform));
            Node("Slider_Progress", root.transform, typeof(Slider));
            Node("Img_Icon", hidden.transform, typeof(Image));
            var panel = root.AddComponent<ProbePanel>();
            // Activating the root is what wakes the panel. The checks below expect every named
            // child to be registered by then, including those under Obj_Hidden, which is still
            // inactive.
            root.SetActive(true);

            var ui = panel.UIComponents;
            // The expected entries pair each prefix with a value: Lab_ a Text, Btn_ a Button even
            // beside an Image, Img_ an Image, Tr_ a Transform, RectTr_ a RectTransform, Obj_ the
            // GameObject itself, Slider_ a Slider.
            Assert.IsType<Text>(ui["Lab_Title"]);
            Assert.IsType<Button>(ui["Btn_Later"]);
            Assert.IsType<Image>(ui["Img_Icon"]);
            Assert.IsAssignableFrom<Transform>(ui["Tr_Grid"]);
            Assert.IsType<RectTransform>(ui["RectTr_Content"]);
            Assert.Same(hidden, ui["Obj_Hidden"]);
            Assert.IsType<Slider>(ui["Slider_Progress"]);
            // Two objects are named Lab_Dup. The one expected is the one made first, under
            // Obj_Hidden, so a later duplicate does not replace an earlier entry.
            Assert.Same(first.GetComponent<Text>(), ui["Lab_Dup"]);
            Assert.Same(host, panel.ParentAtAwake);

            ((Button)ui["Btn_Ok"]).SimulateClick();
            // Btn_Later is clicked only after its parent is shown, because SimulateClick does
            // nothing on an object that is inactive in the hierarchy.
            hidden.SetActive(true);
            ((Button)ui["Btn_Later"]).SimulateClick();
            Assert.Equal(new[] { "Btn_Ok", "Btn_Later" }, panel.Clicks);
            // Both clicks land on the view's panel and none on the host above it.
            Assert.Empty(host.Clicks);

            // A child panel from a view: one instance per type until it is closed; its buttons are its own.
            Assert.Null(host.GetChildPanel<UiTipsNetPanel>());
            var tips = host.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel");
            Assert.Same(host, tips.ParentPanel);
            // Asking again for the same type, even with an explicit load type, gives back the open
            // instance rather than a second one.
            Assert.Same(tips, host.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel", LoadType.ResourcesSync));
            ((Button)tips.UIComponents["Btn_BG"]).SimulateClick();   // closes itself
            // Clicking Btn_BG takes the tips panel off the host's child list at once. The object
            // itself only compares equal to null after one EngineLoop.Step.
            Assert.Null(host.GetChildPanel<UiTipsNetPanel>());
            EngineLoop.Step();
            Assert.True(tips == null);
            var fresh = host.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel");
            fresh.CloseImmediate(false);
            // CloseImmediate, by contrast, leaves the panel equal to null with no frame in
            // between.
            Assert.True(fresh == null);
            Assert.Null(host.GetChildPanel<UiTipsNetPanel>());
            Assert.Empty(host.Clicks);

            // The panel's delayed actions belong to its Invoke timers: CancelInvoke() drops them.
            var ran = new List<int>();
            panel.Invoke(panel.gameObject, 1f, () => ran.Add(1));
            panel.Invoke(panel.gameObject, 0.5f, () => ran.Add(2));
            EngineLoop.Run(1.1f);
            // The two delays run in order of their due time and not of the calls: the 0.5 s action
            // 2 comes before the 1 s action 1.
            Assert.Equal(new[] { 2, 1 }, ran);
            panel.Invoke(panel.gameObject, 1f, () => ran.Add(3));
            panel.CancelInvoke();
            panel.Invoke(panel.gameObject, 0.5f, () => ran.Add(4));
            EngineLoop.Run(2f);
            // CancelInvoke drops the pending action 3. Action 4 is set after the cancel, so it
            // still runs within the 2 s, giving 2, 1, 4.
            Assert.Equal(new[] { 2, 1, 4 }, ran);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Helpers_FindByNameOrPath_RunDelayedWhileTheObjectLives()
        {
            GameHarness.ResetWorld();
            var root = new GameObject("Item");
            var bg = Node("Btn_Bg", Node("Frame", root.transform).transform, typeof(Button));
            var gold = Node("Defalut2", bg.transform);
            gold.SetActive(false);
            // The path starts at Btn_Bg, which is a grandchild of root, so the expected lookup
            // finds the path's first name at any depth. The inactive Defalut2 is still found.
            Assert.Same(gold.transform, root.transform.GetChildByName("Btn_Bg/Defalut2"));
            Assert.Same(gold, root.GetChildByName("Defalut2"));
            Assert.Same(bg.GetComponent<Button>(), UnityExtend.GetButtonByName(root.transform, "Btn_Bg"));
            // The trailing space is expected to be ignored; the hex pairs b9, 55 and 2e are 185,
            // 85 and 46, and alpha is 1.
            Assert.Equal(new Color(185 / 255f, 85 / 255f, 46 / 255f, 1f), "b9552e ".ConvertToColor());

            int once = 0, repeated = 0;
            root.Invoke(1f, () => once++);
            root.InvokeRepeating(0.5f, 1f, () => repeated++);
            EngineLoop.Run(2.6f);
            Assert.Equal(1, once);
            Assert.Equal(3, repeated);   // 0.5, 1.5, 2.5
            Object.Destroy(root);
            EngineLoop.Run(3f);
            // Once root is destroyed, three more seconds add no calls, so the repeating action
            // lives only as long as its object.
            Assert.Equal(3, repeated);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Events_ReachEveryListenerThatFits_AndStopAfterRemove()
        {
            GameHarness.ResetWorld();
            var menu = new object();
            var skin = new GameObject("Skin").AddComponent<ProbePanel>();
            var got = new List<string>();
            EventControl.AddListener<int>(menu, "ChooseLevel", id => got.Add("level " + id));
            EventControl.AddListener<bool>(skin, "ChooseLevel", b => got.Add("wrong shape"));
            EventControl.AddListener(skin, "ClearTrySkin", () => got.Add("clear"));
            EventControl.AddListener<int, string>(menu, "KillPlayer", (s, n) => got.Add(n + " " + s));
            EventControl.AddListener(menu, "GameOver", () =>
            {
                got.Add("over");
                // This listener is added during the GameOver dispatch. The expected lists show it
                // is not called in that same dispatch, only in the next one, after the listener
                // that added it.
                EventControl.AddListener(skin, "GameOver", () => got.Add("late"));
            });

            EventControl.Dispatch(this, "ChooseLevel", 2);
            // With (3, true) the int listener still gets 3 and the bool listener gets nothing, so
            // a listener fits when its parameter types match the leading arguments.
            EventControl.Dispatch<int, bool>(this, "ChooseLevel", 3, true);
            // With no argument given, the GameObject type argument does not stop the parameterless
            // ClearTrySkin listener.
            EventControl.Dispatch<GameObject>(this, "ClearTrySkin");
            // The listener takes (s, n) and writes n before s, so 40 and "Coco" become "Coco 40".
            EventControl.Dispatch<int, string>(this, "KillPlayer", 40, "Coco");
            EventControl.Dispatch(this, "GameOver");
            Assert.Equal(new[] { "level 2", "level 3", "clear", "Coco 40", "over" }, got);

            got.Clear();
            EventControl.Dispatch(this, "GameOver");
            Assert.Equal(new[] { "over", "late" }, got);

            got.Clear();
            EventControl.RemoveListener(menu);
            Object.DestroyImmediate(skin.gameObject);
            EventControl.Dispatch(this, "ChooseLevel", 2);
            EventControl.Dispatch<GameObject>(this, "ClearTrySkin");
            EventControl.Dispatch(this, "GameOver");
            // RemoveListener(menu) drops everything that menu registered, and destroying skin's
            // object stops its listeners, so none of the three dispatches reaches anyone.
            Assert.Empty(got);
        }

        [Fact]
        public void Singleton_IsOneObjectUnderAllThreeNames_FoundFirst_AndLookedUpAgainWhenGone()
        {
            GameHarness.ResetWorld();
            var ads = AdManager.Instance;
            Assert.Same(ads, XXEngine.UnitySingleton<AdManager>.Instance);
            Assert.Same(ads, SoulEngine.UnitySingleton<AdManager>.Instance);
            // One AdManager object is expected behind the UnitySingleton of XXEngine, SoulEngine
            // and BlackHole alike.
            Assert.Same(ads, BlackHole.UnitySingleton<AdManager>.Instance);

            var placed = new GameObject("Analytics").AddComponent<UMManager>();
            // A UMManager already placed in the scene is returned as the instance instead of a new
            // one being made.
            Assert.Same(placed, UMManager.Instance);
            Assert.Same(placed, XXEngine.UnitySingleton<UMManager>.Instance);

            var build = SceneManager.BuildScene;
            SceneManager.BuildScene = null;
            SceneManager.LoadScene("Other");
            // BuildScene is cleared so the loaded scene is empty, and the load is checked only
            // after a Step; BuildScene is then restored for later code.
            EngineLoop.Step();
            SceneManager.BuildScene = build;
            Assert.True(ads != null);   // created ones are kept across scene loads
            Assert.True(placed == null);   // a scene's own one goes with its scene
            // After the placed instance is gone, asking again gives a new and different UMManager.
            Assert.True(UMManager.Instance != null && UMManager.Instance != placed);
        }

        [Fact]
        public void Timer_TicksInExactSteps_EndsOnTheTotal_AndRestarts()
        {
            GameHarness.ResetWorld();
            var timer = new GameObject("Hud").AddComponent<Timer>();
            var ticks = new List<float>();
            timer.StartInvokeRepeating(3f, 1f, () => ticks.Add(3f - timer.CurrentTime));
            EngineLoop.Run(6f);
            // The expected values mean CurrentTime is 0, 1, 2 and 3 at the four calls, with no
            // call in the remaining three seconds. The whole numbers show that no drift builds up.
            Assert.Equal(new[] { 3f, 2f, 1f, 0f }, ticks);

            // Restarted while running (a revive's new countdown).
            ticks.Clear();
            timer.StartInvokeRepeating(120f, 1f, () => ticks.Add(120f - timer.CurrentTime));
            EngineLoop.Run(2.5f);
            timer.StartInvokeRepeating(10f, 1f, () => ticks.Add(10f - timer.CurrentTime));
            EngineLoop.Run(1.5f);
            // After 2.5 s the 120 s run has ticked at 0, 1 and 2. Restarting with 10 s begins
            // again from 0: the old run's ticks stop, and the new run gives 10 and 9 within 1.5 s.
            Assert.Equal(new[] { 120f, 119f, 118f, 10f, 9f }, ticks);
        }
    }
}
