// Stand-in for the DalroFen file-transfer library (outside code no part holds).
using System;
using System.Linq;

namespace BrareVan.DalroFen.Entities.Sessions;

/// <summary>
/// One file or folder of a transfer; folders hold their entries as children.
/// </summary>
public class SessionNode
{
    public string Id { get; set; } = string.Empty;

    public string FileName { get; set; } = string.Empty;

    /// <summary>
    /// Path inside the transfer, with forward slashes.
    /// </summary>
    public string FullPath { get; set; } = string.Empty;

    /// <summary>
    /// The name the file got on disk when it differs from FileName (a renamed duplicate).
    /// </summary>
    public string? FinalFileName { get; set; }

    public long Size { get; set; }

    public long Downloaded { get; set; }

    public SessionNodeStatus State { get; set; }

    public SessionNodeProgressState ProgressState { get; set; }

    public TransferFinishStatus ErrorId { get; set; }

    public SessionNode[] Children { get; set; } = Array.Empty<SessionNode>();

    /// <summary>
    /// Depth-first search of this node and everything below it.
    /// </summary>
    public SessionNode? FindChild(string id)
    {
        if (Id == id)
        {
            return this;
        }

        return Children.Select(child => child.FindChild(id)).FirstOrDefault(found => found is not null);
    }

    public double GetDownloadedPercent() => Size <= 0 ? 0 : Math.Min(100d, Downloaded * 100d / Size);
}
