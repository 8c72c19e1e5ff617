/*
 * Text helpers for views: extracting text between two markers, shortening text at a word boundary,
 * showing how long ago a date was in Vietnamese day, hour, minute and second units, and turning a
 * title into a lowercase hyphenated slug. TextClear and ConvertDateUpdated are HtmlHelper
 * extensions for Razor, and TextClearNormal is the plain variant of TextClear. toFriendly first
 * strips accents through toFriendly1, then rebuilds the slug word by word within a length limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Mvc;

namespace MireTec.Extention
{
    public static class Strings
    {
        public static string Substring(this string str, string StartString, string EndString)
        {
            // Returns the text between the first StartString and the next EndString after it, or
            // null when StartString is absent or no EndString follows it.
            if (str.Contains(StartString))
            {
                // chars is the index just past the first StartString, and the search for EndString
                // begins there. For "a[b]c" with "[" and "]", chars is 2, end is 3, and "b" is
                // returned.
                int chars = str.IndexOf(StartString) + StartString.Length;
                int end = str.IndexOf(EndString, chars);
                return end < 0 ? null : str.Substring(chars, end - chars);
            }
            else
            {
                return null;
            }
            
        }
        /// <summary>
        /// Text no longer than length, or null, is returned unchanged.
        /// </summary>
        public static string TextClear(this HtmlHelper htmlhelper, string text, int length)
        {
            var clearText = "";
            if (text != null && text.Length > length)
            {
                clearText = text;
                var clearLength = text.Length;
                if (clearLength > length)
                    clearText = text.Substring(0, length) + "...";
                // The cut text plus its ellipsis is split on spaces, and the last piece, a
                // possibly partial word, is dropped before "..." is added again. For "hello big
                // world" with length 8 the cut is "hello bi...", which leaves "hello..."; if the
                // cut has no space, only "..." remains.
                var arrClear = clearText.Split(' ').ToArray();
                List<string> lstClear = new List<string>(arrClear);
                lstClear.RemoveAt(arrClear.Count() - 1);
                clearText = String.Join(" ", lstClear);
                clearText = clearText + "...";
            }
            else
            {
                clearText = text;
            }
            return clearText;
        }
        /// <summary>
        /// Compares postDate with the local DateTime.Now.
        /// </summary>
        public static string ConvertDateUpdated(this HtmlHelper htmlhelper, DateTime postDate)
        {
            string strConvertDateUpdate = "";
            DateTime now = DateTime.Now;
            TimeSpan timeSpan = now.Subtract(postDate);
            // More than five whole days shows the date, and one to five days shows the days plus
            // any hours. Under a day, it shows the two largest units among hours, minutes and
            // seconds, for example 2 hours 5 minutes, or 40 seconds.
            if (timeSpan.Days > 5)
            {
                strConvertDateUpdate = postDate.ToString("dd/MM/yyyy");
            }
            else if (timeSpan.Days > 0)
            {
                strConvertDateUpdate += timeSpan.Days.ToString() + " ngày ";
                if (timeSpan.Hours > 0)
                {
                    strConvertDateUpdate += timeSpan.Hours.ToString() + " giờ ";
                }

            }
            else
            {
                if (timeSpan.Hours > 0)
                {
                    strConvertDateUpdate += timeSpan.Hours.ToString() + " giờ ";
                    if (timeSpan.Minutes > 0)
                    {
                        strConvertDateUpdate += timeSpan.Minutes.ToString() + " phút ";
                    }
                }
                else
                {
                    if (timeSpan.Minutes > 0)
                    {
                        strConvertDateUpdate += timeSpan.Minutes.ToString() + " phút ";
                        if (timeSpan.Seconds > 0)
                        {
                            strConvertDateUpdate += timeSpan.Seconds.ToString() + " giây ";
                        }
                    }
                    else
                    {
                        // Also reached when postDate is later than now: the negative span has no
                        // positive days, hours or minutes, so a zero or negative second count is
                        // shown.
                        strConvertDateUpdate = timeSpan.Seconds.ToString() + " giây ";
                    }
                }
            }
            return strConvertDateUpdate;
        }
        /// <summary>
        /// Makes the same cut as TextClear without any ellipsis: "hello big world" with length 8
        /// gives "hello", and a cut without spaces gives an empty string.
        /// </summary>
        public static string TextClearNormal(string text, int length)
        {
            var clearText = "";
            if (text != null && text.Length > length)
            {
                clearText = text;
                var clearLength = text.Length;
                if (clearLength > length)
                    clearText = text.Substring(0, length) + "";
                var arrClear = clearText.Split(' ').ToArray();
                List<string> lstClear = new List<string>(arrClear);
                lstClear.RemoveAt(arrClear.Count() - 1);
                clearText = String.Join(" ", lstClear);
            }
            else
            {
                clearText = text;
            }
            return clearText;
        }
        /// <summary>
        /// Chuyen Chuoi thanh chuoi FriendlyUrl
        /// </summary>
        /// <param name="str">Chuoi muon chuyen</param>
        /// <param name="maxLength">Chieu dai chuoi muon chuyen</param>
        /// <returns>Tra ve chuoi chuyen vi du : "Xin Chao" se la xin-chao</returns>
        public static string toFriendly(this string str, int maxLength)
        {
            // Word runs of the accent-free, lowercased text are rejoined with single hyphens, so
            // separators from toFriendly1 and any punctuation are dropped.
            string str_change = toFriendly1(str);
            System.Text.RegularExpressions.Match m;
            m = System.Text.RegularExpressions.Regex.Match(str_change.ToLower(), @"[\w]+");
            System.Text.StringBuilder result = new System.Text.StringBuilder("");
            bool stop = false;
            for (; m.Success && !stop; m = m.NextMatch())
            {
                // The check ignores the hyphen about to be appended, so result can reach maxLength
                // + 1 with a trailing hyphen, which is removed below; the returned slug never
                // exceeds maxLength. For example, "Xin Chao" with 10 gives "xin-" and then
                // "xin-chao-", which is returned as "xin-chao".
                if (result.Length + m.Value.Length <= maxLength)
                {
                    result.Append(m.Value + '-');
                }
                else
                {
                    // Words after the first one that does not fit are skipped. If even the first
                    // word is too long, its first maxLength characters are used.
                    stop = true;
                    if (result.Length == 0)//chu cai 1 lan da vuot qua chi so toi da
                        result.Append(m.Value.Substring(0, maxLength));
                }
            }

            if (result.Length > 0 && result[result.Length - 1] == '-')//kiem tra ky tu cuoi la '-'
                result.Remove(result.Length - 1, 1);
            return result.ToString();

        }

        /// <summary>
        /// Chuyen Chuoi thanh chuoi FriendlyUrl
        /// </summary>
        /// <param name="ip_str_change">Chuoi muon chuyen</param>
        /// <returns>Tra ve chuoi chuyen vi du : "Xin Chao" se la xin-chao</returns>
        public static string toFriendly1(string ip_str_change)
        {
            // NFD splits accented letters into a base letter and combining marks, which the regex
            // then removes. đ and Đ have no decomposition, so they are mapped to d and D
            // explicitly.
            System.Text.RegularExpressions.Regex rex = new System.Text.RegularExpressions.Regex(@"\p{IsCombiningDiacriticalMarks}+");
            string str_change = ip_str_change.Normalize(NormalizationForm.FormD);
            // Commas and spaces become hyphens. The "--" replacement is a single pass, so three
            // hyphens in a row become two.
            str_change = str_change.Replace(",", "-");
            str_change = str_change.Replace(" ", "-");
            str_change = str_change.Replace("--", "-");
            return rex.Replace(str_change, String.Empty).Replace('\u0111', 'd').Replace('\u0110', 'D').ToLower();
        }
    }
}
