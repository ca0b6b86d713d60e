/*
 * Moves a netDxf drawing's model space into a new block and inserts block references back into
 * model space. The move is either flat, with attributes gathered and shifted to the frame corner,
 * or recursive, where each inserted block's contents are rebuilt into a document block of the same
 * name. It also measures the drawing. GetFrameRange flattens lines and 2D polylines, through
 * nested inserts, into world-space segments, keeps them in allLines and boxes the longest ones.
 * GetMaxEmptyRectOptimizer reuses allLines, so GetFrameRange must run first. GetLeftZoomScale
 * turns the frame box and an empty region into a scale and base point, and the repair methods walk
 * blocks recursively.
 */
using netDxf;
using netDxf.Blocks;
using netDxf.Entities;
using netDxf.Tables;
using System;
using System.Collections.Generic;
using System.Linq;
using ExportISOEXE.DataStrc;
using netDxf.Objects;
using RenvaZa.Log;

namespace ExportISOEXE.Utilities
{
    /// <summary>
    /// ModelSpace is the block behind the layout keyed "Model", fetched once in the constructor;
    /// the copy methods empty it and InsertBlock adds references to it.
    /// </summary>
    public class BlockOperate
    {
        public DxfDocument Doc { get; set; }
        public Block ModelSpace { get; set; }
        /// <summary>
        /// Replaced on each GetFrameRange call with one Line per collected segment, already in
        /// world coordinates; until then it is empty and GetMaxEmptyRectOptimizer does nothing.
        /// </summary>
        private List<Line> allLines { get; set; } = new List<Line>();

        /// <summary>
        /// Requires a layout named "Model"; afterwards every block in the document, the model-space
        /// block included, carries the model-space unit setting, so all blocks share one unit.
        /// </summary>
        public BlockOperate(DxfDocument doc)
        {
            this.Doc = doc;
            ModelSpace = Doc.Layouts["Model"].AssociatedBlock;

            foreach (var block in Doc.Blocks)
            {
                block.Record.Units = ModelSpace.Record.Units;
            }

        }

        /// <summary>
        /// Empties model space into a new block named blockName. Geometry keeps its model-space
        /// coordinates, while attribute positions are shifted so the frame's lower-left corner
        /// becomes the origin. Attribute definitions come from insert attributes first, then from
        /// model-space definitions, and the first to claim a tag wins. With isAddBlock false the
        /// block is returned unregistered, and the caller must add it to Doc.Blocks.
        /// </summary>
        public Block CopyBlock(string blockName, BoundboxUV framerangeBox, bool isAddBlock = false)
        {
            Block newBlock = new Block(blockName);
            Dictionary<string, AttributeDefinition> attDefs = new Dictionary<string, AttributeDefinition>();
            // Z is forced to 0, so only the 2D corner is subtracted: frame min (1000, 300) moves
            // an attribute at (1200, 350, 0) to (200, 50, 0).
            Vector3 frameOffset = new Vector3(framerangeBox.min.X, framerangeBox.min.Y, 0);

            // ToList takes a snapshot because the loop removes from the collection it walks.
            foreach (var ent in ModelSpace.Entities.ToList())
            {
                // Every entity is removed before the add is tried, so model space ends up empty;
                // an entity the new block rejects is logged below and then belongs to neither
                // collection.
                ModelSpace.Entities.Remove(ent);

                if (ent is Insert insert)
                {
                    // 将块参照的属性转为属性定义
                    for (int i = insert.Attributes.Count - 1; i >= 0; i--)
                    {
                        var att = insert.Attributes[i];
                        // The loop runs from the last attribute down and the first stored tag
                        // wins, so a tag repeated within one insert keeps its highest-index
                        // attribute, and across inserts the earliest insert in model-space order
                        // wins.
                        if (!attDefs.ContainsKey(att.Tag))
                        {
                            AttributeDefinition attDef = new AttributeDefinition(att.Tag)
                            {
                                Prompt = att.Tag + "：",
                                Value = att.Value,
                                Height = att.Height,
                                Width = att.Width,
                                Position = att.Position - frameOffset,
                                Rotation = att.Rotation,
                                Color = att.Color,
                                Layer = att.Layer,
                                Linetype = att.Linetype,
                                Lineweight = att.Lineweight,
                                LinetypeScale = att.LinetypeScale,
                                Transparency = att.Transparency,
                                IsVisible = att.IsVisible,
                                Normal = att.Normal,
                                Style = att.Style,
                                Flags = att.Flags,
                                WidthFactor = att.WidthFactor,
                                ObliqueAngle = att.ObliqueAngle,
                                Alignment = att.Alignment,
                                IsBackward = att.IsBackward,
                                IsUpsideDown = att.IsUpsideDown
                            };
                            attDefs.Add(att.Tag, attDef);
                        }
                    }
                }

                // Failures are caught per entity, so one rejected entity does not stop the
                // transfer of the rest.
                try
                {
                    newBlock.Entities.Add(ent);
                }
                catch (Exception ex)
                {
                    RenvaZa.Log.LogHelper.Error("该实体添加失败！", ex);
                }
            }

            // Model-space definitions move by the block origin minus the frame corner; when the
            // new block's origin is zero this is the same shift given to insert attributes.
            Vector3 originOffset = newBlock.Origin - frameOffset;

            // 模型空间的属性定义迁移
            for (int i = ModelSpace.AttributeDefinitions.Count - 1; i >= 0; i--)
            {
                var pair = ModelSpace.AttributeDefinitions.ElementAt(i);
                // Each definition leaves model space even when its tag is already taken, so a
                // losing duplicate is dropped rather than left behind.
                ModelSpace.AttributeDefinitions.Remove(pair.Value.Tag);
                // Tags built from insert attributes take precedence over model-space definitions
                // with the same tag.
                if (!attDefs.ContainsKey(pair.Value.Tag))
                {
                    pair.Value.Position += originOffset;
                    attDefs.Add(pair.Value.Tag, pair.Value);
                }
            }

            List<AttributeDefinition> attDefList = attDefs.Values.ToList();
            // Definitions are added in reverse of the order attDefs.Values returns them, and each
            // added tag is logged.
            for (int i = attDefList.Count - 1; i >= 0; i--)
            {
                newBlock.AttributeDefinitions.Add(attDefList[i]);
                RenvaZa.Log.LogHelper.Info("添加属性：" + attDefList[i].Tag);
            }

            if (isAddBlock)
            {
                Doc.Blocks.Add(newBlock);
            }
            return newBlock;
        }

