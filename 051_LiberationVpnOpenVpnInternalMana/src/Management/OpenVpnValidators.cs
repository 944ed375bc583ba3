/*
 * Holds two checks that run before openvpn starts, plus a holder for its options. The input check
 * accepts a path only if it is non-empty, rooted, free of double quotes and an existing file,
 * checking the executable before the config. The config check scans the text line by line and
 * throws on the first directive found in ForbiddenDirectives.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Liberation.Vpn.OpenVpn.Management.Interfaces;

namespace Liberation.Vpn.OpenVpn.Management
{
    public sealed class OpenVpnInputArgsValidator : IOpenVpnInputArgsValidator
    {
        public void Validate(string executablePath, string configPath)
        {
            foreach (var path in new[] { executablePath, configPath })
            {
                // "client.ovpn" fails because it is not rooted, and a null path throws with an
                // empty name in the message.
                if (string.IsNullOrEmpty(path) || !Path.IsPathRooted(path) || path.Contains('"') || !File.Exists(path))
                {
                    throw new ArgumentException($"Invalid OpenVPN path: {path}");
                }
            }
        }
    }

    /// <summary>
    /// The process runs with the service's rights, so a config may not run scripts, load
    /// plugins, include other files or open another management interface.
    /// </summary>
    public sealed class OpenVpnConfigSecurityValidator : IOpenVpnConfigSecurityValidator
    {
        private static readonly HashSet<string> ForbiddenDirectives = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "up", "down", "route-up", "route-pre-down", "ipchange", "tls-verify", "auth-user-pass-verify",
            "client-connect", "client-disconnect", "learn-address", "plugin", "script-security", "management", "config"
        };

        public void Validate(string configText)
        {
            foreach (var rawLine in configText.Split('\n'))
            {
                var line = rawLine.Trim();
                // Directives may be written in command-line style, so "--up x" is checked as "up".
                if (line.StartsWith("--", StringComparison.Ordinal))
                {
                    line = line.Substring(2);
                }

                // Takes the first word before a space or tab and trims angle brackets from it, so
                // an inline block opener such as <config> counts as config. Matching ignores case,
                // so UP is rejected too. A blank line gives an empty word, which is allowed.
                var directive = line.Split(new[] { ' ', '\t' }, 2)[0].Trim('<', '>');
                if (ForbiddenDirectives.Contains(directive))
                {
                    throw new ArgumentException($"OpenVPN config directive not allowed: {directive}");
                }
            }
        }
    }

    public sealed class OpenVpnOptionsProvider : IOpenVpnOptionsProvider
    {
        public OpenVpnOptions Options { get; set; }
    }
}
