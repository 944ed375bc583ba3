using System;

namespace Liberation.Network
{
    public class NetworkException : Exception
    {
        public NetworkException(string message)
            : base(message)
        {
        }

        public NetworkException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