        /// <summary>
        /// Like CopyBlock it empties model space into a new block, but MoveAndWrapEntities also
        /// rebuilds every referenced block; no frame offset is applied, so attribute definitions
        /// keep their positions.
        /// </summary>
        public Block CopyBlockRecursive(string newBlockName, bool addToDocument = false)
        {
            Block newBlock = new Block(newBlockName);
            // Case-insensitive and shared by the whole recursion: names differing only in case
            // count as one block, each name is expanded once, and a block that inserts itself
            // stops at its second appearance.
            HashSet<string> processedBlocks = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            MoveAndWrapEntities(ModelSpace.Entities, ModelSpace.AttributeDefinitions, newBlock, processedBlocks);
            if (addToDocument)
            {
                Doc.Blocks.Add(newBlock);
            }
            return newBlock;
        }

        /// <summary>
        /// Drains sourceEntities and sourceAttDefs into targetBlock, depth first. Non-insert
        /// entities move directly, and Text with BottomLeft alignment becomes BaselineLeft at every
        /// level. An insert whose block name was already seen moves without touching its block or
        /// attributes. An insert with a null Block is removed from the source and is not added to
        /// targetBlock.
        /// </summary>
        private void MoveAndWrapEntities(
     EntityCollection sourceEntities,
     AttributeDefinitionDictionary sourceAttDefs,
     Block targetBlock,
     HashSet<string> processed)
        {
            // 移出实体并拷贝
            foreach (var ent in sourceEntities.ToList())
            {
                sourceEntities.Remove(ent);

                if (ent is Insert insert)
                {
                    var innerBlock = insert.Block;
                    if (innerBlock != null)
                    {
                        var name = innerBlock.Name;
                        //判断是否已处理过该图块
                        if (processed.Contains(name))
                        {
                            targetBlock.Entities.Add(insert);
                            continue;
                        }
                        processed.Add(name);
                        // Rebuilt under the same name; when the document already holds a block with
                        // that name, its entities are moved back into that block.
                        Block wrapped = Doc.Blocks.Contains(name) ? Doc.Blocks[name] : new Block(name);
                        // 递归处理
                        MoveAndWrapEntities(innerBlock.Entities, innerBlock.AttributeDefinitions, wrapped, processed);
                        // wrapped is registered only after its contents are filled, and only when
                        // no block of that name exists yet.
                        if (!Doc.Blocks.Contains(wrapped.Name))
                        {
                            Doc.Blocks.Add(wrapped);
                        }
                        // Only the first insert of each block name reaches this line.
                        insert.TransformAttributes();
                        targetBlock.Entities.Add(insert);
                    }
                }
                else
                {
                    targetBlock.Entities.Add(ent);
                    // Only plain Text is re-aligned here; text inside nested blocks is reached by
                    // the recursive calls for those blocks.
                    if (ent is Text text && text.Alignment == TextAlignment.BottomLeft)
                    {
                        text.Alignment = TextAlignment.BaselineLeft;
                    }
                }
            }

            // 属性定义迁移
            foreach (var attDef in sourceAttDefs.Values.ToList())
            {
                // Removing by tag before adding leaves sourceAttDefs empty once the loop ends.
                sourceAttDefs.Remove(attDef.Tag);
                targetBlock.AttributeDefinitions.Add(attDef);
            }
        }

