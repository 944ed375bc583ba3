/*
 * Rewrites the Windows hosts file so that meshnet peer names resolve to their IPs. Every write
 * reads the current lines and removes each non-comment line whose second space-separated field
 * ends in .melranex. It then applies the transform and writes the result back, restoring a
 * read-only flag afterward. Adding rules therefore replaces the whole previous set of peer lines,
 * and removal is the same drop with nothing added.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using DraviRel.Telio.Results;
using DraviRel.Telio.Common;

namespace DraviRel.Telio
{
    public class UpdateHostsFileWithMeshnetPeers: IUpdateHostsFileWithMeshnetPeers
    {
        /// <summary>
        /// Built from Environment.SystemDirectory, so the path follows the Windows install
        /// location.
        /// </summary>
        public static string HostsFileName => Environment.SystemDirectory + "\\Drivers\\etc\\hosts";

        private static Result<string> BuildRule(string peerIp, string dnsName)
        {

            var parts = new List<string>();

            // Any address IPAddress.TryParse accepts, IPv4 or IPv6, passes; anything else returns
            // MeshnetPeerIpFormat and no line is built.
            if (!IPAddress.TryParse(peerIp, out _))
            {
                // this should be handled prior to calling this function
                return Result<string>.Error(
                    $"Ip: {peerIp} is not properly formatted. Make sure that {dnsName} points rightly to an IP", ErrorCode.MeshnetPeerIpFormat);
            }

            parts.Add(peerIp);
            parts.Add(dnsName);

            // Cuts by length only, so it is called only after EndsWith has confirmed the suffix.
            static string SkipName(string part, string partToRemove) => part.Substring(0, part.Length - partToRemove.Length);

            var melranexSuffix = ".melranex";
            if (!dnsName.EndsWith(melranexSuffix))
            {
                return string.Join(" ", parts).OkResult();
            }

            var melranexName = SkipName(dnsName, melranexSuffix);
            parts.Add(melranexName);

            // Only the first dash-separated piece is dropped; later dashes survive the rejoin, so
            // "a-b-c" adds "b-c".
            var splitted = melranexName.Split('-');
            if (splitted.Length > 1)
            {
                melranexName = string.Join("-", splitted.Skip(1));
                parts.Add(melranexName);
            }

            return string.Join(" ", parts).OkResult();
        }
        /// <summary>
        /// Splitting on single spaces means the name must follow the IP after exactly one space, as
        /// BuildRule writes it; lines separated by tabs or several spaces are kept.
        /// </summary>
        private static bool IsLineWithMelranexRule(string fileRow)
        {
            if (string.IsNullOrWhiteSpace(fileRow))
            {
                return false;
            }

            fileRow = fileRow.Trim();
            // Trimming a row that is not blank leaves at least one character, so index 0 is valid;
            // comment lines are never removed.
            if (fileRow[0] == '#')
            {
                return false;
            }

            string[] parts = fileRow.Split(' ');
            if (parts.Length < 2)
            {
                return false;
            }

            return parts[1].EndsWith(".melranex");
        }

        /// <summary>
        /// An empty input is returned as is; otherwise a new array holds every other line in its
        /// original order.
        /// </summary>
        private static string[] DropMelranexRulesFromHostFile(string[] originalRowsIn)
        {
            if (originalRowsIn.Length == 0)
            {
                return originalRowsIn;
            }

            // assumption is that only few will be dropped
            var originalRows = new List<string>(originalRowsIn.Length);

            foreach (var rowFromFile in originalRowsIn)
            {
                if (IsLineWithMelranexRule(rowFromFile))
                {
                    continue;
                }

                originalRows.Add(rowFromFile);
            }
            return originalRows.ToArray();
        }

        /// <summary>
        /// Works only on the given lines, so it can be used without touching the disk. Old peer
        /// lines are dropped first and the new ones are appended at the end, one per dictionary
        /// entry; a single unparsable IP makes the whole result an error.
        /// </summary>
        public static Result<string[]> AddRulesWithRows(string[] originalRowsIn, Dictionary<string, string> meshPeers)
        {            
            originalRowsIn = DropMelranexRulesFromHostFile(originalRowsIn);

            // Capacity covers the kept lines plus one line per peer.
            var originalRows = new List<string>(originalRowsIn.Length + meshPeers.Count);

            originalRows.AddRange(originalRowsIn);

            foreach (var mesh in meshPeers)
            {
                var ip = mesh.Value;
                var name = mesh.Key;
                var result = BuildRule(ip, name);
                if (!result.IsSuccess)
                {
                    return Result<string[]>.Error("Cannot parse mesh peer: " + mesh.ToString(), ErrorCode.MeshnetPeerIpFormat);
                }
                originalRows.Add(result.Value);
            }

            return originalRows.ToArray().OkResult();
        }

        /// <summary>
        /// WriteAllLines throws on a read-only file, so the flag is cleared first and set again in
        /// finally even when the write fails.
        /// </summary>
        private static void UpdateFileContentByFlippingReadonly(string fileName, string[] rows)
        {
            var fi = new FileInfo(fileName);

            // A missing file counts as not read-only, so the flag is left alone and WriteAllLines
            // creates the file.
            var fileIsReadOnly = fi.Exists && fi.IsReadOnly;

            try
            {
                if (fileIsReadOnly)
                {
                    fi.IsReadOnly = false;
                }

                File.WriteAllLines(fileName, rows);
            }
            finally
            {
                if (fileIsReadOnly)
                {
                    fi.IsReadOnly = true;
                }
            }
        }

        /// <summary>
        /// The single read-transform-write path shared by both public methods. Any exception,
        /// whether from I/O or from the transform, is returned as an error result carrying the
        /// message and stack trace instead of being thrown.
        /// </summary>
        private static Result<bool> ApplyTransformToHostsFile(Func<string[], string[]> transform)
        {
            try
            {
                // A missing hosts file is treated as empty, so the transform starts from no lines.
                var originalRows = !File.Exists(HostsFileName)
                    ? Array.Empty<string>()
                    : File.ReadAllLines(HostsFileName);


                var newRows = transform(originalRows);

                UpdateFileContentByFlippingReadonly(HostsFileName, newRows);

                return true.OkResult();
            }
            catch (Exception e)
            {

                return (e.Message + "\nStackTrace: " + e.StackTrace, ErrorCode.MeshnetPeerIpFormat).AsError<bool>();
            }
        }

        /// <summary>
        /// Drops all peer lines and writes every other line back unchanged.
        /// </summary>
        public Result<bool> RemoveAllMeshRules()
        {
            static string[] transform(string[] originalRows) =>
                DropMelranexRulesFromHostFile(originalRows);
            return ApplyTransformToHostsFile(transform);
        }

        /// <summary>
        /// Turns the Result from AddRulesWithRows into string[] through Result's explicit
        /// conversion, which decides what happens when a peer IP is invalid.
        /// </summary>
        public Result<bool> AddRulesToHostFile(Dictionary<string, string> meshPeers)
        {
            string[] transform(string[] originalRows) =>
                (string[])AddRulesWithRows(originalRows, meshPeers);
            return ApplyTransformToHostsFile(transform);
        }
    }
}
