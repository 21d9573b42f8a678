/*
 * Tests pieces that no menu reaches by calling them directly inside a Game. Most tests subscribe a
 * handler, start a coroutine or create an object, then advance frames or seconds before checking
 * both what was delivered and the state objects are left in. Several tests check that event args
 * reused by the framework are cleared once dispatch ends, so handlers copy fields during the call.
 * Others cover saved preferences, the day check, DOTween's coroutine waits, asteroid spawning
 * bounds and the release of a pooled HP bar.
 */
using System.Collections;
using System.Reflection;
using DG.Tweening;
using GameFramework.Event;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityGameFramework.Runtime;
using Xunit;
using static DG.Tweening.DOTweenCYInstruction;

namespace ValneVio.Tests
{
    /// <summary>
    /// The parts no screen reaches, each driven from a caller.
    /// </summary>
    public class PartsTests
    {
        /// <summary>
        /// An empty component that only gives the tween test a GameObject to host coroutines and
        /// tweens.
        /// </summary>
        public class Runner : MonoBehaviour
        {
        }

        /// <summary>
        /// Plain data for the JSON round trip: an int, a string and a list.
        /// </summary>
        public class Sample
        {
            public int id;
            public string name;
            public List<int> days;
        }

        private static Transform Group(string name)
        {
            // The UI component names each group's object with the prefix "UI Group - " followed by
            // the group name.
            return UnityGameFramework.Runtime.GameEntry.GetComponent<UIComponent>().transform.Find("UI Group - " + name);
        }

        [Fact]
        public void UpdateVersionFormDownloadButtonOpensTheDownloadPageOncePerClick()
        {
            using (Game game = new Game())
            {
                // The form is instantiated from Resources rather than opened through the UI, and
                // two frames let it set up its button before the click.
                UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UIForms/UpdateVersionForm"));
                game.Frames(2);
                GameObject button = GameObject.Find("btn_DownLoad");
                int before = Server.Output.Snapshot().Length;
                EventSystem.Click(button);
                game.Frames(1);
                // Exactly one OpenURL line carrying the form's download address must follow a
                // single click.
                Assert.Equal(new[] { "OpenURL " + UpdateVersionForm.DownloadUrl },
                    Server.Output.Snapshot().Skip(before).Where(l => l.StartsWith("OpenURL ")).ToArray());
            }
        }

        [Fact]
        public void EachUIGroupHasItsOwnCanvasAndRaycasterSortedByDepth()
        {
            using (Game game = new Game())
            {
                // Depth 2 gives sorting order 20000 as soon as the group is added, while the
                // default group at depth 0 stays at 0, which is 10000 per depth level by these two
                // groups.
                Assert.True(GameEntry.UI.AddUIGroup("Top", 2));
                Transform main = Group(UIExtension.DefaultUIGroupName);
                Transform top = Group("Top");
                Assert.Equal(20000, top.GetComponent<Canvas>().sortingOrder);
                // One frame later both canvases override sorting, and each group has its own
                // raycaster.
                game.Frames(1);
                Assert.True(main.GetComponent<Canvas>().overrideSorting);
                Assert.Equal(0, main.GetComponent<Canvas>().sortingOrder);
                Assert.Equal(20000, top.GetComponent<Canvas>().sortingOrder);
                Assert.True(top.GetComponent<Canvas>().overrideSorting);
                Assert.NotNull(main.GetComponent<UnityEngine.UI.GraphicRaycaster>());
                Assert.NotNull(top.GetComponent<UnityEngine.UI.GraphicRaycaster>());
                // The group's rect stretches over its parent, with anchors from zero to one and no
                // size delta.
                RectTransform rect = top.GetComponent<RectTransform>();
                Assert.Equal(Vector2.zero, rect.anchorMin);
                Assert.Equal(Vector2.one, rect.anchorMax);
                Assert.Equal(Vector2.zero, rect.sizeDelta);
                // The launch form sits under the default group.
                Assert.Same(main, game.OpenForms().Single(f => f.UIFormAssetName == "UIForms/LaunchForm").transform.parent);
            }
        }

