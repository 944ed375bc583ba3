/*
 * Encodes int or long lists as RSV strings: values pass through RleEncoder.DeltaSeq, then
 * optionally through RleEncode, and are written by RsvLongWriter.
 */
using LorbeRel.Core.Models.Servers.Compact.Model.Compact.LongValues;

namespace LorbeRel.Installer.BundleJsonAsBinary.Compact.Model.Compact
{
    public static class RsvEncode
    {
        /// <summary>
        /// Both overloads share one pipeline and one output format. Passing false skips only the
        /// RLE step, which is what BuildServerData does for server loads.
        /// </summary>
        public static string EncodeRsv(this IList<int> values, bool rleEncode = true)
        {
            var deltaSeqValues = RleEncoder.DeltaSeq(values);
            return RsvLongWriter.WriteLongs(rleEncode ? RleEncoder.RleEncode(deltaSeqValues) : deltaSeqValues);
        }

        public static string EncodeRsv(this IList<long> values, bool rleEncode = true)
        {
            var deltaSeqValues = RleEncoder.DeltaSeq(values);
            return RsvLongWriter.WriteLongs(rleEncode ? RleEncoder.RleEncode(deltaSeqValues) : deltaSeqValues);
        }
    }
}
