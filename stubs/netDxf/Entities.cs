// Replacement for the netDxf library (see Vectors.cs): the drawing entities the callers use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using netDxf.Blocks;
using netDxf.Tables;

namespace netDxf.Entities
{
    /// <summary>
    /// There are nine kinds here, far fewer than netDxf's EntityType has.
    /// </summary>
    public enum EntityType
    {
        Line,
        Polyline2D,
        Text,
        MText,
        Arc,
        Hatch,
        Insert,
        Attribute,
        AttributeDefinition
    }

    /// <summary>Text alignment, as the DXF pair of horizontal (72) and vertical (73/74) codes.</summary>
    public enum TextAlignment
    {
        TopLeft, TopCenter, TopRight,
        MiddleLeft, MiddleCenter, MiddleRight,
        BottomLeft, BottomCenter, BottomRight,
        BaselineLeft, BaselineCenter, BaselineRight,
        Aligned, Middle, Fit
    }

    [Flags]
    public enum AttributeFlags
    {
        None = 0,
        Hidden = 1,
        Constant = 2,
        Verify = 4,
        Predefined = 8
    }

    /// <summary>Common properties of all entities. An entity belongs to at most one owner.</summary>
    public abstract class EntityObject
    {
        protected EntityObject(EntityType type) { Type = type; }

        public EntityType Type { get; }

        /// <summary>The block whose entity list holds this entity, or null.</summary>
        public Block Owner { get; internal set; }

        public Layer Layer { get; set; } = Layer.Default;
        public Linetype Linetype { get; set; } = Linetype.ByLayer;
        public Linetype LineType { get => Linetype; set => Linetype = value; }
        public AciColor Color { get; set; } = AciColor.ByLayer;
        public Lineweight Lineweight { get; set; } = Lineweight.ByLayer;
        public double LinetypeScale { get; set; } = 1;
        public double LineTypeScale { get => LinetypeScale; set => LinetypeScale = value; }
        public Transparency Transparency { get; set; } = Transparency.ByLayer;
        public bool IsVisible { get; set; } = true;
        public Vector3 Normal { get; set; } = Vector3.UnitZ;

        /// <summary>Applies the matrix to every point, then adds the translation.</summary>
        public abstract void TransformBy(Matrix3 transformation, Vector3 translation);

        public virtual object Clone()
        {
            EntityObject copy = (EntityObject)MemberwiseClone();
            copy.Owner = null;
            return copy;
        }

        internal static Vector3 Apply(Matrix3 m, Vector3 p, Vector3 translation) => m * p + translation;

        internal static Vector2 Apply2(Matrix3 m, Vector2 p, Vector3 translation)
        {
            Vector3 r = Apply(m, new Vector3(p.X, p.Y, 0), translation);
            return new Vector2(r.X, r.Y);
        }

        /// <summary>Length change of the direction at the given angle (degrees).</summary>
        internal static double ScaleAt(Matrix3 m, double angle)
        {
            double r = angle * Math.PI / 180;
            Vector3 d = m * new Vector3(Math.Cos(r), Math.Sin(r), 0);
            return Math.Sqrt(d.X * d.X + d.Y * d.Y);
        }

        /// <summary>Angle (degrees) that the given angle has after the matrix.</summary>
        internal static double RotateAngle(Matrix3 m, double angle)
        {
            double r = angle * Math.PI / 180;
            Vector3 d = m * new Vector3(Math.Cos(r), Math.Sin(r), 0);
            return Math.Atan2(d.Y, d.X) * 180 / Math.PI;
        }
    }

    public class Line : EntityObject
    {
        public Line(Vector3 startPoint, Vector3 endPoint) : base(EntityType.Line)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;
        }

        public Line(Vector2 startPoint, Vector2 endPoint)
            : this(new Vector3(startPoint.X, startPoint.Y, 0), new Vector3(endPoint.X, endPoint.Y, 0)) { }

        public Vector3 StartPoint { get; set; }
        public Vector3 EndPoint { get; set; }

