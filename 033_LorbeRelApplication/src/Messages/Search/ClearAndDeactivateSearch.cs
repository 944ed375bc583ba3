/*
 * Readonly record struct event without data; raising it is the signal.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Application.Messages.Search;

public readonly record struct ClearAndDeactivateSearch : IBaseEvent;
