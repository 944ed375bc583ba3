/*
 * Keeps when the rating form was shown (null until then) and a disconnect count that starts at
 * zero.
 */
using BrareVan.Infrastructure.Settings;

namespace LorbeRel.Core.Models.Settings;

[ConfigDto(Key = "local", Prefix = "ConnectionRating")]
public class ConnectionRatingConfig
{
    public const string SectionKey = "ConnectionRating";

    public DateTimeOffset? FormShown { get; set; }

    public int DisconnectCount { get; set; }
}
