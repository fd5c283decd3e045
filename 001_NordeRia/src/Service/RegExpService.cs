using System.Text.RegularExpressions;

namespace NordeRia.Service
{
    public class RegExpService
    {
        /// <summary>
        /// 验证是否为有效的手机号
        /// </summary>
        /// <param name="str_handset"></param>
        /// <returns></returns>
        public static bool IsHandset(string str_handset)
        {
            // The pattern is anchored only at the start, so text after the digits still matches. A
            // null argument throws.
            return Regex.IsMatch(str_handset, @"^[1]+[3,4,5,7,8,9]+\d{9}");
        }
    }
}
