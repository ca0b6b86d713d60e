/*
 * Exercises the ISO sheet converter. A DXF sheet is built in memory as group-code and value lines,
 * parsed by ParseISODxf against A1 bounds, and then split by Classification into the drawing part
 * and the bill-of-materials part, with the CONT. link rewritten from the job's drawing lookup.
 * Other tests cover paper sizes and scales, file-name parsing, frame blocks loaded from
 * frame_a2.dxf, the plot script and console run, PDF merging, and a run of the converter
 * executable. ConstVar.IsoRightWidth is static state that each parse or SetMaterialTableWidth call
 * overwrites, so each test reads it only after its own call has set it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using ExportISOEXE;
using ExportISOEXE.DataStrc;
using ExportISOEXE.Utilities;
using netDxf;
using netDxf.Entities;
using PdfSharp.Pdf;
using Xunit;

namespace Tests
{
    public class ConverterTests
    {
        /// <summary>
        /// Frame drawing used by the block, free-area and plot tests. Its extents are 0,0 to
        /// 594,420, which is A2.
        /// </summary>
        public static string Frame => Path.Combine(AddinHost.Bin, "Data", "frame_a2.dxf");

        /// <summary>
        /// A small A2 ISO sheet as ISODRAFT writes it: border, bill of materials (on the right, or
        /// on the left), a support outline, a pipe, an arc, the drawing name, a title corner text
        /// and a CONT. link.
        /// </summary>
        public static string[] IsoSheet(bool tableLeft)
        {
            List<string> l = new List<string>();
            // Appends one DXF pair: the group code on one line and its value on the next. The
            // invariant culture keeps the decimal separator a dot.
            void P(object code, object value) { l.Add(code.ToString()); l.Add(Convert.ToString(value, CultureInfo.InvariantCulture)); }
            // Coordinates are written with three decimals, so 2.5 becomes "2.500".
            string F(double v) => v.ToString("0.000", CultureInfo.InvariantCulture);
            void Text(string value, double x, double y) { P(0, "TEXT"); P(8, "TEXT"); P(10, F(x)); P(20, F(y)); P(40, F(2.5)); P(1, value); }
            // tx is the x of the table's first column and mx the x of its material column. The
            // left layout uses 20 and 95; the right layout shifts both by 443, giving 463 and 538.
            double tx = tableLeft ? 20 : 463, mx = tableLeft ? 95 : 538;
            P(0, "SECTION"); P(2, "HEADER");
            P(9, "$LIMMIN"); P(10, F(0)); P(20, F(0));
            P(9, "$LIMMAX"); P(10, F(594)); P(20, F(420));
            P(9, "$TEXTSTYLE"); P(7, "STANDARD");
            P(0, "ENDSEC"); P(0, "SECTION"); P(2, "TABLES");
            // Defines the DASHED line type (6 drawn, 3 gap) that the pipe line below refers to by
            // name.
            P(0, "TABLE"); P(2, "LTYPE"); P(0, "LTYPE"); P(2, "DASHED"); P(3, "__ __"); P(49, F(6)); P(49, F(-3)); P(0, "ENDTAB");
            P(0, "ENDSEC"); P(0, "SECTION"); P(2, "ENTITIES");
            // Old-style POLYLINE: group 66 = 1 says VERTEX entities follow, and the list ends at
            // SEQEND.
            P(0, "POLYLINE"); P(8, "BORDER"); P(66, 1);
            foreach (var v in new[] { (0.0, 0.0), (594.0, 0.0), (594.0, 420.0), (0.0, 420.0) })
            {
                P(0, "VERTEX"); P(8, "BORDER"); P(10, F(v.Item1)); P(20, F(v.Item2));
            }
            P(0, "SEQEND");
            P(0, "LWPOLYLINE"); P(8, "SUPPORT"); P(90, 3); P(70, 0);
            P(10, F(150)); P(20, F(60)); P(10, F(250)); P(20, F(60)); P(42, F(0.5)); P(10, F(300)); P(20, F(65));
            // Vertical separator from y 40 up to the top edge, at x 136 for a left table or x 458
            // for a right one. Its x sets the table width (594 - 458 or 136 - 0, plus the
            // tolerance).
            P(0, "LINE"); P(8, "TABLE"); P(10, F(tableLeft ? 136 : 458)); P(20, F(40)); P(11, F(tableLeft ? 136 : 458)); P(21, F(420));
            P(0, "LINE"); P(8, "PIPE"); P(6, "DASHED"); P(10, F(150)); P(20, F(80)); P(11, F(250)); P(21, F(80));
            // Arc centred at 200,150 with radius 10, running from 0 to 90 degrees.
            P(0, "ARC"); P(8, "PIPE"); P(10, F(200)); P(20, F(150)); P(40, F(10)); P(50, F(0)); P(51, F(90));
            Text("材料明细表", tx, 405);
            Text("编号", tx, 395);
            Text("材料", mx, 395);
            Text("1", tx, 385);
            // "法兰" and "DN100" share row y 385 between the number and material columns; the parse
            // is expected to merge them into one text.
            Text("法兰", tx + 10, 385);
            Text("DN100", tx + 25, 385);
            Text("20#", mx, 385);
            // Text matching the drawing name later passed to Classification. The test expects it
            // to be dropped from the drawing part.
            Text("P-101B1", 200, 200);
            Text("TITLE", 570, 10);
            // The CONT. ON label and the CONNECTDRAWING text below it form the link to sheet 2.
            Text("CONT. ON", 160, 100);
            Text("CONNECTDRAWING 2", 160, 90);
            P(0, "ENDSEC"); P(0, "EOF");
            return l.ToArray();
        }

        /// <summary>
        /// Builds a job whose lookup has an entry only for the sheet-2 file, gives the parser both
        /// sheet paths, and parses the A2 sheet against A1 bounds with 0 as the last argument.
        /// </summary>
        private static (ParseISODxf parser, List<EntityObject> entities) Parse(bool tableLeft)
        {
            FormVM job = new FormVM();
            job.dic_FileNameToDrawAddInfo["2_P-101B1_Sht_2.dxf"] = new DrawAddInfo { DrawNum = "FA-2", DrawName = "P-101/B1(2-2)" };
            ParseISODxf parser = new ParseISODxf(job, new List<string> { "/x/1_P-101B1_Sht_1.dxf", "/x/2_P-101B1_Sht_2.dxf" });
            DrawingBounds a1 = new DrawingBounds(DrawingSizeType.A1);
            List<EntityObject> entities = parser.ParsePdmsDxfManually(IsoSheet(tableLeft), new DxfDocument(), a1, 0);
            return (parser, entities);
        }

        /// <summary>
        /// Keeps document order, which the exact-sequence assertions depend on.
        /// </summary>
        private static IEnumerable<string> Texts(IEnumerable<EntityObject> entities) => entities.OfType<Text>().Select(t => t.Value);

        [Fact]
        public void ParsesTheIsoSheetAndSplitsDrawingFromTheTableOnTheRight()
        {
            var (parser, entities) = Parse(false);

            Assert.Equal(594.0 / 420.0, parser.zoomScale, 6);
            Assert.Equal(420, parser.isorangeBox.max.Y);
            Assert.False(parser.is_Left);
            // Separator at x 458 on a 594-wide sheet gives 594 - 458 = 136, plus
            // ConstVar.Dis_tolerate.
            Assert.Equal(594 - 458 + ConstVar.Dis_tolerate, ConstVar.IsoRightWidth, 6);
            Polyline2D support = entities.OfType<Polyline2D>().Single();
            Assert.Equal("SUPPORT", support.Layer.Name);
            // Each tuple is (x, y, bulge). Only the middle vertex carries the 0.5 bulge from group
            // 42.
            Assert.Equal(new[] { (150.0, 60.0, 0.0), (250.0, 60.0, 0.5), (300.0, 65.0, 0.0) }, support.Vertexes.Select(v => (v.Position.X, v.Position.Y, v.Bulge)));
            Assert.Contains("法兰DN100", Texts(entities));

            // Classification returns the drawing entities first and the table entities second.
            var (middle, right) = parser.Classification(entities, "P-101B1");
            // Exact order and content: "1" and "20#" stay separate texts, while the two texts
            // between them become one merged text.
            Assert.Equal(new[] { "材料明细表", "编号", "材料", "1", "法兰DN100", "20#" }, Texts(right));
            Assert.Contains(middle, e => e is Line line && line.Linetype.Name == "DASHED" && line.StartPoint.X == 150);
            Assert.Contains(middle, e => e is Arc);
            Assert.DoesNotContain("P-101B1", Texts(middle));
            // TITLE sits at x 570, inside the table strip, yet it is expected in neither part.
            Assert.DoesNotContain("TITLE", Texts(middle));
            // The CONT. ON label and "CONNECTDRAWING 2" become one text. The sheet number 2 leads
            // to the lookup entry keyed by 2_P-101B1_Sht_2.dxf, whose DrawNum FA-2 ends the text.
            Text cont = middle.OfType<Text>().Single(t => t.Value.StartsWith("接图"));
            Assert.Equal("接图(CONT. ON): FA-2", cont.Value);
            Assert.Equal(ConstVar.Cont_wf, cont.WidthFactor);
            // The same entry's DrawName is added to the drawing as its own text.
            Assert.Contains("P-101/B1(2-2)", Texts(middle));
        }

        [Fact]
        public void FindsTheTableOnTheLeft()
        {
            var (parser, entities) = Parse(true);
            Assert.True(parser.is_Left);
            // Left layout: separator at x 136, measured from the left edge 0, gives 136 plus the
            // tolerance.
            Assert.Equal(136 + ConstVar.Dis_tolerate, ConstVar.IsoRightWidth, 6);
            var (middle, right) = parser.Classification(entities, "P-101B1");
            Assert.Contains("材料明细表", Texts(right));
            Assert.Contains(middle, e => e is Line line && line.StartPoint.X == 150);
        }

        /// <summary>An A2 sheet holding only these texts, in this order.</summary>
        private static string[] TextSheet(params (string value, double x, double y)[] texts)
        {
            List<string> l = new List<string> { "0", "SECTION", "2", "HEADER", "9", "$LIMMIN", "10", "0", "20", "0", "9", "$LIMMAX", "10", "594", "20", "420",
                "9", "$TEXTSTYLE", "7", "STANDARD", "0", "ENDSEC", "0", "SECTION", "2", "ENTITIES" };
            foreach (var t in texts)
                l.AddRange(new[] { "0", "TEXT", "8", "TEXT", "10", t.x.ToString(CultureInfo.InvariantCulture), "20", t.y.ToString(CultureInfo.InvariantCulture), "40", "2.5", "1", t.value });
            l.AddRange(new[] { "0", "ENDSEC", "0", "EOF" });
            return l.ToArray();
        }

        [Fact]
        public void OneParserKeepsTheTextsItHeldBackAndStartsEachSheetAfresh()
        {
            FormVM job = new FormVM();
            job.dic_FileNameToDrawAddInfo["2_P-101B1_Sht_2.dxf"] = new DrawAddInfo { DrawNum = "FA-2", DrawName = "P-101/B1(2-2)" };
            ParseISODxf parser = new ParseISODxf(job, new List<string> { "/x/1_P-101B1_Sht_1.dxf", "/x/2_P-101B1_Sht_2.dxf" });
            DrawingBounds a1 = new DrawingBounds(DrawingSizeType.A1);

            // the last row's merged text is pending when a label comes, and the label when the file ends
            var first = parser.ParsePdmsDxfManually(TextSheet(("材料明细表", 20, 405), ("编号", 20, 395), ("材料", 95, 395), ("1", 20, 385),
                ("法兰", 30, 385), ("CONT. A", 160, 100)), new DxfDocument(), a1, 0);
            // Table texts at x 20 and 95 make the parser pick the left side without any separator
            // line.
            Assert.True(parser.is_Left);
            // Nothing is merged or dropped here: each of the six texts comes back once, in input
            // order.
            Assert.Equal(new[] { "材料明细表", "编号", "材料", "1", "法兰", "CONT. A" }, Texts(first));

            // the table on the right, and a label followed by a text that names no drawing
            var second = parser.ParsePdmsDxfManually(TextSheet(("材料明细表", 463, 405), ("CONT. B", 160, 100), ("OTHER", 160, 90)), new DxfDocument(), a1, 1);
            // Table text at x 463 flips is_Left back to false, so the side is not carried over
            // from the first sheet.
            Assert.False(parser.is_Left);
            Assert.Equal(new[] { "材料明细表", "CONT. B", "OTHER" }, Texts(second));
        }

        [Fact]
        public void SetMaterialTableWidthMeasuresFromTheNearestVerticalLine()
        {
            BoundboxUV box = new BoundboxUV(new Vector2(0, 0), new Vector2(420, 297));
            List<Line> lines = new List<Line> { new Line(new Vector3(250, 0, 0), new Vector3(250, 297, 0)), new Line(new Vector3(320, 50, 0), new Vector3(320, 297, 0)) };
            // Right side: the point at x 330 is nearest the line at 320, so the width is 420 - 320
            // = 100, plus the tolerance, giving 100.2.
            ConstVar.SetMaterialTableWidth(new Vector3(330, 280, 0), false, box, lines);
            Assert.Equal(100.2, ConstVar.IsoRightWidth, 6);

            // on the left, the first line as long as the nearest one sets the width
            ConstVar.SetMaterialTableWidth(new Vector3(255, 280, 0), true, box, lines);
            // Left side: the point at x 255 is nearest the full-height line at 250, so the width
            // is 250 - 0 plus the tolerance, giving 250.2.
            Assert.Equal(250.2, ConstVar.IsoRightWidth, 6);

            // With no lines the width is left unchanged, still 250.2 from the previous call.
            ConstVar.SetMaterialTableWidth(new Vector3(0, 0, 0), false, box, new List<Line>());
            Assert.Equal(250.2, ConstVar.IsoRightWidth, 6);
        }

        [Fact]
        public void DrawingBoundsKnowsPaperSizesInBothOrientationsAndScalesBetweenThem()
        {
            // Box 10,10 to 851.5,604 is 841.5 by 594, which the test expects to be accepted as A1.
            Assert.Equal(DrawingSizeType.A1, new DrawingBounds(new BoundboxUV(new Vector2(10, 10), new Vector2(851.5, 604))).DrawingST);
            // Portrait 297 by 420 is recognised as A3, so orientation does not matter.
            Assert.Equal(DrawingSizeType.A3, new DrawingBounds(new BoundboxUV(new Vector2(0, 0), new Vector2(297, 420))).DrawingST);
            Assert.Equal(DrawingSizeType.Other, new DrawingBounds(new BoundboxUV(new Vector2(0, 0), new Vector2(300, 200))).DrawingST);
            Assert.Equal(594.0 / 420.0, DrawingBounds.GetZoomScale(DrawingSizeType.A1, DrawingSizeType.A2), 9);
            DrawingBounds other = new DrawingBounds(new BoundboxUV(new Vector2(0, 0), new Vector2(300, 100)));
            // Width ratio is 300/400 = 0.75 and height ratio 100/200 = 0.5. The expected 0.5 is
            // the smaller of the two.
            Assert.Equal(0.5, DrawingBounds.GetZoomScale(other, new DrawingBounds(new BoundboxUV(new Vector2(0, 0), new Vector2(400, 200)))));
            // An unrecognised size is plotted on the A2 full-bleed paper, yet its plain size name
            // is empty.
            Assert.Equal("ISO full bleed A2 (594.00 x 420.00 毫米)", DrawingBounds.GetPDFDrawSizeTypeName(DrawingSizeType.Other));
            Assert.Equal("", DrawingBounds.GetDrawSizeTypeName(DrawingSizeType.Other));
        }

        [Fact]
        public void StringHelperParsesNamesSheetNumbersAndWidthFactors()
        {
            // The name is the part between the leading index and "_Sht_". Without "_Sht_", or with
            // nothing before it, the result is "".
            Assert.Equal("P-101B1", StringHelper.ExtractName("5_P-101B1_Sht_2.dxf"));
            Assert.Equal("", StringHelper.ExtractName("5_P-101B1.dxf"));
            Assert.Equal("", StringHelper.ExtractName("5__Sht_1.dxf"));
            // "(2-3)" gives (sheet 2, of 3). A name without brackets counts as (1, 1).
            Assert.Equal((2, 3), StringHelper.ExtractNameWithoutSht("P-101/B1(2-3)"));
            Assert.Equal((1, 1), StringHelper.ExtractNameWithoutSht("P-101/B1"));
            // Text with letters gets the English width factor; digits alone get the default one.
            Assert.Equal(ConstVar.EnglishFont_wf, "DN100".GetRatio());
            Assert.Equal(ConstVar.DefaultFont_wf, "100".GetRatio());
            Assert.True("法兰".ContainsChinese());
            Assert.False("DN100".ContainsChinese());
        }

        [Fact]
        public void BlockOperateFindsTheFrameCopiesItIntoABlockAndInsertsIt()
        {
            // Loads the shared frame file. The changed copy is written to a temporary path, so the
            // data file stays as it is.
            DxfDocument doc = DxfDocument.Load(Frame);
            BlockOperate operate = new BlockOperate(doc);
            BoundboxUV range = operate.GetFrameRange();
            Assert.Equal((0.0, 0.0, 594.0, 420.0), (range.min.X, range.min.Y, range.max.X, range.max.Y));
            Assert.Equal(DrawingSizeType.A2, new DrawingBounds(range).DrawingST);

            // CopyBlock moves the frame into a new block, which leaves model space empty. The
            // block carries five attribute definitions.
            var block = operate.CopyBlock("TX_TK_A2", range);
            Assert.Empty(operate.ModelSpace.Entities);
            Assert.Equal(new[] { "图名", "图号", "设计", "项目名中文", "版本" }.OrderBy(t => t), block.AttributeDefinitions.Select(a => a.Key).OrderBy(t => t));
            Assert.Equal("管道轴测图", block.AttributeDefinitions.Single(a => a.Key == "图名").Value.Value);

            var clone = (netDxf.Blocks.Block)block.Clone("TX_TK_A2");
            // Only the clone's drawing-number attribute is changed before it is inserted at the
            // origin.
            clone.AttributeDefinitions.Single(a => a.Key == "图号").Value.Value = "FA-7";
            operate.InsertBlock(clone, new Vector3(0, 0, 0));
            string saved = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".dxf");
            doc.Save(saved);

            // Reloading the saved file checks that the block, its hatch and the insert's
            // attributes survive a DXF round trip.
            DxfDocument reread = DxfDocument.Load(saved);
            var again = reread.Blocks["TX_TK_A2"];
            Assert.NotNull(again);
            Assert.Equal(5, again.AttributeDefinitions.Count);
            Assert.Contains(again.Entities, e => e is Hatch);
            Insert insert = reread.Layouts["Model"].AssociatedBlock.Entities.OfType<Insert>().Single();
            var number = insert.Attributes.Single(a => a.Key == "图号").Value;
            Assert.Equal("FA-7", number.Value);
            // With the insert at the origin, the attribute keeps its definition position 409,30.
            Assert.Equal((409.0, 30.0), (number.Position.X, number.Position.Y));
            Assert.Equal(new Vector2(0, 0).X, new BlockOperate(reread).GetFrameRange().min.X);
        }

        [Fact]
        public void CopyBlockRecursiveEmptiesModelSpaceIntoTheNewBlockAndKeepsEveryInsertAndItsBlock()
        {
            DxfDocument doc = new DxfDocument();
            netDxf.Blocks.Block valve = new netDxf.Blocks.Block("VALVE");
            valve.Entities.Add(new Line(new Vector3(0, 0, 0), new Vector3(5, 0, 0)));
            doc.Blocks.Add(valve);
            BlockOperate operate = new BlockOperate(doc);
            operate.ModelSpace.Entities.Add(new Insert(valve) { Position = new Vector3(10, 10, 0) });
            operate.ModelSpace.Entities.Add(new Insert(valve) { Position = new Vector3(20, 10, 0) });
            operate.ModelSpace.Entities.Add(new Line(new Vector3(0, 0, 0), new Vector3(0, 5, 0)));

            // Moves all of model space into a new block named "ALL". Both inserts keep their order
            // (x 10, then 20) and still point at VALVE, whose own single line is untouched.
            var all = operate.CopyBlockRecursive("ALL", true);
            Assert.Empty(operate.ModelSpace.Entities);
            Assert.Equal(new[] { 10.0, 20.0 }, all.Entities.OfType<Insert>().Select(i => i.Position.X));
            Assert.Single(all.Entities.OfType<Line>());
            Assert.Single(doc.Blocks["VALVE"].Entities);
            // The returned block is the same instance now registered in doc.Blocks.
            Assert.Same(all, doc.Blocks["ALL"]);
        }

        [Fact]
        public void FreeAreaAndAdaptiveScaleFollowTheFrame()
        {
            BlockOperate operate = new BlockOperate(DxfDocument.Load(Frame));
            BoundboxUV range = operate.GetFrameRange();
            BoundboxUV free = new BoundboxUV();
            // Fills the passed box with a free rectangle. The test expects one larger than 100 by
            // 100 that lies inside the 594 by 420 frame.
            operate.GetMaxEmptyRectOptimizer(ref free);
            Assert.False(Vector2.IsNaN(free.min));
            Assert.True(free.max.X - free.min.X > 100 && free.max.Y - free.min.Y > 100);
            Assert.True(free.min.X >= 0 && free.max.X <= 594 && free.min.Y >= 0 && free.max.Y <= 420);

            // Parse sets both parser.zoomScale and ConstVar.IsoRightWidth (136 plus tolerance) for
            // the scale checks below.
            var (parser, _) = Parse(false);
            Vector3 shift = Vector3.Zero;
            // An empty stamp box leaves the parser's own zoom scale.
            Assert.Equal(parser.zoomScale, operate.GetLeftZoomScale(range, parser, new BoundboxUV(), ref shift));

            BoundboxUV stamp = new BoundboxUV(new Vector2(30, 70), new Vector2(500, 400));
            // Stamp starting at x 30: the drawing must fit in 594 - zoomScale*IsoRightWidth - 30.
            // With a width of 136.2 that is about 371.4 over 457.8, a scale of about 0.81, and the
            // drawing is also shifted sideways.
            double scale = operate.GetLeftZoomScale(range, parser, stamp, ref shift);
            double usableWidth = 594 - parser.zoomScale * ConstVar.IsoRightWidth - 30;
            double isoWidth = 594 - ConstVar.IsoRightWidth;
            Assert.Equal(usableWidth / isoWidth, scale, 6);
            Assert.NotEqual(0, shift.X);
        }

        [Fact]
        public void ExportPdfWritesThePlotScriptAndGivesThePdfOnlyWhenTheConsoleMadeIt()
        {
            string dir = Path.Combine(Path.GetTempPath(), "plot-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string dxf = Path.Combine(dir, "1_P-101_Sht_1.dxf");
            File.Copy(Frame, dxf);
            DrawingBounds bounds = new DrawingBounds(DrawingSizeType.A1);
            BoundboxUV box = new BoundboxUV(new Vector2(0, 0), new Vector2(841, 594));

            // With no plotting console set, ExportPDF returns null but still writes publish.scr
            // beside the DXF.
            Assert.Null(new AutoCadPlotHelper().ExportPDF(dxf, bounds, box, new Vector3(10, 5, 0)));
            string script = File.ReadAllText(Path.Combine(dir, "publish.scr"));
            Assert.Contains("ISO full bleed A1 (841.00 x 594.00 毫米)", script);
            Assert.Contains("\"" + Path.Combine(dir, "1_P-101_Sht_1.pdf") + "\"", script);
            // The window runs from the shift 10,5 to the box maximum less the shift: 841 - 10 =
            // 831 and 594 - 5 = 589.
            Assert.Contains("10,5", script);
            Assert.Contains("831,589", script);

            // a console that plots for longer than a few seconds, and one that fails
            AutoCadPlotHelper helper = new AutoCadPlotHelper();
            string console = Path.Combine(dir, "accoreconsole");
            helper.SetCachedAccoreConsoleExe(console);
            File.WriteAllText(console, "#!/bin/sh\nsleep 6\ntouch \"${2%.dxf}.pdf\"\n");
            // The script can only be run as a program once it has the execute bit.
            Process.Start("chmod", "+x \"" + console + "\"").WaitForExit();
            Assert.Equal(Path.Combine(dir, "1_P-101_Sht_1.pdf"), helper.ExportPDF(dxf, bounds, box, Vector3.Zero));
            Assert.True(File.Exists(Path.Combine(dir, "1_P-101_Sht_1.pdf")));
            // A console that exits with code 3 and makes no PDF. The old PDF is deleted so its
            // absence decides the result.
            File.WriteAllText(console, "#!/bin/sh\nexit 3\n");
            File.Delete(Path.Combine(dir, "1_P-101_Sht_1.pdf"));
            Assert.Null(helper.ExportPDF(dxf, bounds, box, Vector3.Zero));
        }

        [Fact]
        public void MergePdfPutsSheetTwoBeforeSheetTen()
        {
            string dir = Path.Combine(Path.GetTempPath(), "pdf-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            List<string> files = new List<string>();
            // Written in the order 10, 2, 1. Each page width is 100 plus the leading number, so
            // the merged page order shows which file went where.
            foreach (int n in new[] { 10, 2, 1 })
            {
                string file = Path.Combine(dir, $"{n}_P-101_Sht_1.pdf");
                using (PdfDocument pdf = new PdfDocument())
                {
                    pdf.AddPage().Width = PdfSharp.Drawing.XUnit.FromPoint(100 + n);
                    pdf.Save(file);
                }
                files.Add(file);
            }
            files.Add(Path.Combine(dir, "missing.pdf"));
            string merged = Path.Combine(dir, "merge.pdf");

            MergePDF.ExecuteMergePDF(files, merged);

            // The list is sorted in place by its leading number, numerically, so 2 comes before
            // 10; the file with no number goes last.
            Assert.Equal(new[] { "1_P-101_Sht_1.pdf", "2_P-101_Sht_1.pdf", "10_P-101_Sht_1.pdf", "missing.pdf" }, files.Select(Path.GetFileName));
            using (PdfDocument result = PdfSharp.Pdf.IO.PdfReader.Open(merged, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import))
                Assert.Equal(new[] { 101.0, 102.0, 110.0 }, result.Pages.Cast<PdfPage>().Select(p => p.Width.Point));
        }

        [Fact]
        public void ConverterExitsCleanlyWhenTheJobMatchesNoSheet()
        {
            string dir = Path.Combine(Path.GetTempPath(), "job-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The job folder holds a text file and an empty .DXF, and the FrameAttris are blank,
            // so no sheet matches.
            File.WriteAllText(Path.Combine(dir, "notes.txt"), "");
            File.WriteAllText(Path.Combine(dir, "a.DXF"), "");
            string job = Path.Combine(dir, "FA0101.json");
            RenvaZa.Json.CacheTools.Save(new FormVM { M_FrameAttris = new FrameAttris(), M_IsoDxfFilePath = dir }, "FA0101.json", dir);

            // Runs the built converter under mono with the job file as its only argument.
            Process p = Process.Start(new ProcessStartInfo("mono", $"\"{Path.Combine(AddinHost.Bin, "ExportISOEXE.exe")}\" \"{job}\"") { UseShellExecute = false });
            // The run must end within 60 s and exit with code 0.
            Assert.True(p.WaitForExit(60000));
            Assert.Equal(0, p.ExitCode);
        }
    }
}
