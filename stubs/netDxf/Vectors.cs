// Replacement for the netDxf library, which the package registry does not serve: only the types
// and members that ExportISOEXE and the add-in's ReadFrameAttri call, written from those callers.
using System;
using System.Globalization;

namespace netDxf
{
    /// <summary>A point or direction in the plane.</summary>
    public struct Vector2
    {
        public Vector2(double x, double y) { X = x; Y = y; }

        public double X { get; set; }
        public double Y { get; set; }

        public static Vector2 NaN => new Vector2(double.NaN, double.NaN);

        public static bool IsNaN(Vector2 u) => double.IsNaN(u.X) || double.IsNaN(u.Y);
        public static double Distance(Vector2 u, Vector2 v) => Math.Sqrt((u.X - v.X) * (u.X - v.X) + (u.Y - v.Y) * (u.Y - v.Y));
        public static double DotProduct(Vector2 u, Vector2 v) => u.X * v.X + u.Y * v.Y;
        public static double CrossProduct(Vector2 u, Vector2 v) => u.X * v.Y - u.Y * v.X;

        public static Vector2 Normalize(Vector2 u)
        {
            double length = Math.Sqrt(DotProduct(u, u));
            return length == 0 ? NaN : new Vector2(u.X / length, u.Y / length);
        }

        /// <summary>True when the two directions are parallel within a small tolerance.</summary>
        public static bool AreParallel(Vector2 u, Vector2 v, double threshold = 1e-12)
        {
            return Math.Abs(CrossProduct(Normalize(u), Normalize(v))) <= threshold;
        }

        public static Vector2 operator +(Vector2 u, Vector2 v) => new Vector2(u.X + v.X, u.Y + v.Y);
        public static Vector2 operator -(Vector2 u, Vector2 v) => new Vector2(u.X - v.X, u.Y - v.Y);

        /// <summary>
        /// The X and Y parts are always joined with ", " in the invariant culture here, unlike
        /// netDxf, which uses the current culture and its list separator.
        /// </summary>
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0}, {1}", X, Y);
    }

    /// <summary>A point or direction in space.</summary>
    public struct Vector3
    {
        public Vector3(double x, double y, double z) { X = x; Y = y; Z = z; }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public static Vector3 Zero => new Vector3(0, 0, 0);
        public static Vector3 UnitZ => new Vector3(0, 0, 1);

        public static double DotProduct(Vector3 u, Vector3 v) => u.X * v.X + u.Y * v.Y + u.Z * v.Z;
        public static Vector3 CrossProduct(Vector3 u, Vector3 v) => new Vector3(u.Y * v.Z - u.Z * v.Y, u.Z * v.X - u.X * v.Z, u.X * v.Y - u.Y * v.X);
        public static double Distance(Vector3 u, Vector3 v) => Math.Sqrt(DotProduct(u - v, u - v));

        public static Vector3 Normalize(Vector3 u)
        {
            double length = Math.Sqrt(DotProduct(u, u));
            return length == 0 ? new Vector3(double.NaN, double.NaN, double.NaN) : u * (1 / length);
        }

        /// <summary>True when the two directions are parallel within a small tolerance.</summary>
        public static bool AreParallel(Vector3 u, Vector3 v, double threshold = 1e-12)
        {
            Vector3 c = CrossProduct(Normalize(u), Normalize(v));
            return Math.Abs(c.X) <= threshold && Math.Abs(c.Y) <= threshold && Math.Abs(c.Z) <= threshold;
        }

        public static Vector3 operator +(Vector3 u, Vector3 v) => new Vector3(u.X + v.X, u.Y + v.Y, u.Z + v.Z);
        public static Vector3 operator -(Vector3 u, Vector3 v) => new Vector3(u.X - v.X, u.Y - v.Y, u.Z - v.Z);
        public static Vector3 operator *(Vector3 u, double a) => new Vector3(u.X * a, u.Y * a, u.Z * a);
        public static Vector3 operator *(double a, Vector3 u) => new Vector3(u.X * a, u.Y * a, u.Z * a);

        /// <summary>
        /// Always uses ", " and the invariant culture here, unlike netDxf, which formats with the
        /// current culture's list separator.
        /// </summary>
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0}, {1}, {2}", X, Y, Z);
    }

    /// <summary>A 3x3 matrix, applied to column vectors.</summary>
    public struct Matrix3
    {
        private readonly double[] m;

        public Matrix3(double m11, double m12, double m13, double m21, double m22, double m23, double m31, double m32, double m33)
        {
            m = new[] { m11, m12, m13, m21, m22, m23, m31, m32, m33 };
        }

        public static Matrix3 Identity => new Matrix3(1, 0, 0, 0, 1, 0, 0, 0, 1);

        public static Matrix3 Scale(double x, double y, double z) => new Matrix3(x, 0, 0, 0, y, 0, 0, 0, z);

        public static Matrix3 RotationZ(double radians)
        {
            double c = Math.Cos(radians), s = Math.Sin(radians);
            return new Matrix3(c, -s, 0, s, c, 0, 0, 0, 1);
        }

        /// <summary>
        /// A default(Matrix3) has no array and acts as the identity here, unlike netDxf, whose
        /// default Matrix3 holds nine zero fields and so acts as the zero matrix.
        /// </summary>
        private double this[int row, int col] => (m ?? Identity.m)[row * 3 + col];

        public static Vector3 operator *(Matrix3 a, Vector3 u) => new Vector3(
            a[0, 0] * u.X + a[0, 1] * u.Y + a[0, 2] * u.Z,
            a[1, 0] * u.X + a[1, 1] * u.Y + a[1, 2] * u.Z,
            a[2, 0] * u.X + a[2, 1] * u.Y + a[2, 2] * u.Z);

        public static Matrix3 operator *(Matrix3 a, Matrix3 b)
        {
            double[] r = new double[9];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    r[i * 3 + j] = a[i, 0] * b[0, j] + a[i, 1] * b[1, j] + a[i, 2] * b[2, j];
            return new Matrix3(r[0], r[1], r[2], r[3], r[4], r[5], r[6], r[7], r[8]);
        }
    }
}
