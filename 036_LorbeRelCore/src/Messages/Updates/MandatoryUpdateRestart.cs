/*
 * Defines a struct UI event that carries a setup executable path; a default instance holds null
 * instead.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Updates;

public struct MandatoryUpdateRestart : IUiEvent
{
    public MandatoryUpdateRestart(string setupExe)
    {
        SetupExe = setupExe;
    }

    public string SetupExe { get; }
}
