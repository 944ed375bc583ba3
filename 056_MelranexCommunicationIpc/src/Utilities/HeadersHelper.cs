/*
 * Builds and parses header strings of the form key=value, splitting at the first equals sign.
 */
using System;
using System.Collections.Generic;

namespace Melranex.Communication.Ipc.Utilities
{
    internal static class HeadersHelper
    {
        private const char HEADER_FIELD_SEPARATOR_CHAR = '=';
        private const int HEADER_FIELD_PART_COUNT = 2;

        public static string AssembleHeader(this KeyValuePair<string, string> header)
        {
            return $"{header.Key}{HEADER_FIELD_SEPARATOR_CHAR}{header.Value}";
        }

        public static string AssembleHeader(string key, string value)
        {
            return $"{key}{HEADER_FIELD_SEPARATOR_CHAR}{value}";
        }

        public static bool TrySplitHeader(string header, out string key, out string value)
        {
            key = null;
            value = null;

            if (string.IsNullOrEmpty(header))
            {
                return false;
            }

            // A limit of two parts splits only at the first '=', so 'a=b=c' gives key 'a' and
            // value 'b=c'.
            string[] headerParts = header.Split(new[] { HEADER_FIELD_SEPARATOR_CHAR }, HEADER_FIELD_PART_COUNT);


            if (headerParts.Length > 0)
            {
                key = headerParts[0];
            }

            // With no '=', as in 'abc', the key is still set to 'abc' but value stays null and
            // false is returned.
            if (headerParts.Length < HEADER_FIELD_PART_COUNT)
            {
                return false;
            }


            value = headerParts[1];
            return true;
        }
    }
}