        public override void TransformBy(Matrix3 transformation, Vector3 translation)
        {
            StartPoint = Apply(transformation, StartPoint, translation);
            EndPoint = Apply(transformation, EndPoint, translation);
        }
    }

    public class Polyline2DVertex
    {
        public Polyline2DVertex(double x, double y, double bulge = 0) : this(new Vector2(x, y), bulge) { }

        public Polyline2DVertex(Vector2 position, double bulge = 0)
        {
            Position = position;
            Bulge = bulge;
        }

        public Vector2 Position { get; set; }
        public double Bulge { get; set; }
        public double StartWidth { get; set; }
        public double EndWidth { get; set; }
    }

    /// <summary>A plane polyline (LWPOLYLINE, or a 2D POLYLINE with its VERTEX records).</summary>
    public class Polyline2D : EntityObject
    {
        public Polyline2D(IEnumerable<Polyline2DVertex> vertexes, bool isClosed = false) : base(EntityType.Polyline2D)
        {
            Vertexes = new List<Polyline2DVertex>(vertexes);
            IsClosed = isClosed;
        }

        public List<Polyline2DVertex> Vertexes { get; private set; }
        public bool IsClosed { get; set; }
        public double Elevation { get; set; }

        public override void TransformBy(Matrix3 transformation, Vector3 translation)
        {
            double scale = ScaleAt(transformation, 0);
            foreach (Polyline2DVertex v in Vertexes)
            {
                v.Position = Apply2(transformation, v.Position, translation);
                v.StartWidth *= scale;
                v.EndWidth *= scale;
            }
        }

        public override object Clone()
        {
            Polyline2D copy = (Polyline2D)base.Clone();
            copy.Vertexes = Vertexes.Select(v => new Polyline2DVertex(v.Position, v.Bulge) { StartWidth = v.StartWidth, EndWidth = v.EndWidth }).ToList();
            return copy;
        }
    }

    public class Arc : EntityObject
    {
        public Arc(Vector3 center, double radius, double startAngle, double endAngle) : base(EntityType.Arc)
        {
            Center = center;
            Radius = radius;
            StartAngle = startAngle;
            EndAngle = endAngle;
        }

        public Vector3 Center { get; set; }
        public double Radius { get; set; }
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }

        public override void TransformBy(Matrix3 transformation, Vector3 translation)
        {
            Center = Apply(transformation, Center, translation);
            Radius *= ScaleAt(transformation, StartAngle);
            StartAngle = RotateAngle(transformation, StartAngle);
            EndAngle = RotateAngle(transformation, EndAngle);
        }
    }

    /// <summary>Properties shared by TEXT, ATTRIB and ATTDEF.</summary>
    public abstract class TextEntity : EntityObject
    {
        protected TextEntity(EntityType type) : base(type) { }

        public string Value { get; set; } = "";
        public Vector3 Position { get; set; }
        public double Height { get; set; } = 1;
        public double Width { get; set; } = 1;
        public double WidthFactor { get; set; } = 1;
        public double Rotation { get; set; }
        public double ObliqueAngle { get; set; }
        public TextStyle Style { get; set; } = TextStyle.Default;
        public TextAlignment Alignment { get; set; } = TextAlignment.BaselineLeft;
        public bool IsBackward { get; set; }
        public bool IsUpsideDown { get; set; }

        public override void TransformBy(Matrix3 transformation, Vector3 translation)
        {
            Position = Apply(transformation, Position, translation);
            Height *= ScaleAt(transformation, Rotation + 90);
            Width *= ScaleAt(transformation, Rotation);
            Rotation = RotateAngle(transformation, Rotation);
        }
    }

    public class Text : TextEntity
    {
        public Text(string text, Vector3 position, double height) : base(EntityType.Text)
        {
            Value = text;
            Position = position;
            Height = height;
        }
    }

    public class AttributeDefinition : TextEntity
    {
        public AttributeDefinition(string tag) : base(EntityType.AttributeDefinition) { Tag = tag; }

        public string Tag { get; set; }
        public string Prompt { get; set; } = "";
        public AttributeFlags Flags { get; set; }
    }

    public class Attribute : TextEntity
    {
        public Attribute(string tag) : base(EntityType.Attribute) { Tag = tag; }

        /// <summary>Made from a block's definition, with the definition's values and look.</summary>
        internal Attribute(AttributeDefinition definition) : this(definition.Tag)
        {
            Value = definition.Value;
            Position = definition.Position;
            Height = definition.Height;
            Width = definition.Width;
            WidthFactor = definition.WidthFactor;
            Rotation = definition.Rotation;
            ObliqueAngle = definition.ObliqueAngle;
            Style = definition.Style;
            Alignment = definition.Alignment;
            IsBackward = definition.IsBackward;
            IsUpsideDown = definition.IsUpsideDown;
            Flags = definition.Flags;
            Layer = definition.Layer;
            Linetype = definition.Linetype;
            Color = definition.Color;
            Lineweight = definition.Lineweight;
            LinetypeScale = definition.LinetypeScale;
            Transparency = definition.Transparency;
            IsVisible = definition.IsVisible;
            Normal = definition.Normal;
        }

        public string Tag { get; set; }
        public AttributeFlags Flags { get; set; }
    }

    public class MText : EntityObject
    {
        public MText(Vector3 position, double height, double rectangleWidth) : base(EntityType.MText)
        {
            Position = position;
            Height = height;
            RectangleWidth = rectangleWidth;
        }

        public string Value { get; set; } = "";
        public Vector3 Position { get; set; }
        public double Height { get; set; }
        public double RectangleWidth { get; set; }
        public double Rotation { get; set; }
        public TextStyle Style { get; set; } = TextStyle.Default;
        /// <summary>DXF attachment point 1-9 (1 top left ... 9 bottom right).</summary>
        public int AttachmentPoint { get; set; } = 1;

        public override void TransformBy(Matrix3 transformation, Vector3 translation)
        {
            Position = Apply(transformation, Position, translation);
            Height *= ScaleAt(transformation, Rotation + 90);
            RectangleWidth *= ScaleAt(transformation, Rotation);
            Rotation = RotateAngle(transformation, Rotation);
        }
    }

    /// <summary>The attributes of an insert, in file order, each paired with its tag.</summary>
    public class AttributeCollection : IEnumerable<KeyValuePair<string, Attribute>>
    {
        private readonly List<Attribute> items = new List<Attribute>();

        public int Count => items.Count;

        public Attribute this[int index] => items[index];

        public void Add(Attribute attribute) => items.Add(attribute);

        internal void Clear() => items.Clear();

        public IEnumerator<KeyValuePair<string, Attribute>> GetEnumerator() =>
            items.Select(a => new KeyValuePair<string, Attribute>(a.Tag, a)).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Insert : EntityObject
    {
        /// <summary>Inserts the block at the origin; its non-constant attribute definitions become attributes.</summary>
        public Insert(Block block) : base(EntityType.Insert)
        {
            Block = block ?? throw new ArgumentNullException(nameof(block));
            foreach (AttributeDefinition definition in block.AttributeDefinitions.Values)
            {
                if ((definition.Flags & AttributeFlags.Constant) == 0)
                {
                    Attributes.Add(new Attribute(definition));
                }
            }
        }

        /// <summary>An insert as read from a file: its block is resolved once all blocks are read.</summary>
        internal Insert() : base(EntityType.Insert) { }

        public Block Block { get; internal set; }
        public Vector3 Position { get; set; }
        public Vector3 Scale { get; set; } = new Vector3(1, 1, 1);
        public double Rotation { get; set; }
        public AttributeCollection Attributes { get; private set; } = new AttributeCollection();

        /// <summary>Matrix of the block's scale and rotation in this insert.</summary>
        public Matrix3 GetTransformation() =>
            Matrix3.RotationZ(Rotation * Math.PI / 180) * Matrix3.Scale(Scale.X, Scale.Y, Scale.Z);

        /// <summary>Places every attribute again from its block definition through this insert's position, scale and rotation.</summary>
        public void TransformAttributes()
        {
            Matrix3 m = GetTransformation();
            for (int i = 0; i < Attributes.Count; i++)
            {
                Attribute att = Attributes[i];
                if (!Block.AttributeDefinitions.TryGetValue(att.Tag, out AttributeDefinition definition))
                {
                    continue;
                }
                att.Position = definition.Position - Block.Origin;
                att.Height = definition.Height;
                att.Width = definition.Width;
                att.Rotation = definition.Rotation;
                att.TransformBy(m, Position);
            }
        }

        public override void TransformBy(Matrix3 transformation, Vector3 translation)
        {
            Position = Apply(transformation, Position, translation);
            Scale = Scale * ScaleAt(transformation, Rotation);
            Rotation = RotateAngle(transformation, Rotation);
            for (int i = 0; i < Attributes.Count; i++)
            {
                Attributes[i].TransformBy(transformation, translation);
            }
        }

        public override object Clone()
        {
            Insert copy = (Insert)base.Clone();
            copy.Attributes = new AttributeCollection();
            for (int i = 0; i < Attributes.Count; i++)
            {
                copy.Attributes.Add((Attribute)Attributes[i].Clone());
            }
            return copy;
        }
    }

    /// <summary>One closed boundary of a hatch.</summary>
    public class HatchBoundaryPath
    {
        public HatchBoundaryPath(IEnumerable<Edge> edges) { Edges = new List<Edge>(edges); }

        /// <summary>DXF boundary path type flags (code 92).</summary>
        public int PathType { get; set; } = 2;
        public List<Edge> Edges { get; }

        public abstract class Edge
        {
            internal abstract Edge Copy();
            internal abstract void Transform(Matrix3 m, Vector3 translation);
        }

        /// <summary>A polyline boundary; each vertex holds X, Y and the bulge as Z.</summary>
        public class Polyline : Edge
        {
            public Polyline(IEnumerable<Vector3> vertexes, bool isClosed)
            {
                Vertexes = vertexes.ToArray();
                IsClosed = isClosed;
            }

            public Vector3[] Vertexes { get; set; }
            public bool IsClosed { get; set; }

            internal override Edge Copy() => new Polyline(Vertexes, IsClosed);

            internal override void Transform(Matrix3 m, Vector3 translation)
            {
                for (int i = 0; i < Vertexes.Length; i++)
                {
                    Vector3 p = EntityObject.Apply(m, new Vector3(Vertexes[i].X, Vertexes[i].Y, 0), translation);
                    Vertexes[i] = new Vector3(p.X, p.Y, Vertexes[i].Z);
                }
            }
        }
    }

    public class Hatch : EntityObject
    {
        /// <summary>
        /// This takes a pattern name and a solid flag in place of the HatchPattern object that
        /// netDxf's Hatch takes.
        /// </summary>
        public Hatch(string patternName, bool isSolid, IEnumerable<HatchBoundaryPath> paths) : base(EntityType.Hatch)
        {
            PatternName = patternName;
            IsSolid = isSolid;
            BoundaryPaths = new List<HatchBoundaryPath>(paths);
        }

        public string PatternName { get; set; }
        public bool IsSolid { get; set; }
        public double Elevation { get; set; }
        public List<HatchBoundaryPath> BoundaryPaths { get; private set; }

        /// <summary>Pattern data as read (codes 75 on: style, pattern lines, seeds), written back unchanged.</summary>
        internal List<KeyValuePair<int, string>> PatternData { get; set; } = new List<KeyValuePair<int, string>>();

        public override void TransformBy(Matrix3 transformation, Vector3 translation)
        {
            foreach (HatchBoundaryPath path in BoundaryPaths)
                foreach (HatchBoundaryPath.Edge edge in path.Edges)
                    edge.Transform(transformation, translation);
        }

        public override object Clone()
        {
            Hatch copy = (Hatch)base.Clone();
            copy.BoundaryPaths = BoundaryPaths.Select(p => new HatchBoundaryPath(p.Edges.Select(e => e.Copy())) { PathType = p.PathType }).ToList();
            copy.PatternData = new List<KeyValuePair<int, string>>(PatternData);
            return copy;
        }
    }
}
