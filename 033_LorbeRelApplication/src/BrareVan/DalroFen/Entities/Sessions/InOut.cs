namespace BrareVan.DalroFen.Entities.Sessions;

/// <summary>
/// Direction of a file transfer as seen from this device.
/// </summary>
public enum InOut
{
    Incoming,
    Outgoing,
}
