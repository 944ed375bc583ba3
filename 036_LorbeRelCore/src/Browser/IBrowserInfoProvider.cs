/*
 * Declares one synchronous lookup that returns the default browser as a string.
 */
namespace LorbeRel.Core.Browser;

public interface IBrowserInfoProvider
{
    string GetDefaultBrowser();
}
