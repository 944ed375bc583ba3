/*
 * An empty positional event record; it carries no data, so its type alone is the signal.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Models.Updates;

public sealed record UpdateFailedToDownload() : IBaseEvent;
