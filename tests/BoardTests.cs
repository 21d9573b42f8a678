/*
 * Drives the fruit-matching board through the game's own UI and checks dealing, selection,
 * removal, winning, failing and pausing. Each test uses a harness Game that registers an account,
 * seeds UnityEngine.Random and enters a round. The helpers read the board from the FruitItemCell
 * objects under tran_ItemCellGroup and build a new LianLianKanUtility from their current cells on
 * every call, so pairs are judged against the board as it stands after removals and reshuffles.
 * Pair picks the first pair the rules link or block, Tap and Take click tiles through btn_Select,
 * and Play removes pairs down to a count, pressing F2 when nothing links. Game.Frames and Seconds
 * step 0.02 s frames, while WaitFor steps 0.1 s frames straight through PlayerLoop until the
 * countdown slider reaches a value. The tests run one at a time because the harness turns off
 * parallel runs, and their asserts rest on the deals of fixed seeds.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityGameFramework.Runtime;
using Xunit;

namespace ValneVio.Tests
{
    public class BoardTests
    {
        /// <summary>
        /// Passing true to GetComponentsInChildren also returns inactive objects, so removed tiles
        /// are included. The template named prefab_ItemCell is left out so that only dealt tiles
        /// count.
        /// </summary>
        private static List<FruitItemCell> Tiles(Game game)
        {
            return game.Logic<GameFormLogic>().transform.Find("tran_ItemCellGroup").GetComponentsInChildren<FruitItemCell>(true)
                .Where(t => t != null && t.name != "prefab_ItemCell").ToList();
        }

        private static List<FruitItemCell> Live(Game game)
        {
            return Tiles(game).Where(t => !t.IsEliminate).ToList();
        }

        private static LianLianKanUtility Rules(List<FruitItemCell> tiles)
        {
            // The grid size is the largest cell coordinate plus one, which takes cells to start at
            // 0. For example, tiles spanning x 0..4 and y 0..3 give a 5 x 4 grid, as seed 5 deals.
            return new LianLianKanUtility(tiles.Max(t => t.CurrCellPoint.x) + 1, tiles.Max(t => t.CurrCellPoint.y) + 1, tiles);
        }

        /// <summary>
        /// Two live tiles of one fruit that the board's own rules link (linked = true) or not, in click order.
        /// </summary>
        private static FruitItemCell[] Pair(Game game, bool linked = true)
        {
            List<FruitItemCell> tiles = Tiles(game);
            LianLianKanUtility rules = Rules(tiles);
            List<FruitItemCell> live = tiles.Where(t => !t.IsEliminate).ToList();
            foreach (FruitItemCell a in live)
            {
                foreach (FruitItemCell b in live)
                {
                    // An unlinked pair must fail the check in both directions, so it stays blocked
                    // whichever tile the game checks from. A linked pair needs only the a-to-b
                    // check, which matches the order the tiles are clicked in.
                    if (a != b && a.FruitName == b.FruitName && rules.CheckIsEliminate(a, b) == linked && (linked || !rules.CheckIsEliminate(b, a)))
                    {
                        return new[] { a, b };
                    }
                }
            }
            // Null when no two live tiles of one fruit meet the condition; Play takes this as a
            // stuck board.
            return null;
        }

        private static void Tap(FruitItemCell tile)
        {
            // Tiles take clicks on their btn_Select child, not on the tile object itself.
            EventSystem.Click(tile.transform.Find("btn_Select").gameObject);
        }

        private static void Take(Game game, FruitItemCell[] pair)
        {
            Tap(pair[0]);
            Tap(pair[1]);
            game.Seconds(0.3f);
        }

        /// <summary>
        /// Removes linked pairs until LEFT pairs are left; F2 reshuffles a stuck board. True if the game reshuffled by itself.
        /// </summary>
        private static bool Play(Game game, int left = 0)
        {
            bool reshuffled = false;
            // Stops once 2 x LEFT tiles remain; with the default 0 it clears the board.
            while (Live(game).Count > left * 2)
            {
                FruitItemCell[] pair = Pair(game);
                if (pair == null)
                {
                    // The F2 branch goes straight back to the loop without comparing positions, so
                    // a reshuffle caused by F2 never counts toward the result.
                    Input.PressKey(KeyCode.F2);
                    game.Frames(2);
                    continue;
                }
                List<FruitItemCell> others = Live(game).Except(pair).ToList();
                List<Vector2> before = others.Select(t => t.CurrItemUI_Vec2).ToList();
                Take(game, pair);
                // Other tiles moving during a take means the game rearranged the board by itself.
                // SequenceEqual goes through Vector2.Equals, which compares components exactly,
                // not through the approximate ==.
                reshuffled |= !before.SequenceEqual(others.Select(t => t.CurrItemUI_Vec2));
            }
            return reshuffled;
        }

        private static Slider CountDown(Game game)
        {
            return game.Find("sli_CountDown").GetComponent<Slider>();
        }

        /// <summary>
        /// Lets game time run (0.1 s frames) until the countdown shows SECONDS; returns the sounds heard meanwhile.
        /// </summary>
        private static HashSet<string> WaitFor(Game game, float seconds)
        {
            HashSet<string> heard = new HashSet<string>();
            // Stops at the first frame where the slider value is at or below SECONDS. If it
            // already is, no frame runs here and only the Settle below runs.
            while (CountDown(game).value > seconds)
            {
                PlayerLoop.RunFrame(0.1f);
                // Sounds are sampled after each frame and gathered into the set, so the set holds
                // what was playing at some frame end.
                heard.UnionWith(game.Playing("Sound"));
            }
            // Settle runs at least five more 0.02 s frames, so the countdown can end a little
            // below SECONDS.
            game.Settle();
            return heard;
        }

        private static Game Enter(int seed)
        {
            Game game = new Game();
            game.Register();
            // Seeding after registration and just before entering makes the deal depend on this
            // seed alone, not on any random draws made earlier.
            UnityEngine.Random.InitState(seed);
            game.Click("btn_EnterGmae");
            game.Seconds(0.5f);
            return game;
        }

        /// <summary>
        /// Plays the round to its last pair, waits until the countdown shows SECONDS, takes the last pair.
        /// </summary>
        private static void WinAt(Game game, float seconds)
        {
            // Leaving one pair lets the unfinished round sit while the countdown runs down to
            // SECONDS. Taking that pair then ends the round with about that much time left, which
            // the star asserts rely on.
            Play(game, 1);
            WaitFor(game, seconds);
            Take(game, Pair(game));
            game.Settle();
            // Settling on both sides of the 2 s waits out any web request; game time stands still
            // while one is on the wire.
            game.Seconds(2);
            game.Settle();
        }

        private static int Stars(Game game)
        {
            // Counts how many of img_StarLv_0, _1 and _2 show an active img_Star child, giving 0
            // to 3.
            return Enumerable.Range(0, 3).Count(i => game.Shows("img_StarLv_" + i + "/img_Star"));
        }

        [Fact]
        public void EnteringDealsPairsOnARandomGridWithA120sCountdownAndF1RedealsAnUnlinkableDeal()
        {
            using (Game game = Enter(1))
            {
                List<FruitItemCell> tiles = Tiles(game);
                int width = tiles.Max(t => t.CurrCellPoint.x) + 1, height = tiles.Max(t => t.CurrCellPoint.y) + 1;
                Assert.InRange(width, 4, 8);
                Assert.Contains(height, new[] { 4, 6, 8 });
                // Every grid cell is taken and exactly width x height tiles are active and live.
                Assert.Equal(width * height, tiles.Select(t => t.CurrCellPoint).Distinct().Count());
                Assert.Equal(width * height, tiles.Count(t => t.gameObject.activeSelf && !t.IsEliminate));
                Assert.All(tiles.GroupBy(t => t.FruitName), g => Assert.True(g.Count() % 2 == 0, g.Key));
                Assert.Equal(120, CountDown(game).maxValue);
                // The range allows for the half second Enter runs and the settling frames after
                // its click.
                Assert.InRange(CountDown(game).value, 119, 120);
                Assert.True(Rules(tiles).CheckIsCanEliminate());

                // Seed 17676 first deals a 4 x 4 board with no linkable pair.
                UnityEngine.Random.InitState(17676);
                Input.PressKey(KeyCode.F1);
                List<bool> deals = new List<bool>();
                FruitItemCell first = tiles[0];
                for (int i = 0; i < 30; i++)
                {
                    game.Frames(1);
                    tiles = Tiles(game);
                    // A new deal shows as a different object at index 0 with every tile active
                    // again, so a half-laid board is not judged. Over the 30 frames exactly two
                    // deals must appear: the unlinkable one, then a linkable one the game dealt by
                    // itself.
                    if (tiles[0] != first && tiles.All(t => t.gameObject.activeSelf))
                    {
                        first = tiles[0];
                        deals.Add(Rules(tiles).CheckIsCanEliminate());
                    }
                }
                Assert.Equal(new[] { false, true }, deals);
            }
        }

        [Fact]
        public void ClickedTilesOfOneFruitOnAFreePathGoOthersAreDeselectedWithTheErrorSoundAndAStuckBoardIsReshuffled()
        {
            // Seed 5: a 5 x 4 board that gets stuck and reshuffles itself once played down.
            using (Game game = Enter(5))
            {
                // b is the first live tile of another fruit, so tapping it after a fails whatever
                // the path between them.
                FruitItemCell a = Live(game)[0], b = Live(game).First(t => t.FruitName != a.FruitName);
                Tap(a);
                Assert.True(a.IsSelected && a.transform.Find("btn_Select/img_Selected").gameObject.activeSelf);
                Tap(b);
                // The error sound is read right after the tap with no frame run in between.
                Assert.Contains("Audio/10001", game.Playing("Sound"));
                FruitItemCell[] blocked = Pair(game, false);
                Tap(blocked[0]);
                Tap(blocked[1]);
                Assert.Contains("Audio/10001", game.Playing("Sound"));
                game.Seconds(0.3f);
                // A failed pair clears the selection rather than keeping either tile, and nothing
                // is removed.
                Assert.All(new[] { a, b, blocked[0], blocked[1] }, t => Assert.False(t.IsSelected || t.IsEliminate));

                FruitItemCell[] pair = Pair(game);
                Tap(pair[0]);
                Tap(pair[1]);
                // A linked pair plays no error sound.
                Assert.DoesNotContain("Audio/10001", game.Playing("Sound"));
                FruitItemCell third = Live(game).Except(pair).First();
                // The third tile is tapped while the pair's removal is under way. Three frames
                // later the link line shows; by 0.6 s the pair is removed and inactive, the line
                // is gone, and the third tap has left no selection.
                Tap(third);
                game.Frames(3);
                Assert.True(game.Shows("tran_ItemCellGroup/EffectLine"));
                game.Seconds(0.6f);
                Assert.All(pair, t => Assert.True(t.IsEliminate && !t.gameObject.activeSelf));
                Assert.False(third.IsSelected || third.IsEliminate);
                Assert.False(game.Shows("tran_ItemCellGroup/EffectLine"));
                // With seed 5 the board sticks before one pair is left. Play returns true only
                // when a take moved other tiles, not after its own F2.
                Assert.True(Play(game, 1));
            }
        }

        [Fact]
        public void TheLastPairWinsWithStarsFromTheTimeLeftAndReceiveOrReturnStartsTheNextRound()
        {
            using (Game game = Enter(18))
            {
                // 60 s left gives three stars; further down, 20 s gives two and 19 s one. The
                // awards are 32, 23 and 14, a step of 9 per star.
                WinAt(game, 60);
                Assert.True(game.Shows("tran_GameSuccess/spine_Succ_level_2"));
                Assert.Equal(3, Stars(game));
                Assert.Equal("+32 金币", game.Text("txt_Award"));
                Assert.Equal("<size=40>Lv.</size>\n<b>2</b>", game.Text("txt_CheckPointLv"));
                // Gold already reads 32, the award of this win.
                Assert.Equal("32", game.Text("txt_Gold"));

                // Reseeding repeats the seed-18 deal, so WinAt plays the same board in every
                // round.
                UnityEngine.Random.InitState(18);
                game.Click("btn_ReceiveAward", 1);
                Assert.False(game.Shows("tran_GameSuccess"));
                // Receiving takes gold from 32 to 64, and the next round starts with every tile
                // live and no stars shown.
                Assert.Equal("64", game.Text("txt_Gold"));
                Assert.Equal(Tiles(game).Count, Live(game).Count);
                Assert.Equal(0, Stars(game));

                WinAt(game, 20);
                Assert.Equal(2, Stars(game));
                Assert.Equal("+23 金币", game.Text("txt_Award"));
                UnityEngine.Random.InitState(18);
                // Returning from the success panel also leaves a fresh round in the game form,
                // with every tile live.
                game.Click("tran_GameSuccess/btn_ReturnMain", 1);
                Assert.False(game.Shows("tran_GameSuccess"));
                Assert.Equal(Tiles(game).Count, Live(game).Count);

                WinAt(game, 19);
                Assert.Equal(1, Stars(game));
                Assert.Equal("+14 金币", game.Text("txt_Award"));
            }
        }

        [Fact]
        public void AtZeroTheFailPanelOffersOneVideoForThirtySecondsARoundARestartAndTheMenu()
        {
            using (Game game = Enter(18))
            {
                Assert.DoesNotContain("Audio/10002", WaitFor(game, 11));
                // Audio/10002 is absent while the countdown runs to 11 and heard on the way from
                // 11 to 10, so it starts in that last stretch.
                Assert.Contains("Audio/10002", WaitFor(game, 10));
                WaitFor(game, 0);
                Assert.True(game.Shows("tran_GameFail/btn_AddGameTimer"));
                game.Click("btn_AddGameTimer", 1);
                Assert.False(game.Shows("tran_GameFail"));
                // From 0 the button adds 30 s; after the 1 s the click waits, the countdown reads
                // between 29 and 30.
                Assert.InRange(CountDown(game).value, 29, 30);

                WaitFor(game, 0);
                Assert.True(game.Shows("tran_GameFail"));
                // The second time out the button is gone, so only one extra 30 s is offered per
                // round.
                Assert.False(game.Shows("btn_AddGameTimer"));
                game.Click("btn_AgainStart");
                Assert.False(game.Shows("tran_GameFail"));
                Assert.InRange(CountDown(game).value, 119, 120);
                Assert.Equal(Tiles(game).Count, Live(game).Count);

                WaitFor(game, 0);
                // Restarting resets the countdown to 120 and redeals, and the next time out offers
                // the button again, so the allowance is per round.
                Assert.True(game.Shows("tran_GameFail/btn_AddGameTimer"));
                game.Click("tran_GameFail/btn_ReturnMain");
                Assert.True(game.IsOpen(UIFormId.MainForm));
                Assert.False(game.IsOpen(UIFormId.GameForm));
            }
        }

        [Fact]
        public void PauseHoldsTheCountdownAndOffersContinueMaskReshuffleSwitchesAndTheMenuAndF2Reshuffles()
        {
            using (Game game = Enter(1))
            {
                SoundComponent sound = UnityGameFramework.Runtime.GameEntry.GetComponent<SoundComponent>();
                game.Click("btn_Pause");
                float left = CountDown(game).value;
                game.Seconds(2);
                // The value is read after the pause click's own 0.3 s and must be exactly equal 2
                // s later, so no countdown time passes while paused.
                Assert.Equal(left, CountDown(game).value);

                game.Click("btn_MusicSwitch");
                // The music switch mutes the Music group, swaps img_Kai for img_Guan and stores
                // the off state that GameUtility reads. The sound switch mutes both Sound and
                // UISound.
                Assert.True(sound.GetSoundGroup("Music").Mute && game.Shows("btn_MusicSwitch/img_Guan") && !game.Shows("btn_MusicSwitch/img_Kai"));
                Assert.False(GameUtility.GetMusicSwitch());
                game.Click("btn_SoundSwitch");
                Assert.True(sound.GetSoundGroup("Sound").Mute && sound.GetSoundGroup("UISound").Mute && game.Shows("btn_SoundSwitch/img_Guan"));
                Assert.False(GameUtility.GetSoundSwitch());
                game.Click("btn_MusicSwitch");
                game.Click("btn_SoundSwitch");
                // Clicking each switch again unmutes all three groups and stores both switches as
                // on.
                Assert.False(sound.GetSoundGroup("Music").Mute || sound.GetSoundGroup("Sound").Mute || sound.GetSoundGroup("UISound").Mute);
                Assert.True(GameUtility.GetMusicSwitch() && GameUtility.GetSoundSwitch());

                // Refresh reshuffles without closing the pause panel, since btn_Continue must
                // still be found afterwards.
                AssertReshuffles(game, () => game.Click("btn_Refresh"));
                game.Click("btn_Continue");
                Assert.False(game.Shows("tran_Pause"));
                game.Seconds(2);
                // Once continued, the countdown runs again.
                Assert.True(CountDown(game).value < left);

                game.Click("btn_Pause");
                game.Click("btn_Mask");
                // btn_Mask closes the pause panel as Continue does.
                Assert.False(game.Shows("tran_Pause"));
                AssertReshuffles(game, () => { Input.PressKey(KeyCode.F2); game.Frames(2); });

                game.Click("btn_Pause");
                game.Click("btn_Menu");
                Assert.True(game.IsOpen(UIFormId.MainForm));
                Assert.False(game.IsOpen(UIFormId.GameForm));
            }
        }

        private static void AssertReshuffles(Game game, Action action)
        {
            List<FruitItemCell> tiles = Tiles(game);
            List<Vector2> before = tiles.Select(t => t.CurrItemUI_Vec2).ToList();
            action();
            List<Vector2> after = tiles.Select(t => t.CurrItemUI_Vec2).ToList();
            Assert.NotEqual(before, after);
            // The same tile objects are read before and after. NotEqual proves at least one moved,
            // and matching both lists sorted by x then y proves the tiles only traded places among
            // the same positions. Both asserts compare through the exact Vector2.Equals.
            Assert.Equal(before.OrderBy(p => p.x).ThenBy(p => p.y), after.OrderBy(p => p.x).ThenBy(p => p.y));
        }
    }
}
