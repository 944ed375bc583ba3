/*
 * Pairs a connection-behaviour-on-exit value with its localized list text. The base class
 * localizes the value, and ConnectionBehaviorOnAppExit keeps the raw value so a selected entry
 * maps back to its setting.
 */
using LorbeRel.Application.Localization.Controls;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.ViewModels.Settings.Models;

public class ConnectionBehaviorOnAppExitListEntry : LocalizableEnumListEntry
{
    public ConnectionBehaviorOnAppExitListEntry(
        ITranslationProvider translationProvider,
        ConnectionBehaviorOnAppExit connectionBehaviorOnAppExit)
        : base(
            translationProvider, connectionBehaviorOnAppExit)
    {
        ConnectionBehaviorOnAppExit = connectionBehaviorOnAppExit;
    }

    public ConnectionBehaviorOnAppExit ConnectionBehaviorOnAppExit { get; }
}
