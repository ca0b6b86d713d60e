using System;
using System.Linq;

namespace PriviNor.String
{
    /// <summary>
    /// Tests code points, not chars, so characters in the supplementary extension blocks (B to F)
    /// are found.
    /// </summary>
    public static class ChineseStringChecker
    {
        /// <summary>
        /// 判断字符串中是否包含中文汉字（CJK 统一汉字）
        /// </summary>
        /// <param name="input">要检查的字符串</param>
        /// <returns>包含中文返回 true，否则返回 false</returns>
        public static bool ContainsChinese(string input)
        {
            if (string.IsNullOrEmpty(input))
                return false;

            // CJK 统一汉字及扩展区间
            return Enumerable.Range(0, input.Length)
                .Select(i => char.IsSurrogatePair(input, i) ? char.ConvertToUtf32(input, i) : input[i])
                .Any(c =>
                (c >= 0x4E00 && c <= 0x9FFF) ||   // CJK 统一汉字
                (c >= 0x3400 && c <= 0x4DBF) ||   // CJK 扩展 A
                (c >= 0x20000 && c <= 0x2A6DF) || // CJK 扩展 B
                (c >= 0x2A700 && c <= 0x2B73F) || // CJK 扩展 C
                (c >= 0x2B740 && c <= 0x2B81F) || // CJK 扩展 D
                (c >= 0x2B820 && c <= 0x2CEAF) || // CJK 扩展 E
                (c >= 0x2CEB0 && c <= 0x2EBEF));  // CJK 扩展 F
        }

        /// <summary>
        /// 判断输入字符串是否完全不包含中文（即不包含任何中文汉字）
        /// </summary>
        public static bool IsNonChinese(string input)
        {
            // Null or empty input counts as non-Chinese. Japanese kanji in these blocks count as
            // Chinese.
            return !ContainsChinese(input);
        }
    }
}