        /// <summary>
        /// Switches every Text with BottomLeft alignment to BaselineLeft in block and in every
        /// block it inserts. There is no visited set, so a block inserted n times is walked n
        /// times, and since the change is the same each time the result does not depend on that
        /// count.
        /// </summary>
        public void RepairTextLeftAlign(Block block)
        {
            try
            {
                foreach (var ent in block.Entities.ToList())
                {


                    if (ent is Text text)
                    {

                        if (text.Alignment == TextAlignment.BottomLeft)
                        {
                            text.Alignment = TextAlignment.BaselineLeft;
                        }
                    }
                    else if (ent is Insert insert)
                    {
                        // Each nested call has its own try/catch, so an error inside an inserted
                        // block is logged there and the parent's walk continues.
                        RepairTextLeftAlign(insert.Block);
                    }
                }
            }
            catch (Exception ex)
            {
                RenvaZa.Log.LogHelper.Error("强制左下文本为左对齐 出错！", ex);
            }


        }

        /// <summary>
        /// Marks every polyline boundary edge of every Hatch as closed, in block and recursively in
        /// each block it inserts; other edge types are left unchanged, and nested errors are logged
        /// per call as in RepairTextLeftAlign.
        /// </summary>
        public void RepairHatch(Block block)
        {
            try
            {
                foreach (var ent in block.Entities.ToList())
                {
                    if (ent is Hatch hatch)
                    {

                        foreach (var boundaryPath in hatch.BoundaryPaths)
                        {
                            foreach (var edge in boundaryPath.Edges)
                            {
                                if (edge is HatchBoundaryPath.Polyline polylineEdge)
                                {
                                    // Setting IsClosed makes the edge join its last vertex back to
                                    // its first.
                                    polylineEdge.IsClosed = true;
                                }
                            }
                        }
                    }
                    else if (ent is Insert insert)
                    {
                        RepairHatch(insert.Block);
                    }
                }
            }
            catch (Exception ex)
            {
                RenvaZa.Log.LogHelper.Error("修复填充图案 出错！", ex);
            }
        }


        /// <summary>
        /// Unit scale and zero rotation place the block's contents at position without resizing or
        /// turning them.
        /// </summary>
        public void InsertBlock(Block newblock, Vector3 position)
        {
            // 创建块引用
            Insert insert = new Insert(newblock)
            {
                Position = position,
                Scale = new Vector3(1, 1, 1),
                Rotation = 0
            };
            RenvaZa.Log.LogHelper.Info($"插入图块：position：{position}");
            // 将块引用添加到图形中
            ModelSpace.Entities.Add(insert);


        }

