/*
 * Text helpers for drawing labels: they choose a font width factor by whether a string holds Latin
 * letters, classify characters by CJK and full-width Unicode ranges, and cut a name part or a
 * numeric range out of drawing file names. IsAllChinese and ContainsChinese both go through
 * IsChineseCharacter; the first needs every character to pass and the second just one.
 */
using ExportISOEXE.DataStrc;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace ExportISOEXE
{
    public static class StringHelper
    {
        /// <summary>
        /// 获取字体的长宽比例
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static double GetRatio(this string input)
        {
            // Null or empty input gets the default factor, and any ASCII letter anywhere, as in
            // "A-1", switches to the English factor.
            if (string.IsNullOrEmpty(input))
                return ConstVar.DefaultFont_wf;

            // 判断是否包含英文字母
            bool hasEnglishLetters = Regex.IsMatch(input, @"[a-zA-Z]");
            if (hasEnglishLetters)
                return ConstVar.EnglishFont_wf;
            else
                return ConstVar.DefaultFont_wf;
        }

        /// <summary>
        /// 判断字符串是否全部是中文（包括中文标点，可选是否允许中文数字）
        /// </summary>
        /// <param name="input">待检测的字符串</param>
        /// <param name="allowNumbers">是否允许中文数字（一、二、三等）</param>
        /// <param name="allowPunctuation">是否允许中文标点符号（，。！？等）</param>
        /// <returns>如果全部是中文返回 true，否则返回 false</returns>
        public static bool IsAllChinese(string input, bool allowNumbers = false, bool allowPunctuation = true)
        {
            // An empty string returns false rather than the true the loop would give for no
            // characters.
            if (string.IsNullOrEmpty(input))
                return false;

            foreach (char c in input)
            {
                if (!IsChineseCharacter(c, allowNumbers, allowPunctuation))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// 判断字符串是否包含中文字符（包括中文标点）
        /// </summary>
        /// <param name="input">待检测的字符串</param>
        /// <returns>如果包含中文返回 true，否则返回 false</returns>
        public static bool ContainsChinese(this string input)
        {
            if (string.IsNullOrEmpty(input))
                return false;
            // Punctuation counts here, so a string holding only a full-width comma (0xFF0C)
            // returns true.
            return input.Any(c => IsChineseCharacter(c, false, true));
        }

        /// <summary>
        /// 判断单个字符是否为中文字符（包括中文汉字和中文标点）
        /// </summary>
        /// <param name="c">待检测字符</param>
        /// <param name="allowNumbers">是否允许中文数字（一、二、三等）</param>
        /// <param name="allowPunctuation">是否允许中文标点符号（，。！？等）</param>
        /// <returns>如果是中文字符返回 true，否则返回 false</returns>
        private static bool IsChineseCharacter(char c, bool allowNumbers = false, bool allowPunctuation = true)
        {
            // Ranges are tried in order and the first match returns true; ideographs in
            // 0x4E00–0x9FFF and 0x3400–0x4DBF pass whatever the flags are.
            var code = (int)c;

            // 中文汉字：常用区 + 扩展区A + ...（省略部分稀有或古文字区）
            if (code >= 0x4E00 && code <= 0x9FFF) return true;        // 基本汉字
            // With allowPunctuation on, the CJK symbol block 0x3000–0x303F and full-width ASCII
            // 0xFF01–0xFF5E pass, while half-width forms from 0xFF61 upward do not.
            if (allowPunctuation && code >= 0x3000 && code <= 0x303F) return true; // 中文标点

            // 全角符号区（包括全角标点）
            if (allowPunctuation && code >= 0xFF00 && code <= 0xFFEF)
            {
                // 全角ASCII字符
                if (code >= 0xFF01 && code <= 0xFF5E) return true;
            }

            if (allowNumbers && code >= 0x96F6 && code <= 0x9FEF) return true;

            // CJK扩展区A
            if (code >= 0x3400 && code <= 0x4DBF) return true;

            // CJK扩展区B
            if (code >= 0x20000 && code <= 0x2A6DF) return true; // 扩展B

            return false;
        }

        /// <summary>
        /// 从文件全名中提取以 "_" 开头、以 "_Sht_" 结尾的名称部分
        /// </summary>
        /// <param name="filename">文件名</param>
        /// <returns>提取到的名称</returns>
        public static string ExtractName(string filename)
        {
            // Example: "PIPE_ABC-01_Sht_2.dxf" has its first underscore at 4 and "_Sht_" at 11, so
            // begin is 5, length 6 and the result is "ABC-01"; the marker match ignores case.
            if (string.IsNullOrWhiteSpace(filename))
                return string.Empty;

            // 找到第一个下划线
            int startIndex = filename.IndexOf('_');
            if (startIndex == -1)
                return string.Empty;

            // 找到 "_Sht_" 的位置
            int endIndex = filename.IndexOf("_Sht_", startIndex + 1, StringComparison.OrdinalIgnoreCase);
            if (endIndex == -1)
                return string.Empty;

            // 提取中间部分（不包含头尾）
            int begin = startIndex + 1;
            int length = endIndex - begin;
            // A marker right after the first underscore, as in "A__Sht_", gives length 0 and an
            // empty result.
            if (length <= 0)
                return string.Empty;

            return filename.Substring(begin, length);
        }

        /// <summary>
        /// Takes the first "(n-m)" pair in the name, so "1001(3-5).dxf" gives (3, 5); with no pair
        /// it returns (1, 1), and a digit run too long for int makes int.Parse throw.
        /// </summary>
        public static (int zmin, int zmax) ExtractNameWithoutSht(string drawname)
        {
            var match = Regex.Match(drawname, @"\((\d+)-(\d+)\)");
            if (match.Success)
            {
                int xmin = int.Parse(match.Groups[1].Value);
                int xmax = int.Parse(match.Groups[2].Value);
                return (xmin, xmax);
            }
            return (1, 1); // fallback
        }
    }
}