        [Fact]
        public void FrameworkJsonRoundTripsThroughLitJsonAndRefusesAType()
        {
            using (Game game = new Game())
            {
                // The generic ToObject rebuilds all three fields, including the list and the
                // non-ASCII text.
                string json = GameFramework.Utility.Json.ToJson(new Sample { id = 7, name = "橙子", days = new List<int> { 1, 3 } });
                Sample back = GameFramework.Utility.Json.ToObject<Sample>(json);
                Assert.Equal(7, back.id);
                Assert.Equal("橙子", back.name);
                Assert.Equal(new[] { 1, 3 }, back.days);
                // The overload taking a Type throws NotSupportedException.
                Assert.Throws<NotSupportedException>(() => GameFramework.Utility.Json.ToObject(typeof(Sample), json));
            }
        }

        [Fact]
        public void TodayCheckUsesThePlus8HourBaseAndPrefsDefaultAndRoundTrip()
        {
            // Times become seconds counted from the Unix epoch shifted by eight hours, the base
            // that CheckIsToDay works from.
            DateTime base8 = new DateTime(1970, 1, 1, 8, 0, 0);
            Func<DateTime, int> seconds = d => (int)(d - base8).TotalSeconds;
            DateTime today = DateTime.Now.Date;
            // One minute and 23.9 hours after local midnight fall on today; a minute before
            // midnight and a minute into tomorrow do not.
            Assert.True(GameUtility.CheckIsToDay(seconds(today.AddMinutes(1))));
            Assert.True(GameUtility.CheckIsToDay(seconds(today.AddHours(23.9))));
            Assert.False(GameUtility.CheckIsToDay(seconds(today.AddMinutes(-1))));
            Assert.False(GameUtility.CheckIsToDay(seconds(today.AddDays(1).AddMinutes(1))));

            using (Game game = new Game())
            {
                // A fresh data path has no token, and both switches default to on.
                Assert.Equal("", GameUtility.GetUserToken());
                Assert.True(GameUtility.GetSoundSwitch());
                Assert.True(GameUtility.GetMusicSwitch());
                GameUtility.SaveUserToken("tok-1");
                // The first argument is the sound switch and the second the music switch, as the
                // two saves show.
                GameUtility.SaveSoundSwitch(false, true);
                Assert.Equal("tok-1", GameUtility.GetUserToken());
                Assert.False(GameUtility.GetSoundSwitch());
                Assert.True(GameUtility.GetMusicSwitch());
                GameUtility.SaveSoundSwitch(true, false);
                Assert.True(GameUtility.GetSoundSwitch());
                Assert.False(GameUtility.GetMusicSwitch());
            }
        }

        [Fact]
        public void UIEventTriggerIsSharedPerObjectAndAClickReachesClickEvent()
        {
            using (Game game = new Game())
            {
                GameObject go = new GameObject("btn");
                // Get returns the object's existing trigger instead of adding a second one.
                UIEventTrigger trigger = UIEventTrigger.Get(go);
                Assert.Same(trigger, UIEventTrigger.Get(go));
                Assert.Single(go.GetComponents<UIEventTrigger>());
                List<GameObject> clicked = new List<GameObject>();
                // A click delivers the clicked GameObject to CLICK_EVENT's handlers.
                UIEventTrigger.Get(go).CLICK_EVENT += clicked.Add;
                EventSystem.Click(go);
                Assert.Equal(new[] { go }, clicked);
            }
        }

