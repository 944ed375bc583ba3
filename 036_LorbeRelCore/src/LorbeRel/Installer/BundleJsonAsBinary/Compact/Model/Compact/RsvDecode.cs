/*
 * Extension wrappers that turn an RSV-encoded string back into an int or long array, with optional
 * run-length decoding.
 */
using LorbeRel.Core.Models.Servers.Compact.Model.Compact.LongValues;

namespace LorbeRel.Installer.BundleJsonAsBinary.Compact.Model.Compact
{
    public static class RsvDecode
    {
        public static int[] DecodeRsvInts(this string rsvValues, RsvIntReader rsvIntReader, bool rleDecode = true)
        {
            return rsvIntReader.ReadAndDecodeRleInts(rsvValues, rleDecode);
        }

        public static long[] DecodeRsvLongs(this string rsvValues, bool rleDecode = true)
        {
            // Each call makes a fresh long reader sized at twice the input length, whereas the int
            // variant uses a reader that the caller supplies.
            var rsvLongReader = new RsvLongReader(rsvValues.Length * 2);
            return rsvLongReader.ReadAndDecodeRleLongs(rsvValues, rleDecode);
        }
    }
}
