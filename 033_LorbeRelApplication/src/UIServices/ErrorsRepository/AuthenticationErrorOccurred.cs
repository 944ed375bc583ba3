/*
 * An empty UI event that tells listeners a new authentication error is queued.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.UIServices.ErrorsRepository;

public class AuthenticationErrorOccurred : IUiEvent
{
}
