/*
 * Resolves the update metadata URL, preferring the UpdateUrl startup argument and otherwise using
 * DefaultUrl.
 */
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Updates;

namespace LorbeRel.Core.Updates;

public class UpdateUrlResolver : IUpdateUrlResolver
{
    public const string DefaultUrl =
        "https://downloads.example/apps/windows/meta/app/latest/versionv2.xml";

    private readonly string _url;

    public UpdateUrlResolver(IStartupArgumentsAccessor startupArgumentsAccessor)
    {
        // Read once at construction, so later changes to the startup arguments are not seen.
        _url = startupArgumentsAccessor.Arguments.UpdateUrl;
    }

    public string Resolve()
    {
        // Only null or empty falls back to DefaultUrl; an argument of only whitespace is returned
        // as is.
        return !string.IsNullOrEmpty(_url) ? _url : DefaultUrl;
    }
}
