using Liberation.Vpn.Meshnet.Enums;

namespace Liberation.Vpn.Meshnet.Models
{
    public class MeshnetManagerError
    {
        public MeshnetManagerError(MeshnetErrorType errorType, string message)
        {
            ErrorType = errorType;
            Message = message;
        }

        public MeshnetErrorType ErrorType { get; }
        public string Message { get; }
    }
}
