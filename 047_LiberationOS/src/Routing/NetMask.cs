using System.Net;

namespace Liberation.OS.Routing
{
    /// <summary>
    /// Builds dotted-quad masks from a prefix length; the mask is computed as an integer then
    /// byte-swapped so IPAddress sees network order.
    /// </summary>
    public static class NetMask
    {
        //Return 255.255.0.0 for 16 bitsMask
        public static IPAddress ByBits(int bitsMask) => new IPAddress(SwapEndianness((int)(PowOfTwoMinusOne(32) - PowOfTwoMinusOne(32 - bitsMask))));

        // Like 2^24-1
        static long PowOfTwoMinusOne(int bits) => (1L << bits) - 1;

        /// <summary>
        /// Reverses the four bytes, so 0x0000FFFF becomes 0xFFFF0000.
        /// </summary>
        static long SwapEndianness(int value)
        {
            var b0 = (value & 0xFF) << 24; // move byte 0 to byte 3
            var b1 = ((value >> 8) & 0xFF) << 16; // move byte 1 to byte 2
            var b2 = ((value >> 16) & 0xFF) << 8; // move byte 2 to byte 1
            var b3 = (value >> 24) & 0xFF; // move byte 3 to byte 0
            return (uint)(b0 | b1 | b2 | b3);
        }
    }
}
