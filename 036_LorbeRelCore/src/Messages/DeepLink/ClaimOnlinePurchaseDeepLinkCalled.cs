/*
 * Empty in-process notification whose type alone signals the deep link call.
 */
using MediatR;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.DeepLink;

public class ClaimOnlinePurchaseDeepLinkCalled : IBaseEvent, INotification
{
}
