// Stand-in for the CAO host's provider utilities (ORiN2.CAO.Provider.Utility): the option string
// parser and the decimal-to-currency conversion that the provider calls.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ORiN2.CAO.Provider.Utility
{
    /// <summary>
    /// Parses "Key=Value,Key=Value". Keys and values are trimmed, keys compare ignoring case.
    /// </summary>
    public class OptionStringParser
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public OptionStringParser(string option)
        {
            if (string.IsNullOrEmpty(option))
            {
                return;
            }
            foreach (string pair in option.Split(','))
            {
                int index = pair.IndexOf('=');
                string key = (index < 0 ? pair : pair.Substring(0, index)).Trim();
                if (key.Length > 0)
                {
                    values[key] = index < 0 ? string.Empty : pair.Substring(index + 1).Trim();
                }
            }
        }

        public bool ContainsKey(string key)
        {
            return values.ContainsKey(key);
        }

        /// <summary>
        /// Null for a key that the option string does not hold.
        /// </summary>
        public string this[string key]
        {
            get
            {
                string value;
                return values.TryGetValue(key, out value) ? value : null;
            }
        }
    }

    public static class ManagedCaoProvUtility
    {
        /// <summary>
        /// A decimal becomes a COM currency; any other value is returned unchanged.
        /// </summary>
        public static object ConvertDecimalToCy(object value)
        {
            if (value is decimal)
            {
                return new CurrencyWrapper((decimal)value);
            }
            return value;
        }
    }
}
