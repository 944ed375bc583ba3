/*
 * Converts IPv4 and IPv6 addresses to numbers and back: IPv4 as a host-order uint and IPv6 as a
 * non-negative BigInteger, so that ranges can be built with plain arithmetic. The
 * CreateXRangeWithHoles methods split an inclusive start..end span into contiguous ranges that
 * skip the given holes. The ConvertToCommaSeparatedRanges overloads then use the reverse
 * conversions to write those ranges back as "a-b,c-d" text. The remaining helpers build IPv4
 * masks, turn address lists into strings and compute set relations between two address lists.
 * Every member is static and no state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Numerics;

namespace Liberation.Network.Firewall
{
    internal class AddressHelpers
    {
        public struct IPv4RawAddressRange
        {
            public uint Start;
            public uint End;
        }

        /// <summary>
        /// Inclusive IPv6 range held as non-negative 128-bit values produced by
        /// ConvertIPv6ToBigInteger.
        /// </summary>
        public struct IPv6RawAddressRange
        {
            public BigInteger Start;
            public BigInteger End;
        }

        /// <summary>
        /// Inclusive port range; a single port has Start equal to End.
        /// </summary>
        public struct PortRange
        {
            public ushort Start;
            public ushort End;
        }

        /// <summary>
        /// Reads four network-order bytes as a number, e.g. {192,168,1,2} gives 0xC0A80102; any
        /// other length throws.
        /// </summary>
        public static uint GetIpAddrV4(byte[] addr)
        {
            if (4 != addr.Length)
            {
                throw new ArgumentOutOfRangeException("addr");
            }

            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(addr);
            }

            return BitConverter.ToUInt32(addr, 0);
        }

        /// <summary>
        /// Builds a netmask with the top bits set, e.g. bits 10 gives 0xFFC00000, which is
        /// 255.192.0.0.
        /// </summary>
        public static uint GetIpMaskV4(byte bits)
        {
            if (32 < bits)
            {
                throw new ArgumentOutOfRangeException("bits");
            }

            // Zero needs its own case because C# masks a uint shift count to five bits, so ~0u <<
            // 32 would stay all ones instead of becoming 0.
            return bits == 0 ? 0 : ~((uint)0) << (32 - bits);
        }

        public static uint ConvertIPv4ToUint(IPAddress ipAddr)
        {
            byte[] bytes = ipAddr.GetAddressBytes();

            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }

            return BitConverter.ToUInt32(bytes, 0);
        }

        /// <summary>
        /// Inverse of ConvertIPv4ToUint: the integer's bytes are put back into network order before
        /// the address is built.
        /// </summary>
        public static IPAddress ConvertUintToIPv4(uint addr)
        {
            byte[] bytes = BitConverter.GetBytes(addr);

            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }

            return new IPAddress(bytes);
        }

        public static BigInteger ConvertIPv6ToBigInteger(IPAddress ipAddr)
        {
            byte[] bytes = ipAddr.GetAddressBytes();
            // The BigInteger constructor reads bytes little-endian, so the network-order bytes are
            // reversed first.
            Array.Reverse(bytes);
            // The extra zero byte becomes the sign byte, which keeps addresses with the top bit
            // set, such as ff02::1, positive.
            Array.Resize(ref bytes, bytes.Length + 1);
            return new BigInteger(bytes);
        }

        public static IPAddress ConvertBigIntegerToIPv6(BigInteger addr)
        {
            byte[] bytes = new byte[16];
            byte[] result = addr.ToByteArray();
            // ToByteArray is little-endian. It may return 17 bytes with a trailing sign byte,
            // which is dropped here, or fewer than 16, in which case the high bytes stay zero.
            // Reversing then restores network order, so BigInteger 1 becomes ::1.
            Array.Copy(result, bytes, Math.Min(result.Length, bytes.Length));
            Array.Reverse(bytes);
            return new IPAddress(bytes);
        }

        public static IEnumerable<string> ConvertToStrings(IEnumerable<IPAddress> addresses)
        {
            foreach (IPAddress ipaddr in addresses)
            {
                yield return ipaddr.ToString();
            }
        }

        public static List<IPv4RawAddressRange> CreateIPv4AddressRangeWithHoles(IPAddress start, IEnumerable<IPAddress> holes, IPAddress end)
        {
            // The sorted set drops duplicate holes and yields them in ascending order, which the
            // range building below relies on.
            SortedSet<uint> holesOrdered = new SortedSet<uint>();
            foreach (IPAddress hole in holes)
            {
                // Holes of other address families, such as IPv6, are ignored here.
                if (System.Net.Sockets.AddressFamily.InterNetwork != hole.AddressFamily)
                {
                    continue;
                }
                holesOrdered.Add(ConvertIPv4ToUint(hole));
            }

            List<IPv4RawAddressRange> addressRanges = new List<IPv4RawAddressRange>();
            uint beginning = ConvertIPv4ToUint(start);

            foreach (uint hole in holesOrdered)
            {
                // A hole sitting exactly at the current beginning, such as the second of two
                // adjacent holes, produces no empty range.
                if (beginning != hole)
                {
                    var addressRange = new IPv4RawAddressRange() { Start = beginning, End = hole - 1 };
                    addressRanges.Add(addressRange);
                }

                beginning = hole + 1;
            }

            if (holesOrdered.Count == 0 || holesOrdered.Max < ConvertIPv4ToUint(end))
            {
                // The tail range after the last hole is added unless that hole is at or past end;
                // with no holes it is start..end.
                var addressRange = new IPv4RawAddressRange() { Start = beginning, End = ConvertIPv4ToUint(end) };
                addressRanges.Add(addressRange);
            }

            return addressRanges;
        }

        /// <summary>
        /// Same algorithm as the IPv4 version, run over BigInteger values; only IPv6 holes are
        /// used.
        /// </summary>
        public static List<IPv6RawAddressRange> CreateIPv6AddressRangeWithHoles(IPAddress start, IEnumerable<IPAddress> holes, IPAddress end)
        {
            SortedSet<BigInteger> holesOrdered = new SortedSet<BigInteger>();
            foreach (IPAddress hole in holes)
            {
                if (System.Net.Sockets.AddressFamily.InterNetworkV6 != hole.AddressFamily)
                {
                    continue;
                }

                holesOrdered.Add(ConvertIPv6ToBigInteger(hole));
            }

            List<IPv6RawAddressRange> addressRanges = new List<IPv6RawAddressRange>();
            BigInteger beginning = ConvertIPv6ToBigInteger(start);

            foreach (BigInteger hole in holesOrdered)
            {
                if (beginning != hole)
                {
                    var addressRange = new IPv6RawAddressRange() { Start = beginning, End = hole - 1 };
                    addressRanges.Add(addressRange);
                }

                beginning = hole + (BigInteger)1;
            }

            if (holesOrdered.Count == 0 || holesOrdered.Max < ConvertIPv6ToBigInteger(end))
            {
                var addressRange = new IPv6RawAddressRange() { Start = beginning, End = ConvertIPv6ToBigInteger(end) };
                addressRanges.Add(addressRange);
            }

            return addressRanges;
        }

        /// <summary>
        /// Same algorithm for ports, e.g. start 1, holes {22, 80}, end 100 gives 1-21, 23-79 and
        /// 81-100.
        /// </summary>
        public static List<PortRange> CreatePortRangeWithHoles(ushort start, IEnumerable<ushort> holes, ushort end)
        {
            SortedSet<ushort> holesOrdered = new SortedSet<ushort>();
            foreach (ushort hole in holes)
            {
                holesOrdered.Add(hole);
            }

            List<PortRange> portRanges = new List<PortRange>();
            ushort beginning = start;

            foreach (ushort hole in holesOrdered)
            {
                if (beginning != hole)
                {
                    var portRange = new PortRange() { Start = beginning, End = (ushort)(hole - 1) };
                    portRanges.Add(portRange);
                }

                beginning = (ushort)(hole + 1);
            }

            if (holesOrdered.Count == 0 || holesOrdered.Max < end)
            {
                var portRange = new PortRange() { Start = beginning, End = end };
                portRanges.Add(portRange);
            }

            return portRanges;
        }

        /// <summary>
        /// Writes each range as Start-End joined by commas, e.g. 80-80,443-445; empty input gives
        /// an empty string.
        /// </summary>
        public static string ConvertToCommaSeparatedRanges(IEnumerable<PortRange> listRanges)
        {
            string strval = "";
            var count = 0;
            foreach (var range in listRanges)
            {
                var rangeStart = range.Start;
                var rangeEnd = range.End;
                strval += rangeStart.ToString();
                strval += "-";
                strval += rangeEnd.ToString();
                strval += ",";
                count++;
            }

            if (count > 0)
            {
                strval = strval.Remove(strval.Length - 1); //removing last comma
            }

            return strval;
        }

        public static string ConvertToCommaSeparatedRanges(IEnumerable<IPv4RawAddressRange> listRanges)
        {
            string strval = "";
            var count = 0;
            foreach (var rangeVal in listRanges)
            {
                var range = ConvertUintToIPv4(rangeVal.Start);
                var rangeEnd = ConvertUintToIPv4(rangeVal.End);
                strval += range.ToString();
                strval += "-";
                strval += rangeEnd.ToString();
                strval += ",";
                count++;
            }

            if (count > 0)
            {
                strval = strval.Remove(strval.Length - 1); //removing last comma
            }

            return strval;
        }

        /// <summary>
        /// IPv6 bounds are written in IPAddress's standard IPv6 text form.
        /// </summary>
        public static string ConvertToCommaSeparatedRanges(IEnumerable<IPv6RawAddressRange> listRanges)
        {
            string strval = "";
            var count = 0;
            foreach (var rangeVal in listRanges)
            {
                var range = ConvertBigIntegerToIPv6(rangeVal.Start);
                var rangeEnd = ConvertBigIntegerToIPv6(rangeVal.End);

                strval += range.ToString();
                strval += "-";
                strval += rangeEnd.ToString();
                strval += ",";
                count++;
            }

            if (count > 0)
            {
                strval = strval.Remove(strval.Length - 1); //removing last comma
            }

            return strval;
        }
        /// <summary>
        /// Joins the addresses' text forms with commas and no trailing comma; empty input yields an
        /// empty string.
        /// </summary>
        public static string ConvertToCommaSeparatedList(IEnumerable<IPAddress> listAddr)
        {
            string strval = "";
            var count = 0;
            foreach (var addresses in listAddr)
            {
                strval += addresses.ToString();
                strval += ",";
                count++;
            }

            if (count > 0)
            {
                strval = strval.Remove(strval.Length - 1); //removing last comma
            }

            return strval;
        }
        /// <summary>
        /// Compares the two lists as sets of their text forms, so duplicates collapse. Results are
        /// appended to each output list that is not null, and the output lists are not cleared
        /// first.
        /// </summary>
        public static void GetAddressIntersectionAndDifference(IEnumerable<IPAddress> list1, IEnumerable<IPAddress> list2, List<IPAddress> union, List<IPAddress> intersection, List<IPAddress> inside1Only, List<IPAddress> inside2Only)
        {
            SortedSet<string> totalAddresses = new SortedSet<string>();

            SortedSet<string> inList1 = new SortedSet<string>();
            SortedSet<string> inList2 = new SortedSet<string>();

            foreach (IPAddress addr in list1)
            {
                var straddr = addr.ToString();
                inList1.Add(straddr);
                totalAddresses.Add(straddr);
            }

            foreach (IPAddress addr in list2)
            {
                var straddr = addr.ToString();
                inList2.Add(straddr);
                totalAddresses.Add(straddr);
            }

            if (union != null)
            {
                foreach (string addr in totalAddresses)
                {
                    // Each text form is parsed back into a new IPAddress for the outputs.
                    IPAddress ipaddr = IPAddress.Parse(addr);
                    union.Add(ipaddr);
                }
            }

            if (intersection != null)
            {
                foreach (string addr in inList1)
                {
                    if (inList2.Contains(addr))
                    {
                        IPAddress ipaddr = IPAddress.Parse(addr);
                        intersection.Add(ipaddr);
                    }
                }

            }

            if (inside1Only != null)
            {
                foreach (string addr in inList1)
                {
                    if (!inList2.Contains(addr))
                    {
                        IPAddress ipaddr = IPAddress.Parse(addr);
                        inside1Only.Add(ipaddr);
                    }
                }
            }

            if (inside2Only != null)
            {
                foreach (string addr in inList2)
                {
                    if (!inList1.Contains(addr))
                    {
                        IPAddress ipaddr = IPAddress.Parse(addr);
                        inside2Only.Add(ipaddr);
                    }
                }
            }
        }
    }
}
