// Stand-in for the DalroFen file-transfer library (outside code no part holds).
using BrareVan.DalroFen.Entities.Sessions;

namespace BrareVan.DalroFen.Utilities;

public interface IPathDiscovery
{
    string ResolvedCombine(string directory, string fileName);

    string TrimmedPath(string fullPath, string trimPart);

    string GetDirectoryOfDownloadsFolder();

    bool ArePathsEqual(string pathA, string pathB);

    string BuildFullFinalPath(SessionNode sessionNode);
}
