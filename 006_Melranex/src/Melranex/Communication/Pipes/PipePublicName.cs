using Melranex.Communication.Ipc.Annotations.Utilities;

namespace Melranex.Communication.Pipes
{
    /// <summary>
    /// The name a pipe server is known by.
    /// </summary>
    public readonly record struct PipePublicName(string BaseName)
    {
        /// <summary>
        /// True when the server's pipe exists now.
        /// </summary>
        public bool IsAvailable() => ChannelUtilities.Exists(BaseName);

        public override string ToString() => BaseName;
    }
}
