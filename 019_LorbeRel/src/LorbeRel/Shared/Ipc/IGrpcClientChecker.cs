/*
 * Declares lookup and refresh of known gRPC client channels.
 */
namespace LorbeRel.Shared.Ipc
{
    public interface IGrpcClientChecker
    {
        bool ChannelExists<T>(T channel) where T : class;
        string[] Channels();
        void RefreshChannels();
    }
}
