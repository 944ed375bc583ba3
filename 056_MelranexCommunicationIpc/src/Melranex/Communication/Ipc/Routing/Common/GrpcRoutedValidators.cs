using System;
using Melranex.Communication.Ipc.Annotations;

namespace Melranex.Communication.Ipc.Routing.Common
{
    public static class GrpcRoutedValidators
    {
        /// <summary>
        /// Throws unless the service object implements the interface it is registered for.
        /// </summary>
        public static void IsCompatibleGrpcServerImplementation(Type interfaceType, object implementation)
        {
            if (!interfaceType.IsInterface)
            {
                throw new MelranexClientGrpcException($"`{interfaceType.FullName}` is not an interface.", ErrorCode.InvalidRequest);
            }
            if (implementation == null || !interfaceType.IsInstanceOfType(implementation))
            {
                throw new MelranexClientGrpcException($"Service does not implement `{interfaceType.FullName}`.", ErrorCode.InvalidRequest);
            }
        }
    }
}
