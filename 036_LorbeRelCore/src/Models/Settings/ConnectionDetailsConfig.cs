/*
 * Stores whether connection details are shown, bound under the ConnectionDetails local prefix.
 */
using BrareVan.Infrastructure.Settings;

namespace LorbeRel.Core.Models.Settings;

[ConfigDto(Key = "local", Prefix = "ConnectionDetails")]
public class ConnectionDetailsConfig
{
    public const string SectionKey = "ConnectionDetails";

    public bool ShowConnectionDetails { get; set; }
}
