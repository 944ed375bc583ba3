/*
 * Turns INI text into an IniConfig in one pass. Each non-blank line is trimmed and either opens a
 * new section dictionary or is split into a trimmed key and value. Key lines are written into the
 * most recently opened section.
 */
using System;
using System.Collections.Generic;
using Liberation.Shared;

namespace Liberation.OS.IniConfig
{
    /// <summary>
    /// Minimal INI reader: bracket lines start sections, other lines with '=' are key=value pairs.
    /// </summary>
    public static class IniConfigParser
    {

        private static (string key, string val) SplitEquals(string iniRow)
        {
            // Only the first '=' splits, so "a = b=c" gives key "a" and value "b=c"; the caller
            // checks that an '=' exists before calling.
            var idxEquals = iniRow.IndexOf('=');
            var keyPart = iniRow.Substring(0, idxEquals);
            var valPart = iniRow.Substring(idxEquals + 1);
            var actualKey = keyPart.Trim();
            var actualVal = valPart.Trim();
            return (actualKey, actualVal);
        }

        public static IniConfig Parse(string configText)
        {
            var iniConfig = new IniConfig();
            var allSections = iniConfig.Sections;
            // Empty entries from consecutive newlines are dropped here, and any '\r' left at a
            // line end is removed by the Trim below.
            var lines = configText.Split(new[] { "\n", "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            var currSection = default(Dictionary<string, string>);
            foreach (var line in lines) {
                if (line.IsNullOrWhiteSpace()) {
                    continue; //empty line
                }
                var trimmedLine = line.Trim();
                if (trimmedLine[0] == '[') {
                    // Drops the first and last characters, so "[Peer]" becomes "Peer". A repeated
                    // header replaces the earlier section with a fresh, empty dictionary.
                    var newKey = trimmedLine.Substring(1, trimmedLine.Length - 2);
                    currSection = new Dictionary<string, string>();
                    allSections[newKey] = currSection;
                }
                else if (trimmedLine.Contains('=')) {
                    // Key lines need a preceding section header; a line without '=', such as a
                    // comment, is skipped.
                    var (key, val) = SplitEquals(trimmedLine);
                    // A repeated key in the same section overwrites the earlier value.
                    currSection[key] = val;
                }
            }
            return iniConfig;
        }
    }
}
