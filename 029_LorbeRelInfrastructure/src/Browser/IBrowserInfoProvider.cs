/*
 * Contract returning the system's default browser as a string.
 */
namespace LorbeRel.Infrastructure.Browser;

public interface IBrowserInfoProvider
{
    string GetDefaultBrowser();
}
