/*
 * Exercises the tile-linking rules of LianLianKanUtility on small boards spelled out as strings.
 * Board turns each string into a row of FruitItemCell objects, Rules wraps the cells in a utility
 * sized by column count and row count, and Links checks the board's 'A' pair in both click orders
 * before returning the result. Each test builds a board, asks whether a pair links, then reads the
 * drawing flags and GetLinkPaths that the last check left behind. The final test seeds Unity's
 * random generator and samples level sizes.
 */
using UnityEngine;
using Xunit;

namespace ValneVio.Tests
{
    public class LinkRulesTests
    {
        /// <summary>
        /// A board of fruit names, one string a row; RenderIndex follows the rows as the game sorts them.
        /// </summary>
        private static List<FruitItemCell> Board(params string[] rows)
        {
            List<FruitItemCell> cells = new List<FruitItemCell>();
            for (int y = 0; y < rows.Length; y++)
            {
                for (int x = 0; x < rows[y].Length; x++)
                {
                    FruitItemCell cell = new GameObject("cell").AddComponent<FruitItemCell>();
                    cell.FruitName = rows[y][x].ToString();
                    // Id is set from the same character as FruitName, so cells with one letter
                    // share both values.
                    cell.Id = rows[y][x];
                    // RenderIndex is the row-major index, matching the cell's place in the list:
                    // on a 3-wide board, row 1 column 2 gets 5.
                    cell.RenderIndex = cells.Count;
                    // Cells sit 120 units apart, with x growing to the right and y going negative
                    // downward, so cell (2,1) lands at (240,-120); every path assertion below is
                    // in these units.
                    cell.CurrItemUI_Vec2 = new Vector2(x * 120, -y * 120);
                    // A '.' starts out eliminated, an empty square a path may cross; every other
                    // letter is a live tile.
                    cell.IsEliminate = rows[y][x] == '.';
                    cells.Add(cell);
                }
            }
            return cells;
        }

        [Fact]
        public void NeighboursOfOneFruitLinkOthersDoNotAndABlockedLineDoesNot()
        {
            // Cells 0 and 1 are adjacent P tiles and cells 1 and 2 differ; the A tiles at 3 and 5
            // sit on the middle row with X between them, and P, Q, R and T wall off the edges.
            List<FruitItemCell> cells = Board("PPQ", "AXA", "RST");
            LianLianKanUtility utility = new LianLianKanUtility(3, 3, cells);

            Assert.True(utility.CheckIsEliminate(cells[0], cells[1]));
            Assert.False(utility.CheckIsEliminate(cells[1], cells[2]));
            Assert.False(utility.CheckIsEliminate(cells[3], cells[5]));

            // Eliminating the X between them opens a straight line on the same utility, so each
            // check reads the cells' current state.
            cells[4].IsEliminate = true;
            Assert.True(utility.CheckIsEliminate(cells[3], cells[5]));
        }

        private static bool Links(LianLianKanUtility utility, List<FruitItemCell> cells)
        {
            // Takes the first two A cells and makes the reverse call first, so GetLinkPaths read
            // afterwards holds what the forward call left.
            List<FruitItemCell> pair = cells.Where(c => c.FruitName == "A").ToList();
            bool reverse = utility.CheckIsEliminate(pair[1], pair[0]);
            bool linked = utility.CheckIsEliminate(pair[0], pair[1]);
            // A link must not depend on which tile the player clicks first.
            Assert.True(linked == reverse, "click order changed the result");
            return linked;
        }

        private static LianLianKanUtility Rules(out List<FruitItemCell> cells, params string[] rows)
        {
            cells = Board(rows);
            // Width is the first row's length and height is the row count, so the four-row board
            // below becomes a 3 by 4 utility.
            return new LianLianKanUtility(rows[0].Length, rows.Length, cells);
        }

