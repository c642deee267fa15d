using System.Text.RegularExpressions;

namespace TorviTroCommon.Common.Utils
{
    /// <summary>
    /// 通用工具
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// 是否全由数字0-9组成(不含符号和小数点)
        /// </summary>
        public static bool IsNumber(string text)
        {
            return text != null && Regex.IsMatch(text, "^[0-9]+$");
        }

        /// <summary>
        /// 左补0到指定长度，如 "1".FormatZero(3) 为 "001"；已够长的不变
        /// </summary>
        public static string FormatZero(this string text, int length)
        {
            return text.PadLeft(length, '0');
        }
    }
}
