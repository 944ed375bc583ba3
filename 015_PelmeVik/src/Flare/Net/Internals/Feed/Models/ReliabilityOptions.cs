/*
 * Expected setup file length and hash taken from a feed update.
 */
#nullable enable
namespace PelmeVik.Flare.Net.Internals.Feed.Models
{
    internal sealed class ReliabilityOptions
    {
        public int Length { get; set; }

        public string? Hash { get; set; }
    }
}