        [Fact]
        public void NotifyArgsCarryTheirMessageAndAreClearedAfterDispatch()
        {
            using (Game game = new Game())
            {
                List<string> seen = new List<string>();
                EventHandler<GameEventArgs> handler = (s, e) =>
                {
                    UINotifyEventArgs n = (UINotifyEventArgs)e;
                    seen.Add(n.mUINotifyEvent + " " + n.NotifyMsg + " " + n.CustomData);
                };
                GameEntry.Event.Subscribe(UINotifyEventArgs.EventId, handler);
                // The handler runs only after a frame passes, and it records all three fields
                // while they are still set.
                UINotifyEventArgs args = UINotifyEventArgs.Create(UINotifyEvent.REAL_NAME_SUCC, "ok", 42);
                GameEntry.Event.Fire(this, args);
                game.Frames(1);
                GameEntry.Event.Unsubscribe(UINotifyEventArgs.EventId, handler);
                Assert.Equal(new[] { "REAL_NAME_SUCC ok 42" }, seen);
                // After dispatch the same args object is cleared back to an empty message, UNKNOWN
                // and null data.
                Assert.Equal("", args.NotifyMsg);
                Assert.Equal(UINotifyEvent.UNKNOWN, args.mUINotifyEvent);
                Assert.Null(args.CustomData);
            }
        }

        [Fact]
        public void WebRequestArgsAreMadeFromTheSuccessEventAndClearedAfterDispatch()
        {
            using (Game game = new Game())
            {
                WebRequestEventArgs seen = null;
                string fields = null;
                EventHandler<GameEventArgs> handler = (s, e) =>
                {
                    seen = (WebRequestEventArgs)e;
                    // The fields are copied inside the handler because the args are cleared once
                    // dispatch ends.
                    fields = seen.WebReqEnum + " " + seen.WebRequestUri + " " + (seen.SerialId > 0) + " " + seen.RespData;
                };
                GameEntry.Event.Subscribe(WebRequestEventArgs.EventId, handler);
                // Settle lets the refresh-token reply come back and be dispatched before the
                // handler is removed.
                WebUtility.Send_UpdateToken();
                game.Settle();
                GameEntry.Event.Unsubscribe(WebRequestEventArgs.EventId, handler);
                // The handler saw the UPDATE_TOKEN kind, the refresh URI, a positive serial id and
                // a reply starting with a brace.
                Assert.StartsWith("UPDATE_TOKEN http://api.game.example:81/llk/User/RefreshToken True {", fields);
                // Afterwards the kept reference shows serial id 0 and a null URI.
                Assert.Equal(0, seen.SerialId);
                Assert.Null(seen.WebRequestUri);

                // A request that the game did not register is passed over.
                GameEntry.WebRequest.AddWebRequest("http://test.game.example:8702/h5/Advisit/add", System.Text.Encoding.UTF8.GetBytes("{}&"));
                // Settling this request without an exception is all the test needs.
                game.Settle();
            }
        }

        private static IEnumerator Waits(Tween t, List<string> log)
        {
            // Logs the time at which each wait resumes, in order: start, half-way position, first
            // loop done, completion.
            yield return new WaitForStart(t);
            log.Add("start " + Time.time);
            yield return new WaitForPosition(t, 0.5f);
            log.Add("position " + Time.time);
            yield return new WaitForElapsedLoops(t, 1);
            log.Add("loops " + Time.time);
            yield return new WaitForCompletion(t);
            log.Add("complete " + Time.time);
        }

        private static IEnumerator Wait(CustomYieldInstruction wait, string name, List<string> log)
        {
            // Logs the time at which a single wait resumes.
            yield return wait;
            log.Add(name + " " + Time.time);
        }

