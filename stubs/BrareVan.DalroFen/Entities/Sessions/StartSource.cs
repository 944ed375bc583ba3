// Stand-in for the DalroFen file-transfer library (outside code no part holds).
namespace BrareVan.DalroFen.Entities.Sessions;

/// <summary>
/// Where the user started a transfer from.
/// </summary>
public enum StartSource
{
    Dashboard,
}
