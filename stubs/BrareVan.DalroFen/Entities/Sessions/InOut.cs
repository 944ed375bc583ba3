// Stand-in for the DalroFen file-transfer library (outside code no part holds).
namespace BrareVan.DalroFen.Entities.Sessions;

/// <summary>
/// Direction of a file transfer as seen from this device.
/// </summary>
public enum InOut
{
    Incoming,
    Outgoing,
}
