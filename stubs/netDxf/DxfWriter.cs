// Replacement for the netDxf library (see Vectors.cs): writing ASCII DXF, version AC1021 (UTF-8).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using netDxf.Blocks;
using netDxf.Entities;
using netDxf.Tables;

namespace netDxf
{
    public partial class DxfDocument
    {
        private TextWriter output;
        private int handle;

        /// <summary>Writes the document as an AC1021 ASCII DXF in UTF-8.</summary>
        public bool Save(string file)
        {
            foreach (Block block in Blocks.ToList())
            {
                foreach (EntityObject entity in block.Entities) Register(entity);
                foreach (AttributeDefinition definition in block.AttributeDefinitions.Values) Register(definition);
            }
            // Handles are handed out again from 0x20 on each save and are kept on no object,
            // whereas netDxf keeps a handle on each object once it is added to the document.
            handle = 0x20;
            using (output = new StreamWriter(file, false, new UTF8Encoding(false)))
            {
                Block modelSpace = Layouts["Model"].AssociatedBlock;
                Section("HEADER");
                Pair(9, "$ACADVER"); Pair(1, "AC1021");
                Pair(9, "$DWGCODEPAGE"); Pair(3, "ANSI_936");
                Pair(9, "$INSUNITS"); Pair(70, (int)modelSpace.Record.Units);
                // The seed here is fixed; netDxf writes the document's next free handle.
                Pair(9, "$HANDSEED"); Pair(5, "FFFFF");
                Pair(0, "ENDSEC");

                Section("TABLES");
                Table("VPORT", new string[0], null);
                Table("LTYPE", Linetypes.Select(x => x.Name), WriteLinetype);
                Table("LAYER", Layers.Select(x => x.Name), WriteLayer);
                Table("STYLE", TextStyles.Select(x => x.Name), WriteStyle);
                Table("APPID", new[] { "ACAD" }, name => { Pair(100, "AcDbRegAppTableRecord"); Pair(2, name); Pair(70, 0); });
                Table("BLOCK_RECORD", Blocks.Select(x => x.Name), name =>
                {
                    Pair(100, "AcDbBlockTableRecord");
                    Pair(2, name);
                    Pair(70, (int)Blocks[name].Record.Units);
                });
                Pair(0, "ENDSEC");

                Section("BLOCKS");
                foreach (Block block in Blocks)
                {
                    string blockHandle = NextHandle();
                    Pair(0, "BLOCK"); Pair(5, blockHandle); Pair(100, "AcDbEntity"); Pair(8, "0"); Pair(100, "AcDbBlockBegin");
                    Pair(2, block.Name);
                    Pair(70, block.AttributeDefinitions.Count > 0 ? 2 : 0);
                    Point(10, block.Origin);
                    Pair(3, block.Name);
                    Pair(1, "");
                    // the model space's entities go into the ENTITIES section
                    if (block != modelSpace)
                    {
                        foreach (AttributeDefinition definition in block.AttributeDefinitions.Values) WriteEntity(definition, blockHandle);
                        foreach (EntityObject entity in block.Entities) WriteEntity(entity, blockHandle);
                    }
                    Pair(0, "ENDBLK"); Pair(5, NextHandle()); Pair(100, "AcDbEntity"); Pair(8, "0"); Pair(100, "AcDbBlockEnd");
                }
                Pair(0, "ENDSEC");

                Section("ENTITIES");
                foreach (AttributeDefinition definition in modelSpace.AttributeDefinitions.Values) WriteEntity(definition, "0");
                foreach (EntityObject entity in modelSpace.Entities) WriteEntity(entity, "0");
                Pair(0, "ENDSEC");

                Section("OBJECTS");
                Pair(0, "DICTIONARY"); Pair(5, "C"); Pair(330, "0"); Pair(100, "AcDbDictionary"); Pair(281, 1);
                Pair(3, "ACAD_GROUP"); Pair(350, "D");
                Pair(0, "DICTIONARY"); Pair(5, "D"); Pair(330, "C"); Pair(100, "AcDbDictionary"); Pair(281, 1);
                Pair(0, "ENDSEC");
                Pair(0, "EOF");
            }
            output = null;
            return true;
        }

        private string NextHandle() => (handle++).ToString("X");

        private void Pair(int code, string value)
        {
            output.Write(code.ToString(CultureInfo.InvariantCulture));
            output.Write("\r\n");
            output.Write(value ?? "");
            output.Write("\r\n");
        }

        private void Pair(int code, int value) => Pair(code, value.ToString(CultureInfo.InvariantCulture));

