/*
 * A sealed event with no members that signals a tab update request.
 */
using MediatR;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.DefaultTab;

public sealed class UpdateTabsRequest : IBaseEvent;
