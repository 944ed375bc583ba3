/*
 * Packs IP addresses into unsigned 32-bit integers in network byte order, with the first byte
 * highest.
 */
using System;
using System.Net;

namespace Liberation.Shared
{
    internal static class IPAddressExtensions
    {
        /// <summary>
        /// Returns one value per input address in the same order, and an empty input gives an empty
        /// result.
        /// </summary>
        public static uint[] ConvertToUintArray(this IPAddress[] ipAddressArray)
        {
            var result = new uint[ipAddressArray.Length];
            for (int i = 0; i < ipAddressArray.Length; i++)
            {
                result[i] = ConvertToUint(ipAddressArray[i]);
            }
            return result;
        }

        public static uint ConvertToUint(this IPAddress ipAddress)
        {
            var bytes = ipAddress.GetAddressBytes();
            return (((UInt32)bytes[0]) << 24)
                   + (((UInt32)bytes[1]) << 16)
                   + (((UInt32)bytes[2]) << 8)
                   + bytes[3];
        }
    }
}