        private void Pair(int code, double value) => Pair(code, value.ToString("0.0###############", CultureInfo.InvariantCulture));

        private void Point(int code, Vector3 p)
        {
            Pair(code, p.X);
            Pair(code + 10, p.Y);
            Pair(code + 20, p.Z);
        }

        private void Section(string name)
        {
            Pair(0, "SECTION");
            Pair(2, name);
        }

        private void Table(string name, IEnumerable<string> names, Action<string> writeRecord)
        {
            string tableHandle = NextHandle();
            List<string> list = names.ToList();
            Pair(0, "TABLE"); Pair(2, name); Pair(5, tableHandle); Pair(330, "0"); Pair(100, "AcDbSymbolTable"); Pair(70, list.Count);
            foreach (string item in list)
            {
                Pair(0, name); Pair(5, NextHandle()); Pair(330, tableHandle); Pair(100, "AcDbSymbolTableRecord");
                writeRecord(item);
            }
            Pair(0, "ENDTAB");
        }

        private void WriteLinetype(string name)
        {
            Linetype linetype = Linetypes[name];
            Pair(100, "AcDbLinetypeTableRecord");
            Pair(2, name); Pair(70, 0); Pair(3, linetype.Description ?? ""); Pair(72, 65);
            Pair(73, linetype.Segments.Count);
            Pair(40, linetype.Segments.Sum(s => Math.Abs(s.Length)));
            foreach (LinetypeSegment segment in linetype.Segments)
            {
                Pair(49, segment.Length);
                Pair(74, 0);
            }
        }

        private void WriteLayer(string name)
        {
            Layer layer = Layers[name];
            Pair(100, "AcDbLayerTableRecord");
            Pair(2, name); Pair(70, 0);
            Pair(62, layer.IsVisible ? layer.Color.Index : -layer.Color.Index);
            Pair(6, layer.Linetype.Name);
            Pair(370, (int)layer.Lineweight);
            Pair(390, "0");
        }

        private void WriteStyle(string name)
        {
            TextStyle style = TextStyles[name];
            Pair(100, "AcDbTextStyleTableRecord");
            Pair(2, name); Pair(70, 0);
            Pair(40, style.Height); Pair(41, style.WidthFactor); Pair(50, style.ObliqueAngle);
            Pair(71, (style.IsBackward ? 2 : 0) | (style.IsUpsideDown ? 4 : 0));
            Pair(42, style.Height > 0 ? style.Height : 2.5);
            Pair(3, style.FontFile ?? "");
            Pair(4, style.BigFont ?? "");
        }

        private void WriteCommon(EntityObject entity, string type, string owner)
        {
            Pair(0, type);
            Pair(5, NextHandle());
            Pair(330, owner);
            Pair(100, "AcDbEntity");
            Pair(8, entity.Layer.Name);
            if (!entity.Linetype.Name.Equals("ByLayer", StringComparison.OrdinalIgnoreCase)) Pair(6, entity.Linetype.Name);
            if (entity.Color.Index != 256) Pair(62, entity.Color.Index);
            if (entity.Lineweight != Lineweight.ByLayer) Pair(370, (int)entity.Lineweight);
            if (entity.LinetypeScale != 1) Pair(48, entity.LinetypeScale);
            if (!entity.IsVisible) Pair(60, 1);
        }

