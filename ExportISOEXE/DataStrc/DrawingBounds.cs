/*
 * Classifies a drawing frame by its extents into A0 to A4 sheet sizes and converts between frame
 * sizes. A DrawingBounds stores two corners. Built from a BoundboxUV, it immediately matches width
 * and height against the size table in either orientation within 1 unit, falling back to Other.
 * The static GetZoomScale overloads turn two frames into a scale factor, using table widths when
 * both sizes are known and the smaller of the width and height ratios otherwise. The remaining
 * statics look up a short name, a nominal size or a PDF paper name for a size type.
 */
using RenvaZa.Log;
using netDxf;
using System.Collections.Generic;
using System.Linq;

namespace ExportISOEXE.DataStrc
{
    /// <summary>
    /// Other marks any extent not within tolerance of A0 to A4, and also a default-constructed
    /// bounds.
    /// </summary>
    public enum DrawingSizeType
    {
        A0,
        A1,
        A2,
        A3,
        A4,
        Other
    }

    public class DrawingBounds
    {
        // 将这些定义为类的静态字段或属性
        private static readonly Dictionary<DrawingSizeType, Vector2> dictionary = new Dictionary<DrawingSizeType, Vector2>
        {
            { DrawingSizeType.A0, new Vector2(841, 1189) },//A0长841毫米，宽1189毫米
            { DrawingSizeType.A1, new Vector2(594, 841) }, //A1长594毫米，宽841毫米
            { DrawingSizeType.A2, new Vector2(420, 594) }, //A2长420毫米，宽594毫米
            { DrawingSizeType.A3, new Vector2(297, 420) }, //A3长297毫米，宽420毫米
            { DrawingSizeType.A4, new Vector2(210, 297) }  //A4长210毫米，宽297毫米
        };

        /// <summary>
        /// Short size names; Other has no entry, so GetDrawSizeTypeName returns an empty string for
        /// it.
        /// </summary>
        private static readonly Dictionary<DrawingSizeType, string> dic_SizeNames = new Dictionary<DrawingSizeType, string>
        {
            { DrawingSizeType.A0, "A0" },
            { DrawingSizeType.A1, "A1" },
            { DrawingSizeType.A2, "A2" },
            { DrawingSizeType.A3, "A3" },
            { DrawingSizeType.A4, "A4" }
        };

        //在导出PDF英文名
        private static readonly Dictionary<DrawingSizeType, string> dic_PDFSizeNames = new Dictionary<DrawingSizeType, string>
        {
            { DrawingSizeType.A0, "ISO full bleed A0 (841.00 x 1189.00 毫米)" },
            { DrawingSizeType.A1, "ISO full bleed A1 (841.00 x 594.00 毫米)" },
            { DrawingSizeType.A2, "ISO full bleed A2 (594.00 x 420.00 毫米)" },
            { DrawingSizeType.A3, "ISO full bleed A3 (420.00 x 297.00 毫米)" },
            { DrawingSizeType.A4, "ISO full bleed A4 (297.00 x 210.00 毫米)" }
        };

        /// <summary>
        /// Refers to the same dictionary instance as the size table; DetermineDrawingSizeType
        /// iterates it.
        /// </summary>
        private static readonly Dictionary<DrawingSizeType, Vector2> StandardSizes = dictionary;

        /// <summary>
        /// Compared against absolute differences in drawing units, which the size table treats as
        /// millimetres.
        /// </summary>
        private const float Tolerance = 1f; // 允许的误差范围，单位：毫米

        public DrawingSizeType DrawingST { get; private set; }
        public Vector2 LimMin { get; set; }
        public Vector2 LimMax { get; set; }

        /// <summary>
        /// 默认构造，图框类型为Other
        /// </summary>
        public DrawingBounds()
        {
            LimMin = new Vector2();
            LimMax = new Vector2();
            DrawingST = DrawingSizeType.Other;
        }

        /// <summary>
        /// drawingSizeType图框的大小类型
        /// </summary>
        /// <param name="drawingSizeType"></param>
        public DrawingBounds(DrawingSizeType drawingSizeType)
        {
            LimMin = new Vector2(0, 0);
            if (dictionary.ContainsKey(drawingSizeType))
            {

                // For Other there is no table entry, so LimMax keeps its default zero vector.
                LimMax = dictionary[drawingSizeType];
            }
            DrawingST = drawingSizeType;
        }

        /// <summary>
        /// 根据传入的盒框框选大小判断
        /// </summary>
        /// <param name="framerangeBox"></param>
        public DrawingBounds(BoundboxUV framerangeBox)
        {
            LimMin = framerangeBox.min;
            LimMax = framerangeBox.max;
            // Classified once here; setting LimMin or LimMax later does not reclassify, and
            // DrawingST has a private setter.
            DrawingST = DetermineDrawingSizeType();
        }

