// Stand-in for the DalroFen file-transfer library (outside code no part holds).
using BrareVan.DalroFen.Entities.Sessions;

namespace BrareVan.DalroFen.Utilities;

public static class SessionUtilities
{
    /// <summary>
    /// The file or folder of the session with this id, searched through the whole tree; null when the
    /// session has no such node.
    /// </summary>
    public static SessionNode? LocateFileInSession(Session session, string fileId) => session.FindChild(fileId);
}
