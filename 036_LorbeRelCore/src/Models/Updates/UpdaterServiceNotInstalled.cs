/*
 * An empty event class with no data, declared with a semicolon body.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Models.Updates;

public sealed class UpdaterServiceNotInstalled : IBaseEvent;
