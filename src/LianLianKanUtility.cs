/*
 * Decides whether two matching fruit cells on a grid can be joined by a path of straight segments,
 * and builds that path as a list of UI positions. The constructor gives each FruitItemCell a grid
 * point taken from its RenderIndex and records the grid bounds. CheckIsEliminate stores the two
 * cells in FirstItemCell and LastItemCell, which every search helper reads. It then tries a
 * straight line, a one-turn route, a route along an outer edge, a two-turn route and a parallel
 * detour, in that order, and stops at the first that succeeds. The winning path goes into the
 * shared LinkPathPoint list, which GetLinkPaths exposes, and public flags record which kind of
 * route was used; CheckIsCanEliminate reuses the same check to ask whether any move is left.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityGameFramework.Runtime;
namespace ValneVio
{
    public class LianLianKanUtility
    {
        /// <summary>
        /// Every grid point the constructor generates, in the same order as the RenderIndex values.
        /// </summary>
        private List<Vector2Int> MapCellPoints = new List<Vector2Int>();
        /// <summary>
        /// The cells passed to the constructor; every lookup scans this list linearly, and
        /// eliminated cells stay in it but count as open space in CheckIsBlock.
        /// </summary>
        private List<FruitItemCell> FruitItemCellList = new List<FruitItemCell>();

        /// <summary>
        /// Result of the last search: the link path in UI coordinates. CheckIsEliminate clears it
        /// on every call.
        /// </summary>
        private List<Vector2> LinkPathPoint = new List<Vector2>();

        /// <summary>
        /// A fixed order for the loops that iterate directions directly (GetBorderDir, the parallel
        /// detour); the recursive searches instead step through DirEnum values by incrementing.
        /// </summary>
        private List<DirEnum> SearchDirs = new List<DirEnum> {
            DirEnum.UP,     DirEnum.DOWN,     DirEnum.LEFT,    DirEnum.RIGHT,
        };

        /// <summary>
        /// Counts cells along x: the constructor's inner loop advances x RowCount times per grid
        /// line.
        /// </summary>
        private int RowCount { get; set; }
        private int ColumnCount { get; set; }

        /// <summary>
        /// Inclusive grid bounds; the constructor leaves UpperLeftVec2 at (0,0) and LoweRightVec2
        /// at (rowCount−1, columnCount−1).
        /// </summary>
        private Vector2Int UpperLeftVec2 { get; set; }
        private Vector2Int LoweRightVec2 { get; set; }

        /// <summary>
        /// Set by CheckIsEliminate when the match used the route just outside an outer grid edge.
        /// </summary>
        public bool IsOverBorderEliminate { get; private set; }

        /// <summary>
        /// Set only for a straight-line match; one-turn and two-turn matches leave it false.
        /// </summary>
        public bool IsDirectLinkPathEliminate { get; private set; }

        /// <summary>
        /// Set when the match came from the parallel detour search; DoubleLineParallelDir then
        /// holds the direction both legs were walked in.
        /// </summary>
        public bool IsDoubleLineParallelEliminate { get; private set; }

        public DirEnum DoubleLineParallelDir { get; private set; }

        /// <summary>
        /// Both are assigned by CheckIsEliminate and must be set before CheckIsBlock or any search
        /// helper runs, because those read CurrCellPoint from them.
        /// </summary>
        private FruitItemCell FirstItemCell;                        //  将要消除的水果格子
        private FruitItemCell LastItemCell;                         //  将要消除的水果格子


        public List<Vector2> DoubleLineParallelDirectLinks { get; private set; }    //  双线平行链接点跳
        /// <summary>
        /// Sentinel far outside any grid: returned for an invalid direction and used by
        /// CheckVerticalIsDirectLink to detect that no step was taken.
        /// </summary>
        private Vector2Int DefaultPoint = new Vector2Int(-10000, -10000);           //  默认点位


        /// <summary>
        /// Builds the grid line by line: x advances in the inner loop and resets to 0 after each
        /// line, while y advances in the outer loop, so the cell with RenderIndex n gets point (n %
        /// rowCount, n / rowCount). For rowCount 4 and columnCount 3, index 5 becomes (1,1) and the
        /// lower-right bound becomes (3,2). Indices with no matching cell are skipped, and if
        /// either count is 0 both bounds stay (0,0).
        /// </summary>
        public LianLianKanUtility(int rowCount, int columnCount, List<FruitItemCell> fruitItemCells)
        {
            RowCount = rowCount;
            ColumnCount = columnCount;

            Vector2Int cellPoint = Vector2Int.zero;

            //  清空原数据
            MapCellPoints.Clear();
            FruitItemCellList.Clear();

            //  初始化六层 * 每层16格子的图层
            FruitItemCellList.AddRange(fruitItemCells);

            int renderIndex = 0;


            // Both bounds start at the first point (0,0); points only grow, so the minimum checks
            // below keep UpperLeftVec2 at (0,0).
            UpperLeftVec2 = cellPoint;
            LoweRightVec2 = cellPoint;

            for (int i = 0; i < ColumnCount; i++)
            {
                for (int j = 0; j < RowCount; j++)
                {
                    MapCellPoints.Add(cellPoint);  //  行

                    var fruitItemCell = GetFruitItem_UseLayer(renderIndex);

                    if (fruitItemCell != null)
                        fruitItemCell.SetMapPoint(cellPoint);

                    //  左上角
                    if (cellPoint.x <= UpperLeftVec2.x) UpperLeftVec2 = new Vector2Int(cellPoint.x, UpperLeftVec2.y);
                    if (cellPoint.y <= UpperLeftVec2.y) UpperLeftVec2 = new Vector2Int(UpperLeftVec2.x, cellPoint.y);

                    //  右下交
                    if (cellPoint.x >= LoweRightVec2.x) LoweRightVec2 = new Vector2Int(cellPoint.x, LoweRightVec2.y);
                    if (cellPoint.y >= LoweRightVec2.y) LoweRightVec2 = new Vector2Int(LoweRightVec2.x, cellPoint.y);

                    cellPoint.x += 1;

                    renderIndex++;
                }
                cellPoint.x = 0;
                cellPoint.y += 1;
            }
        }


        /// <summary>
        /// Linear search that returns the first cell with this RenderIndex, or null.
        /// </summary>
        private FruitItemCell GetFruitItem_UseLayer(int index)
        {
            foreach (var item in FruitItemCellList)
            {
                if (item.RenderIndex == index)
                    return item;
            }

            return null;
        }

        /// <summary>
        /// Returns the first cell at this grid point, eliminated or not, or null when none is
        /// there, as for points outside the grid.
        /// </summary>
        private FruitItemCell GetFruitItem_UseCellPoint(Vector2Int cellPoint)
        {
            foreach (var item in FruitItemCellList)
            {
                if (item.CurrCellPoint == cellPoint)
                    return item;
            }
            return null;
        }


        /// <summary>
        /// 检查节点是否超出可搜索边界
        /// </summary>
        private bool CheckIsOverborder(Vector2Int cellPoint)
        {
            // Bounds are inclusive, so points on the first and last lines are inside, while one
            // step beyond, for example y = −1, is over the border.
            if (cellPoint.x < UpperLeftVec2.x || cellPoint.x > LoweRightVec2.x)
                return true;

            if (cellPoint.y > LoweRightVec2.y || cellPoint.y < UpperLeftVec2.y)
                return true;

            return false;
        }


        /// <summary>
        /// 检查节点是否能通行
        /// </summary>
        private bool CheckIsBlock(Vector2Int cellPoint)
        {
            //  终点节点
            if (cellPoint == LastItemCell.CurrCellPoint)
                return false;

            //  搜寻终点节点
            if (cellPoint == FirstItemCell.CurrCellPoint)
                return false;

            // The two selected cells never block, so paths may start and end on them. Any other
            // point blocks only if a cell that is not eliminated sits there; empty points and
            // points outside the grid are open.
            foreach (FruitItemCell item in FruitItemCellList)
            {
                if (item.CurrCellPoint == cellPoint && !item.IsEliminate)
                    return true;
            }
            return false;
        }


        /// <summary>
        /// 搜索格子计算 - 获得下一个搜寻格子
        /// </summary>
        private Vector2Int GetNextSearchPoint(Vector2Int cellPoint, DirEnum dirEnum)
        {
            // Values other than the four real directions log an error and return DefaultPoint,
            // which lies outside the bounds.
            if (dirEnum == DirEnum.UNKNOWN || dirEnum == DirEnum.COUNT)
            {
                Log.Error("ERROR: 获取下一个搜索点失败！");
                return DefaultPoint;
            }


            Vector2Int nextSearchPoint = cellPoint;
            switch (dirEnum)
            {
                // UP lowers y and DOWN raises it, so row 0 is the top line; LEFT and RIGHT change
                // x by one.
                case DirEnum.UP: nextSearchPoint = new Vector2Int(nextSearchPoint.x, nextSearchPoint.y - 1); break;
                case DirEnum.DOWN: nextSearchPoint = new Vector2Int(nextSearchPoint.x, nextSearchPoint.y + 1); break;
                case DirEnum.LEFT: nextSearchPoint = new Vector2Int(nextSearchPoint.x - 1, nextSearchPoint.y); break;
                case DirEnum.RIGHT: nextSearchPoint = new Vector2Int(nextSearchPoint.x + 1, nextSearchPoint.y); break;
            }

            return nextSearchPoint;
        }


        /// <summary>
        /// 搜索格子计算 -  获得反向搜索方向
        /// </summary> 
        private DirEnum GetReverseSearchDir(DirEnum dirEnum)
        {
            switch (dirEnum)
            {
                case DirEnum.UP: return DirEnum.DOWN;
                case DirEnum.DOWN: return DirEnum.UP;
                case DirEnum.LEFT: return DirEnum.RIGHT;
                case DirEnum.RIGHT: return DirEnum.LEFT;
                // Anything other than the four directions maps to UNKNOWN.
                default: return DirEnum.UNKNOWN;
            }
        }

        /// <summary>
        /// 获取边界方向
        /// </summary> 
        public DirEnum GetBorderDir(Vector2Int startCellPoint, Vector2Int endCellPoint)
        {
            //  该格子点的边界方向
            DirEnum dirEnum = DirEnum.UNKNOWN;
            // Directions are checked in SearchDirs order, and once dirEnum is set the remaining
            // iterations are skipped, so the first match wins. A match needs both points on one
            // line and that line to be the grid edge on that side; in a one-line grid both UP and
            // DOWN hold and UP wins. Only startCellPoint is compared with the bound, because
            // sharing its line puts endCellPoint on the same edge.
            foreach (var item in SearchDirs)
            {
                if (dirEnum != DirEnum.UNKNOWN) continue;
                switch (item)
                {
                    //  上
                    case DirEnum.UP:
                        // continue here moves on to the next direction of the foreach; it does not
                        // just leave the switch.
                        if (startCellPoint.y != endCellPoint.y) continue;
                        if (startCellPoint.y != UpperLeftVec2.y) continue;

                        dirEnum = DirEnum.UP;
                        break;

                    //  下
                    case DirEnum.DOWN:
                        if (startCellPoint.y != endCellPoint.y) continue;
                        if (startCellPoint.y != LoweRightVec2.y) continue;

                        dirEnum = DirEnum.DOWN;
                        break;

                    //  左
                    case DirEnum.LEFT:
                        if (startCellPoint.x != endCellPoint.x) continue;
                        if (startCellPoint.x != UpperLeftVec2.x) continue;

                        dirEnum = DirEnum.LEFT;
                        break;

                    //  右
                    case DirEnum.RIGHT:
                        if (startCellPoint.x != endCellPoint.x) continue;
                        if (startCellPoint.x != LoweRightVec2.x) continue;
                        dirEnum = DirEnum.RIGHT;
                        break;
                }
            }
            return dirEnum;
        }

        /// <summary>
        /// Maps each UI point back to a grid point by taking the cell within 0.1 units of it. The
        /// last matching cell wins, and a point with no match stays (0,0). Same y gives LEFT when x
        /// falls and RIGHT otherwise, including equal points; same x gives DOWN when y falls and UP
        /// otherwise; anything else gives UNKNOWN.
        /// </summary>
        public DirEnum GetLinkLineDir(Vector2 previousPoint, Vector2 nextPoint)
        {
            Vector2Int previousCeilPoint = Vector2Int.zero;
            Vector2Int nextCeilPoint = Vector2Int.zero;


            foreach (var item in FruitItemCellList)
            {
                if (Vector2.Distance(item.CurrItemUI_Vec2, previousPoint) <= 0.1f)
                    previousCeilPoint = item.CurrCellPoint;

                if (Vector2.Distance(item.CurrItemUI_Vec2, nextPoint) <= 0.1f)
                    nextCeilPoint = item.CurrCellPoint;
            }


            // 同行 - 左右
            if (previousCeilPoint.y == nextCeilPoint.y)
            {
                if (previousCeilPoint.x > nextCeilPoint.x)
                    return DirEnum.LEFT;
                else
                    return DirEnum.RIGHT;
            }
            //  同列 - 上下
            else if (previousCeilPoint.x == nextCeilPoint.x)
            {
                if (previousCeilPoint.y > nextCeilPoint.y)
                    return DirEnum.DOWN;
                else
                    return DirEnum.UP;
            }

            return DirEnum.UNKNOWN;
        }



        /// <summary>
        /// 连接格子连线转换为UI所用转换点
        /// </summary>
        /// <param name="linkPathPoints"></param>
        /// <param name="isClearLinkPath">是否会清空已有的格子连接点</param>
        private void ConversionLinkUIPath(List<Vector2Int> linkPathPoints, bool isClearLinkPath = true)
        {
            if (linkPathPoints.Count < 0)
                return;

            // With isClearLinkPath false the points are appended, which lets
            // IsSufficeTurningOnePoint add its last leg after the cells it has already stored.
            if (isClearLinkPath)
                LinkPathPoint.Clear();


            foreach (var item in linkPathPoints)
            {
                // A point with a cell maps to that cell's UI position. A point without one is
                // placed 120 units outward from the adjacent grid cell, and only the four lines
                // just outside the bounds are handled; any other empty point adds nothing.
                FruitItemCell fruitItemCell = GetFruitItem_UseCellPoint(item);


                if (fruitItemCell != null)
                {
                    LinkPathPoint.Add(fruitItemCell.CurrItemUI_Vec2);
                }
                else
                {
                    //  边界格子
                    if (item.y == -1)
                    {
                        FruitItemCell borderItemCell = GetFruitItem_UseCellPoint(new Vector2Int(item.x, item.y + 1));
                        Vector2 borderUI_Pos = borderItemCell.CurrItemUI_Vec2;
                        LinkPathPoint.Add(new Vector2(borderUI_Pos.x, borderUI_Pos.y + 120));         //   顶部
                    }
                    else if (item.y == LoweRightVec2.y + 1)
                    {
                        FruitItemCell borderItemCell = GetFruitItem_UseCellPoint(new Vector2Int(item.x, item.y - 1));
                        Vector2 borderUI_Pos = borderItemCell.CurrItemUI_Vec2;
                        LinkPathPoint.Add(new Vector2(borderUI_Pos.x, borderUI_Pos.y - 120));
                    }
                    else if (item.x == -1)
                    {
                        FruitItemCell borderItemCell = GetFruitItem_UseCellPoint(new Vector2Int(item.x + 1, item.y));
                        Vector2 borderUI_Pos = borderItemCell.CurrItemUI_Vec2;
                        LinkPathPoint.Add(new Vector2(borderUI_Pos.x - 120, borderUI_Pos.y));
                    }
                    else if (item.x == LoweRightVec2.x + 1)
                    {
                        FruitItemCell borderItemCell = GetFruitItem_UseCellPoint(new Vector2Int(item.x - 1, item.y));
                        Vector2 borderUI_Pos = borderItemCell.CurrItemUI_Vec2;
                        LinkPathPoint.Add(new Vector2(borderUI_Pos.x + 120, borderUI_Pos.y));
                    }
                }
            }
        }

        /// <summary>
        /// 两点直线 - 在中间区域能否直接相连
        /// </summary> 
        private List<Vector2Int> DirectConnent(Vector2Int startPoint, Vector2Int endPoint, bool isOverBorder = false)
        {
            // Returns every point from startPoint to endPoint inclusive along a shared row or
            // column. It returns an empty list when the points share neither, or when a point
            // between them blocks; the selected cells never block, so the two ends pass. With
            // isOverBorder true, blocking is ignored and the full line is returned, and equal
            // points give a one-point list.
            List<Vector2Int> relayPoint = new List<Vector2Int>();

            if (startPoint.y == endPoint.y)
            {
                if (startPoint.x > endPoint.x)
                {
                    // Walks from start down to end. For example, start x=5 and end x=2 yields
                    // x=5,4,3,2.
                    for (int i = 0; i <= startPoint.x - endPoint.x; i++)
                    {
                        Vector2Int directConnentCellPoint = new Vector2Int(startPoint.x - i, startPoint.y);
                        if (CheckIsBlock(directConnentCellPoint) && !isOverBorder)
                        {
                            relayPoint.Clear();
                            return relayPoint;
                        }
                        else
                        {
                            relayPoint.Add(directConnentCellPoint);
                        }
                    }
                }
                else
                {
                    // Ascending case: start x=2 and end x=5 give x=2, 3, 4, 5.
                    for (int i = 0; i <= endPoint.x - startPoint.x; i++)
                    {
                        Vector2Int directConnentCellPoint = new Vector2Int(startPoint.x + i, startPoint.y);
                        if (CheckIsBlock(directConnentCellPoint) && !isOverBorder)
                        {
                            relayPoint.Clear();
                            return relayPoint;
                        }
                        else
                        {
                            relayPoint.Add(directConnentCellPoint);
                        }
                    }
                }
            }
            else if (startPoint.x == endPoint.x)
            {
                // The same walk along a column, with y changing by one per step.
                if (startPoint.y > endPoint.y)
                {
                    for (int i = 0; i <= startPoint.y - endPoint.y; i++)
                    {
                        Vector2Int directConnentCellPoint = new Vector2Int(startPoint.x, startPoint.y - i);
                        if (CheckIsBlock(directConnentCellPoint) && !isOverBorder)
                        {
                            relayPoint.Clear();
                            return relayPoint;
                        }
                        else
                        {
                            relayPoint.Add(directConnentCellPoint);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i <= endPoint.y - startPoint.y; i++)
                    {
                        Vector2Int directConnentCellPoint = new Vector2Int(startPoint.x, startPoint.y + i);
                        if (CheckIsBlock(directConnentCellPoint) && !isOverBorder)
                        {
                            relayPoint.Clear();
                            return relayPoint;
                        }
                        else
                        {
                            relayPoint.Add(directConnentCellPoint);
                        }
                    }
                }
            }

            return relayPoint;
        }

        /// <summary>
        /// 1 目标 0转折点 - 是否满足 - 直接消除
        /// 将path点串联
        /// </summary>
        /// <param name="searchDir"></param>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        private void IsSufficeDirectEliminate(Vector2Int startPoint, Vector2Int endPoint, List<Vector2Int> mapPointPaths, DirEnum searchDir = DirEnum.UNKNOWN)
        {
            // Recursive straight-line search. Each direction is reached by adding 1 to the enum,
            // starting from UNKNOWN, and every call walks one cell from the first cell. A blocked
            // or out-of-bounds step clears the path and restarts from FirstItemCell with the next
            // direction, and reaching COUNT ends with an empty list and an error log. On success
            // the list holds each cell after the start up to and including endPoint.
            if (searchDir == DirEnum.COUNT)
            {
                mapPointPaths.Clear();
                Log.Error("ERROR: 相邻相同格子/直线链接格子 - 直接消除 ");
                return;
            }

            if (searchDir == DirEnum.UNKNOWN)
            {
                //  从上往下搜索
                searchDir += 1;
                mapPointPaths.Clear();
                IsSufficeDirectEliminate(startPoint, endPoint, mapPointPaths, searchDir);
                return;
            }

            Vector2Int nextPoint = GetNextSearchPoint(startPoint, searchDir);

            // 障碍格子
            if (CheckIsBlock(nextPoint))
            {
                // Restarts use FirstItemCell.CurrCellPoint rather than the current point, so every
                // direction begins again at the first cell.
                searchDir += 1;
                mapPointPaths.Clear();
                IsSufficeDirectEliminate(FirstItemCell.CurrCellPoint, endPoint, mapPointPaths, searchDir);
                return;
            }

            //  超出可消除边界
            if (CheckIsOverborder(nextPoint))
            {
                searchDir += 1;
                mapPointPaths.Clear();
                IsSufficeDirectEliminate(FirstItemCell.CurrCellPoint, endPoint, mapPointPaths, searchDir);
                return;
            }

            // endPoint is LastItemCell's point, which CheckIsBlock treats as open, so the walk can
            // land on it. Example: first (1,1) and last (1,4) with (1,2) and (1,3) empty; going
            // DOWN, the path becomes (1,2), (1,3), (1,4).
            if (nextPoint == endPoint)
            {
                mapPointPaths.Add(nextPoint);
                //  消除
                return;
            }
            else
            {
                mapPointPaths.Add(nextPoint);
                // Every step is a new recursive call, so the call depth grows with the distance
                // walked.
                IsSufficeDirectEliminate(nextPoint, endPoint, mapPointPaths, searchDir);
            }
        }


        /// <summary>
        /// 1 目标（过边界 - 目标格子边界相连）0 路径点
        /// </summary>
        private bool IsSufficeOverBorderEliminate(List<Vector2Int> mapPointPaths)
        {
            // Succeeds whenever both cells lie on the same outer edge line, with no check of the
            // cells between them, since the route runs just outside the grid. For (1,0) and (4,0)
            // on the top row, DirectConnent with isOverBorder true gives (1,0) through (4,0). The
            // UI path is then the first cell, those four positions each raised 120 units, and the
            // last cell.
            Vector2Int startCellPoint = FirstItemCell.CurrCellPoint;
            Vector2Int endCellPoint = LastItemCell.CurrCellPoint;

            mapPointPaths.Clear();

            //  获取该格子点的边界方向
            DirEnum dirEnum = GetBorderDir(startCellPoint, endCellPoint);

            //  不在搜索边界范围之内直接返回
            if (dirEnum == DirEnum.UNKNOWN)
                return false;

            mapPointPaths.AddRange(DirectConnent(startCellPoint, endCellPoint, true));

            //  将出发点交局连线表
            LinkPathPoint.Add(FirstItemCell.CurrItemUI_Vec2);

            //  目前计算格子连线
            foreach (var mapPointPath in mapPointPaths)
            {
                var itemCell = GetFruitItem_UseCellPoint(mapPointPath);
                var itemUIPos = itemCell.CurrItemUI_Vec2;

                switch (dirEnum)
                {
                    case DirEnum.UP: LinkPathPoint.Add(new Vector2(itemUIPos.x, itemUIPos.y + 120)); break;
                    case DirEnum.DOWN: LinkPathPoint.Add(new Vector2(itemUIPos.x, itemUIPos.y - 120)); break;
                    case DirEnum.LEFT: LinkPathPoint.Add(new Vector2(itemUIPos.x - 120, itemUIPos.y)); break;
                    case DirEnum.RIGHT: LinkPathPoint.Add(new Vector2(itemUIPos.x + 120, itemUIPos.y)); break;
                }
            }

            LinkPathPoint.Add(LastItemCell.CurrItemUI_Vec2);

            return true;
        }

        /// <summary>
        /// 1 目标节点 0 路径点
        /// </summary> 
        private bool IsSufficeParallelDirectEliminate()
        {
            // Logs each SearchDirs direction in which the neighbours of both selected cells are
            // open, then returns false.
            Vector2Int startCellPoint = FirstItemCell.CurrCellPoint;
            Vector2Int endCellPoint = LastItemCell.CurrCellPoint;

            //  四个方向搜索，都避开障碍物的情况下才可以
            foreach (var searchDir in SearchDirs)
            {
                Vector2Int nextStartPoint = GetNextSearchPoint(startCellPoint, searchDir);
                Vector2Int nextEndPoint = GetNextSearchPoint(endCellPoint, searchDir);

                if (CheckIsBlock(nextStartPoint) || CheckIsBlock(nextEndPoint))
                    continue;

                Log.Info($"并向搜索方向: {searchDir.ToString()}  {nextStartPoint.ToString()}   {nextEndPoint.ToString()}");
            }
            return false;
        }


        /// <summary>
        /// 2转折点 （反向搜索路径）
        /// </summary>
        private void DoubleLineSearchPath_Reverse(Vector2Int startPoint, Vector2Int endPoint, DirEnum searchDir = DirEnum.UNKNOWN)
        {
            // Two-turn search. For each direction, reached by incrementing the enum from UNKNOWN,
            // the first corner moves i cells from the start, and the second corner is found by
            // moving back from endPoint; the route is start, first corner, second corner, end. A
            // blocked first corner abandons that direction, and running out of i values moves to
            // the next direction. At COUNT the shared path is cleared and an error is logged.
            if (searchDir == DirEnum.COUNT)
            {
                LinkPathPoint.Clear();
                Log.Error("ERROR: 【双线反向搜索路径 - 2 转折点直接消除】搜索失败! ");
                return;
            }

            if (searchDir == DirEnum.UNKNOWN)
            {
                //  从上往下搜索
                searchDir += 1;

                DoubleLineSearchPath_Reverse(startPoint, endPoint, searchDir);
                return;
            }


            //  障碍格子
            if (CheckIsBlock(startPoint))
            {
                searchDir += 1;

                DoubleLineSearchPath_Reverse(FirstItemCell.CurrCellPoint, endPoint, searchDir);

                return;
            }

            //  超出可消除边界
            if (CheckIsOverborder(startPoint))
            {
                searchDir += 1;

                DoubleLineSearchPath_Reverse(FirstItemCell.CurrCellPoint, endPoint, searchDir);

                return;
            }


            // The truncated Euclidean distance caps how far the first corner may go. Start (0,2)
            // and end (3,0) give √13 ≈ 3.6, so i runs from 1 to 2; adjacent cells (distance 1) try
            // no corner at all.
            int distanceSearchLength = (int)Vector2Int.Distance(startPoint, endPoint);


            List<Vector2Int> needConnentPoint = new List<Vector2Int>();

            //  搜索起始点到终点的距离坐标
            for (int i = 1; i < distanceSearchLength; i++)
            {
                Vector2Int firstSearchPoint = GetDoubleLineNextSearchPoint(startPoint, searchDir, i);
                // The second corner lies on the target's line, level with the first corner when
                // that corner is between the two cells.
                int secondInterval = (searchDir == DirEnum.UP || searchDir == DirEnum.DOWN) ? Mathf.Abs(endPoint.y - firstSearchPoint.y) : Mathf.Abs(endPoint.x - firstSearchPoint.x);
                // Example: start (0,2), end (3,0), direction UP, i=1. The first corner is (0,1),
                // the interval is |0−1| = 1, and the second corner is the end moved 1 DOWN, (3,1).
                // The legs (0,1)→(3,1) and (3,1)→(3,0) are then checked.
                Vector2Int secondSearchPoint = GetDoubleLineNextSearchPoint(endPoint, GetReverseSearchDir(searchDir), secondInterval);


                //  障碍格子
                if (CheckIsBlock(firstSearchPoint))
                {
                    searchDir += 1;

                    DoubleLineSearchPath_Reverse(FirstItemCell.CurrCellPoint, endPoint, searchDir);

                    return;
                }

                // Collects each first-corner candidate tried so far; together they form the first
                // leg from the start to the current corner.
                needConnentPoint.Add(firstSearchPoint);

                // Both legs use the blocking form of DirectConnent, so each comes back empty if an
                // occupied cell lies on it or if its two points are not on one line.
                var linkPoint_2 = DirectConnent(firstSearchPoint, secondSearchPoint);
                var linkPoint_3 = DirectConnent(secondSearchPoint, endPoint);

                if (linkPoint_2.Count > 0 && linkPoint_3.Count > 0)
                {
                    // Final list: first cell, first leg, second and third legs, last cell.
                    // ConversionLinkUIPath replaces LinkPathPoint with it.
                    needConnentPoint.Insert(0, FirstItemCell.CurrCellPoint);
                    needConnentPoint.AddRange(linkPoint_2);
                    needConnentPoint.AddRange(linkPoint_3);
                    needConnentPoint.Add(LastItemCell.CurrCellPoint);

                    ConversionLinkUIPath(needConnentPoint);

                    Log.Info("【双线反向搜索路径 - 2 转折点直接消除】 成功");

                    return;
                }
            }

            searchDir += 1;

            DoubleLineSearchPath_Reverse(FirstItemCell.CurrCellPoint, endPoint, searchDir);
        }



        /// <summary>
        /// 搜索格子计算 - 根据搜寻方向 并且根据间隔获得下一个搜寻格子
        /// </summary>
        private Vector2Int GetDoubleLineNextSearchPoint(Vector2Int cellPoint, DirEnum searchDir, int interval)
        {
            // Moves interval cells at once; an interval of 0, or a direction outside the four,
            // returns the point unchanged.
            switch (searchDir)
            {
                case DirEnum.UP: cellPoint = new Vector2Int(cellPoint.x, cellPoint.y - interval); break;
                case DirEnum.DOWN: cellPoint = new Vector2Int(cellPoint.x, cellPoint.y + interval); break;
                case DirEnum.LEFT: cellPoint = new Vector2Int(cellPoint.x - interval, cellPoint.y); break;
                case DirEnum.RIGHT: cellPoint = new Vector2Int(cellPoint.x + interval, cellPoint.y); break;
            }

            return cellPoint;
        }



        private bool DoubleLineParallelSearchPath(Vector2Int startPoint, Vector2Int endPoint)
        {
            // Tries the directions in SearchDirs order and stops at the first detour that links.
            foreach (var searchDir in SearchDirs)
            {
                if (CheckVerticalIsDirectLink(startPoint, endPoint, searchDir))
                    return true;
            }
            return false;
        }



        /// <summary>
        /// 获取 平行 间隔 的点是否可以直接链接
        /// </summary>
        /// <param name="startPoint">起点</param>
        /// <param name="endPoint">终点</param>
        /// <param name="searchDir">平行搜索方向</param>
        private bool CheckVerticalIsDirectLink(Vector2Int startPoint, Vector2Int endPoint, DirEnum searchDir)
        {
            //  平行直接相连的点
            Vector2Int directStartPoint = DefaultPoint;
            // Detour with two parallel legs in searchDir, joined by a cross line. The cell further
            // back along searchDir first walks searchDis cells forward until it is level with the
            // other cell. CheckIsDirectLink then moves both together until the line between them
            // is clear. Cells already level skip the walk and go straight to CheckIsDirectLink.
            Vector2Int directEndPoint = DefaultPoint;

            //  链接两格距离
            Vector2Int linkLength = startPoint - endPoint;

            int searchDis = 0;

            switch (searchDir)
            {
                //  上 
                case DirEnum.UP:
                    // For UP, the cell with the larger y becomes startPoint, so its walk toward
                    // smaller y reaches the other cell's row; the other cases mirror this.
                    if (startPoint.y < endPoint.y)
                    {
                        Vector2Int switchPoint = startPoint;
                        startPoint = endPoint;
                        endPoint = switchPoint;
                    }
                    else if (startPoint.y == endPoint.y)
                    {
                        //  查询是否刚好在顶端边界是可以直接相连
                        if (CheckIsDirectLink(startPoint, endPoint, searchDir))
                            return true;
                    }
                    searchDis = Mathf.Abs(linkLength.y);
                    break;

                //  下
                case DirEnum.DOWN:
                    if (startPoint.y > endPoint.y)
                    {
                        Vector2Int switchPoint = startPoint;
                        startPoint = endPoint;
                        endPoint = switchPoint;
                    }
                    else if (startPoint.y == endPoint.y)
                    {
                        //  查询是否刚好在边界是可以直接相连
                        if (CheckIsDirectLink(startPoint, endPoint, searchDir))
                            return true;
                    }

                    searchDis = Mathf.Abs(linkLength.y);
                    break;

                //  左
                case DirEnum.LEFT:
                    if (startPoint.x < endPoint.x)
                    {
                        Vector2Int switchPoint = startPoint;
                        startPoint = endPoint;
                        endPoint = switchPoint;
                    }
                    else if (startPoint.x == endPoint.x)
                    {
                        //  查询是否刚好在边界是可以直接相连
                        if (CheckIsDirectLink(startPoint, endPoint, searchDir))
                            return true;
                    }
                    searchDis = Mathf.Abs(linkLength.x);
                    break;

                //  右
                case DirEnum.RIGHT:
                    if (startPoint.x > endPoint.x)
                    {
                        Vector2Int switchPoint = startPoint;
                        startPoint = endPoint;
                        endPoint = switchPoint;
                    }
                    else if (startPoint.x == endPoint.x)
                    {
                        //  查询是否刚好在边界是可以直接相连
                        if (CheckIsDirectLink(startPoint, endPoint, searchDir))
                            return true;
                    }

                    searchDis = Mathf.Abs(linkLength.x);
                    break;
            }


            List<Vector2Int> firstLinkPath = new List<Vector2Int>();

            // Example: UP with start (1,4) and end (3,2) gives searchDis 2. The walk visits (1,3)
            // and then (1,2), so CheckIsDirectLink starts from (1,2) and (3,2).
            for (int i = 1; i <= searchDis; i++)
            {
                //  查询下个点的Dir
                Vector2Int nextLinkPoint = GetDoubleLineNextSearchPoint(startPoint, searchDir, i);
                // Any occupied cell on the walk ends this direction at once.
                if (CheckIsBlock(nextLinkPoint))
                {
                    return false;
                }
                else
                {
                    directStartPoint = nextLinkPoint;
                    directEndPoint = endPoint;

                    //  起点能直接链接到这点
                    firstLinkPath.Add(nextLinkPoint);
                }
            }

            // DefaultPoint remains only when no step was taken, that is, when searchDis was 0
            // after a failed same-line check.
            if (directStartPoint == DefaultPoint || directEndPoint == DefaultPoint)
                return false;


            if (CheckIsDirectLink(directStartPoint, directEndPoint, searchDir, firstLinkPath))
                return true;

            return false;
        }

        /// <summary>
        /// 检测是否可以直接连通
        /// <param name="firstLinkPath">起点到直接点可以连通的格子点</param>
        /// </summary>
        private bool CheckIsDirectLink(Vector2Int startPoint, Vector2Int endPoint, DirEnum searchDir, List<Vector2Int> _firstLinkPath = null)
        {
            //  设置最大距离 
            int maxDis = 15;

            // Moves both points one cell per step in searchDir, for at most 15 steps, recording
            // the points left behind. After each step it tests the straight line joining the two
            // new points. The line is clear when no cell on it is uneliminated, so a line just
            // beyond the grid edge, having no cells, always counts as clear. If either moved point
            // is blocked, the search fails. The caller's list is copied, not modified.
            List<Vector2Int> firstLinkPath = new List<Vector2Int>();
            if (_firstLinkPath != null)
                firstLinkPath.AddRange(_firstLinkPath);

            List<Vector2Int> secondLinkPath = new List<Vector2Int>();

            for (int i = 0; i < maxDis; i++)
            {
                //  查询下个点的
                Vector2Int nextLinkPoint_1 = GetNextSearchPoint(startPoint, searchDir);
                Vector2Int nextLinkPoint_2 = GetNextSearchPoint(endPoint, searchDir);

                firstLinkPath.Add(startPoint);
                secondLinkPath.Add(endPoint);

                if (CheckIsBlock(nextLinkPoint_1) || CheckIsBlock(nextLinkPoint_2))
                {
                    return false;
                }

                //  重置数据 1 2
                startPoint = nextLinkPoint_1;
                endPoint = nextLinkPoint_2;

                //  链接两点
                var connectPoint = DirectConnent(nextLinkPoint_1, nextLinkPoint_2, true);

                if (connectPoint.Count > 0)
                {
                    bool isHasBlock = false;
                    // isHasBlock becomes true at the first uneliminated cell and then stays true.
                    // Unlike CheckIsBlock, this check does not exempt the selected cells.
                    foreach (var item in connectPoint)
                    {
                        if (!isHasBlock)
                        {
                            var itemCell = GetFruitItem_UseCellPoint(item);
                            if (itemCell == null)
                                isHasBlock = false;
                            else
                                isHasBlock = !itemCell.IsEliminate;
                        }
                    }

                    if (connectPoint.Count > 0 && !isHasBlock)
                    {
                        //  能可以相连
                        List<Vector2Int> linkPoints = new List<Vector2Int>();

                        // Path order: first cell, the points walked on the start side, the points
                        // walked on the end side, then the last cell.
                        linkPoints.Add(FirstItemCell.CurrCellPoint);

                        linkPoints.AddRange(firstLinkPath);
                        linkPoints.AddRange(secondLinkPath);

                        linkPoints.Add(LastItemCell.CurrCellPoint);

                        // Exposed through DoubleLineParallelDir alongside the success flag.
                        DoubleLineParallelDir = searchDir;

                        ConversionLinkUIPath(linkPoints);


                        return true;
                    }
                }
            }

            return false;
        }



        /// <summary>
        /// 1转折点消除(拐点)
        /// (起搜点 - 以排除搜寻过的相同点
        /// </summary>
        private void IsSufficeTurningOnePoint(Vector2Int startPoint, Vector2Int endPoint, DirEnum searchDir = DirEnum.UNKNOWN)
        {
            // One-turn search. From the first cell it walks in one direction, storing each cell's
            // UI position, until it reaches a point that shares a row or column with the end. That
            // point is the turn, and the straight leg from it to the end is appended. A blocked or
            // out-of-bounds step, or a blocked final leg, clears the path and restarts from the
            // first cell with the next enum direction, so reaching COUNT leaves the path empty.
            if (searchDir == DirEnum.COUNT)
            {
                Log.Error("ERROR: 【是否满足 - 1转折点消除 起点】搜索失败 - 结束搜索 ");
                return;
            }

            if (searchDir == DirEnum.UNKNOWN)
            {
                //  从上往下搜索
                searchDir += 1;
                IsSufficeTurningOnePoint(startPoint, endPoint, searchDir);

                return;
            }


            //  要进入的格子被水果所占据
            if (CheckIsBlock(startPoint))
            {
                LinkPathPoint.Clear();
                searchDir += 1;

                IsSufficeTurningOnePoint(FirstItemCell.CurrCellPoint, endPoint, searchDir);
                return;
            }

            //  要进入的格子边界
            if (CheckIsOverborder(startPoint))
            {
                LinkPathPoint.Clear();
                searchDir += 1;

                IsSufficeTurningOnePoint(FirstItemCell.CurrCellPoint, endPoint, searchDir);
                return;
            }



            // Example: first (0,0), last (2,3), going DOWN. The points (0,0), (0,1) and (0,2) are
            // stored, then (0,3) shares y with the end, and DirectConnent adds (0,3), (1,3),
            // (2,3).
            if (startPoint.x == endPoint.x || startPoint.y == endPoint.y)
            {
                //  检查起点和终点是否可以直接链接
                var relayPoint = DirectConnent(startPoint, endPoint);

                if (relayPoint.Count > 0)
                {
                    ConversionLinkUIPath(relayPoint, false);
                }
                else
                {
                    // This corner is blocked: try the next direction.
                    LinkPathPoint.Clear();
                    IsSufficeTurningOnePoint(FirstItemCell.CurrCellPoint, endPoint, searchDir + 1);
                }
                return;
            }

            //  拿到下一个点
            Vector2Int nextStartPoint = GetNextSearchPoint(startPoint, searchDir);
            // The current point is stored before stepping, so the first cell itself begins the
            // path.
            LinkPathPoint.Add(GetFruitItem_UseCellPoint(startPoint).CurrItemUI_Vec2);

            IsSufficeTurningOnePoint(nextStartPoint, endPoint, searchDir);
        }

        /// <summary>
        /// Returns the shared list itself, not a copy, so its contents change on the next
        /// CheckIsEliminate or CheckIsCanEliminate call.
        /// </summary>
        public List<Vector2> GetLinkPaths()
        {
            return LinkPathPoint;
        }


        /// <summary>
        /// Matches with Vector2 ==, not the 0.1 tolerance GetLinkLineDir uses; returns null when no
        /// cell is at that position.
        /// </summary>
        public FruitItemCell GetFruitItemCell_UseCellPos(Vector2 cellPos)
        {
            foreach (var item in FruitItemCellList)
            {
                if (item.CurrItemUI_Vec2 == cellPos)
                    return item;
            }
            return null;
        }

        /// <summary>
        /// The two cells must have equal FruitName, or the result is false with the flags reset and
        /// the path empty. On success the winning route's UI path is left in LinkPathPoint.
        /// </summary>
        public bool CheckIsEliminate(FruitItemCell itemCell_0, FruitItemCell itemCell_1)
        {
            // Flags and path are reset first, so a failed check leaves no stale result.
            IsOverBorderEliminate = false;
            IsDirectLinkPathEliminate = false;
            IsDoubleLineParallelEliminate = false;

            LinkPathPoint.Clear();

            // Every helper reads these fields, so they must be set before any search runs.
            FirstItemCell = itemCell_0;
            LastItemCell = itemCell_1;

            if (FirstItemCell.FruitName != LastItemCell.FruitName)
                return false;

            /////////////////////////////////////////////////////////////////
            //  相邻格子（基础版）


            List<Vector2Int> directPath = new List<Vector2Int>();

            //  搜索直接消除
            IsSufficeDirectEliminate(FirstItemCell.CurrCellPoint, LastItemCell.CurrCellPoint, directPath);

            if (directPath.Count > 0)
            {
                //  初始化起始点
                directPath.Add(FirstItemCell.CurrCellPoint);
                ConversionLinkUIPath(directPath);

                IsDirectLinkPathEliminate = true;
                return true;
            }

            //  拐点相连 - 一拐点
            IsSufficeTurningOnePoint(FirstItemCell.CurrCellPoint, LastItemCell.CurrCellPoint);
            // A non-empty path means the one-turn search succeeded; no flag marks this case.
            if (LinkPathPoint.Count > 0)
            {
                return true;
            }

            var relayPoint = new List<Vector2Int>();

            //  过边界

            if (IsSufficeOverBorderEliminate(relayPoint))
            {
                Log.Info(" 满足超出边界链接 - 消除 ");

                IsOverBorderEliminate = true;
                return true;
            }
            // Empties the list before the two-turn search, which reports success only through this
            // list.
            LinkPathPoint.Clear();


            /////////////////////////////////////////////////////////////////
            //  双线奔袭
            DoubleLineSearchPath_Reverse(FirstItemCell.CurrCellPoint, LastItemCell.CurrCellPoint);
            // A two-turn match also sets no flag.
            if (LinkPathPoint.Count > 0)
            {
                return true;
            }



            if (DoubleLineParallelSearchPath(FirstItemCell.CurrCellPoint, LastItemCell.CurrCellPoint))
            {
                IsDoubleLineParallelEliminate = true;
                return true;
            }

            return false;
        }




        /// <summary>
        /// Reports whether any pair of uneliminated cells sharing an Id can still be linked. It
        /// calls CheckIsEliminate on each pair, so it overwrites FirstItemCell, LastItemCell and
        /// the result flags, and the failed searches may log errors. LinkPathPoint is cleared
        /// before returning in both outcomes.
        /// </summary>
        public bool CheckIsCanEliminate()
        {
            //  将格子下标赋于字典 
            Dictionary<int, List<FruitItemCell>> fruitItemCellDict = new Dictionary<int, List<FruitItemCell>>();

            foreach (var fruitItemCell in FruitItemCellList)
            {
                if (fruitItemCell.IsEliminate)
                    continue;

                //  下标已经包括
                if (fruitItemCellDict.ContainsKey(fruitItemCell.Id))
                {
                    fruitItemCellDict[fruitItemCell.Id].Add(fruitItemCell);
                }
                else
                {
                    var fruitItemCells = new List<FruitItemCell>();
                    fruitItemCells.Add(fruitItemCell);
                    fruitItemCellDict.Add(fruitItemCell.Id, fruitItemCells);
                }
            }

            foreach (var fruitItemCellGroup in fruitItemCellDict)
            {
                // Every ordered pair is tried, both ways round: a group of 3 cells gives up to 6
                // calls.
                int length = fruitItemCellDict[fruitItemCellGroup.Key].Count;

                for (int i = 0; i < length; i++)
                {
                    for (int j = 0; j < length; j++)
                    {
                        //  首先不能是当前自己格子
                        if (fruitItemCellGroup.Value[i].gameObject == fruitItemCellGroup.Value[j].gameObject)
                            continue;

                        if (CheckIsEliminate(fruitItemCellGroup.Value[i], fruitItemCellGroup.Value[j]))
                        {
                            LinkPathPoint.Clear();
                            return true;
                        }

                    }
                }
            }
            LinkPathPoint.Clear();
            return false;
        }

    }
}
