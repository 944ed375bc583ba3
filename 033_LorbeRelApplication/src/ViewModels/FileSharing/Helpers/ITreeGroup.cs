/*
 * Defines tree groups keyed by a string with expansion state, and transfer groups that add a
 * Default or Incoming type.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using LorbeRel.Application.ViewModels.FileSharing.Models;

namespace LorbeRel.Application.ViewModels.FileSharing.Helpers;

public enum TransferGroupType
{
    Default,
    Incoming,
}

public interface ITreeGroup
{
    string Key { get; }

    /// <summary>
    /// Writable, while IsExpandable is get-only.
    /// </summary>
    bool IsExpanded { get; set; }

    bool IsExpandable { get; }
}

public interface ITransferGroup : ITreeGroup
{
    TransferGroupType Type { get; }
}
