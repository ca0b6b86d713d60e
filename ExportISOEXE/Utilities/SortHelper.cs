using System.Runtime.InteropServices;

namespace ExportISOEXE.Utilities
{
    /// <summary>
    /// 排序调用Windows排序的方式
    /// </summary>
    public class SortHelper
    {
        /// <summary>
        /// StrCmpLogicalW compares embedded digits as numbers, so "2" sorts before "10" as in
        /// Windows Explorer.
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern int StrCmpLogicalW(string psz1, string psz2);

        /// <summary>
        /// 使用Windows文件管理器排序
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns>
        ///     0： 相同
        ///     1：前面稍大
        ///     -1：前面稍小
        /// </returns>
        public static int CompareWindowsStyle(string x, string y)
        {
            // Only the sign of the result is meaningful, negative when x sorts first.
            return StrCmpLogicalW(x, y);
        }
    }
}
