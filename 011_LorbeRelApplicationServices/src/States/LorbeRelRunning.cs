/*
 * Unknown is declared first, so it is 0 and the default value.
 */
namespace LorbeRel.Application.Services.States;

public enum LorbeRelRunning
{
    Unknown,
    Running,
    Stopped,
}
