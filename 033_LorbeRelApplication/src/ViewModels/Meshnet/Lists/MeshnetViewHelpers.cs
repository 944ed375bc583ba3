/*
 * Extension helpers for meshnet names. They split a MagicDns string into an email part and a
 * suffix part at the last hyphen, and offer small fallbacks for empty strings.
 */
using System;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using LorbeRel.Resources;
using LorbeRel.Shared;
using MeshnetPeer = LorbeRel.Core.Models.Meshnet.MeshnetDevice;

namespace LorbeRel.Application.ViewModels.Meshnet.Lists
{
    public static class MeshnetViewHelpers
    {
        public static void SplitMagicDnsToEmailAndMelranexName(this string magicDns, out string email, out string melranexName)
        {
            if (magicDns.IsNullOrEmpty())
            {
                email = string.Empty;
                melranexName = string.Empty;
                return;
            }
            // For example, "abc-def-ghi" has its last hyphen at index 7, which gives email
            // "abc-def" and name "-ghi". The hyphen stays in the name part. Without a hyphen, the
            // whole string becomes the email.
            if (magicDns.LastIndexOf('-') is not (-1) and var lastHyphenIndex)
            {
                email = magicDns.Substring(0, lastHyphenIndex);
                melranexName = magicDns.Substring(lastHyphenIndex);
            }
            else
            {
                email = magicDns;
                melranexName = string.Empty;
            }
        }

        public static void SplitMagicDnsToEmailAndMelranexNameFromDevice(this MeshnetPeer? device, string? sessionPeer, out string email, out string melranexName)
        {
            // The device's Email takes priority, and sessionPeer is split only when there is no
            // device.
            if (device is not null)
            {
                device.Email.SplitMagicDnsToEmailAndMelranexName(out email, out melranexName);
                return;
            }
            sessionPeer.SplitMagicDnsToEmailAndMelranexName(out email, out melranexName);
        }

        /// <summary>
        /// Only the exact empty string becomes null; other values are returned unchanged.
        /// </summary>
        public static string? NullWhenEmpty(this string value)
            => value != string.Empty ? value : null;

        /// <summary>
        /// For example, "".Coalesce("x") gives "x", and "a".Coalesce("x") gives "a".
        /// </summary>
        public static string Coalesce(this string value, string altValue)
            => value.NullWhenEmpty() ?? altValue;

        /// <summary>
        /// The value while the other string is empty, otherwise the empty string (a device with a
        /// nickname shows no name suffix).
        /// </summary>
        public static string OrStringEmptyWhenEmpty(this string value, string other)
            => other.IsNullOrEmpty() ? value : string.Empty;
    }
}
