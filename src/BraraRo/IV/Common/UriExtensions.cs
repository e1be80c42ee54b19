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
            return regex.Matches(Uri.UnescapeDataString(uri.AbsoluteUri)).Cast<Match>().ToDictionary
            (
                m => Uri.UnescapeDataString(m.Groups[2].Value),
                m => Uri.UnescapeDataString(m.Groups[3].Value)
            );
        }
    }
}