        [Fact]
        public void EachKindOfFreePathLinksWithItsDrawingFlags()
        {
            List<FruitItemCell> cells;
            // Two A tiles on one row with only empty squares between them link straight.
            LianLianKanUtility utility = Rules(out cells, "XXXX", "A..A", "XXXX");
            Assert.True(Links(utility, cells) && utility.IsDirectLinkPathEliminate);
            // The expected list holds the squares from x=120 to x=360 on row 1, followed by the
            // first A at (0,-120).
            Assert.Equal(new[] { new Vector2(120, -120), new Vector2(240, -120), new Vector2(360, -120), new Vector2(0, -120) }, utility.GetLinkPaths());
            // The same straight link runs down a column, with one empty square between the tiles.
            utility = Rules(out cells, "XXX", "XAX", "X.X", "XAX");
            Assert.True(Links(utility, cells) && utility.IsDirectLinkPathEliminate);

            // One turn, whichever corner is free and whichever tile is clicked first.
            utility = Rules(out cells, ".A.", "XXA", "XXX");
            // The A tiles are at (1,0) and (2,1); the corner (2,0) is empty and (1,1) is a tile,
            // so the only route turns once at (2,0) and none of the three special flags is set.
            Assert.True(Links(utility, cells));
            Assert.False(utility.IsDirectLinkPathEliminate || utility.IsOverBorderEliminate || utility.IsDoubleLineParallelEliminate);
            // The path runs from the first A through the corner to the second: (120,0), (240,0),
            // (240,-120).
            Assert.Equal(new[] { new Vector2(120, 0), new Vector2(240, 0), new Vector2(240, -120) }, utility.GetLinkPaths());
            utility = Rules(out cells, "A..", "XX.", "XXA");
            // Clicking cell 8 first makes the path start at (2,2), climb column 2 to the corner
            // (2,0) and run left to (0,0), because the other corner (0,2) is a tile.
            Assert.True(utility.CheckIsEliminate(cells[8], cells[0]));
            Assert.Equal(new[] { new Vector2(240, -240), new Vector2(240, -120), new Vector2(240, 0), new Vector2(120, 0), new Vector2(0, 0) }, utility.GetLinkPaths());
            // On this 4 by 5 board the A tiles are at (2,1) and (0,3); going left from (2,1) hits
            // a tile, so the link turns once at (2,3), below the first A.
            utility = Rules(out cells, "XXXX", ".XAX", ".X.X", "A..X", "XXXX");
            Assert.True(Links(utility, cells));

            // Around the board's edge on each side.
            foreach (string[] rows in new[] { new[] { "AXA", "XXX", "XXX" }, new[] { "XXX", "XXX", "AXA" }, new[] { "AXX", "XXX", "AXX" }, new[] { "XXA", "XXX", "XXA" } })
            {
                // Each board puts the pair on one edge with a tile between them, so the only route
                // leaves the board on that side and comes back in.
                utility = Rules(out cells, rows);
                Assert.True(Links(utility, cells) && utility.IsOverBorderEliminate, string.Join("/", rows));
            }
            // After the loop the utility holds the last 3 by 3 board, and the vectors are
            // (column,row): two points on row 2 give DOWN, two in column 2 give RIGHT, and two on
            // the middle row touch no edge and give UNKNOWN.
            Assert.Equal(DirEnum.DOWN, utility.GetBorderDir(new Vector2Int(0, 2), new Vector2Int(2, 2)));
            Assert.Equal(DirEnum.RIGHT, utility.GetBorderDir(new Vector2Int(2, 0), new Vector2Int(2, 2)));
            Assert.Equal(DirEnum.UNKNOWN, utility.GetBorderDir(new Vector2Int(0, 1), new Vector2Int(2, 1)));

            // Two turns through the middle.
            utility = Rules(out cells, "A.X", "X.X", "X.A");
            // The A tiles at (0,0) and (2,2) link through column 1 by going right, down two and
            // right, which is two turns with no special flag.
            Assert.True(Links(utility, cells));
            Assert.False(utility.IsDirectLinkPathEliminate || utility.IsOverBorderEliminate || utility.IsDoubleLineParallelEliminate);
            utility = Rules(out cells, "A.XX", "X.XX", "X..A");
            Assert.True(Links(utility, cells));
            // Distinct keeps each point once, in order, so the route checked in cells is (0,0),
            // (1,0), (1,1), (1,2), (2,2), (3,2).
            Assert.Equal(new[] { new Vector2(0, 0), new Vector2(120, 0), new Vector2(120, -120), new Vector2(120, -240), new Vector2(240, -240), new Vector2(360, -240) }, utility.GetLinkPaths().Distinct());

            // Parallel detours: inside the board and out past its edge.
            utility = Rules(out cells, "XA.", "XX.", "XA.");
            // The A tiles share column 1 with a tile between them; the empty column 2 lets the
            // path step right, run down and step back, so the detour direction is RIGHT.
            Assert.True(Links(utility, cells) && utility.IsDoubleLineParallelEliminate);
            Assert.Equal(DirEnum.RIGHT, utility.DoubleLineParallelDir);
            utility = Rules(out cells, "A..", "X.X", "XXA");
            // The only free route runs along the top row to (2,0), passes the right edge down to
            // row 2 and enters (2,2) from the right, so this detour is RIGHT as well.
            Assert.True(Links(utility, cells) && utility.IsDoubleLineParallelEliminate);
            Assert.Equal(DirEnum.RIGHT, utility.DoubleLineParallelDir);
        }

