using ExportISOEXE.DataStrc;
using RenvaZa.Log;
using netDxf;
using netDxf.Entities;
using netDxf.Tables;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ExportISOEXE.Utilities
{
    /// <summary>
    /// An instance keeps the state of the drawing being parsed in its fields, so it handles one
    /// drawing at a time: each ParsePdmsDxfManually call resets that state, and Classification
    /// reads it afterwards.
    /// </summary>
    public class ParseISODxf
    {
        /// <summary>
        /// iso文件路径
        /// </summary>
        List<string> Lst_LoadIsoPaths { get; set; } = new List<string>();


        /// <summary>
        /// isoPaths is kept as the same list reference and indexed by drawingIndex in
        /// GetConnectInDrawAddInfo and GetDrawAddInfo, so its order must match the indexes passed
        /// to ParsePdmsDxfManually.
        /// </summary>
        public ParseISODxf(FormVM formVM, List<string> isoPaths)
        {
            m_FormVM = formVM;
            Lst_LoadIsoPaths = isoPaths;
        }

        /// <summary>
        /// 文件内容
        /// </summary>
        private string[] lines { get; set; }

        /// <summary>
        /// 是否找到材料详表文字
        /// </summary>
        private bool isFindMaterialDetailText = false;

        /// <summary>
        /// 材料编号的x坐标
        /// </summary>
        private double num_X = double.MaxValue;

        /// <summary>
        /// 材料的x坐标
        /// </summary>
        private double material_X = double.MaxValue;

        /// <summary>
        /// 中间需要融合的文本
        /// </summary>
        private Text mergeText = null;

        /// <summary>
        /// 是否找到接图字样文本
        /// </summary>
        private bool isFindCONTText = false;

        /// <summary>
        /// 接图文本
        /// </summary>
        private Text contText = null;

        /// <summary>
        /// 业务处理的vm
        /// </summary>
        private FormVM m_FormVM { get; set; }

        /// <summary>
        /// 图框dwg图纸封装格式数据
        /// </summary>
        private DxfDocument frameDoc { get; set; }

        /// <summary>
        /// 图框的绘图区域范围
        /// </summary>
        private DrawingBounds frameDrawingBounds { get; set; }

        /// <summary>
        /// iso的绘图区域范围
        /// </summary>
        private DrawingBounds isoDrawingBounds { get; set; }

        /// <summary>
        /// 绘图区域范围
        /// </summary>
        public BoundboxUV isorangeBox { get; set; }

        /// <summary>
        /// 缩放系数
        /// </summary>
        public double zoomScale {  get; set; }

        /// <summary>
        /// 材料表的x坐标相对于图签的位置
        /// </summary>
        private double a2_zoomScale = 1d;

        /// <summary>
        /// 默认false为右， true为左
        /// </summary>
        public bool is_Left {  get; set; }

        /// <summary>
        /// 材料表的位置
        /// </summary>
        public Vector3 MaterialTable_Pt {  get; set; }

        /// <summary>
        /// 平行y轴的线段
        /// </summary>
        public List<Line> Parallel_YLines {  get; set; }

        /// <summary>
        /// 解析pdms的dxf文件
        /// </summary>
        /// <param name="lines"></param>
        /// <param name="fdBounds">图框的绘图区域范围</param>
        /// <returns></returns>
        public List<EntityObject> ParsePdmsDxfManually(string[] lines, DxfDocument doc, DrawingBounds fdBounds, int drawingIndex)
        {
            // The lines and the frame document are stored in fields because every Parse helper
            // reads lines and registers layers, linetypes or styles in frameDoc.
            this.lines = lines;
            this.frameDoc = doc;
            this.frameDrawingBounds = fdBounds;

            List<EntityObject> entities = new List<EntityObject>();
            // Reset the per-drawing state; a2_zoomScale is not reset here, so it keeps the value
            // from the last drawing whose limits were read until new limits replace it.
            isFindMaterialDetailText = false;
            num_X = double.MaxValue;
            material_X = double.MaxValue;
            this.mergeText = null;
            isFindCONTText = false;
            contText = null;
            is_Left = false;
            MaterialTable_Pt = Vector3.Zero;
            this.Parallel_YLines = new List<Line>();
            zoomScale = 1d;
            // A fresh box; the check below treats each corner as read once it is no longer NaN,
            // that is after $LIMMIN and $LIMMAX have been parsed.
            isorangeBox = new BoundboxUV();
            isoDrawingBounds = null;

            // limitsFound turns true only when both limits are read and frame bounds exist; until
            // then every scanned line repeats the limit check.
            bool limitsFound = false;

            // The scan moves one line at a time, and each Parse helper advances i through its
            // record and leaves it on the record's last value line, so the loop's own increment
            // lands on the "0" code that starts the next record.
            for (int i = 0; i < lines.Length; i++)
            {
                string item = lines[i].Trim();
                if (!limitsFound)
                {
                    //获取到范围之后进行处理
                    if (item == "$LIMMIN")
                    {
                        // ParseVector2 consumes the 10/20 pairs after the variable name and stops
                        // before the next "9" code.
                        isorangeBox.min = ParseVector2(ref i);
                    }
                    else if (item == "$LIMMAX")
                    {
                        isorangeBox.max = ParseVector2(ref i);
                    }
                    //判断两个值都获取到就进行比例处理
                    if (!Vector2.IsNaN(isorangeBox.min) && !Vector2.IsNaN(isorangeBox.max))
                    {
                        //处理获取到的坐标系
                        isoDrawingBounds = new DrawingBounds(isorangeBox);

                        //计算比例
                        if (frameDrawingBounds != null)
                        {
                            LogHelper.Info("获取到isorangeBox的范围，min：" + isorangeBox.min.ToString() + "，max：" + isorangeBox.max.ToString());
                            // zoomScale later scales linetype pattern lengths in ParseTextStyle,
                            // so the limits must be read before the TABLES section for that
                            // scaling to apply; if they are not, the default 1 is used.
                            zoomScale = DrawingBounds.GetZoomScale(frameDrawingBounds, isoDrawingBounds);
                            LogHelper.Info(string.Format("获取到图框与ISO的缩放比例：{0}", zoomScale));
                            // a2_zoomScale multiplies ConstVar.IsoRightWidth in
                            // JudgeMaterialTableIsInside, so the table strip widens or narrows
                            // with the sheet size.
                            a2_zoomScale = DrawingBounds.GetZoomScale(isoDrawingBounds.DrawingST, DrawingSizeType.A2);
                            LogHelper.Info(string.Format("获取到ISO与A2尺寸的缩放比例：{0}", a2_zoomScale));
                            limitsFound = true;
                        }
                    }

                }

                // A "0" line is the group code that opens a record; the following line names the
                // record type, and i is moved onto it so every parser starts on the type line.
                if (item == "0")
                {
                    string nextKey = lines[++i].Trim();
                    if (nextKey == "LINE")
                    {
                        Line line = ParseLine(ref i);
                        AddEntityObjectToList(entities, line);
                    }
                    else if (nextKey == "LWPOLYLINE")
                    {
                        // LWPOLYLINE and POLYLINE go through the same parser: a POLYLINE collects
                        // VERTEX records until SEQEND, an LWPOLYLINE its own 10/20 pairs.
                        Polyline2D polyline = ParseOldPolyline(ref i);
                        AddEntityObjectToList(entities, polyline);
                    }
                    else if (nextKey == "POLYLINE")
                    {
                        Polyline2D polyline = ParseOldPolyline(ref i);
                        AddEntityObjectToList(entities, polyline);
                    }
                    else if (nextKey == "TEXT")
                    {
                        // TEXT records are not added here: DealMaterialDetailText adds them, holds
                        // them back for merging or pairing, or drops them when empty.
                        Text text = ParseText(ref i);
                        DealMaterialDetailText(entities, text, drawingIndex);
                    }
                    else if (nextKey == "MTEXT")
                    {
                        MText mText = ParseMText(ref i);
                        AddEntityObjectToList(entities, mText);
                    }
                    else if (nextKey == "ARC")
                    {
                        Arc arc = ParseArc(ref i);
                        AddEntityObjectToList(entities, arc);
                    }
                    else if (nextKey == "TABLE")
                    {
                        //解析文字类型
                        ParseTextStyle(ref i);
                    }
                }
            }
            // A merged table text or a continuation label still held back at the end of the file
            // is kept.
            AddEntityObjectToList(entities, mergeText);
            // contText is added only while its flag is set; once DealMaterialDetailText has paired
            // and added the label it clears the flag, so the label is not added a second time.
            if (isFindCONTText)
            {
                AddEntityObjectToList(entities, contText);
            }

            //根据得到的材料表的位置，判断文字宽度
            ConstVar.SetMaterialTableWidth(MaterialTable_Pt, is_Left, isorangeBox, Parallel_YLines);
            // ConstVar.IsoRightWidth is static and set by the call above, and
            // JudgeMaterialTableIsInside reads it, so Classification has to follow this method for
            // the same drawing.
            LogHelper.Info(string.Format("设置材料表宽度完成：{0}", ConstVar.IsoRightWidth));
            return entities;
        }

        /// <summary>
        /// 对iso解析出来的数据进行分类处理
        /// </summary>
        public (List<EntityObject> middleEntities, List<EntityObject> rightEntities) Classification(List<EntityObject> entities, string drawingname)
        {
            // An entity goes to rightEntities when its X position falls inside the material table
            // strip and to middleEntities otherwise; an entity that JudgeEntityIsInsideRec rejects
            // goes to neither list.
            var result = (middleEntities: new List<EntityObject>(), rightEntities: new List<EntityObject>());
            result.middleEntities = new List<EntityObject>();
            result.rightEntities = new List<EntityObject>();
            foreach (var item in entities)
            {
                if (item != null)
                {
                    bool isInside = false;

                    // Each type is judged only by one or more X values against the table boundary;
                    // Y is not looked at here.
                    switch (item.Type)
                    {
                        //判断线段的X坐标
                        case EntityType.Line:
                            {
                                Line line = (Line)item;
                                //如果线段x范围超过材料表，则全部都在材料表范围内
                                isInside = JudgeMaterialTableIsInside(line.StartPoint.X) && JudgeMaterialTableIsInside(line.EndPoint.X);
                            }
                            break;
                        //判断顶点是否在材料表内
                        case EntityType.Polyline2D:
                            {
                                Polyline2D polyline = (Polyline2D)item;
                                int insideCount = 0;
                                // isMinOrMaxX marks a polyline touching the limit on the side away
                                // from the table, min.X when the table is on the right and max.X
                                // when it is on the left, compared after rounding to 3 decimals.
                                // Such a polyline, or one with every vertex inside, goes to the
                                // table list; an empty vertex list gives 0 == 0 and also counts as
                                // inside.
                                bool isMinOrMaxX = false;
                                foreach (var vert in polyline.Vertexes)
                                {
                                    if (JudgeMaterialTableIsInside(vert.Position.X))
                                    {
                                        insideCount++;
                                    }
                                    if (!isMinOrMaxX)
                                    {
                                        if (!is_Left)
                                        {
                                            isMinOrMaxX = Math.Round(vert.Position.X, 3) == Math.Round(isorangeBox.min.X, 3);
                                        }
                                        else
                                        {
                                            isMinOrMaxX = Math.Round(vert.Position.X, 3) == Math.Round(isorangeBox.max.X, 3);
                                        }
                                    }

                                }
                                //如果全部顶点在材料表范围内，则混亦然在范围内
                                isInside = insideCount == polyline.Vertexes.Count || isMinOrMaxX;
                            }
                            break;
                        //判断坐标点是否在材料表内
                        case EntityType.Text:
                            {
                                Text text = (Text)item;
                                isInside = JudgeMaterialTableIsInside(text.Position.X);
                            }
                            break;
                        //判断坐标点是否在材料表内
                        case EntityType.MText:
                            {
                                MText mText = (MText)item;
                                isInside = JudgeMaterialTableIsInside(mText.Position.X);
                            }
                            break;
                        //判断圆心是否在材料表内
                        case EntityType.Arc:
                            {
                                Arc arc = (Arc)item;
                                // An arc is judged by its leftmost extent; e.g. center X 500 and
                                // radius 30 test X 470.
                                isInside = JudgeMaterialTableIsInside(arc.Center.X - arc.Radius);
                            }
                            break;
                        // Hatch and every other type keep isInside false and go to the middle
                        // list.
                        case EntityType.Hatch:
                            break;
                        default:
                            break;
                    }
                    // basePoint is zero, so a text's own position is tested.
                    if (!JudgeEntityIsInsideRec(item, Vector3.Zero, drawingname))
                    {
                        AddEntityObjectToTuple(result, item, isInside);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 添加实体到元组中
        /// </summary>
        /// <param name="tuple"></param>
        /// <param name="eo"></param>
        /// <param name="isInside"></param>
        private void AddEntityObjectToTuple((List<EntityObject> middleEntities, List<EntityObject> rightEntities) tuple, EntityObject eo, bool isInside)
        {
            //中间范围的保存下来
            if (!isInside)
            {
                // A middle-area text gets a new width factor unless it already holds one of the
                // three continuation factors set by DealMaterialDetailText, which stay as set.
                // Chinese text gets ConstVar.ChinaFont_wf, other text GetRatio of its value; empty
                // values are left alone.
                Text text = eo as Text;
                if (text != null)
                {
                    if (!string.IsNullOrEmpty(text.Value))
                    {
                        if (text.WidthFactor != ConstVar.Cont_wf &&
                            text.WidthFactor != ConstVar.ContDrawName_en_wf &&
                            text.WidthFactor != ConstVar.ContDrawName_cn_wf)
                        {
                            if (text.Value.ContainsChinese())
                            {
                                text.WidthFactor = ConstVar.ChinaFont_wf;
                            }
                            else
                            {
                                text.WidthFactor = text.Value.GetRatio();
                            }
                        }
                    }
                }
                // The tuple is passed as a copy, but its fields refer to the caller's lists, so
                // Add reaches the lists that Classification returns.
                tuple.middleEntities.Add(eo);
            }
            else
            {
                // Table entities are added unchanged and keep the width factors they were parsed
                // with.
                tuple.rightEntities.Add(eo);
            }
        }

        /// <summary>
        /// 添加实体到集合中
        /// </summary>
        /// <param name="entities"></param>
        /// <param name="eo"></param>
        private void AddEntityObjectToList(List<EntityObject> entities, EntityObject eo)
        {
            // Null is ignored, so callers may pass mergeText or contText without checking them
            // first.
            if (eo != null)
            {
                // A polyline with any vertex whose X, rounded to 3 decimals, equals either X limit
                // is treated as a border line and dropped whole; e.g. with limits 0 to 840, a
                // vertex at 839.9996 rounds to 840 and drops the polyline. This relies on
                // isorangeBox already holding the limits.
                Polyline2D polyline2D = eo as Polyline2D;
                if (polyline2D != null)
                {
                    foreach (var vert in polyline2D.Vertexes)
                    {
                        //排除左右边框线
                        if (Math.Round(vert.Position.X, 3) == Math.Round(isorangeBox.min.X, 3) ||
                            Math.Round(vert.Position.X, 3) == Math.Round(isorangeBox.max.X, 3))
                        {
                            return;
                        }
                    }
                }
                entities.Add(eo);
            }
        }

        /// <summary>
        /// 解析Vector2
        /// </summary>
        /// <returns></returns>
        private Vector2 ParseVector2(ref int i)
        {
            // Codes other than 10 and 20 are read and ignored, and a missing code leaves that
            // coordinate 0.
            Vector2 vector2 = new Vector2();
            // Stops when the next line is "9", the code that starts the next header variable,
            // leaving i on the last value line; e.g. "$LIMMAX", "10", "420.0", "20", "297.0", "9"
            // yields (420, 297).
            while (i + 1 < lines.Length && lines[i + 1].Trim() != "9")
            {
                i++;
                string type = lines[i].Trim();
                string content = lines[++i].Trim();
                if (type == "10")
                {
                    // A value double.Parse cannot read throws out of the whole
                    // ParsePdmsDxfManually call, as nothing in this class catches it.
                    vector2.X = double.Parse(content);
                }
                if (type == "20")
                {
                    vector2.Y = double.Parse(content);
                }
            }
            return vector2;
        }

        /// <summary>
        /// 解析线段
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        private Line ParseLine(ref int i)
        {
            // Only X and Y are read, codes 10/20 for the start and 11/21 for the end, so Z stays
            // 0; codes 6 and 8 give the linetype and layer names.
            Vector3 start = Vector3.Zero;
            Vector3 end = Vector3.Zero;
            string lineType = "";
            string layerName = "";

            // Each pass steps onto a code line and then its value line, so the loop expects strict
            // code/value pairs and stops before the next "0" code.
            while (i + 1 < lines.Length && lines[i + 1].Trim() != "0")
            {
                i++;
                string type = lines[i].Trim();
                string content = lines[++i].Trim();

                if (type == "6")
                {
                    lineType = content;
                }

                if (type == "8")
                {
                    layerName = content;
                }

                if (type == "10")
                {
                    start.X = double.Parse(content);
                }

                if (type == "20")
                {
                    start.Y = double.Parse(content);
                }

                if (type == "11")
                {
                    end.X = double.Parse(content);
                }

                if (type == "21")
                {
                    end.Y = double.Parse(content);
                }
            }

            Line line = new Line(start, end);
            // Empty names leave the line's default layer and linetype in place.
            SetLayerAndLinetype(line, layerName, lineType);

            //判断是否平行
            if (VectorOperate.AreParallel(start, end, new Vector3(0, 1, 0)))
            {
                // Lines that VectorOperate.AreParallel reports as parallel to the Y axis are
                // collected for ConstVar.SetMaterialTableWidth at the end of parsing.
                Parallel_YLines.Add(line);
            }
            return line;
        }

        /// <summary>
        /// 设置实体的图层和线型
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="layerName"></param>
        /// <param name="lineTypeName"></param>
        private void SetLayerAndLinetype(EntityObject entity, string layerName, string lineTypeName)
        {
            // Names are resolved through SetLayer and SetLineType, which also register new names
            // in frameDoc; a null from either leaves that property as it was.
            if (entity != null)
            {
                Layer layer = SetLayer(layerName);
                Linetype linetype = SetLineType(lineTypeName);
                if (layer != null)
                {
                    entity.Layer = layer;
                }
                if (linetype != null)
                {
                    entity.Linetype = linetype;
                }
            }
        }

        /// <summary>
        /// 材料表判断
        /// </summary>
        /// <param name="comparePt_x"></param>
        /// <returns></returns>
        private bool JudgeMaterialTableIsInside(double comparePt_x)
        {
            // The strip is a2_zoomScale * ConstVar.IsoRightWidth wide, measured inward from the
            // limit on the table's side. E.g. table on the right, max.X 840, a2_zoomScale 2,
            // IsoRightWidth 180: the boundary is 480, so X 500 is inside while 480 itself is not,
            // because the comparison is strict.
            if (is_Left)
            {
                if (comparePt_x < isorangeBox.min.X + a2_zoomScale * ConstVar.IsoRightWidth)
                {
                    return true;
                }
            }
            else
            {
                if (comparePt_x > isorangeBox.max.X - a2_zoomScale * ConstVar.IsoRightWidth)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 解析文本
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        private Text ParseText(ref int i)
        {
            // Without codes 1, 40 and 50 the text keeps an empty value, height 2.5 and rotation 0;
            // the Z of the position is never read.
            string text = "";
            Vector3 position = new Vector3();
            double height = 2.5;
            string styleName = "";
            string layerName = "";
            double rotation = 0;
            while (i + 1 < lines.Length && lines[i + 1].Trim() != "0")
            {
                i++;
                string type = lines[i].Trim();
                string content = lines[++i].Trim();
                if (type == "1")
                {
                    text = content;
                }

                if (type == "7")
                {
                    styleName = content;
                }

                if (type == "8")
                {
                    layerName = content;
                }

                if (type == "10")
                {
                    position.X = double.Parse(content);
                }

                if (type == "20")
                {
                    position.Y = double.Parse(content);
                }

                if (type == "40")
                {
                    height = double.Parse(content);
                }

                if (type == "41")
                {
                    var widthFactor = double.Parse(content);
                }

                if (type == "50")
                {
                    rotation = double.Parse(content);
                }
            }
            Text t = new Text(text, position, height);
            // A style is applied only if its name is already in frameDoc, which ParseTextStyle
            // fills from the TABLES section; otherwise the Text keeps its default style.
            if (!string.IsNullOrEmpty(styleName) && frameDoc.TextStyles.Contains(styleName))
            {
                frameDoc.TextStyles.TryGetValue(styleName, out TextStyle style);
                if (style != null)
                {
                    t.Style = style;
                }
            }
            t.Rotation = rotation;
            // The width factor comes from GetRatio of the value; AddEntityObjectToTuple and
            // DealMaterialDetailText may replace it later.
            t.WidthFactor = text.GetRatio();
            // SetLayer adds a layer name that frameDoc does not know yet.
            Layer layer = SetLayer(layerName);
            if (layer != null)
            {
                t.Layer = layer;
            }

            return t;
        }

        /// <summary>
        /// 处理材料表文字
        /// </summary>
        /// <param name="entities"></param>
        /// <param name="text"></param>
        private void DealMaterialDetailText(List<EntityObject> entities, Text text, int drawingIndex)
        {
            // Each TEXT goes through three states kept in fields: before the table header, inside
            // the table while isFindMaterialDetailText is set, and just after a continuation label
            // while isFindCONTText is set. A text is added at once, held in mergeText or contText
            // for later, or dropped when it is null or empty.
            if(text != null)
            {
                if (!string.IsNullOrEmpty(text.Value))
                {
                    // X is rounded to 3 decimals, and num_X and material_X store rounded values
                    // too, so every comparison below uses the same precision.
                    double position_x = Math.Round(text.Position.X, 3);
                    bool isMaterialTableText = false;
                    // The header is looked for only outside table mode, so after a continuation
                    // label ends table mode a later header text starts it again.
                    if (!isFindMaterialDetailText)
                    {
                        //通过材料详表这个文本进行比对
                        if (text.Value == ConstVar.MaterialTableStr ||
                            text.Value.ToUpper() == ConstVar.MaterialTableStr_en)
                        {
                            isFindMaterialDetailText = true;
                            this.MaterialTable_Pt = text.Position;
                            //判断左右
                            if (position_x < (isorangeBox.min.X + isorangeBox.max.X) / 2)
                            {
                                // The side comes from the header's X against the middle of the
                                // limits; e.g. limits 0 to 840 and a header at 200, left of 420,
                                // put the table on the left. is_Left is set back to false only
                                // when the next drawing is parsed.
                                this.is_Left = true;
                            }
                            // The header text then falls through to the table branch below and is
                            // handled like any other text in the table.
                            isMaterialTableText = true;
                        }
                    }

                    //如果这个字符串包含接图(CONT
                    if (!isMaterialTableText && text.Value.ToUpper().Contains(ConstVar.ContStr))
                    {
                        // A merged table text or an earlier label still held back is kept first.
                        if (mergeText != null)
                        {
                            AddEntityObjectToList(entities, mergeText);
                            mergeText = null;
                        }
                        if (isFindCONTText)
                        {
                            AddEntityObjectToList(entities, contText);
                        }
                        // The label is held instead of added, so the next text can be paired with
                        // it in the last branch of this method.
                        isFindCONTText = true;
                        contText = text;
                        // Leaving table mode sends the next text to the pairing branch rather than
                        // the column logic.
                        isFindMaterialDetailText = false;
                        return;
                    }

                    //如果能找到材料详表字样
                    if (isFindMaterialDetailText)
                    {
                        //通过这两个文本进行比对
                        if (text.Value == ConstVar.NumberStr ||
                            text.Value.ToUpper() == ConstVar.NumberStr_en)
                        {
                            // num_X and material_X keep the marker double.MaxValue until their
                            // column header text is seen.
                            num_X = position_x;
                        }
                        else if (text.Value == ConstVar.MaterialStr ||
                            text.Value.ToUpper() == ConstVar.MaterialStr_en)
                        {
                            material_X = position_x;
                        }

                        //如果编号的x坐标位置已经找到了
                        if (num_X != double.MaxValue)
                        {
                            //如果材料的x坐标位置已经找到了
                            if (material_X != double.MaxValue)
                            {
                                //如果这个文本的x与另一个xo相等，则直接添加这个文本
                                if (position_x == material_X)
                                {
                                    // A text exactly on the material column is added by itself,
                                    // after any held merged text so the list keeps the file's
                                    // order.
                                    if (mergeText != null)
                                    {
                                        AddEntityObjectToList(entities, mergeText);
                                        mergeText = null;
                                    }
                                    AddEntityObjectToList(entities, text);
                                    return;
                                }
                                //如果这个文本的x坐标在编号和材料的位置之间，则将这两个文本融合在一起，再添加上去
                                if (position_x > num_X && position_x < material_X)
                                {
                                    //如果中间融合过的文本为空，则将当前文本放进去
                                    if (mergeText == null)
                                    {
                                        // Texts strictly between the number and material columns
                                        // are parts of one cell. E.g. num_X 100 and material_X
                                        // 180: "PIPE" at 130 is held, "SMLS" at 150 turns it into
                                        // "PIPESMLS" with no separator and the first part's
                                        // position, and a new text at 130 flushes "PIPESMLS" and
                                        // is held in its place.
                                        mergeText = text;
                                    }
                                    else
                                    {
                                        //如果x坐标相等，则直接添加中间为空，则添加这句播报
                                        if (Math.Round(mergeText.Position.X, 3) == position_x)
                                        {
                                            // The same X as the held text means a new row in that
                                            // column, so the held text is flushed first.
                                            AddEntityObjectToList(entities, mergeText);
                                            mergeText = text;
                                        }
                                        else
                                        {
                                            //合并字符串
                                            mergeText.Value += text.Value;
                                        }
                                    }
                                }
                                else
                                {
                                    // A text outside both columns first flushes the held text,
                                    // then is added itself.
                                    if (mergeText != null)
                                    {
                                        AddEntityObjectToList(entities, mergeText);
                                        mergeText = null;
                                    }
                                    //如果在xy范围外，则直接添加这个文本
                                    AddEntityObjectToList(entities, text);
                                }
                            }
                            else
                            {
                                //如果这个文本的x坐标在编号和材料的位置之间，则将这两个文本融合在一起，，再添加上去
                                if (position_x > num_X && position_x < material_X)
                                {
                                    //如果中间融合过的文本为空，则将当前文本放进去
                                    if (mergeText == null)
                                    {
                                        // Before the material header is seen material_X is still
                                        // MaxValue, so every text right of num_X is merged, and
                                        // here merging appends whatever the X of the new part.
                                        mergeText = text;
                                    }
                                    else
                                    {
                                        //合并字符串
                                        mergeText.Value += text.Value;
                                    }
                                }
                                else
                                {
                                    //如果在xy范围外，则直接添加这个文本
                                    AddEntityObjectToList(entities, text);
                                }
                            }
                        }
                        else
                        {
                            //如果在xy范围外，则直接添加这个文本
                            AddEntityObjectToList(entities, text);
                        }
                    }
                    else
                    {
                        //如果文本包含联系图(CONT
                        if (isFindCONTText)
                        {
                            // The flag is cleared at once, so only the one text right after a
                            // label is paired with it.
                            isFindCONTText = false;
                            //匹配到这个文字则处理
                            if (text.Value.ToUpper().Contains(ConstVar.ConnectDrawingStr))
                            {
                                // GetConnectInDrawAddInfo returns null on any failure, and then
                                // the label and text are added with their values unchanged.
                                DrawAddInfo conndrawaddinfo = GetConnectInDrawAddInfo(text.Value, drawingIndex);
                                if (conndrawaddinfo != null)
                                {
                                    //把文本保存下来
                                    contText.Value = "接图(" + contText.Value + "): " + conndrawaddinfo.DrawNum;
                                    // The label becomes the original label inside the prefix
                                    // followed by the linked sheet's DrawNum. This factor and the
                                    // two name factors below mark the pair, so
                                    // AddEntityObjectToTuple leaves their width factors alone.
                                    contText.WidthFactor = ConstVar.Cont_wf;

                                    //设置替换的接图名字
                                    text.Value = conndrawaddinfo.DrawName;
                                    // The paired text is replaced by the linked sheet's DrawName,
                                    // with a width factor chosen by whether that name contains
                                    // Chinese.
                                    if (text.Value.ContainsChinese())
                                    {
                                        text.WidthFactor = ConstVar.ContDrawName_cn_wf;
                                    }
                                    else
                                    {
                                        text.WidthFactor = ConstVar.ContDrawName_en_wf;
                                    }
                                }
                                //把文本保存下来
                                AddEntityObjectToList(entities, contText);
                                // The label always goes into the list before its paired text.
                                AddEntityObjectToList(entities, text);
                            }
                            else
                            {
                                //把文本保存下来
                                AddEntityObjectToList(entities, contText);
                                AddEntityObjectToList(entities, text);
                            }
                        }
                        else
                        {
                            //把文本保存下来
                            AddEntityObjectToList(entities, text);
                        }
                    }
                    
                }
            }
           
        }

        /// <summary>
        /// 获取铁点在哪张图纸的DrawAddInfo
        /// </summary>
        /// <returns></returns>
        private DrawAddInfo GetConnectInDrawAddInfo(string connText, int drawingIndex)
        {
            // Reads the linked sheet number as the last space-separated token of connText and the
            // current sheet number as the last '_'-separated token of the current file name, then
            // moves drawingIndex by their difference. Any exception, such as a token
            // Convert.ToInt16 cannot read or an index outside Lst_LoadIsoPaths, is logged and
            // yields null.
            try
            {
                //取几号出图
                if (connText.Contains(" "))
                {
                    // A trailing space makes the last token empty, and the method returns null.
                    string getNumber = connText.Split(' ').LastOrDefault();
                    if (!string.IsNullOrEmpty(getNumber))
                    {
                        // Values above 32767 overflow Int16 and throw into the catch below, and
                        // zero or negative numbers return null.
                        Int16 connectNum = Convert.ToInt16(getNumber);
                        if (connectNum > 0)
                        {
                            //一一对应
                            //获取当前出图的图纸名字
                            string currentdwgname = System.IO.Path.GetFileNameWithoutExtension(Lst_LoadIsoPaths[drawingIndex]);

                            //排查连续多少张图纸
                            if (!string.IsNullOrEmpty(currentdwgname))
                            {
                                if (currentdwgname.Contains("_"))
                                {
                                    // A file name without '_' returns null; e.g. "A_B_3" splits
                                    // into A, B and 3, and 3 is taken as the current sheet.
                                    List<string> dwgnamesplits = currentdwgname.Split('_').ToList();
                                    if (dwgnamesplits != null && dwgnamesplits.Count > 1)
                                    {
                                        //获取张次号
                                        string getnum = dwgnamesplits.Last();
                                        if (!string.IsNullOrEmpty(getnum))
                                        {
                                            Int16 currentdwgnum = Convert.ToInt16(getnum);
                                            if (currentdwgnum > 0)
                                            {
                                                // Lst_LoadIsoPaths is assumed to list consecutive
                                                // sheets in order. For example, with the current
                                                // sheet 3 at index 5 and a link to sheet 1,
                                                // sheetOffset is 2 and index 3 is used.
                                                int sheetOffset = (currentdwgnum - connectNum);
                                                // A link to a later sheet gives a negative offset
                                                // and a higher index; e.g. current sheet 2 at index
                                                // 4 linking to sheet 5 gives index 7.
                                                return GetDrawAddInfo(drawingIndex - sheetOffset);
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("GetConnectInDrawAddInfo方法错误！", ex);
            }
            return null;
        }

        /// <summary>
        /// 根据出图次数返回目标DrawAddInfo
        /// </summary>
        /// <param name="drawingIndex"></param>
        /// <returns></returns>
        private DrawAddInfo GetDrawAddInfo(int drawingIndex)
        {
            //返回到的Drawaddinfo
            string destfilename = System.IO.Path.GetFileName(Lst_LoadIsoPaths[drawingIndex]);
            // The key is the file name with its extension, unlike the name without extension used
            // for the sheet number; a name missing from m_FormVM.dic_FileNameToDrawAddInfo gives
            // null.
            if (!string.IsNullOrEmpty(destfilename))
            {
                if (m_FormVM.dic_FileNameToDrawAddInfo.ContainsKey(destfilename))
                {
                    return m_FormVM.dic_FileNameToDrawAddInfo[destfilename];
                }
            }
            return null;
        }

        /// <summary>
        /// 解析MText
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        private MText ParseMText(ref int i)
        {
            // Reads the same codes as ParseText and also code 41 as the reference rectangle width,
            // default 1; the value is stored as read, with any inline formatting codes left in it.
            string text = "";
            Vector3 position = new Vector3();
            double height = 2.5;
            string styleName = "";
            string layerName = "";
            double widthRect = 1d;
            double rotation = 0;
            while (i + 1 < lines.Length && lines[i + 1].Trim() != "0")
            {
                i++;
                string type = lines[i].Trim();
                string content = lines[++i].Trim();
                if (type == "1")
                {
                    text = content;
                }

                if (type == "7")
                {
                    styleName = content;
                }

                if (type == "8")
                {
                    layerName = content;
                }

                if (type == "10")
                {
                    position.X = double.Parse(content);
                }

                if (type == "20")
                {
                    position.Y = double.Parse(content);
                }

                if (type == "40")
                {
                    height = double.Parse(content);
                }

                if (type == "41")
                {
                    widthRect = double.Parse(content);
                }

                if (type == "50")
                {
                    rotation = double.Parse(content);
                }
            }
            // The rectangle width 100 passed here is replaced by widthRect below, and the value is
            // set after construction.
            MText mText = new MText(position, height, 100d);
            // As in ParseText, a style is used only if frameDoc already holds that name.
            if (!string.IsNullOrEmpty(styleName) && frameDoc.TextStyles.Contains(styleName))
            {
                frameDoc.TextStyles.TryGetValue(styleName, out TextStyle style);
                if (style != null)
                {
                    mText.Style = style;
                }
            }
            mText.Rotation = rotation;
            mText.RectangleWidth = widthRect;
            mText.Value = text;
            // No width factor is set here, and the MText is added directly in ParsePdmsDxfManually
            // without passing the table-text logic.
            Layer layer = SetLayer(layerName);
            if (layer != null)
            {
                mText.Layer = layer;
            }
            return mText;
        }

        /// <summary>
        /// 解析Arc
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        private Arc ParseArc(ref int i)
        {
            // Only the center's X and Y (10/20), the radius (40) and the start and end angles
            // (50/51) are read; layer and linetype codes are skipped, so arcs keep the Arc
            // constructor's defaults.
            Vector3 center = Vector3.Zero;
            double radius = 0;
            double startAngle = 0;
            double endAngle = 0;
            while (i + 1 < lines.Length && lines[i + 1].Trim() != "0")
            {
                i++;
                string type = lines[i].Trim();
                string content = lines[++i].Trim();
                if (type == "10")
                {
                    center.X = double.Parse(content);
                }

                if (type == "20")
                {
                    center.Y = double.Parse(content);
                }
                if (type == "40")
                {
                    radius = double.Parse(content);
                }

                if (type == "50")
                {
                    startAngle = double.Parse(content);
                }

                if (type == "51")
                {
                    endAngle = double.Parse(content);
                }
            }
            // DXF stores arc angles in degrees, and they are passed on unchanged.
            Arc arc = new Arc(center, radius, startAngle, endAngle);
            return arc;
        }

        /// <summary>
        /// 解析Polyline
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        private Polyline2D ParseOldPolyline(ref int i)
        {
            // Entered with i on the POLYLINE or LWPOLYLINE type line. A POLYLINE is a header
            // followed by VERTEX records and SEQEND; the outer loop stops before SEQEND, leaving i
            // on the "0" just ahead of it, and the main scan then steps over the SEQEND record one
            // line at a time.
            List<Polyline2DVertex> vers = new List<Polyline2DVertex>();
            bool inVertexSequence = false;
            // An LWPOLYLINE has no VERTEX records: its vertices are 10/20 pairs of its own, and
            // it ends at the next "0".
            bool isLw = lines[i].Trim() == "LWPOLYLINE";

            string linetypeName = "";
            string layerName = "";
            double width = 0d;
            double width2 = 0d;

            // For a POLYLINE the "0" codes between VERTEX records do not end this loop; after the
            // first vertex such lines are simply skipped because inVertexSequence is set.
            while (i + 1 < lines.Length && lines[i + 1].Trim() != "SEQEND" && !(isLw && lines[i + 1].Trim() == "0"))
            {
                i++;

                if (lines[i].Trim() == "VERTEX")
                {
                    // From here on, non-VERTEX lines, such as the "0" code ahead of the next
                    // VERTEX, are skipped rather than read as header codes.
                    inVertexSequence = true;
                    double x = 0;
                    double y = 0;
                    double bulge = 0;
                    // A vertex record ends at the next "0" code; its codes 10, 20 and 42 give X, Y
                    // and bulge, and a missing one stays 0.
                    while (i + 1 < lines.Length && lines[i + 1].Trim() != "0" && lines[i + 1].Trim() != "VERTEX")
                    {
                        i++;

                        string type = lines[i].Trim();
                        string content = lines[++i].Trim();
                        if (type == "10")
                        {
                            x = double.Parse(content);
                        }

                        if (type == "20")
                        {
                            y = double.Parse(content);
                        }
                        if (type == "42")
                        {
                            bulge = double.Parse(content);
                        }
                    }
                    Polyline2DVertex vertex = new Polyline2DVertex(x, y, bulge);
                    // Each vertex takes the header's 40 and 41 widths, so these must appear before
                    // the first VERTEX.
                    vertex.StartWidth = width;
                    vertex.EndWidth = width2;
                    vers.Add(vertex);
                }
                else if (!inVertexSequence)
                {
                    // Unlike the other loops, this one reads its code from the current line,
                    // because i has already been advanced onto a code line. Each pass reads one
                    // code/value pair, and the loop stops on the value before the next "0".
                    while (i + 1 < lines.Length && lines[i].Trim() != "0")
                    {
                        string type = lines[i].Trim();
                        string content = lines[++i].Trim();
                        if (type == "6")
                        {
                            linetypeName = content;
                        }

                        if (type == "8")
                        {
                            layerName = content;
                        }
                        if (type == "40")
                        {
                            // These widths reach only vertices built from VERTEX records;
                            // LWPOLYLINE vertices keep their default widths.
                            width = double.Parse(content);
                        }

                        if (type == "41")
                        {
                            width2 = double.Parse(content);
                        }
                        // A 10 code opens a new LWPOLYLINE vertex with Y 0, and the following 20
                        // and 42 codes fill in that last vertex, so each 20 must come after its
                        // 10; e.g. 10 0, 20 0, 10 50, 20 0, 42 1 gives two vertices, the second
                        // with bulge 1.
                        if (isLw && type == "10")
                        {
                            vers.Add(new Polyline2DVertex(double.Parse(content), 0));
                        }
                        if (isLw && type == "20")
                        {
                            vers.Last().Position = new Vector2(vers.Last().Position.X, double.Parse(content));
                        }
                        if (isLw && type == "42")
                        {
                            vers.Last().Bulge = double.Parse(content);
                        }
                        // Stopping on the value line before a "0" keeps the outer loop's lookahead
                        // working for both kinds of polyline.
                        if (i + 1 >= lines.Length || lines[i + 1].Trim() == "0")
                        {
                            break;
                        }
                        i++;
                    }
                }
                
            }
            Polyline2D polyline2D = new Polyline2D(vers);
            // Layer and linetype come from the header codes 8 and 6.
            SetLayerAndLinetype(polyline2D, layerName, linetypeName);

            //收集平行y轴的线段
            for (int x = 0; x < vers.Count; x++)
            {
                // Each pair of consecutive vertices is tested for being parallel to Y; the closing
                // segment from the last vertex back to the first is not tested, and bulges are
                // ignored. The segments are collected even when AddEntityObjectToList later drops
                // the polyline as a border line.
                Vector2 vert = vers[x].Position;
                if (x + 1 < vers.Count)
                {
                    Vector2 next = vers[x + 1].Position;
                    Line parallel_line = new Line(vert, next);
                    if (VectorOperate.AreParallel(vert, next, new Vector2(0, 1)))
                    {
                        Parallel_YLines.Add(parallel_line);
                    }
                }
                
            }
            return polyline2D;
        }

        /// <summary>
        /// 设置图层
        /// </summary>
        /// <param name="layerName"></param>
        /// <returns></returns>
        private Layer SetLayer(string layerName)
        {
            // Returns the frameDoc layer with that name and adds a new one the first time, so all
            // entities naming one layer share a single Layer object; an empty name returns null
            // and the caller keeps its default.
            if (!string.IsNullOrEmpty(layerName))
            {
                Layer layer = new Layer(layerName);
                if (!frameDoc.Layers.Names.Contains(layerName))
                {
                    frameDoc.Layers.Add(layer);
                }
                else
                {
                    frameDoc.Layers.TryGetValue(layerName, out layer);
                }
                return layer;
            }
            return null;
        }

        /// <summary>
        /// 设置线型
        /// </summary>
        /// <param name="lineTypeName"></param>
        /// <returns></returns>
        private Linetype SetLineType(string lineTypeName)
        {
            // Same lookup as SetLayer. A linetype first met here is created from its name alone,
            // while one registered earlier from an LTYPE table entry keeps its pattern.
            if (!string.IsNullOrEmpty(lineTypeName))
            {
                Linetype linetype = new Linetype(lineTypeName);
                if (!frameDoc.Linetypes.Names.Contains(lineTypeName))
                {
                    frameDoc.Linetypes.Add(linetype);
                }
                else
                {
                    frameDoc.Linetypes.TryGetValue(lineTypeName, out linetype);
                }
                return linetype;
            }
            return null;
        }

        /// <summary>
        /// 解析顶部的常规字体与大字体特殊类型字体
        /// </summary>
        /// <param name="i"></param>
        private void ParseTextStyle(ref int i)
        {
            // Entered on a TABLE keyword and runs up to the line before ENDTAB, so each table in
            // the TABLES section triggers its own call; only STYLE and LTYPE entries are read, and
            // other lines are stepped over one at a time.
            while (i + 1 < lines.Length && lines[i + 1].Trim() != "ENDTAB")
            {
                i++;
                //解析文本样式
                if (lines[i].Trim() == "STYLE")
                {
                    string styleName = "";
                    double height = 0;
                    double widthFactor = 1;
                    double rotation = 0;
                    int flag = 0;

                    // The entry's code/value pairs run up to the next "0" code, which the outer
                    // loop then steps over.
                    while (i + 1 < lines.Length && lines[i + 1].Trim() != "0")
                    {
                        i++;
                        string type = lines[i].Trim();
                        string content = lines[++i].Trim();
                        if (type == "2")
                        {
                            styleName = content;
                        }

                        if (type == "3")
                        {
                            var fontFile = content;
                        }

                        if (type == "40")
                        {
                            height = double.Parse(content);
                        }

                        if (type == "41")
                        {
                            widthFactor = double.Parse(content);
                        }

                        if (type == "50")
                        {
                            rotation = double.Parse(content);
                        }
                        if (type == "71")
                        {
                            // Code 71 holds the generation flags: bit 2 sets IsBackward and bit 4
                            // IsUpsideDown below, so e.g. 6 sets both.
                            flag = Convert.ToInt16(content);
                        }
                    }
                    // The style is built only when a regular font path is selected in FormVM, and
                    // both the regular and the big font are taken from that selection; code 50 is
                    // stored as ObliqueAngle.
                    if (!string.IsNullOrEmpty(styleName) && !string.IsNullOrEmpty(m_FormVM.M_SelectFontFilePath))
                    {
                        LogHelper.Info("常规字体路径：" + m_FormVM.M_SelectFontFilePath);
                        TextStyle textStyle = new TextStyle(styleName, m_FormVM.M_SelectFontFilePath);
                        LogHelper.Info("大字体路径：" + m_FormVM.M_SelectBigFontFilePath);
                        textStyle.BigFont = m_FormVM.M_SelectBigFontFilePath;
                        textStyle.Height = height;
                        textStyle.WidthFactor = widthFactor;
                        textStyle.ObliqueAngle = rotation;
                        textStyle.IsBackward = ((flag & 2) == 2);
                        textStyle.IsUpsideDown = ((flag & 4) == 4);
                        // A style name already in frameDoc keeps its earlier definition.
                        if (!frameDoc.TextStyles.Contains(styleName))
                        {
                            frameDoc.TextStyles.Add(textStyle);
                        }

                    }

                }
                else if (lines[i].Trim() == "LTYPE")
                {
                    List<double> pattern = new List<double>();
                    string name = "";
                    string description = "";

                    while (i + 1 < lines.Length && lines[i + 1].Trim() != "0")
                    {
                        i++;
                        string type = lines[i].Trim();
                        string content = lines[++i].Trim();

                        // Non-numeric codes are skipped, and only codes 2, 3 and 49 shape the
                        // result; a 49 value has ',' replaced by '.' before TryParse, and one that
                        // still cannot be read is left out of the pattern.
                        if (int.TryParse(type, out int groupCode))
                        {
                            switch (groupCode)
                            {
                                case 2: // 线型名
                                    name = content;
                                    break;
                                case 3: // 描述
                                    description = content;
                                    break;
                                case 40: // 总长度
                                    if (!double.TryParse(content.Replace(',', '.'), out double totalLength))
                                        continue;
                                    break;
                                case 49: // 图元长度
                                    if (!double.TryParse(content.Replace(',', '.'), out double length))
                                        continue;
                                    pattern.Add(length);
                                    break;
                                case 70: // 标志位
                                    if (!int.TryParse(content, out int flag))
                                        continue;
                                    break;
                                case 72: // 复杂线型标志
                                    if (!int.TryParse(content, out int complex))
                                        continue;
                                    break;
                                case 73: // 图元数量
                                    if (!int.TryParse(content, out int numElements))
                                        continue;
                                    break;
                                default:
                                    continue;
                            }
                        }
                    }

                    //合成对象
                    if (!string.IsNullOrEmpty(name) && pattern.Count > 0)
                    {
                        // A linetype is built only with a name and at least one 49 length, and
                        // each length is multiplied by zoomScale; e.g. 12.7 and -6.35 at zoomScale
                        // 2 give 25.4 and -12.7, the sign still telling dashes from gaps.
                        List<LinetypeSegment> segments = new List<LinetypeSegment>();
                        foreach (double item in pattern)
                        {
                            segments.Add(new LinetypeSimpleSegment(item * zoomScale));
                        }
                        Linetype lineType = new Linetype(name, segments)
                        {
                            Description = description,
                        };
                        // As with styles, the first definition of a name wins.
                        if (!frameDoc.Linetypes.Contains(name))
                        {
                            frameDoc.Linetypes.Add(lineType);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 解析顶部的常规字体与大字体特殊类型字体
        /// </summary>
        /// <param name="i"></param>
        private void ParseLTypeStyle(ref int i)
        {
            while (i + 1 < lines.Length && lines[i + 1].Trim() != "ENDTAB")
            {
                i++;
                //解析文本样式
                if (lines[i].Trim() == "STYLE")
                {
                    string styleName = "";
                    double height = 0;
                    double widthFactor = 1;
                    double rotation = 0;
                    int flag = 0;

                    while (i + 1 < lines.Length && lines[i + 1].Trim() != "0")
                    {
                        i++;
                        string type = lines[i].Trim();
                        string content = lines[++i].Trim();
                        if (type == "2")
                        {
                            styleName = content;
                        }

                        if (type == "3")
                        {
                            var fontFile = content;
                        }

                        if (type == "40")
                        {
                            height = double.Parse(content);
                        }

                        if (type == "41")
                        {
                            widthFactor = double.Parse(content);
                        }

                        if (type == "50")
                        {
                            rotation = double.Parse(content);
                        }
                        if (type == "71")
                        {
                            flag = Convert.ToInt16(content);
                        }
                    }

                    if (!string.IsNullOrEmpty(styleName) && !string.IsNullOrEmpty(m_FormVM.M_SelectFontFilePath))
                    {
                        TextStyle textStyle = new TextStyle(styleName, m_FormVM.M_SelectFontFilePath);
                        textStyle.BigFont = m_FormVM.M_SelectBigFontFilePath;
                        textStyle.Height = height;
                        textStyle.WidthFactor = widthFactor;
                        textStyle.ObliqueAngle = rotation;
                        textStyle.IsBackward = ((flag & 2) == 2);
                        textStyle.IsUpsideDown = ((flag & 4) == 4);
                        if (!frameDoc.TextStyles.Contains(styleName))
                        {
                            frameDoc.TextStyles.Add(textStyle);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// 判断实体是否在矩形范围内
        /// </summary>
        /// <param name="ent"></param>
        /// <param name="basePoint"></param>
        /// <returns></returns>
        private bool JudgeEntityIsInsideRec(EntityObject ent, Vector3 basePoint, string drawingname)
        {
            // Only Text entities can be rejected; every other type returns false and is kept.
            Text text = ent as Text;
            if(text != null)
            {
                //将DXF点转为屏幕捕捉点
                Vector3 selectPoint = text.Position - basePoint;

                //构造判断矩形条件 isorangeBox
                Vector2 rightTop = new Vector2(isorangeBox.max.X, isorangeBox.min.Y + (isorangeBox.max.Y - isorangeBox.min.Y) / 4);
                // The rectangle is the bottom-right corner of the limits, the right sixth of the
                // width by the lower quarter of the height, whichever side the table is on. E.g.
                // limits (0,0) to (840,600) give X 700 to 840 and Y 0 to 150, edges included.
                Vector2 leftBottom = new Vector2(isorangeBox.max.X - (isorangeBox.max.X - isorangeBox.min.X) / 6, isorangeBox.min.Y);
                
                //判断点是否在矩形区域内
                bool leftBottomIsInside = selectPoint.X >= leftBottom.X && selectPoint.X <= rightTop.X;
                bool rightTopIsInside = selectPoint.Y >= leftBottom.Y && selectPoint.Y <= rightTop.Y;

                if(!(leftBottomIsInside && rightTopIsInside))
                {
                    // Outside the rectangle, a text whose value equals drawingname, ignoring case,
                    // is rejected as well.
                    if(drawingname.Equals(text.Value, StringComparison.OrdinalIgnoreCase))
                    {
                        LogHelper.Info("需要放弃的文本：" + text.Value);
                        return true;
                    }
                }
                else
                {
                    LogHelper.Info("需要放弃的文本：" + text.Value);
                }
                
                // Inside the rectangle a text is rejected whatever its value.
                return leftBottomIsInside && rightTopIsInside;
            }
            return false;
        }
    }
}
