/*
 * Builds finished DXF sheets from a frame template and a list of ISO drawing files. ExecuteMerge
 * loads the template once and lays every drawing out on a grid in that one document, saving
 * merge.dxf. ExecuteSingle reloads the template for each drawing, saves one DXF per drawing under
 * SingleFile, and can then plot those files to PDF and join the PDFs. Both paths first measure the
 * frame and its free area through BlockOperate, storing the results in frameDrawingBounds and
 * FrameEmptyRangeBox, and only then parse drawings through the shared m_ParseISODxf, whose
 * zoomScale is read after each parse. Title-block attributes come from the per-file DrawAddInfo
 * first, then from either TagToValueMap or the template's combobox choices.
 */
using ExportISOEXE.DataStrc;
using ExportISOEXE.Utilities;
using ExportISOEXE.View;
using RenvaZa.Log;
using netDxf;
using netDxf.Blocks;
using netDxf.Collections;
using netDxf.Entities;
using netDxf.Tables;
using netDxf.Units;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace ExportISOEXE
{
    /// <summary>
    /// Places each isometric drawing into a copy of the frame template's title-block block, fills
    /// its attributes and scales the drawing geometry into the frame. It can write one combined
    /// sheet (ExecuteMerge) or one file per drawing (ExecuteSingle).
    /// </summary>
    public class PdmsDxfProMerger
    {
        /// <summary>
        /// Source of every setting used at run time: frame choice, output folder, column count, the
        /// adaptive, default-attribute and merge flags, and the attribute sources. It is read
        /// inside each Execute call, not copied in the constructor, so its values at call time are
        /// what count.
        /// </summary>
        private ExportISOEXE.DataStrc.FormVM m_FormVM { get; set; }

        /// <summary>
        /// Translates the Chinese specialty picked in CB_Major into the English text for the
        /// English specialty tag. Only these seven exact strings translate; any other selection
        /// gives null, which the caller writes as an empty value.
        /// </summary>
        private static readonly Dictionary<string, string> SpecialtyMap = new Dictionary<string, string>
        {
            { "机务", "Locomotive" },
            { "暖通", "HVAC" },
            { "给排水", "Water Supply and Drainage" },
            { "建筑", "Architecture" },
            { "结构", "Structure" },
            { "电气", "Electrical" },
            { "仪控", "Instrumentation and Control" }
        };
        /// <summary>
        /// Translates the Chinese design phase picked in CB_Phase into English for the English
        /// phase tag. Lookup is exact; for example "施工图" gives "Construction Drawing", while an
        /// unlisted phase gives null.
        /// </summary>
        private static readonly Dictionary<string, string> PhaseMap = new Dictionary<string, string>
        {
            { "方案设计", "Conceptual Design" },
            { "初步设计", "Preliminary Design" },
            { "施工图", "Construction Drawing" },
            { "竣工图", "As-built Drawing" },
            { "咨询工作", "Consulting Services" },
            { "初步可行性研究", "Pre-feasibility Study" },
            { "可行性研究", "Feasibility Study" }
        };
        /// <summary>
        /// Maps a title-block attribute tag to a getter over FrameAttris; it is only consulted when
        /// M_IsSelectDefaultAttri is set. Combobox getters use ?. so a missing combobox yields null
        /// instead of throwing. The case-insensitive comparer only affects tags with Latin letters.
        /// </summary>
        private static readonly Dictionary<string, Func<FrameAttris, string>> TagToValueMap = new Dictionary<string, Func<FrameAttris, string>>(StringComparer.OrdinalIgnoreCase)
        {
            { "版本", p => p.TB_Version },
            { "设计阶段中文", p => p.CB_Phase?.SelectedItem },
            { "日期", p => p.TB_Date },
            { "比例", p => p.TB_Scale },
            { "制图", p => p.CB_Drafter?.SelectedItem },
            { "设计", p => p.CB_Designer?.SelectedItem },
            { "校核", p => p.CB_Checker?.SelectedItem },
            { "审核", p => p.CB_Reviewer?.SelectedItem },
            { "项师", p => p.CB_ProjectLeader?.SelectedItem },
            { "审定", p => p.CB_Approver?.SelectedItem },
            { "子项名中文", p => p.CB_SubItemCN?.SelectedItem },
            { "项目名中文", p => p.TB_ProjectNameCN },
            { "项目名英文", p => p.TB_ProjectNameEN },
            { "子项名英文", p => p.TB_SubItemEN },
            {
                "设计阶段英文",
                p =>
                {
                    // A null or empty selection, or one missing from PhaseMap, returns null rather
                    // than the Chinese text.
                    var curData = p.CB_Phase?.SelectedItem;
                    if (!string.IsNullOrEmpty(curData))
                    {
                        if (PhaseMap.ContainsKey(curData))
                        {
                            return PhaseMap[curData];
                        }
                    }
                    return null;
                }
            },
            { "专业中文", p => p.CB_Major?.SelectedItem },
            {
                "专业英文",
                p =>
                {
                    // Same pattern as the phase getter: only a selection listed in SpecialtyMap
                    // produces a value.
                    var curData = p.CB_Major?.SelectedItem;
                    if (!string.IsNullOrEmpty(curData))
                    {
                        if (SpecialtyMap.ContainsKey(curData))
                        {
                            return SpecialtyMap[curData];
                        }
                    }
                    return null;
                }
            }
        };



        /// <summary>
        /// Stores the settings and paths and builds one parser over the same inputs, which both
        /// Execute methods then reuse. No file is read here; the frame template is loaded only when
        /// an Execute method runs.
        /// </summary>
        public PdmsDxfProMerger(FormVM formVM, List<string> isoPaths)
        {
            this.m_FormVM = formVM;
            this.Lst_LoadIsoPaths = isoPaths;

            // The parser keeps state between calls, such as zoomScale, which the Execute methods
            // read after each parse.
            m_ParseISODxf = new ExportISOEXE.Utilities.ParseISODxf(formVM, isoPaths);
        }
        /// <summary>
        /// The document being built. ExecuteMerge loads it once for all drawings; ExecuteSingle
        /// replaces it for every drawing, so after a call it holds the last sheet written.
        /// </summary>
        private netDxf.DxfDocument frameDoc { get; set; }
        /// <summary>
        /// Raw text lines of the ISO file currently being processed, decoded as GB2312 and handed
        /// to the manual parser.
        /// </summary>
        private string[] lines { get; set; }

        /// <summary>
        /// The order of these paths sets each drawing's grid cell in ExecuteMerge, its index passed
        /// to the parser and the progress order.
        /// </summary>
        private List<string> Lst_LoadIsoPaths { get; set; } = new List<string>();

        public ExportISOEXE.Utilities.ParseISODxf m_ParseISODxf { get; set; }

        // 存储图框吃完安全距离的矩形
        public BoundboxUV FrameEmptyRangeBox = new BoundboxUV();
        /// <summary>
        /// Frame limits derived from the template's frame range. LimMin and LimMax drive grid
        /// spacing and insertion offsets, and DrawingST picks the title-block block name.
        /// </summary>
        DrawingBounds frameDrawingBounds { get; set; }

        /// <summary>
        /// Per-drawing title data keyed by file name with extension, as returned by
        /// Path.GetFileName. It is replaced from m_FormVM at the start of each Execute call.
        /// </summary>
        private Dictionary<string, DrawAddInfo> dic_FileNameToDrawAddInfo = new Dictionary<string, DrawAddInfo>();

        /// <summary>
        /// Merges all drawings into one copy of the frame template. Each drawing gets its own
        /// cloned title block and geometry in one grid cell, and the whole document is saved once
        /// after the loop.
        /// </summary>
        public void ExecuteMerge()
        {
            LogHelper.Info("合并dxf开始");
            //1.获取设定的图框模板位置
            string enableFrame = m_FormVM.M_SelectFrameFileName;
            // GetFrameFile returns null for an unknown selection. The check below then skips all
            // work, so no progress window opens and nothing is saved or logged as an error.
            string framePath = GetFrameFile(enableFrame, m_FormVM.dic_FrameFileNameToPaths);
            bool fileExists = File.Exists(framePath);
            if (!string.IsNullOrEmpty(framePath) && fileExists)
            {
                frameDoc = DxfDocument.Load(framePath);
                if (frameDoc == null)
                {
                    LogHelper.Error("加载dxf失败，文件路径：" + framePath);
                    return;
                }
                else
                {
                    LogHelper.Info("加载dxf成功，文件路径：" + framePath);
                }
                // The helper is bound to frameDoc, so every block copy, insertion and repair below
                // changes this one document.
                BlockOperate operate = new BlockOperate(frameDoc);

                BoundboxUV boundboxUV = operate.GetFrameRange();
                LogHelper.Info("获取图框范围完成，min：" + boundboxUV.min.ToString() + "，max：" + boundboxUV.max.ToString());

                // A non-numeric or empty text leaves colCount at 0 and falls through to the
                // default. For example, "" or "-2" give 5 columns and "3" gives 3.
                int.TryParse(m_FormVM.M_DrawColCount, out int colCount);
                if (colCount <= 0)
                {
                    colCount = 5;
                }
                FrameAttris frameAttris = m_FormVM.M_FrameAttris;
                var comboxFrames = new List<FrameComboboxData>();
                // Combobox choices are stored per full template path, so a template without
                // entries leaves the list empty. Any attribute that reaches the combobox branch is
                // then set to null.
                if (m_FormVM.M_DicFrameComboboxDatas.ContainsKey(framePath))
                {
                    comboxFrames = m_FormVM.M_DicFrameComboboxDatas[framePath];
                }
                dic_FileNameToDrawAddInfo = m_FormVM.dic_FileNameToDrawAddInfo;
                this.frameDrawingBounds = new DrawingBounds(boundboxUV);
                // Fills the FrameEmptyRangeBox field with the free drawing area inside the frame.
                // The adaptive scaling below depends on this box, so it must run before the loop.
                operate.GetMaxEmptyRectOptimizer(ref FrameEmptyRangeBox);
                LogHelper.Info("获取图框空白区域完成，min：" + FrameEmptyRangeBox.min.ToString() + "，max：" + FrameEmptyRangeBox.max.ToString());

                //4.根据图框的大小，确定图框明细表块TX_TK_AB
                string frameBlockName = "TX_TK_" + DrawingBounds.GetDrawSizeTypeName(this.frameDrawingBounds.DrawingST);
                // Produces the title-block block for this frame size once. Each drawing then
                // clones this copy, so frameBlock itself keeps the template values.
                Block frameBlock = operate.CopyBlock(frameBlockName, boundboxUV, false);
                LogHelper.Info("复制块完成：" + frameBlockName);

                // 创建进度窗口
                var progressWindow = new ProgressWindow();
                progressWindow.Show();
                int maxCount = Lst_LoadIsoPaths.Count;
                try
                {
                    for (int i = 0; i < maxCount; i++)
                    {
                        var isoPath = Lst_LoadIsoPaths[i];
                        var isoFileName = Path.GetFileName(isoPath);
                        // The name extracted from the file name is used by Classification to split
                        // entities into left and right groups.
                        var oldName = StringHelper.ExtractName(isoFileName);
                        DrawAddInfo drawAddInfo = null;
                        // When the file has no DrawAddInfo or its DrawName is empty, numerator and
                        // total stay at 1. In that case they are never written, because the
                        // attribute branches also need drawAddInfo.
                        int numerator = 1;
                        int total = 1;
                        if (this.dic_FileNameToDrawAddInfo != null && this.dic_FileNameToDrawAddInfo.ContainsKey(isoFileName))
                        {
                            drawAddInfo = this.dic_FileNameToDrawAddInfo[isoFileName];
                            if (drawAddInfo != null && !string.IsNullOrEmpty(drawAddInfo.DrawName))
                            {
                                var curNums = StringHelper.ExtractNameWithoutSht(drawAddInfo.DrawName);
                                numerator = curNums.Item1;
                                total = curNums.Item2;
                            }
                        }
                        var disX = frameDrawingBounds.LimMax.X - frameDrawingBounds.LimMin.X;
                        var disY = frameDrawingBounds.LimMax.Y - frameDrawingBounds.LimMin.Y;
                        // Cells fill row by row: column = i % colCount, row = i / colCount. For
                        // example, i = 7 with 5 columns gives column 2 and row 1, so X moves right
                        // by 2 × disX × (1 + X_RowSpace) and Y moves down by 1 × disY × (1 +
                        // Y_RowSpace).
                        var basePointX = frameDrawingBounds.LimMin.X + (i % colCount) * (disX + ConstVar.X_RowSpace * disX);
                        var basePointY = frameDrawingBounds.LimMin.Y - (i / colCount) * (disY + ConstVar.Y_RowSpace * disY);
                        
                        Vector3 basePoint = new Vector3(basePointX, basePointY, 0);
                        // A fresh clone per drawing keeps one sheet's attribute values and
                        // position shift from leaking into the next.
                        var newFrameBlock = (Block)frameBlock.Clone(frameBlockName);

                        if (newFrameBlock != null)
                        {
                            // 遍历块中的属性定义
                            if (newFrameBlock.AttributeDefinitions.Count > 0)
                            {
                                foreach (var attDef in newFrameBlock.AttributeDefinitions)
                                {
                                    // Moves each attribute definition into this drawing's cell by
                                    // the full basePoint before its value is set.
                                    attDef.Value.Position += basePoint; // 更新属性定义的位置
                                    // Precedence: the four drawing-specific keys are filled from
                                    // DrawAddInfo and keep their template value when none exists.
                                    // Every other attribute takes either the default-attribute
                                    // path or the combobox path, never both.
                                    if (attDef.Key == "图名")
                                    {
                                        if (drawAddInfo != null)
                                        {
                                            attDef.Value.Value = drawAddInfo.DrawName;
                                        }
                                    }
                                    else if (attDef.Key == "图号")
                                    {
                                        if (drawAddInfo != null)
                                        {
                                            attDef.Value.Value = drawAddInfo.DrawNum;
                                        }
                                    }
                                    else if (attDef.Key == "序号")
                                    {
                                        if (drawAddInfo != null)
                                        {
                                            attDef.Value.Value = numerator.ToString();
                                        }
                                    }
                                    else if (attDef.Key == "总数")
                                    {
                                        if (drawAddInfo != null)
                                        {
                                            attDef.Value.Value = total.ToString();
                                        }
                                    }
                                    else if (m_FormVM.M_IsSelectDefaultAttri)
                                    {
                                        // The lookup uses the attribute's Tag, and tags not in
                                        // TagToValueMap keep their template value. A getter
                                        // returning null is written as "".
                                        if (TagToValueMap.TryGetValue(attDef.Value.Tag, out var getter))
                                        {
                                            var value = getter(frameAttris) ?? "";
                                            attDef.Value.Value = value;
                                        }
                                    }
                                    else
                                    {
                                        if (comboxFrames != null)
                                        {
                                            // Matches the combobox label against the dictionary
                                            // key. With no matching label, or no selection, the
                                            // value becomes null rather than keeping the template
                                            // text.
                                            var curData = comboxFrames.Where(x => x.m_LabelName == attDef.Key)?.FirstOrDefault();
                                            attDef.Value.Value = curData?.m_ComboboxFrame?.SelectedItem;
                                        }
                                    }
                                }
                            }

                            // 插入块
                            operate.InsertBlock(newFrameBlock, basePoint - new Vector3(this.frameDrawingBounds.LimMin.X, this.frameDrawingBounds.LimMin.Y, 0));
                            // The block was just inserted at basePoint minus LimMin, so the first
                            // drawing, at i = 0, lands at the origin and later ones shift by their
                            // column and row steps. The two repairs act on the document's block
                            // registered under frameBlockName, not on the clone, and run again for
                            // every drawing.
                            operate.RepairTextLeftAlign(this.frameDoc.Blocks[frameBlockName]);
                            LogHelper.Info("强制左下文本为左对齐 完成！");
                            operate.RepairHatch(this.frameDoc.Blocks[frameBlockName]);
                            LogHelper.Info("修复填充图案 完成！");

                            // ISO files are read as GB2312 text, and the lines are parsed by hand
                            // instead of being loaded through netDxf.
                            Encoding GBK = Encoding.GetEncoding("gb2312");
                            this.lines = File.ReadAllLines(isoPath, GBK);
                            LogHelper.Info("读取ISO.dxf文件完成：" + isoPath);
                            // The index i is passed along with the frame document and bounds so
                            // the parser can relate this drawing to its place in the list.
                            List<EntityObject> resFrameIsoEntities = m_ParseISODxf.ParsePdmsDxfManually(lines, this.frameDoc, this.frameDrawingBounds, i);
                            LogHelper.Info("解析ISO.dxf文件完成：" + isoPath);

                            // Read only after ParsePdmsDxfManually has run for this drawing, so it
                            // belongs to the current file.
                            double zoomScale = m_ParseISODxf.zoomScale;

                            (List<EntityObject> left, List<EntityObject> right) = m_ParseISODxf.Classification(resFrameIsoEntities, oldName);
                            LogHelper.Info("左右区域分类完成！");
                            LogHelper.Info($"基点坐标basePoint：{basePoint}");
                            // Left-group entities may get an adaptive scale and an extra offset.
                            // When M_IsAdaptive is off, secondBasePoint stays zero and the second
                            // transform below moves nothing.
                            if (left != null && left.Count > 0)
                            {
                                double zoomScaleT = zoomScale;
                                var secondBasePoint = Vector3.Zero;
                                if (m_FormVM.M_IsAdaptive)
                                {
                                    // Relies on FrameEmptyRangeBox having been filled earlier, and
                                    // also outputs the shift that fits the scaled left group into
                                    // the free area.
                                    zoomScaleT = operate.GetLeftZoomScale(boundboxUV, m_ParseISODxf, FrameEmptyRangeBox, ref secondBasePoint);

                                }
                                Matrix3 scaleMatrix = Matrix3.Scale(zoomScaleT, zoomScaleT, zoomScaleT);
                                LogHelper.Info($"是否缩放：{m_FormVM.M_IsAdaptive}，原缩放比例：{zoomScale}，缩放后的比例：{zoomScaleT}！");

                                foreach (var dxfEntity in left)
                                {
                                    // netDxf's TransformBy applies the matrix about the origin and
                                    // then adds the translation. For example, point (10, 20) with
                                    // scale 0.5 and basePoint (100, 0) becomes (105, 10); a
                                    // secondBasePoint of (3, 4) then moves it to (108, 14).
                                    dxfEntity.TransformBy(scaleMatrix, basePoint); // 应用相同的变换
                                    dxfEntity.TransformBy(Matrix3.Identity, secondBasePoint); // 加上偏移距离 
                                    frameDoc.Entities.Add(dxfEntity);
                                }
                            }

                            if (right != null && right.Count > 0)
                            {
                                // The right group always uses the parser's own zoomScale and gets
                                // no adaptive offset, so only the left group is resized to the
                                // free area.
                                Matrix3 scaleMatrix = Matrix3.Scale(zoomScale, zoomScale, zoomScale);
                                foreach (var dxfEntity in right)
                                {
                                    dxfEntity.TransformBy(scaleMatrix, basePoint); // 应用相同的变换
                                    frameDoc.Entities.Add(dxfEntity);
                                }
                            }
                        }
                        // Progress advances even when the clone was null and the drawing was
                        // skipped, so the count always reaches maxCount.
                        progressWindow.UpdateProgress(i + 1, maxCount, isoFileName);
                    }

                    // Any earlier merge.dxf in the ISO folder is deleted first and replaced by the
                    // new sheet.
                    string saveFilePath = Path.Combine(m_FormVM.M_IsoDxfFilePath, "merge.dxf");
                    if (File.Exists(saveFilePath))
                    {
                        File.Delete(saveFilePath);
                    }
                    frameDoc.Save(saveFilePath);
                    LogHelper.Info("文件保存完成，保存路径：" + saveFilePath);
                }
                catch (Exception e)
                {
                    LogHelper.Error("合并dxf失败！", e);
                    // As in ExecuteSingle, errors here are logged and passed on to the caller
                    // after the progress window closes.
                    throw e;
                }
                finally
                {
                    //等待完成
                    progressWindow.Complete();
                    // 关闭进度窗口
                    progressWindow.Close();
                    // Runs on success, on error and when the loop is left early, so the progress
                    // window is always closed before control returns.
                    LogHelper.Info("窗口关闭！");
                }
            }
        }

        /// <summary>
        /// Writes one DXF per drawing, each on a freshly loaded frame template with the title block
        /// at the origin. It can then plot each saved file to PDF and, when M_IsMerge is set, join
        /// the PDFs.
        /// </summary>
        public void ExecuteSingle(bool isExportPdf = false)
        {
            LogHelper.Info("开始导出单个dxf！");
            AutoCadPlotHelper autoCadPlotHelper = new AutoCadPlotHelper();
            // Called before any output folder or file is touched, with the same flag that later
            // decides whether PDFs are plotted.
            autoCadPlotHelper.JudgeCanExportPDF(isExportPdf);

            //1.获取设定的图框模板位置
            string enableFrame = m_FormVM.M_SelectFrameFileName;
            string framePath = GetFrameFile(enableFrame, m_FormVM.dic_FrameFileNameToPaths);
            bool fileExists = File.Exists(framePath);
            if (!string.IsNullOrEmpty(framePath) && fileExists)
            {
                // The SingleFile folder is deleted with its contents and recreated, so it only
                // ever holds files from this run.
                string singleDir = Path.Combine(m_FormVM.M_IsoDxfFilePath, "SingleFile");
                if (Directory.Exists(singleDir))
                {
                    Directory.Delete(singleDir, true);
                }
                Directory.CreateDirectory(singleDir);

                FrameAttris frameAttris = m_FormVM.M_FrameAttris;
                var comboxFrames = new List<FrameComboboxData>();
                // As in ExecuteMerge, combobox choices are looked up by the full template path.
                if (m_FormVM.M_DicFrameComboboxDatas.ContainsKey(framePath))
                {
                    comboxFrames = m_FormVM.M_DicFrameComboboxDatas[framePath];
                }
                this.dic_FileNameToDrawAddInfo = m_FormVM.dic_FileNameToDrawAddInfo;

                // 创建进度窗口
                var progressWindow = new ProgressWindow();
                progressWindow.Show();
                int maxCount = Lst_LoadIsoPaths.Count;
                try
                {
                    List<string> exportPdfpaths = new List<string>();
                    List<(string, DrawingBounds, BoundboxUV, Vector3, string)> savePaths = new List<(string, DrawingBounds, BoundboxUV, Vector3, string)>();
                    // Stays null until the first template load, which acts as the signal to
                    // measure the frame only once.
                    BoundboxUV boundboxUV = null;
                    //批量生成，生成的文件依次通过cad命令输出为带图框的pdf文件
                    for (int i = 0; i < maxCount; i++)
                    {
                        // Reloading the template for every drawing gives each output file one
                        // frame and one drawing, with no entities left over from the previous
                        // sheet.
                        frameDoc = DxfDocument.Load(framePath);
                        if (frameDoc == null)
                        {
                            LogHelper.Error("加载dxf失败，文件路径：" + framePath);
                            // Returning here stops the remaining drawings and the PDF step. Files
                            // already saved in SingleFile stay, and the finally block still closes
                            // the window.
                            return;
                        }
                        else
                        {
                            LogHelper.Info("加载dxf成功，文件路径：" + framePath);
                        }
                        BlockOperate blockOperate = new BlockOperate(frameDoc);

                        if (boundboxUV == null)
                        {
                            // The frame range, frame bounds and free area come from the first load
                            // and are reused for later drawings, since every iteration loads the
                            // same template path.
                            boundboxUV = blockOperate.GetFrameRange();
                            LogHelper.Info("获取图框范围完成，min：" + boundboxUV.min.ToString() + "，max：" + boundboxUV.max.ToString());
                            this.frameDrawingBounds = new DrawingBounds(boundboxUV);
                            blockOperate.GetMaxEmptyRectOptimizer(ref FrameEmptyRangeBox);
                            LogHelper.Info("获取图框空白区域完成，min：" + FrameEmptyRangeBox.min.ToString() + "，max：" + FrameEmptyRangeBox.max.ToString());
                        }

                        string frameBlockName = "TX_TK_" + DrawingBounds.GetDrawSizeTypeName(this.frameDrawingBounds.DrawingST);
                        // The block must be copied from each newly loaded document, because a
                        // block belongs to the document it was copied into.
                        Block frameBlock = blockOperate.CopyBlock(frameBlockName, boundboxUV, false);
                        LogHelper.Info("复制块完成：" + frameBlockName);

                        //构建图纸信息
                        var isoPath = Lst_LoadIsoPaths[i];
                        var isoFileName = Path.GetFileName(isoPath);
                        var oldName = StringHelper.ExtractName(isoFileName);
                        DrawAddInfo drawAddInfo = null;
                        int numerator = 1;
                        int total = 1;
                        if (this.dic_FileNameToDrawAddInfo != null && this.dic_FileNameToDrawAddInfo.ContainsKey(isoFileName))
                        {
                            drawAddInfo = this.dic_FileNameToDrawAddInfo[isoFileName];
                            if (drawAddInfo != null && !string.IsNullOrEmpty(drawAddInfo.DrawName))
                            {
                                var curNums = StringHelper.ExtractNameWithoutSht(drawAddInfo.DrawName);
                                numerator = curNums.Item1;
                                total = curNums.Item2;
                                LogHelper.Info($"解析drawAddInfo.DrawName：{drawAddInfo.DrawName}，得到NumberA：{numerator}，TotalB：{total}");
                            }
                        }
                        // Every sheet sits at the same spot, so basePoint is zero and only the
                        // parser and scaling decide where geometry goes.
                        Vector3 basePoint = Vector3.Zero;
                        var newFrameBlock = (Block)frameBlock.Clone(frameBlockName);

                        if (newFrameBlock != null)
                        {
                            // 遍历块中的属性定义
                            if (newFrameBlock.AttributeDefinitions.Count > 0)
                            {
                                foreach (var attDef in newFrameBlock.AttributeDefinitions)
                                {
                                    // Adding the zero basePoint leaves attribute positions as in
                                    // the template.
                                    attDef.Value.Position += basePoint; // 更新属性定义的位置
                                    if (attDef.Key == "图名")
                                    {
                                        if (drawAddInfo != null)
                                        {
                                            attDef.Value.Value = drawAddInfo.DrawName;
                                        }
                                    }
                                    else if (attDef.Key == "图号")
                                    {
                                        if (drawAddInfo != null)
                                        {
                                            attDef.Value.Value = drawAddInfo.DrawNum;
                                        }
                                    }
                                    else if (attDef.Key == "序号")
                                    {
                                        if (drawAddInfo != null)
                                        {
                                            attDef.Value.Value = numerator.ToString();
                                        }
                                    }
                                    else if (attDef.Key == "总数")
                                    {
                                        if (drawAddInfo != null)
                                        {
                                            attDef.Value.Value = total.ToString();
                                        }
                                    }
                                    else if (m_FormVM.M_IsSelectDefaultAttri)
                                    {
                                        if (TagToValueMap.TryGetValue(attDef.Value.Tag, out var getter))
                                        {
                                            var value = getter(frameAttris) ?? "";
                                            attDef.Value.Value = value;
                                        }
                                    }
                                    else
                                    {
                                        if (comboxFrames != null)
                                        {
                                            var curData = comboxFrames.Where(x => x.m_LabelName == attDef.Key)?.FirstOrDefault();
                                            attDef.Value.Value = curData?.m_ComboboxFrame?.SelectedItem;
                                        }
                                    }
                                }
                            }

                            // 将块插入到原点
                            blockOperate.InsertBlock(newFrameBlock, basePoint - new Vector3(this.frameDrawingBounds.LimMin.X, this.frameDrawingBounds.LimMin.Y, 0));
                            // The block was inserted at (−LimMin.X, −LimMin.Y), which moves the
                            // frame's lower limit onto the origin. The repairs then act on the
                            // document's block registered under frameBlockName.
                            blockOperate.RepairTextLeftAlign(this.frameDoc.Blocks[frameBlockName]);
                            LogHelper.Info("强制左下文本为左对齐 完成！");
                            blockOperate.RepairHatch(this.frameDoc.Blocks[frameBlockName]);
                            LogHelper.Info("修复填充图案 完成！");


                            Encoding GBK = Encoding.GetEncoding("gb2312");
                            this.lines = File.ReadAllLines(isoPath, GBK);
                            LogHelper.Info("读取ISO.dxf文件完成：" + isoPath);
                            List<EntityObject> resFrameIsoEntities = m_ParseISODxf.ParsePdmsDxfManually(lines, this.frameDoc, this.frameDrawingBounds, i);
                            LogHelper.Info("解析ISO.dxf文件完成：" + isoPath);
                            // As in ExecuteMerge, zoomScale is read only after this drawing has
                            // been parsed.
                            double zoomScale = m_ParseISODxf.zoomScale;
                            (List<EntityObject> left, List<EntityObject> right) = m_ParseISODxf.Classification(resFrameIsoEntities, oldName);
                            LogHelper.Info("左右区域分类完成！");
                            LogHelper.Info($"基点坐标basePoint：{basePoint}");
                            // Same left-group handling as ExecuteMerge. Because basePoint is zero,
                            // the scale is about the origin and only secondBasePoint adds a shift.
                            if (left != null && left.Count > 0)
                            {
                                double zoomScaleT = zoomScale;
                                Vector3 secondBasePoint = Vector3.Zero;
                                if (m_FormVM.M_IsAdaptive)
                                {
                                    // FrameEmptyRangeBox here is the one measured on the first
                                    // iteration's template load.
                                    zoomScaleT = blockOperate.GetLeftZoomScale(boundboxUV, m_ParseISODxf, FrameEmptyRangeBox, ref secondBasePoint);

                                }
                                Matrix3 scaleMatrix = Matrix3.Scale(zoomScaleT, zoomScaleT, zoomScaleT);
                                LogHelper.Info($"是否缩放：{m_FormVM.M_IsAdaptive}，原缩放比例：{zoomScale}，缩放后的比例：{zoomScaleT}！");
                                foreach (var dxfEntity in left)
                                {
                                    // With a zero basePoint, the first call only scales; the
                                    // second adds the adaptive offset, or nothing when adaptive
                                    // mode is off.
                                    dxfEntity.TransformBy(scaleMatrix, basePoint); // 应用相同的变换
                                    dxfEntity.TransformBy(Matrix3.Identity, secondBasePoint); // 加上偏移距离 
                                    frameDoc.Entities.Add(dxfEntity);
                                }
                            }

                            if (right != null && right.Count > 0)
                            {
                                // The right group gets the parser's zoomScale with no adaptive
                                // change, as in ExecuteMerge.
                                Matrix3 scaleMatrix = Matrix3.Scale(zoomScale, zoomScale, zoomScale);
                                foreach (var dxfEntity in right)
                                {
                                    dxfEntity.TransformBy(scaleMatrix, basePoint); // 应用相同的变换
                                    frameDoc.Entities.Add(dxfEntity);
                                }
                            }
                        }
                        // Output keeps the ISO file name, so two input paths with the same file
                        // name write the same output file and the later one replaces the earlier.
                        string saveFilePath = Path.Combine(singleDir, isoFileName);

                        frameDoc.Save(saveFilePath);
                        LogHelper.Info("文件保存完成，保存路径：" + saveFilePath);
                        // Each saved file is recorded with the geometry the PDF plot needs, so
                        // plotting can run after all DXFs are written.
                        savePaths.Add((saveFilePath, frameDrawingBounds, boundboxUV, basePoint, isoFileName));
                        progressWindow.UpdateProgress(i + 1, maxCount, isoFileName);
                    }

                    // PDFs are plotted only after every DXF has been saved, and only when at least
                    // one file was written.
                    if (isExportPdf && savePaths.Count > 0)
                    {
                        // Resolving the console path once and caching it is only an optimisation.
                        // Any failure is ignored, and ExportPDF resolves the path itself when
                        // needed.
                        try
                        {
                            // 预先解析 accoreconsole 路径并缓存，减少每次调用 accorecon 时的等待
                            string cachedPath = autoCadPlotHelper.GetAccoreConsolePath();
                            if (!string.IsNullOrEmpty(cachedPath))
                            {
                                autoCadPlotHelper.SetCachedAccoreConsoleExe(cachedPath);
                            }
                        }
                        catch
                        {
                            // 忽略预解析错误，后续调用会在必要时继续解析
                        }
                        string pdfPath = "";
                        // Only PDFs that exist on disk after ExportPDF are collected, so a failed
                        // plot is left out of the merge rather than stopping the loop.
                        for (int i = 0; i < savePaths.Count; i++)
                        {
                            pdfPath = autoCadPlotHelper.ExportPDF(savePaths[i].Item1, this.frameDrawingBounds, savePaths[i].Item3, savePaths[i].Item4);
                            if (File.Exists(pdfPath))
                            {
                                exportPdfpaths.Add(pdfPath);
                            }
                            // The same progress window is reused, so its count restarts at 1 and
                            // runs to the number of saved files.
                            progressWindow.UpdateProgress(i + 1, savePaths.Count, Path.GetFileName(pdfPath));
                        }
                    }
                    // When isExportPdf is false or no PDF was produced, exportPdfpaths is empty
                    // but is still passed on. The result goes to merge.pdf in the ISO folder.
                    if (m_FormVM.M_IsMerge)
                    {
                        MergePDF.ExecuteMergePDF(exportPdfpaths, Path.Combine(m_FormVM.M_IsoDxfFilePath, "merge.pdf"));
                    }
                }
                catch (Exception e)
                {
                    // Errors are logged and passed on, so the converter exits with a failure.
                    LogHelper.Error("导出单个dxf失败！", e);
                    throw;
                }
                finally
                {
                    //等待完成
                    progressWindow.Complete();
                    // 关闭进度窗口
                    progressWindow.Close();
                    LogHelper.Info("窗口关闭！");
                }
            }
        }

        /// <summary>
        /// Looks up the template path for the selected frame name. Both Execute methods treat a
        /// null result as nothing to do.
        /// </summary>
        private string GetFrameFile(string selectFrame, Dictionary<string, string> dic_FrameFileNameToPaths)
        {
            if (dic_FrameFileNameToPaths != null && dic_FrameFileNameToPaths.ContainsKey(selectFrame))
            {
                return dic_FrameFileNameToPaths[selectFrame];
            }
            return null;
        }
    }

}