        /// <summary>
        /// Estimates the frame as the 2D box around the endpoints of at most 11 of the longest
        /// straight segments. These segments are lines, 2D polyline edges and closing edges,
        /// expanded through nested inserts. As a side effect it replaces allLines with every
        /// collected segment.
        /// </summary>
        public BoundboxUV GetFrameRange()
        {
            // Starts inverted, so the first endpoint replaces both corners; if no segment is
            // found, the box comes back still inverted, with min (1e7, 1e7) and max (-1e7, -1e7).
            BoundboxUV boundboxUV = new BoundboxUV(new Vector2(10000000, 10000000), new Vector2(-10000000, -10000000));
            List<Polyline2DInfo> polyline2DLengths = new List<Polyline2DInfo>();

            // Collection starts with identity transform, base point (0, 0) and depth 0.
            GetPolyline2DInfoList(Doc.Entities.All.ToList(), polyline2DLengths);

            allLines = new List<Line>();
            foreach (var item in polyline2DLengths)
            {
                allLines.Add(new Line(item.Start, item.End));
            }

            if (polyline2DLengths != null && polyline2DLengths.Count > 0)
            {
                // Longest first; among equal lengths, open segments (IsClose false) sort before
                // closing edges.
                polyline2DLengths = polyline2DLengths.OrderByDescending(x => x.Length).ThenBy(x => x.IsClose).ToList();

                for (int i = 0; i < polyline2DLengths.Count; i++)
                {
                    // Breaking at i > 10 keeps indexes 0 through 10, so at most 11 segments shape
                    // the box.
                    if (i > 10)
                    {
                        break;
                    }

                    List<Vector2> lists = new List<Vector2>()
                    {
                        polyline2DLengths[i].Start,
                        polyline2DLengths[i].End
                    };

                    foreach (Vector2 v2 in lists)
                    {
                        if (v2.X < boundboxUV.min.X)
                        {
                            boundboxUV.min.X = v2.X;
                        }
                        if (v2.Y < boundboxUV.min.Y)
                        {
                            boundboxUV.min.Y = v2.Y;
                        }
                        if (v2.X > boundboxUV.max.X)
                        {
                            boundboxUV.max.X = v2.X;
                        }
                        if (v2.Y > boundboxUV.max.Y)
                        {
                            boundboxUV.max.Y = v2.Y;
                        }
                    }
                }

            }


            return boundboxUV;
        }
        /// <summary>
        /// Appends one Polyline2DInfo per straight segment in entityObjects, in world coordinates:
        /// each point is scaled and rotated by the accumulated insert transform, then offset by
        /// basePoint. Inserts recurse into their block with the transform composed. Polyline bulges
        /// are ignored, and entity types other than Insert, Polyline2D and Line add nothing.
        /// </summary>
        private void GetPolyline2DInfoList(List<EntityObject> entityObjects, List<Polyline2DInfo> polyline2DInfos, Vector2 basePoint = default(Vector2), float accumulatedScale = 1.0f, float accumulatedRotationDegrees = 0.0f, int cycleCount = 0)
        {

            //限制图块嵌套次数
            if (cycleCount > 20)
            {
                // cycleCount > 20 allows depths 0 through 20, so at most 21 levels of nested
                // inserts are read; anything deeper, including a block that inserts itself, is cut
                // off without error.
                return;
            }

            foreach (var entityObject in entityObjects)
            {
                if (entityObject is Insert insert)
                {
                    if (insert.Block != null)
                    {
                        // Blocks with no entities are skipped, and insert attributes are never
                        // measured.
                        if (insert.Block.Entities.Count > 0)
                        {
                            //插入点
                            Vector2 insertPoint = new Vector2(insert.Position.X, insert.Position.Y);
                            // 应用当前变换矩阵到插入点
                            Vector2 transformedInsertPoint = RotateAndScale(insertPoint, accumulatedScale, accumulatedRotationDegrees);
                            // 最终插入点 = 父级基准点 + 当前变换后的插入点
                            Vector2 currentBasePoint = basePoint + transformedInsertPoint;

                            // 更新累积变换（缩放 + 旋转）
                            float currentScale = (float)insert.Scale.X; // 假设X/Y缩放相同（等比缩放）
                            // Only the X scale and the rotation are carried down; Y and Z scale,
                            // the insert normal and the block's own origin do not enter the
                            // transform.
                            float currentRotation = (float)insert.Rotation;
                            // Example: a top-level insert at (100, 0) with scale 2 and rotation 90
                            // gives base (100, 0), scale 2 and rotation 90, so a point (1, 0)
                            // inside it becomes (2, 0), then (0, 2), then (100, 2).
                            float newAccumulatedScale = accumulatedScale * currentScale;
                            float newAccumulatedRotation = accumulatedRotationDegrees + currentRotation;
                            // 递归处理块内实体（传递累积变换）
                            GetPolyline2DInfoList(
                                insert.Block.Entities.ToList(),
                                polyline2DInfos,
                                currentBasePoint,        // 父级基准点
                                newAccumulatedScale,     // 累积缩放
                                newAccumulatedRotation,  // 累积旋转角度
                                cycleCount + 1           // 嵌套次数
                            );

                        }
                    }

                }
                else if (entityObject is Polyline2D polyline2D)
                {
                    // A null or empty vertex list adds nothing, and neither does a single vertex,
                    // because each edge needs a following vertex and the closing edge needs two.
                    if (polyline2D.Vertexes != null && polyline2D.Vertexes.Count > 0)
                    {
                        int vertexCount = polyline2D.Vertexes.Count;
                        // 处理所有顶点之间的线段
                        for (int i = 0; i < vertexCount; i++)
                        {
                            // 当前点
                            Vector2 point1 = polyline2D.Vertexes[i].Position;
                            Vector2 transformedPoint1 = RotateAndScale(point1, accumulatedScale, accumulatedRotationDegrees);
                            Vector2 absolutePoint1 = basePoint + transformedPoint1;
                            // 下一个点
                            if ((i + 1) < vertexCount)
                            {
                                Vector2 point2 = polyline2D.Vertexes[i + 1].Position;
                                Vector2 transformedPoint2 = RotateAndScale(point2, accumulatedScale, accumulatedRotationDegrees);
                                Vector2 absolutePoint2 = basePoint + transformedPoint2;

                                Polyline2DInfo polyline2D1 = new Polyline2DInfo()
                                {
                                    Start = absolutePoint1,
                                    End = absolutePoint2,
                                    Length = Vector2.Distance(absolutePoint1, absolutePoint2),
                                    IsClose = false,
                                };

                                //作为一条线段来记录长度
                                polyline2DInfos.Add(polyline2D1);
                            }
                        }
                        // Closed polylines also get the last-to-first edge, flagged IsClose for
                        // GetFrameRange's tiebreak; with exactly two vertices this repeats the one
                        // edge reversed.
                        if (polyline2D.IsClosed && vertexCount >= 2)
                        {

                            // 当前点
                            Vector2 point1 = polyline2D.Vertexes[vertexCount - 1].Position;

                            Vector2 point2 = polyline2D.Vertexes[0].Position;

                            // 应用当前变换矩阵到顶点坐标
                            Vector2 transformedPoint1 = RotateAndScale(point1, accumulatedScale, accumulatedRotationDegrees);
                            Vector2 transformedPoint2 = RotateAndScale(point2, accumulatedScale, accumulatedRotationDegrees);

                            // 计算最终实体全局坐标 = 基准点 + 变换后顶点坐标
                            Vector2 absolutePoint1 = basePoint + transformedPoint1;
                            Vector2 absolutePoint2 = basePoint + transformedPoint2;

                            Polyline2DInfo polyline2D1 = new Polyline2DInfo()
                            {
                                Start = absolutePoint1,
                                End = absolutePoint2,
                                Length = Vector2.Distance(absolutePoint1, absolutePoint2),
                                IsClose = true,
                            };

                            //作为一条线段来记录长度
                            polyline2DInfos.Add(polyline2D1);
                        }
                    }
                }
                else if (entityObject is Line line)
                {
                    //实体初始坐标从DXF读取
                    Vector2 line2D1 = new Vector2(line.StartPoint.X, line.StartPoint.Y);
                    // Z is dropped, so lines are measured in the XY plane only.
                    Vector2 line2D2 = new Vector2(line.EndPoint.X, line.EndPoint.Y);

                    Vector2 transformedPoint1 = RotateAndScale(line2D1, accumulatedScale, accumulatedRotationDegrees);
                    Vector2 transformedPoint2 = RotateAndScale(line2D2, accumulatedScale, accumulatedRotationDegrees);

                    // 计算最终实体全局坐标 = 基准点 + 变换后顶点坐标
                    Vector2 absolutePoint1 = basePoint + transformedPoint1;
                    Vector2 absolutePoint2 = basePoint + transformedPoint2;

                    Polyline2DInfo polyline2D1 = new Polyline2DInfo()
                    {
                        Start = absolutePoint1,
                        End = absolutePoint2,
                        Length = Vector2.Distance(absolutePoint1, absolutePoint2),
                        IsClose = false,
                    };

                    //作为一条线段来记录长度
                    polyline2DInfos.Add(polyline2D1);
                }
            }
        }
        /// <summary>
        /// Scales about the origin, then rotates counterclockwise by rotationDegrees, computed in
        /// float; for example (3, 4) with scale 1 and 180 degrees gives about (-3, -4).
        /// </summary>
        private Vector2 RotateAndScale(Vector2 point, float scale, float rotationDegrees)
        {
            // 无变换直接返回
            if (scale == 1 && rotationDegrees == 0) return point;

            // 角度转弧度（只计算一次）
            float radians = rotationDegrees * (float)Math.PI / 180;
            float cosR = (float)Math.Cos(radians);
            float sinR = (float)Math.Sin(radians);

            // 先缩放后旋转
            float scaledX = (float)point.X * scale;
            float scaledY = (float)point.Y * scale;

            // 旋转公式（矩阵形式）
            float rotatedX = scaledX * cosR - scaledY * sinR;
            float rotatedY = scaledX * sinR + scaledY * cosR;

            return new Vector2(rotatedX, rotatedY);
        }


