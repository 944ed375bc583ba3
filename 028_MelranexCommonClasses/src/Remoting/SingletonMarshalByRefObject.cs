using System;

namespace Melranex.Common.Remoting
{
    /// <summary>
    /// Base of objects a host reaches across domains and keeps for its whole life. .NET has no
    /// remoting leases any more, so nothing here expires them.
    /// </summary>
    public abstract class SingletonMarshalByRefObject : MarshalByRefObject
    {
    }
}
