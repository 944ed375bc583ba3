/*
 * Turns a stack trace into CSV text, one frame a line, and parses that text back into frame
 * records, so a trace can be kept as a string and read later. Each signature is built from the
 * method's declaring type, name and parameter type names.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace BrareVan.ErrorDrain.Types
{
    /// <summary>
    /// One stack frame as stored by ExceptionExtensions.StampStackTrace: a CSV line
    /// "file,line,method signature" per frame.
    /// </summary>
    public class MethodCallInfo
    {
        /// <summary>
        /// Frames of the shared logging/error libraries themselves, which reports leave out.
        /// </summary>
        private static readonly string[] DotnetServicesNamespaces = { "BrareVan.ErrorDrain.", "BrareVan.Infrastructure.Logging." };

        public string FileName { get; }
        public int? LineNumber { get; }
        public string MethodSignature { get; }

        public MethodCallInfo(string fileName, int? lineNumber, string methodSignature)
        {
            FileName = fileName;
            LineNumber = lineNumber;
            MethodSignature = methodSignature;
        }

        public bool IsDotnetServicesNamespace()
        {
            // Prefix match with ordinal comparison, so "BrareVan.ErrorDrain.Types.X.M()" matches,
            // while a signature that only contains the namespace further in does not.
            return DotnetServicesNamespaces.Any(n => MethodSignature.StartsWith(n, StringComparison.Ordinal));
        }

        public static IEnumerable<MethodCallInfo> FromCSV(string csv)
        {
            foreach (var line in csv.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // The signature is last and may itself hold commas (parameter lists).
                var parts = line.TrimEnd('\r').Split(new[] { ',' }, 3);
                // Lines with fewer than two commas are skipped rather than failing the whole
                // parse.
                if (parts.Length < 3)
                    continue;
                // An empty line field, as ToCSV writes when the line is unknown, parses to null;
                // "a.cs,,N.C.M(Int32, String)" gives file "a.cs", no line, and the full signature.
                yield return new MethodCallInfo(parts[0], int.TryParse(parts[1], out var number) ? number : null, parts[2]);
            }
        }

        internal static string ToCSV(StackTrace stackTrace)
        {
            // Frames without a method are dropped, and a line number of zero or less is written as
            // an empty field.
            return string.Join("\n", stackTrace.GetFrames()
                .Where(f => f.GetMethod() != null)
                .Select(f => $"{f.GetFileName()},{(f.GetFileLineNumber() > 0 ? f.GetFileLineNumber().ToString() : "")},{Signature(f)}"));
        }

        private static string Signature(StackFrame frame)
        {
            var method = frame.GetMethod();
            var parameters = string.Join(", ", method.GetParameters().Select(p => p.ParameterType.Name));
            return $"{method.DeclaringType?.FullName}.{method.Name}({parameters})";
        }
    }
}
