/*
 * Wraps an IPv4 address as one uint taken from IPAddress.Address, so it can be parsed, compared,
 * hashed and printed in dotted form without keeping an IPAddress. Equality, both operators and the
 * hash all use only that uint.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace LorbeRel.Nat
{
    public struct IpV4 : IEquatable<IpV4>
    {
        public IpV4(uint bigEndianAddress)
        {
            Address = bigEndianAddress;
        }

        public IpV4(string ipString)
        {
            var ipV4 = Parse(ipString);
            Address = ipV4.Address;
        }

        public uint Address { get; set; }

        public static bool TryParse(string ipText, out IpV4 ipV4Value)
        {
            if (IPAddress.TryParse(ipText, out var address) &&
                address.AddressFamily == AddressFamily.InterNetwork)
            {
                ipV4Value = new IpV4(unchecked((uint) address.Address));
                return true;
            }

            // On failure, IPv6 text included, the out value is 0, which prints as 0.0.0.0.
            ipV4Value = new IpV4(0);
            return false;
        }

        public static IpV4 Parse(string ipText)
        {
            // Unlike TryParse, bad text makes IPAddress.Parse throw, and IPv6 text throws when
            // Address is read.
            return new IpV4(unchecked((uint) IPAddress.Parse(ipText).Address));
        }

        public (byte a, byte b, byte c, byte d) Unpack()
        {
            // The low byte is read first, so 0x0100007F unpacks to (127, 0, 0, 1).
            var byteAddress0 = (byte) (Address);
            var byteAddress1 = (byte) (Address >> 8);
            var byteAddress2 = (byte) (Address >> 16);
            var byteAddress3 = (byte) (Address >> 24);
            return (byteAddress0, byteAddress1, byteAddress2, byteAddress3);
        }

        public override int GetHashCode()
        {
            return (int) Address;
        }

        public override bool Equals(object obj)
        {
            if (obj is IpV4 ipV4)
            {
                return Equals(ipV4);
            }

            return false;
        }

        public override string ToString()
        {
            var (a, b, c, d) = Unpack();
            return $"{a}.{b}.{c}.{d}";
        }

        public static bool operator ==(IpV4 lhs, IpV4 rhs)
        {
            return lhs.Address == rhs.Address;
        }

        public static bool operator !=(IpV4 lhs, IpV4 rhs)
        {
            return !(lhs == rhs);
        }

        public bool Equals(IpV4 other)
        {
            return Address == other.Address;
        }
    }
}
