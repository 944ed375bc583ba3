/*
 * Toggles event sending, returning a bool, and sets an opt-in flag.
 */
namespace LorbeRel.Core.Interfaces.FendaTo;

public interface IFendaToServiceRunner
{
    Task<bool> ToggleEventSend(bool doSendEvents);

    Task SetOptInService(bool sendEvents);
}
