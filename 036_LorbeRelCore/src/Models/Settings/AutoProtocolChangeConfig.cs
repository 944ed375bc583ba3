/*
 * Records whether the automatic protocol change dialog was shown, under its own local prefix.
 */
using BrareVan.Infrastructure.Settings;

namespace LorbeRel.Core.Models.Settings;

[ConfigDto(Key = "local", Prefix = "AutoProtocolChange")]
public class AutoProtocolChangeConfig
{
    public const string SectionKey = "AutoProtocolChange";

    public bool DialogShown { get; set; }
}