        [Fact]
        public void TweenWaitsResumeACoroutineAtStartPositionLoopsCompletionRewindAndKill()
        {
            using (Game game = new Game())
            {
                Runner runner = new GameObject("runner").AddComponent<Runner>();
                List<string> log = new List<string>();
                float t0 = Time.time;
                // moving waits 0.5 s and then runs two 1-second loops; endless loops forever, so
                // only a kill ends it.
                Tween moving = runner.transform.DOLocalMoveX(10f, 1f).SetDelay(0.5f).SetLoops(2, LoopType.Restart);
                Tween endless = runner.transform.DOLocalMoveY(10f, 1f).SetLoops(-1, LoopType.Restart);
                runner.StartCoroutine(Waits(moving, log));
                // The rewind and kill waits both watch endless.
                runner.StartCoroutine(Wait(new WaitForRewind(endless), "rewind", log));
                runner.StartCoroutine(Wait(new WaitForKill(endless), "kill", log));
                game.Seconds(3f);
                // After three seconds endless is killed, and one more frame lets both of its waits
                // resume.
                endless.Kill();
                game.Frames(1);
                Assert.Equal(new[] { "start", "position", "loops", "complete", "rewind", "kill" }, log.Select(l => l.Split(' ')[0]));
                // moving starts after its 0.5 s delay, reaches position 0.5 at 1.0, finishes loop
                // 1 at 1.5 and completes at 2.5; rewind and kill resume together just after the
                // kill at 3 s.
                float[] expected = { 0.5f, 1f, 1.5f, 2.5f, 3.02f, 3.02f };
                for (int i = 0; i < expected.Length; i++)
                {
                    // Each time may be up to 0.041 s late, to allow for frame steps, and at most
                    // 0.001 s early.
                    Assert.InRange(float.Parse(log[i].Split(' ')[1]) - t0, expected[i] - 0.001f, expected[i] + 0.041f);
                }
            }
        }

        [Fact]
        public void SurvivalGameShowsOneAsteroidEverySecondInsideTheSpawnBoundary()
        {
            using (Game game = new Game())
            {
                GameObject background = new GameObject("Background");
                background.transform.position = new Vector3(0f, 5f, 100f);
                BoxCollider box = background.AddComponent<BoxCollider>();
                // The box is centred at (0,5,100) with size (20,4,10), so x spans -10 to 10 and z
                // spans 95 to 105.
                box.size = new Vector3(20f, 4f, 10f);
                background.AddComponent<GameBackground>().EnemySpawnBoundary = box;
                SurvivalGame survival = new SurvivalGame();
                survival.Initialize();

                // Nothing shows after 0.6 s; the first asteroid shows by 1.2 s and the second by
                // 2.2 s, so four updates give exactly two.
                survival.Update(0.6f, 0.6f);
                Assert.Empty(GameEntry.Entity.GetAllLoadedEntities());
                survival.Update(0.6f, 0.6f);
                survival.Update(0.5f, 0.5f);
                survival.Update(0.5f, 0.5f);
                Entity[] shown = GameEntry.Entity.GetAllLoadedEntities();
                Assert.Equal(2, shown.Length);
                foreach (Entity entity in shown)
                {
                    AsteroidData data = (AsteroidData)entity.UserData;
                    Assert.Equal(data.Id, entity.Id);
                    // Each id is negative and matches the data's own id, and the two ids differ.
                    Assert.True(data.Id < 0);
                    Assert.InRange(data.TypeId, 60000, 60004);
                    // The asset name follows the type id: 60000 gives Asteroid01 and 60004 gives
                    // Asteroid05.
                    Assert.Equal("Asteroid0" + (data.TypeId - 59999), entity.EntityAssetName);
                    Assert.Equal("Asteroid", entity.EntityGroupName);
                    Assert.InRange(data.Position.x, -10f, 10f);
                    // Spawns lie on the y = 0 plane, not at the box's height of 5.
                    Assert.Equal(0f, data.Position.y);
                    Assert.InRange(data.Position.z, 95f, 105f);
                }
                Assert.NotEqual(shown[0].Id, shown[1].Id);
            }
        }

        [Fact]
        public void ReleasingTheHPBarObjectDestroysItsBar()
        {
            using (Game game = new Game())
            {
                GameObject go = new GameObject("HPBar");
                HPBarItem bar = go.AddComponent<HPBarItem>();
                // Create wraps the bar as the pool object's Target.
                HPBarItemObject pooled = HPBarItemObject.Create(bar);
                Assert.Same(bar, pooled.Target);
                // Release is not public, so the test calls it through reflection with false.
                typeof(HPBarItemObject).GetMethod("Release", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(pooled, new object[] { false });
                game.Frames(1);
                // Destruction completes at the end of the frame, after which Unity's overloaded ==
                // reports the object as null.
                Assert.True(go == null);
            }
        }
    }
}
