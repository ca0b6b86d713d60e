/*
 * Shared layout constants for the isometric drawing and its material table, plus one mutable
 * width. SetMaterialTableWidth picks the vertical line nearest the material table point. It then
 * derives IsoRightWidth from that line's X and one edge of the drawing box, so any later reader of
 * IsoRightWidth sees the value from the most recent call.
 */
using ExportISOEXE.Utilities;
using netDxf;
using netDxf.Entities;
using System;
using System.Collections.Generic;
using System.Linq;


namespace ExportISOEXE.DataStrc
{
    public class ConstVar
    {
        /// <summary>
        /// Mutable: SetMaterialTableWidth overwrites it, so its value depends on the last drawing
        /// processed.
        /// </summary>
        public static double IsoRightWidth = 136;
        /// <summary>
        /// Extra margin added to both IsoRightWidth results computed below.
        /// </summary>
        public static readonly double Dis_tolerate = 0.2;
        public static readonly double IsoLowerHeight = 80;
        public static readonly double AdaptiveScaleFactor = 1;
        public static readonly double X_RowSpace = 1/29.7;
        public static readonly double Y_RowSpace = 1 / 21d;
        public static readonly double Cont_wf = 0.42;
        public static readonly double ContDrawName_en_wf = 0.42;
        public static readonly double ContDrawName_cn_wf = 0.88;
        public static readonly double ChinaFont_wf = 1.01;
        public static readonly double DefaultFont_wf = 0.7;
        public static readonly double EnglishFont_wf = 0.66;

        public static readonly string MaterialTableStr = "材料明细表";
        public static readonly string MaterialTableStr_en = "BILL OF MATERIALS";
        public static readonly string ContStr = "CONT.";
        public static readonly string NumberStr = "编号";
        public static readonly string NumberStr_en = "NO.";
        public static readonly string MaterialStr = "材料";
        public static readonly string MaterialStr_en = "MATERIAL";

        public static readonly string ConnectDrawingStr = "CONNECTDRAWING";


        //计算材料明细表宽度以及CONT的横向坐标
        public static void SetMaterialTableWidth(Vector3 MaterialTable_Pt, bool is_Left, BoundboxUV isorangeBox, List<Line> Parallel_YLines)
        {
            // With no vertical lines the width keeps its previous value, initially 136.
            if (Parallel_YLines.Count > 0)
            {
                double minDis = double.MaxValue;
                Line needLine = null;
                foreach (var lineItem in Parallel_YLines)
                {
                    // Distance is to the infinite line through the segment's ends, because
                    // VectorOperate projects without clamping to the segment.
                    double dis = VectorOperate.PointToSegmentDistance(MaterialTable_Pt, lineItem.StartPoint, lineItem.EndPoint);
                    if (dis < minDis)
                    {
                        needLine = lineItem;
                        minDis = dis;
                    }
                }
                if (needLine != null)
                {
                    if (is_Left)
                    {
                        // Left-side case: takes the first line whose length, rounded to 3
                        // decimals, equals the nearest line's length; this can be the nearest line
                        // itself or an earlier line of equal length.
                        var lineItem = Parallel_YLines.Where(x => Math.Round(Vector3.Distance(x.StartPoint, x.EndPoint),3) == Math.Round(Vector3.Distance(needLine.StartPoint, needLine.EndPoint),3)).FirstOrDefault();
                        if (lineItem != null)
                        {
                            // Width runs from the box's left edge to that line, e.g. line X 150
                            // and box min X 10 give 140.2.
                            IsoRightWidth = lineItem.StartPoint.X - isorangeBox.min.X + ConstVar.Dis_tolerate;
                        }
                    }
                    else
                    {
                        // Right-side case: width runs from the nearest line to the box's right
                        // edge, e.g. box max X 400 and line X 264 give 136.2.
                        IsoRightWidth = isorangeBox.max.X - needLine.StartPoint.X + ConstVar.Dis_tolerate;
                    }
                }
            }
        }
    }

}