        [Fact]
        public void BlockedPathsPathsOfThreeTurnsAroundTheEdgeAndDifferentFruitsDoNotLink()
        {
            foreach (string[] rows in new[]
            {
                new[] { "XAX", "XXX", "XAX" },
                new[] { "XXXX", "AXXA", "XXXX" },
                new[] { "XXX", "AXX", "XXA" },
                new[] { "X.X", "A.X", "XXA" },
            })
            {
                List<FruitItemCell> cells;
                // Each board fences its A pair with tiles. A route either crosses a tile or needs
                // three turns, as in the second board's way out the left edge, over the top and
                // back in from the right. A failed check leaves no link path.
                LianLianKanUtility utility = Rules(out cells, rows);
                Assert.False(Links(utility, cells), string.Join("/", rows));
                Assert.Empty(utility.GetLinkPaths());
            }

            List<FruitItemCell> free;
            LianLianKanUtility open = Rules(out free, "A..", "...", "..B");
            // Every square between the two ends is empty, so only the names differ; renaming cell
            // 8 to A without touching its Id is enough to make the pair link.
            Assert.False(open.CheckIsEliminate(free[0], free[8]));
            free[8].FruitName = "A";
            Assert.True(open.CheckIsEliminate(free[0], free[8]));
        }

        [Fact]
        public void CheckIsCanEliminateLooksForAnyLinkedPairOfLiveTiles()
        {
            List<FruitItemCell> cells;
            // On this full 4 by 4 board every letter appears twice, yet no pair has a free route.
            Assert.False(Rules(out cells, "ABCD", "EFGH", "CDAB", "GHEF").CheckIsCanEliminate());

            // Only cell 5 at (1,1) and cell 10 at (2,2) share a name, and both corners between
            // them are tiles.
            LianLianKanUtility utility = Rules(out cells, "QRST", "UAVW", "YZAx", "bcde");
            Assert.False(utility.CheckIsCanEliminate());
            // Clearing cell 6 at (2,1) opens a one-turn corner, so the scan finds a pair, and it
            // leaves no link path behind.
            cells[6].IsEliminate = true;
            Assert.True(utility.CheckIsCanEliminate());
            Assert.Empty(utility.GetLinkPaths());
            // With both A tiles eliminated, no live pair is left.
            cells[5].IsEliminate = cells[10].IsEliminate = true;
            Assert.False(utility.CheckIsCanEliminate());
        }

        [Fact]
        public void ALevelIsFourToEightWideByFourSixOrEightHighWith120Seconds()
        {
            // Seeding Unity's generator makes the 300 draws repeat. Across them every width from 4
            // to 8 and every height of 4, 6 or 8 must appear, and the third value is always 120.
            UnityEngine.Random.InitState(3);
            List<int[]> ranks = Enumerable.Range(0, 300).Select(i => GameUtility.GetCurrCheckPointRanks()).ToList();
            Assert.Equal(new[] { 4, 5, 6, 7, 8 }, ranks.Select(r => r[0]).Distinct().OrderBy(n => n));
            Assert.Equal(new[] { 4, 6, 8 }, ranks.Select(r => r[1]).Distinct().OrderBy(n => n));
            Assert.All(ranks, r => Assert.Equal(120, r[2]));
        }
    }
}
