/*
 * Exposes the current ConnectionInformation read-only; ConnectionStateService implements it.
 */
using Caliburn.Micro;

namespace LorbeRel.Application.UIServices.Connection.State;

public interface IConnectionStateService
{
    ConnectionInformation State { get; }
}
