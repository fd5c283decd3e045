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
            // Eleven digits: 1, then 3, 4, 5, 7, 8 or 9, then nine more. A null argument throws.
            return Regex.IsMatch(str_handset, @"^1[345789]\d{9}$");
        }
    }
}