        /// <summary>
        /// 检测图框大小类型
        /// </summary>
        /// <returns>图框类型及大小</returns>
        public DrawingSizeType DetermineDrawingSizeType()
        {
            // 计算实际边界的宽度和高度
            Vector2 actualSize = LimMax - LimMin;

            // 取绝对值以确保处理负值
            actualSize = new Vector2(System.Math.Abs(actualSize.X), System.Math.Abs(actualSize.Y));

            // 检查实际尺寸是否与标准尺寸匹配
            foreach (var standardSize in StandardSizes)
            {
                Vector2 size = standardSize.Value;
                // Either orientation matches, e.g. a 420.5 by 296.6 extent fails the first test
                // against A3 (297, 420) but passes the swapped one, giving A3.
                if ((System.Math.Abs(actualSize.X - size.X) <= Tolerance && System.Math.Abs(actualSize.Y - size.Y) <= Tolerance) ||
                    (System.Math.Abs(actualSize.X - size.Y) <= Tolerance && System.Math.Abs(actualSize.Y - size.X) <= Tolerance))
                {
                    return standardSize.Key;
                }
            }

            // 如果没有匹配的标准尺寸，返回未知类型
            return DrawingSizeType.Other;
        }

        /// <summary>
        /// 获取外部大小和本地大小的缩放比率，外部大于本地
        /// </summary>
        /// <param name="frameType"></param>
        /// <param name="isoType"></param>
        /// <returns></returns>
        public static double GetZoomScale(DrawingSizeType frameType, DrawingSizeType isoType)
        {
            if (frameType == isoType)
            {
                return 1.0;
            }
            // Uses only the table widths, e.g. an A1 frame and an A3 iso give 594 / 297 = 2.
            if (dictionary.ContainsKey(frameType) && dictionary.ContainsKey(isoType))
            {
                Vector2 frameBounds = dictionary[frameType];
                Vector2 isoBounds = dictionary[isoType];
                return frameBounds.X / isoBounds.X;
            }
            else
            {
                return 1.0;
            }
        }

        /// <summary>
        /// 获取外部大小和本地大小的缩放比率，外部大于本地
        /// </summary>
        /// <param name="frameDB"></param>
        /// <param name="isoDB"></param>
        /// <returns></returns>
        public static double GetZoomScale(DrawingBounds frameDB, DrawingBounds isoDB)
        {
            // Known sizes defer to the table; otherwise the actual extents are compared.
            if (frameDB.DrawingST != DrawingSizeType.Other &&
               isoDB.DrawingST != DrawingSizeType.Other)
            {
                return GetZoomScale(frameDB.DrawingST, isoDB.DrawingST);
            }
            else
            {
                var frameWidth = frameDB.LimMax.X - frameDB.LimMin.X;
                var isoWidth = isoDB.LimMax.X - isoDB.LimMin.X;
                var frameHeight = frameDB.LimMax.Y - frameDB.LimMin.Y;
                var isoHeight = isoDB.LimMax.Y - isoDB.LimMin.Y;
                // The smaller ratio keeps the scaled iso within the frame in both directions, e.g.
                // frame 600 by 400 and iso 300 by 100 give min(2, 4) = 2; a zero iso width or
                // height gives an infinite or NaN ratio from double division.
                return System.Math.Min(frameWidth / isoWidth, frameHeight / isoHeight);
            }
        }

        /// <summary>
        /// 获取图框大小名称
        /// </summary>
        /// <param name="drawType"></param>
        /// <returns></returns>
        public static string GetDrawSizeTypeName(DrawingSizeType drawType)
        {
            if (dic_SizeNames.ContainsKey(drawType))
            {
                return dic_SizeNames[drawType];
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 获取图框大小长宽
        /// </summary>
        /// <param name="drawType"></param>
        /// <returns></returns>
        public static Vector2 GetDrawSize(DrawingSizeType drawType)
        {
            // Other yields a zero vector, not a real size.
            if (dictionary.ContainsKey(drawType))
            {
                return dictionary[drawType];
            }
            else
            {
                return new Vector2();
            }
        }

        /// <summary>
        /// 获取PDF图框大小名称
        /// </summary>
        /// <param name="drawType"></param>
        /// <returns></returns>
        public static string GetPDFDrawSizeTypeName(DrawingSizeType drawType)
        {
            if (dic_PDFSizeNames.ContainsKey(drawType))
            {
                return dic_PDFSizeNames[drawType];
            }
            else
            {
                // Unknown sizes fall back to the A2 paper name instead of failing.
                return dic_PDFSizeNames[DrawingSizeType.A2];
            }
        }
    }
}
