/*
 * Provides one string helper that removes quotes, semicolons and comment markers from text, then
 * trims it.
 */
using System.Text.RegularExpressions;

namespace PersonalLibrary
{
    public class Common_Func
    {
        /// <summary>
        /// 清除可結束或註解 SQL 字串的字元；空白回傳 ""，表示不篩選
        /// </summary>
        public string CleanSQL(string str)
        {
            if (str == null) return "";
            // Matches are removed left to right without rescanning, so "---x" becomes "-x".
            return Regex.Replace(str, @"'|;|--|/\*|\*/", "").Trim();
        }
    }
}
