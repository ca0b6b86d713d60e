/*
 * Searches for the largest axis-aligned rectangle, within the overall bounds of a set of lines,
 * that no line's bounding box crosses. Candidate left and right edges are endpoint X values
 * rounded to whole units. For each pair, Execute collects the Y ranges of the lines crossing that
 * vertical strip, and FastMergeIntervals merges them. The gaps between merged ranges become
 * candidate heights, and the best strip and gap come back as a BoundboxUV.
 */
using ExportISOEXE.DataStrc;
using RenvaZa.Log;
using netDxf;
using netDxf.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ExportISOEXE.Utilities
{
    public class MaxEmptyRectOptimizer
    {
        // 线段边界框缓存（紧凑结构）
        private struct LineBound
        {
            /// <summary>
            /// Each line is reduced to its bounding box, so a diagonal line blocks the whole
            /// rectangle spanned by its ends.
            /// </summary>
            public double MinX, MaxX, MinY, MaxY;
        }

        // 外部调用接口
        public BoundboxUV Execute(DxfDocument dxf, List<Line> allLines)
        {
            // An empty list returns a BoundboxUV built with no arguments; with fewer than two
            // distinct rounded X values no strip is tested, and the result is the zero box at (0,
            // 0).
            BoundboxUV boundboxUV = new BoundboxUV();

            if (allLines.Count == 0)
            {
                return boundboxUV;
            }
            // 预估搜索边界以优化X坐标处理
            double xSearchMin = allLines.Min(l => Math.Min(l.StartPoint.X, l.EndPoint.X));
            double xSearchMax = allLines.Max(l => Math.Max(l.StartPoint.X, l.EndPoint.X));
            double ySearchMin = allLines.Min(l => Math.Min(l.StartPoint.Y, l.EndPoint.Y));
            double yMax = allLines.Max(l => Math.Max(l.StartPoint.Y, l.EndPoint.Y));


            // 将线段转换为易用的边界结构
            LineBound[] lineBounds = allLines.Select(l => new LineBound
            {
                MinX = Math.Min(l.StartPoint.X, l.EndPoint.X),
                MaxX = Math.Max(l.StartPoint.X, l.EndPoint.X),
                MinY = Math.Min(l.StartPoint.Y, l.EndPoint.Y),
                MaxY = Math.Max(l.StartPoint.Y, l.EndPoint.Y)
            }).ToArray();

            // 生成唯一排序的X起点（关键优化点1：减少候选范围）
            double[] xStarts = lineBounds
                .SelectMany(l => new[] { l.MinX, l.MaxX }) // 收集所有端点
                .Append(xSearchMin)                      // 补充边界
                .Append(xSearchMax)
                .Select(x => Math.Round(x, 0))           // 四舍五入到整数（关键优化点2：处理无误差）
                .GroupBy(x => x)                         // 去重
                .Select(g => g.First())
                .OrderBy(x => x)                         // 按升序排序
                .ToArray();


            // 快速筛选候选矩形（关键优化点3：缓存计算结果）
            double maxArea = -1;
            double best_xMin = 0, best_xMax = 0, best_yMin = 0, best_yMax = 0;

            double ySearchHeight = yMax - ySearchMin;
            // 粗略检测面积
            for (int i = 0; i < xStarts.Length; i++)
            {
                // Candidates were rounded half-to-even, so 2.5 becomes 2 and 3.5 becomes 4, and
                // nearby endpoints such as 11.6 and 12.4 share one edge at 12.
                double xStart = xStarts[i];
                // 仅考虑X有重叠的线
                LineBound[] linesToConsider = lineBounds.Where(l => l.MaxX > xStart).ToArray();

                for (int j = i + 1; j < xStarts.Length; j++)
                {
                    double xEnd = xStarts[j];
                    double xSize = xEnd - xStart;
                    // No gap can exceed the full search height, so a strip that could not beat
                    // maxArea even at that height is skipped without scanning lines.
                    if (xSize * ySearchHeight <= maxArea) continue;

                    // 过滤出真正在矩形内的线（避免重复过滤）
                    var filteredLines = new List<(double MinY, double MaxY)>();
                    for (int k = 0; k < linesToConsider.Length; k++)
                    {
                        var l = linesToConsider[k];
                        // Strict comparisons mean a line whose box only touches a strip edge (MaxX
                        // == xStart or MinX == xEnd) does not block the strip.
                        if (l.MinX < xEnd)
                        {
                            filteredLines.Add((l.MinY, l.MaxY));
                        }
                    }

                    // 快速计算空白高度
                    double yMin = ySearchMin;
                    // Example: strip width 4, ranges (0, 2), (1, 5), (6, 7), search from 0 to 10
                    // merge to (0, 5), (6, 7), which gives gap 5..6 with area 4, then 7..10 with
                    // area 12, so 12 wins.
                    foreach (var interval in FastMergeIntervals(filteredLines))
                    {
                        if (interval.Item1 > yMin)
                        {
                            double area = xSize * (interval.Item1 - yMin);
                            if (area > maxArea)
                            {
                                maxArea = area;
                                best_xMin = xStart;
                                best_xMax = xEnd;
                                best_yMin = yMin;
                                best_yMax = interval.Item1;
                            }
                        }
                        // yMin advances to the top of each merged range, so the next gap is
                        // measured from there.
                        if (interval.Item2 > yMin)
                            yMin = interval.Item2;
                    }
                    // The space above the last range up to yMax is a candidate too.
                    if (yMin < yMax)
                    {
                        double area = xSize * (yMax - yMin);
                        if (area > maxArea)
                        {
                            maxArea = area;
                            best_xMin = xStart;
                            best_xMax = xEnd;
                            best_yMin = yMin;
                            best_yMax = yMax;
                        }
                    }

                }


            }

            boundboxUV.min = new Vector2(best_xMin, best_yMin);
            boundboxUV.max = new Vector2(best_xMax, best_yMax);

            return boundboxUV;
        }

        // 精简版区间合并（减少内存分配）
        private List<(double, double)> FastMergeIntervals(List<(double, double)> intervals)
        {
            // Zero or one interval is returned as the same list.
            if (intervals.Count <= 1)
            {
                return intervals;
            }


            // 直接排序原区间列表（避免创建副本）
            intervals.Sort((a, b) => a.Item1.CompareTo(b.Item1));

            // The caller's list has just been sorted in place; Execute builds a fresh list per
            // strip, so nothing else sees that.
            List<(double, double)> merged = new List<(double, double)>(intervals.Count);
            var current = intervals[0];

            for (int i = 1; i < intervals.Count; i++)
            {
                var next = intervals[i];
                // Strict < keeps touching ranges apart: (0, 2) and (2, 5) stay separate and leave
                // a zero-height gap that yields no area.
                if (next.Item1 < current.Item2) // 存在重叠
                {
                    if (next.Item2 > current.Item2) // 合并区间
                        current.Item2 = next.Item2;
                }
                else
                {
                    merged.Add(current);
                    current = next;
                }
            }

            // The last open range is still pending after the loop and has to be flushed here.
            merged.Add(current); // 添加最后一个区间
            return merged;
        }

    }
}