        /// <summary>
        /// Sums distances between consecutive vertices, ignoring bulges and leaving out the
        /// last-to-first edge even when the polyline is closed. A null polyline or fewer than two
        /// vertices gives 0, and vertices (0,0), (3,4), (3,10) give 5 + 6 = 11.
        /// </summary>
        public double GetPolyline2DLengthStraightOnly(Polyline2D pl)
        {
            if (pl?.Vertexes == null || pl.Vertexes.Count < 2)
                return 0;

            double totalLength = 0.0;

            // 遍历每对连续顶点，计算线段长度
            for (int i = 0; i < pl.Vertexes.Count - 1; i++)
            {
                Vector2 p1 = pl.Vertexes[i].Position;
                Vector2 p2 = pl.Vertexes[i + 1].Position;

                // 计算两点间直线距离（忽略弧线）
                totalLength += Vector2.Distance(p1, p2);
            }

            return totalLength;
        }

        /// <summary>
        /// Replaces box with the largest empty rectangle among allLines, only when box.min or
        /// box.max holds NaN and GetFrameRange has filled allLines; otherwise box is untouched.
        /// </summary>
        public void GetMaxEmptyRectOptimizer(ref BoundboxUV box)
        {
            if (allLines != null && allLines.Count > 0)
            {
                if (Vector2.IsNaN(box.min) || Vector2.IsNaN(box.max))
                {
                    MaxEmptyRectOptimizer optimizer = new MaxEmptyRectOptimizer();
                    box = optimizer.Execute(Doc, allLines);
                }
            }
        }


