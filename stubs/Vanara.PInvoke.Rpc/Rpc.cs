// Stand-in for the Vanara.PInvoke.Rpc package (not served here): only the members the project uses.
namespace Vanara.PInvoke
{
    public static class Rpc
    {
        /// <summary>Authentication services (rpcdce.h).</summary>
        public enum RPC_C_AUTHN : uint
        {
            RPC_C_AUTHN_NONE = 0,
            RPC_C_AUTHN_WINNT = 10,
            RPC_C_AUTHN_DEFAULT = 0xFFFFFFFF,
        }
    }
}
