/*
 * A single synchronous Stop with no arguments and no result.
 */
namespace LorbeRel.Core.Interfaces.ThreatProtection
{
    public interface IFirefoxManager
    {
        void Stop();
    }
}
