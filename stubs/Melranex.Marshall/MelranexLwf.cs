// Stand-in for Melranex.Marshall: the IOCTL calls to the maker's lightweight network filter
// driver, which is not rebuilt. Every call fails with IOCTLException, as the binding does when the
// driver is not there.
using System;

namespace Melranex.Marshall.Core
{
    public class IOCTLException : Exception
    {
        public IOCTLException(string message) : base(message)
        {
        }
    }
}

namespace Melranex.Marshall.IOCTL
{
    public enum IPV6
    {
        ENABLE,
        DISABLE
    }

    public interface IMelranexLwf
    {
        void ChangeIPv6Status(IPV6 status);
    }

    public class MelranexLwf : IMelranexLwf
    {
        public void ChangeIPv6Status(IPV6 status)
        {
            throw new Melranex.Marshall.Core.IOCTLException($"The network filter driver is not available ({status}).");
        }
    }
}
