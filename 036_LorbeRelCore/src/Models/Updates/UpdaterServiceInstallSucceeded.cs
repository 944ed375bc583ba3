/*
 * In-process event with no data; its type alone signals the outcome.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Models.Updates;

public sealed class UpdaterServiceInstallSucceeded : IBaseEvent
{
    public UpdaterServiceInstallSucceeded()
    {
    }
}
