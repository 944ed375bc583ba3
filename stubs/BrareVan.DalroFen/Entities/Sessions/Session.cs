// Stand-in for the DalroFen file-transfer library (outside code no part holds).
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrareVan.DalroFen.Entities.Sessions;

/// <summary>
/// A transfer between this device and a peer: its direction, when it was made and the tree of
/// files in it.
/// </summary>
public class Session
{
    public Guid SessionId { get; set; }

    /// <summary>
    /// The peer's meshnet IP address.
    /// </summary>
    public string Peer { get; set; } = string.Empty;

    public InOut Direction { get; set; }

    public DateTime CreatedTime { get; set; }

    public string? DestinationDir { get; set; }

    public bool IsNotificationShown { get; set; }

    public SessionNode Root { get; set; } = new();

    public SessionNodeStatus State => Root.State;

    public SessionNodeProgressState ProgressState => Root.ProgressState;

    public long Size => Root.Size;

    public long Downloaded => Root.Downloaded;

    public TransferFinishStatus ErrorId => Root.ErrorId;

    public SessionNode? FindChild(string id) => Root.FindChild(id);

    public double GetDownloadedPercent() => Root.GetDownloadedPercent();

    /// <summary>
    /// The files of the transfer: every node below the root that has no children.
    /// </summary>
    public IEnumerable<SessionNode> GetFiles() => GetLeaves(Root);

    private static IEnumerable<SessionNode> GetLeaves(SessionNode node) =>
        node.Children.SelectMany(child => child.Children.Length == 0 ? new[] { child } : GetLeaves(child));
}
