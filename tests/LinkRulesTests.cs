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
                    cell.Id = rows[y][x];
                    cell.RenderIndex = cells.Count;
                    cell.CurrItemUI_Vec2 = new Vector2(x * 120, -y * 120);
                    cell.IsEliminate = rows[y][x] == '.';
                    cells.Add(cell);
                }
            }
            return cells;
        }

        [Fact]
        public void NeighboursOfOneFruitLinkOthersDoNotAndABlockedLineDoesNot()
        {
            List<FruitItemCell> cells = Board("PPQ", "AXA", "RST");
            LianLianKanUtility utility = new LianLianKanUtility(3, 3, cells);

            Assert.True(utility.CheckIsEliminate(cells[0], cells[1]));
            Assert.False(utility.CheckIsEliminate(cells[1], cells[2]));
            Assert.False(utility.CheckIsEliminate(cells[3], cells[5]));

            cells[4].IsEliminate = true;
            Assert.True(utility.CheckIsEliminate(cells[3], cells[5]));
        }
    }
}
