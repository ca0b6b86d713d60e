// Replacement for the netDxf library (see Vectors.cs): colours, line weights, table records.
using System.Collections.Generic;
using netDxf.Units;

namespace netDxf
{
    /// <summary>An AutoCAD colour index; 256 is ByLayer.</summary>
    public class AciColor
    {
        public AciColor(short index) { Index = index; }

        public short Index { get; set; }

        public static AciColor ByLayer => new AciColor(256);
    }

    /// <summary>Line weight in hundredths of a millimetre, or one of the special values.</summary>
    public enum Lineweight : short
    {
        /// <summary>
        /// Only the three special values are declared here, unlike netDxf, whose Lineweight also
        /// names each width in hundredths of a millimetre.
        /// </summary>
        Default = -3,
        ByBlock = -2,
        ByLayer = -1
    }

    /// <summary>Transparency 0-90; -1 is ByLayer.</summary>
    public class Transparency
    {
        public Transparency(short value) { Value = value; }

        public short Value { get; set; }

        public static Transparency ByLayer => new Transparency(-1);
    }
}

namespace netDxf.Units
{
    /// <summary>Insertion units of a block record ($INSUNITS values).</summary>
    public enum DrawingUnits
    {
        Unitless = 0,
        Inches = 1,
        Feet = 2,
        Millimeters = 4,
        Centimeters = 5,
        Meters = 6
    }
}

namespace netDxf.Tables
{
    /// <summary>Base of the named table records.</summary>
    public abstract class TableObject
    {
        /// <summary>
        /// The name is stored without any check here, unlike netDxf, which throws on a null or
        /// empty table name.
        /// </summary>
        protected TableObject(string name) { Name = name; }

        public string Name { get; set; }
    }

    public class Layer : TableObject
    {
        public Layer(string name) : base(name) { }

        public AciColor Color { get; set; } = new AciColor(7);
        public Linetype Linetype { get; set; } = Linetype.Continuous;
        public Lineweight Lineweight { get; set; } = Lineweight.Default;
        public bool IsVisible { get; set; } = true;

        public static Layer Default => new Layer("0");
    }

    public abstract class LinetypeSegment
    {
        protected LinetypeSegment(double length) { Length = length; }

        /// <summary>Dash length; negative for a gap, zero for a dot.</summary>
        public double Length { get; set; }
    }

    public class LinetypeSimpleSegment : LinetypeSegment
    {
        public LinetypeSimpleSegment(double length) : base(length) { }
    }

    public class Linetype : TableObject
    {
        public Linetype(string name) : this(name, new List<LinetypeSegment>()) { }

        public Linetype(string name, IEnumerable<LinetypeSegment> segments) : base(name)
        {
            Segments = new List<LinetypeSegment>(segments);
        }

        public string Description { get; set; } = "";
        public List<LinetypeSegment> Segments { get; }

        public static Linetype ByLayer => new Linetype("ByLayer");
        public static Linetype ByBlock => new Linetype("ByBlock");
        public static Linetype Continuous => new Linetype("Continuous") { Description = "Solid line" };
    }

    public class TextStyle : TableObject
    {
        public TextStyle(string name, string font) : base(name) { FontFile = font; }

        public string FontFile { get; set; }
        public string BigFont { get; set; }
        public double Height { get; set; }
        public double WidthFactor { get; set; } = 1;
        public double ObliqueAngle { get; set; }
        public bool IsBackward { get; set; }
        public bool IsUpsideDown { get; set; }

        public static TextStyle Default => new TextStyle("Standard", "simplex.shx");
    }

    public class BlockRecord : TableObject
    {
        public BlockRecord(string name) : base(name) { }

        public DrawingUnits Units { get; set; } = DrawingUnits.Unitless;
    }
}
