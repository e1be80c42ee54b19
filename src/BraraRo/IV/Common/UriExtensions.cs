/*
 * Parses the query part of a Uri into a dictionary that maps unescaped names to unescaped values.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using BraraRo.IV.ResourceTree;

namespace BraraRo.IV.Common
{
    public static class UriExtensions
    {
        static readonly Regex regex = new Regex(@"[\?&](([^&=]+)=([^&=#]*))");
        public static Dictionary<string, string> Params(this Uri uri)
        {
            // Group 2 is the name and group 3 the value. A repeated name keeps its first value, so
            // "?a=1&a=2" gives a→"1".
            return regex.Matches(uri.AbsoluteUri).Cast<Match>()
                .GroupBy(m => Uri.UnescapeDataString(m.Groups[2].Value))
                .ToDictionary
            (
                g => g.Key,
                g => Uri.UnescapeDataString(g.First().Groups[3].Value)
            );
        }
    }
}
