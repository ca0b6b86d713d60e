using netDxf;
using System;

namespace ExportISOEXE.Utilities
{
    /// <summary>
    ///  向量运算
    /// </summary>
    public class VectorOperate
    {
        /// <summary>
        /// 向量平行   
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="origin"></param>
        /// <returns></returns>
        public static bool AreParallel(Vector3 start, Vector3 end, Vector3 origin)
        {
            // The direction from start to end is normalized before the parallel test; start equal
            // to end gives a zero-length direction.
            return Vector3.AreParallel(Vector3.Normalize(end - start), origin);
        }

        /// <summary>
        /// 向量平行   
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="origin"></param>
        /// <returns></returns>
        public static bool AreParallel(Vector2 start, Vector2 end, Vector2 origin)
        {
            // Same as the 3D overload; start and end must differ for the normalized direction to
            // be defined.
            return Vector2.AreParallel(Vector2.Normalize(end - start), origin);
        }

        /// <summary>
        /// 判断点到直线的距离
        /// </summary>
        /// <param name="point"></param>
        /// <param name="lineStart"></param>
        /// <param name="lineEnd"></param>
        /// <returns></returns>
        public static double PointToSegmentDistance(Vector3 point, Vector3 lineStart, Vector3 lineEnd)
        {
            // The point is projected onto the infinite line through lineStart and lineEnd, with t
            // not clamped, so the result is a distance to the line, not to the segment.
            Vector3 a = lineStart;
            Vector3 p = lineEnd;
            Vector3 b = point;
            Vector3 ab = b - a;
            Vector3 ap = p - a;
            double dotAPSelf= Vector3.DotProduct(ap, ap);
            // A degenerate line, with its two ends closer than about 0.001, falls back to the
            // distance from the point to lineStart.
            if (dotAPSelf< 1e-6f)
            {
                return Vector3.Distance(b, a);
            }
            // Example: line (0,0,0) to (10,0,0) and point (20,3,0) gives t = 2 and distance 3.
            double t= Vector3.DotProduct(ab, ap) / dotAPSelf;
            Vector3 projection = a + ap * t;
            return Vector3.Distance(b, projection);
        }
    }
}
