/*
 * Defines a struct UI event that carries one update file path, set only through the constructor.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Updates;

public struct InstallUpdate : IUiEvent
{
    public InstallUpdate(string updateFilePath)
    {
        UpdateFilePath = updateFilePath;
    }

    /// <summary>
    /// Null when the struct is created with default rather than the constructor.
    /// </summary>
    public string UpdateFilePath { get; }
}
