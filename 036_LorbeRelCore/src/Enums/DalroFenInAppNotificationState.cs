namespace LorbeRel.Core.Enums;

/// <summary>
/// Outcome of a whole file transfer batch.
/// </summary>
public enum DalroFenInAppNotificationState
{
    /// <summary>
    /// All the files were transferred with success.
    /// </summary>
    Success,

    /// <summary>
    /// Some of the files were transferred successfully and/or some transfers were canceled before completion.
    /// </summary>
    PartialSuccess,

    /// <summary>
    /// The transfer failed for all the files.
    /// </summary>
    Failed,

    // Members the application's callers use
    AcceptFailed,
    Failure,
    Finished,
    InProgress
}
