/*
 * Holds parsed INI data as section name to key to value dictionaries. IniConfigParser fills it
 * through the internal Sections property, and callers read it through a two-key indexer that never
 * throws on a missing entry.
 */
using System.Collections.Generic;
using System.Text;

namespace Liberation.OS.IniConfig
{
    public class IniConfig
    {
        internal Dictionary<string,Dictionary<string, string>> Sections { get; } = new Dictionary<string, Dictionary<string, string>>();
        public string this[string section, string key]
        {
            get
            {
                // A missing section or a missing key both yield an empty string, so callers can't
                // tell an absent key from one set to an empty value.
                if (!Sections.TryGetValue(section, out var dict)) {
                    return "";
                }
                if (!dict.TryGetValue(key, out var val)) {
                    return "";
                }
                return val;
            }
        }

        public override string ToString()
        {
            // Writes each section as a [name] line followed by key = value lines in dictionary
            // enumeration order; spacing is normalized and no comment lines are kept.
            var sb = new StringBuilder(1024);
            foreach (var section in Sections) {
                sb.AppendLine("[" + section.Key + "]");
                foreach (var keyVal in section.Value) {
                    sb.AppendLine(keyVal.Key + " = " + keyVal.Value);
                }
            }
            return sb.ToString();
        }
    }
}
