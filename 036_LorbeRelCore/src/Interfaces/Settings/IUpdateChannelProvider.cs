/*
 * Two contracts: one initializes the update channel, the other returns its name.
 */
namespace LorbeRel.Core.Interfaces.Settings
{
    public interface IUpdateChannelInitializer
    {
        void Initialize();
    }

    public interface IUpdateChannelProvider
    {
        string Get();
    }
}
