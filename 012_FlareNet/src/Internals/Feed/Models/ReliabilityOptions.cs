/*
 * Carries the optional length and hash values read from an update element's attributes.
 */
namespace Flare.Net.Internals.Feed.Models
{
    internal sealed class ReliabilityOptions
    {
        public int Length { get; set; }

        public string Hash { get; set; }
    }
}
