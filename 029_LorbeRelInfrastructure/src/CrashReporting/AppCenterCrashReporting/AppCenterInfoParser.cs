/*
 * Formats crash context for App Center. ParseProperties builds a one-entry property map that holds
 * the handled flag as bool text. ParseAdditionalInfo renders the additional-info dictionary as
 * indented plain text. Each pair is dispatched on the runtime type of its value. Strings go beside
 * a 40-character key column, or onto their own tab-indented line when they are long. Nested
 * dictionaries recurse with a tab before each entry. Other sequences list one item per
 * tab-indented line, and any other value is printed with its ToString.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace LorbeRel.Infrastructure.CrashReporting.AppCenterCrashReporting
{
    public class AppCenterInfoParser : IAppCenterInfoParser
    {
        /// <summary>
        /// Strings of up to 100 characters share the key's line. A string of 101 characters or more
        /// moves to a line of its own.
        /// </summary>
        private const int MaxTextLengthBeforeNewLine = 100;

        public string? ParseAdditionalInfo(Dictionary<string, object>? additionalInfo)
        {
            if (additionalInfo == null)
            {
                // A null dictionary yields null instead of text, and that null is passed on as the
                // attachment text.
                return null;
            }

            var stringBuilder = new StringBuilder();
            foreach (var pair in additionalInfo)
            {
                ParseKeyValuePair(stringBuilder, pair);
            }

            return stringBuilder.ToString();
        }

        public Dictionary<string, string> ParseProperties(bool markExceptionAsHandled)
        {
            return new Dictionary<string, string>
            {
                { "handled", markExceptionAsHandled.ToString() },
            };
        }

        private static void ParseKeyValuePair(StringBuilder stringBuilder, KeyValuePair<string, object> pair)
        {
            switch (pair.Value)
            {
                // The order of the cases matters: string implements IEnumerable, so this case must
                // come before the IEnumerable one, or text would print one character per line.
                // IDictionary must likewise be tested before IEnumerable.
                case string text:
                    PrintText(stringBuilder, pair, text);
                    break;
                case IDictionary dictionary:
                    stringBuilder.AppendLine(pair.Key);
                    PrintDictionaryRecursively(stringBuilder, dictionary);
                    break;
                case IEnumerable enumerable:
                    stringBuilder.AppendLine(pair.Key);
                    PrintEachObject(stringBuilder, enumerable);
                    break;
                default:
                    // {0,-40} left-aligns the key in a 40-character field. For example, the key
                    // "Os" is followed by 38 padding spaces and then the literal space before the
                    // value. A null value also ends up here and prints as an empty value.
                    stringBuilder.AppendFormat("{0,-40} {1}", pair.Key, pair.Value);
                    stringBuilder.AppendLine();
                    break;
            }
        }

        private static void PrintText(StringBuilder stringBuilder, KeyValuePair<string, object> pair, string text)
        {
            // text cannot be null here, because the string pattern never matches null. Each string
            // entry is followed by a blank line.
            if (text?.Length <= MaxTextLengthBeforeNewLine)
            {
                stringBuilder.AppendFormat("{0,-40} {1}", pair.Key, text);
                stringBuilder.AppendLine();
            }
            else
            {
                stringBuilder.AppendLine(pair.Key);
                stringBuilder.Append('\t')
                    .AppendLine(text);
            }

            stringBuilder.AppendLine();
        }

        private static void PrintEachObject(StringBuilder stringBuilder, IEnumerable enumerable)
        {
            foreach (var item in enumerable)
            {
                // Items are rendered with their own ToString and are not expanded further.
                stringBuilder.AppendLine($"\t{item}");
            }
        }

        private static void PrintDictionaryRecursively(StringBuilder stringBuilder, IDictionary dictionary)
        {
            foreach (DictionaryEntry pair in dictionary)
            {
                stringBuilder.Append("\t");
                // Nested entries reuse the top-level dispatch, so dictionaries inside dictionaries
                // recurse. Only the first line of each entry gets the extra tab. The key goes
                // through ToString because IDictionary keys are untyped objects.
                ParseKeyValuePair(stringBuilder, new KeyValuePair<string, object>(pair.Key.ToString(), pair.Value));
            }

            stringBuilder.AppendLine();
        }
    }
}
