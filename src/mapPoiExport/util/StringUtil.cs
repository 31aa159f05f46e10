/*
 * Helpers that turn comma-separated text into lists of non-empty items, first converting
 * full-width commas '，' to ASCII ','.
 */
using mapPoiExport.config;
using System;
using System.Collections.Generic;

namespace mapPoiExport.util
{
    public class StringUtil
    {
        public static string ReplaceIllegalSplit(string str)
        {
            return ReplaceIllegalSplit(str, '，', ',');
        }
        /// <summary>
        /// String.Replace swaps every occurrence in one pass, so the loop body runs at most once:
        /// "a，b" becomes "a,b".
        /// </summary>
        public static string ReplaceIllegalSplit(string str,char illegal,char newChar)
        {
            while (str.IndexOf(illegal) >= 0)
            {
                str = str.Replace(illegal, newChar);
            }
            return str;
        }

        /// <summary>
        /// Null or empty input gives an empty list. Otherwise "a，b,,c" gives ["a","b","c"].
        /// </summary>
        public static List<string> ReplaceIllegalSplitToList(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return new List<string>();
            }
            str = ReplaceIllegalSplit(str);
            return ToList(str);
        }

        public static List<string> ToList(string str)
        {
            return ToList(str,',');
        }
        /// <summary>
        /// Empty pieces produced by adjacent, leading or trailing separators are dropped.
        /// </summary>
        public static List<string> ToList(string str, char splitChar)
        {
            List<string> list = new List<string>();

            string[] arr = str.Split(splitChar);

            for (int i = 0; i < arr.Length; i++)
            {
                if (!string.IsNullOrEmpty(arr[i]))
                {
                    list.Add(arr[i]);
                }
            }
            return list;
        }

    }
}
