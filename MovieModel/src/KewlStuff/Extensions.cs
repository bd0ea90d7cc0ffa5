/*
 * String and JSON helpers used by the model and views.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace KewlStuff.Extensions
{
    public static class KewlExtensions
    {
        public static bool ContainsIgnoreCase(this string s, string value)
        {
            // Case-insensitive and culture-aware; an empty value always matches, because IndexOf
            // returns 0 for it.
            return s.IndexOf(value, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        /// <summary>
        /// Gives default(T) for a missing token or a JSON null.
        /// </summary>
        public static T SafeValue<T>(this JToken token)
        {
            // Null and JSON null are both treated as absent.
            if (token == null || token.Type == JTokenType.Null) return default(T);
            return token.Value<T>();
        }

        public static string JoinString(this IEnumerable<string> strings, string separator)
        {
            // An empty sequence gives an empty string.
            return string.Join(separator, strings);
        }
    }
}