        // 计算缩放比例
        public double GetLeftZoomScale(BoundboxUV framerangeBox, ParseISODxf m_ParseISODxf, BoundboxUV FrameEmptyRange, ref Vector3 scaleBasept)
        {
            //调整缩放比例以模板框适应图框框
            double zoomScale = m_ParseISODxf.zoomScale;
            // When both corners are NaN no empty region is known: the stored zoomScale is returned
            // and scaleBasept is left as passed. Otherwise the empty region is clipped against the
            // reserved strip and compared with the usable part of isorangeBox.
            if (Vector2.IsNaN(FrameEmptyRange.min) && Vector2.IsNaN(FrameEmptyRange.max))
            {
                return zoomScale;
            }

            //恢复右下角空白区域
            double rightmarginUV = framerangeBox.max.X - m_ParseISODxf.zoomScale * ConstVar.IsoRightWidth;

            //如果材料等级表在左边
            if (m_ParseISODxf.is_Left)
            {
                // rightmarginUV is the inner edge of a strip zoomScale * IsoRightWidth wide,
                // measured in from the frame's right edge, or from its left edge when is_Left is
                // set.
                rightmarginUV = framerangeBox.min.X + m_ParseISODxf.zoomScale * ConstVar.IsoRightWidth;

            }

            //保存模板需要的尺寸
            double w1 = 0, h1 = 0;


            // The full height is kept; only the width is clipped below.
            h1 = FrameEmptyRange.max.Y - FrameEmptyRange.min.Y;

            //距离右侧完整料单和材料等级表

            if (!m_ParseISODxf.is_Left)
            {
                //目标框的右边界超出右边界时，计算框体宽度
                if (FrameEmptyRange.max.X > rightmarginUV)
                {
                    FrameEmptyRange.max.X = rightmarginUV;
                }

                // For example, an empty range 100..900 with the strip edge at 800 is clipped to
                // 100..800, giving w1 = 700.
                w1 = FrameEmptyRange.max.X - FrameEmptyRange.min.X;


            }
            else
            {
                //目标框的左边界超出左边界时，计算框体宽度
                if (FrameEmptyRange.min.X < rightmarginUV)
                {
                    // Mirror case: an empty range 100..900 with the strip edge at 250 becomes
                    // 250..900, giving w1 = 650.
                    FrameEmptyRange.min.X = rightmarginUV;
                }
                w1 = FrameEmptyRange.max.X - FrameEmptyRange.min.X;

            }


            // a2ZoomScale sizes the strips subtracted from isorangeBox, taken from DrawingBounds
            // for the box's size type against A2.
            DrawingBounds drawingBounds = new DrawingBounds(m_ParseISODxf.isorangeBox);
            double a2ZoomScale = DrawingBounds.GetZoomScale(drawingBounds.DrawingST, DrawingSizeType.A2);


            // w2 and h2 are isorangeBox's width and height minus the right strip and the lower
            // strip, both at a2ZoomScale.
            double w2 = m_ParseISODxf.isorangeBox.max.X - m_ParseISODxf.isorangeBox.min.X - a2ZoomScale * ConstVar.IsoRightWidth;
            double h2 = m_ParseISODxf.isorangeBox.max.Y - m_ParseISODxf.isorangeBox.min.Y - a2ZoomScale * ConstVar.IsoLowerHeight;

            Vector3 p1;
            Vector3 p2 = Vector3.Zero;

            // w3 runs from the frame's left edge to the clipped empty region's right edge, divided
            // by the stored zoomScale.
            double w3 = (FrameEmptyRange.max.X - framerangeBox.min.X) / m_ParseISODxf.zoomScale;

            if (!m_ParseISODxf.is_Left)//默认为不反向
            {
                // p1 is the centre of the usable area above the lower strip; p2 shares its Y, but
                // its X is halfway across w3, so p2 - p1 is purely horizontal.
                p1 = new Vector3(m_ParseISODxf.isorangeBox.min.X + (w2) / 2.0, m_ParseISODxf.isorangeBox.min.Y + (h2) / 2.0 + a2ZoomScale * ConstVar.IsoLowerHeight, 0);
                p2 = new Vector3(m_ParseISODxf.isorangeBox.min.X + w3 / 2.0, m_ParseISODxf.isorangeBox.min.Y + (h2) / 2.0 + a2ZoomScale * ConstVar.IsoLowerHeight, 0);
            }
            else
            {

                // In the is_Left case a sixth of isorangeBox's width also comes off w2, and both
                // centres start after the left strip.
                double w4 = (m_ParseISODxf.isorangeBox.max.X - m_ParseISODxf.isorangeBox.min.X) / 6;
                w2 = w2 - w4;
                p1 = new Vector3(m_ParseISODxf.isorangeBox.min.X + a2ZoomScale * ConstVar.IsoRightWidth + (w2) / 2.0, m_ParseISODxf.isorangeBox.min.Y + (h2) / 2.0 + a2ZoomScale * ConstVar.IsoLowerHeight, 0);
                p2 = new Vector3(m_ParseISODxf.isorangeBox.min.X + a2ZoomScale * ConstVar.IsoRightWidth + (w3 - a2ZoomScale * ConstVar.IsoRightWidth) / 2.0, m_ParseISODxf.isorangeBox.min.Y + (h2) / 2.0 + a2ZoomScale * ConstVar.IsoLowerHeight, 0);

            }
            //需要适应的缩放比
            double scaleFactual_w = w1 / w2;
            // If h2 is 0 with h1 positive, this ratio is positive infinity and Math.Min falls back
            // to the width ratio.
            double scaleFactual_h = h1 / h2;
            // Example: w1 = 600, w2 = 300, h1 = 400, h2 = 400 give ratios 2 and 1, so the result
            // is 1 * AdaptiveScaleFactor; taking the smaller ratio keeps both dimensions inside
            // the empty region.
            zoomScale = Math.Min(scaleFactual_w, scaleFactual_h) * ConstVar.AdaptiveScaleFactor;
            // Combines the change from the stored scale to the new one around p1 with the p2 - p1
            // shift at the new scale; scaleBasept is written only on this path.
            scaleBasept = (m_ParseISODxf.zoomScale - zoomScale) * p1 + (p2 - p1) * zoomScale;
            return zoomScale;

        }

    }


}