        private void WriteEntity(EntityObject entity, string owner)
        {
            switch (entity)
            {
                case Line line:
                    WriteCommon(line, "LINE", owner);
                    Pair(100, "AcDbLine");
                    Point(10, line.StartPoint);
                    Point(11, line.EndPoint);
                    break;
                case Arc arc:
                    WriteCommon(arc, "ARC", owner);
                    Pair(100, "AcDbCircle");
                    Point(10, arc.Center);
                    Pair(40, arc.Radius);
                    Pair(100, "AcDbArc");
                    Pair(50, arc.StartAngle);
                    Pair(51, arc.EndAngle);
                    break;
                case Polyline2D polyline:
                    WriteCommon(polyline, "LWPOLYLINE", owner);
                    Pair(100, "AcDbPolyline");
                    Pair(90, polyline.Vertexes.Count);
                    Pair(70, polyline.IsClosed ? 1 : 0);
                    Pair(38, polyline.Elevation);
                    foreach (Polyline2DVertex v in polyline.Vertexes)
                    {
                        Pair(10, v.Position.X);
                        Pair(20, v.Position.Y);
                        if (v.StartWidth != 0 || v.EndWidth != 0) { Pair(40, v.StartWidth); Pair(41, v.EndWidth); }
                        if (v.Bulge != 0) Pair(42, v.Bulge);
                    }
                    break;
                case MText mText:
                    WriteCommon(mText, "MTEXT", owner);
                    Pair(100, "AcDbMText");
                    Point(10, mText.Position);
                    Pair(40, mText.Height);
                    Pair(41, mText.RectangleWidth);
                    Pair(71, mText.AttachmentPoint);
                    Pair(72, 1);
                    string value = mText.Value ?? "";
                    for (; value.Length > 250; value = value.Substring(250)) Pair(3, value.Substring(0, 250));
                    Pair(1, value);
                    Pair(7, mText.Style.Name);
                    Pair(50, mText.Rotation);
                    break;
                case Insert insert:
                    WriteCommon(insert, "INSERT", owner);
                    Pair(100, "AcDbBlockReference");
                    if (insert.Attributes.Count > 0) Pair(66, 1);
                    Pair(2, insert.Block.Name);
                    Point(10, insert.Position);
                    Pair(41, insert.Scale.X); Pair(42, insert.Scale.Y); Pair(43, insert.Scale.Z);
                    Pair(50, insert.Rotation);
                    if (insert.Attributes.Count > 0)
                    {
                        for (int i = 0; i < insert.Attributes.Count; i++) WriteEntity(insert.Attributes[i], owner);
                        Pair(0, "SEQEND"); Pair(5, NextHandle()); Pair(330, owner); Pair(100, "AcDbEntity"); Pair(8, insert.Layer.Name);
                    }
                    break;
                case Hatch hatch:
                    WriteHatch(hatch, owner);
                    break;
                case TextEntity text:
                    WriteText(text, owner);
                    break;
            }
        }

        private void WriteText(TextEntity text, string owner)
        {
            string type = text is AttributeDefinition ? "ATTDEF" : text is Entities.Attribute ? "ATTRIB" : "TEXT";
            WriteCommon(text, type, owner);
            AlignmentCodes(text.Alignment, out int horizontal, out int vertical);
            Pair(100, "AcDbText");
            Point(10, text.Position);
            Pair(40, text.Height);
            Pair(1, text.Value);
            Pair(50, text.Rotation);
            Pair(41, text.WidthFactor);
            Pair(51, text.ObliqueAngle);
            Pair(7, text.Style.Name);
            Pair(71, (text.IsBackward ? 2 : 0) | (text.IsUpsideDown ? 4 : 0));
            Pair(72, horizontal);
            if (text.Alignment != TextAlignment.BaselineLeft) Point(11, text.Position);
            switch (text)
            {
                case AttributeDefinition definition:
                    Pair(100, "AcDbAttributeDefinition");
                    Pair(3, definition.Prompt);
                    Pair(2, definition.Tag);
                    Pair(70, (int)definition.Flags);
                    Pair(74, vertical);
                    break;
                case Entities.Attribute attribute:
                    Pair(100, "AcDbAttribute");
                    Pair(2, attribute.Tag);
                    Pair(70, (int)attribute.Flags);
                    Pair(74, vertical);
                    break;
                default:
                    Pair(100, "AcDbText");
                    Pair(73, vertical);
                    break;
            }
        }

        private void WriteHatch(Hatch hatch, string owner)
        {
            WriteCommon(hatch, "HATCH", owner);
            Pair(100, "AcDbHatch");
            Point(10, new Vector3(0, 0, hatch.Elevation));
            Point(210, hatch.Normal);
            Pair(2, hatch.PatternName);
            Pair(70, hatch.IsSolid ? 1 : 0);
            Pair(71, 0);
            Pair(91, hatch.BoundaryPaths.Count);
            foreach (HatchBoundaryPath path in hatch.BoundaryPaths)
            {
                HatchBoundaryPath.Polyline polyline = path.Edges.OfType<HatchBoundaryPath.Polyline>().First();
                bool hasBulge = polyline.Vertexes.Any(v => v.Z != 0);
                Pair(92, path.PathType | 2);
                Pair(72, hasBulge ? 1 : 0);
                Pair(73, polyline.IsClosed ? 1 : 0);
                Pair(93, polyline.Vertexes.Length);
                foreach (Vector3 v in polyline.Vertexes)
                {
                    Pair(10, v.X);
                    Pair(20, v.Y);
                    if (hasBulge) Pair(42, v.Z);
                }
                Pair(97, 0);
            }
            if (hatch.PatternData.Count > 0)
            {
                foreach (var p in hatch.PatternData) Pair(p.Key, p.Value);
            }
            else
            {
                Pair(75, 0); Pair(76, 1); Pair(98, 0);
            }
        }
    }
}
