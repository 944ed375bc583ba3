/*
 * Shows a connection protocol as a list entry whose Text is translated at construction and again
 * after each language change.
 */
using System;
using LorbeRel.Application.Localization.Controls;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.Settings.Models;

public class VpnProtocolListEntry : ListEntryBase, IDisposable
{
    private readonly ITranslationProvider _translationProvider;
    /// <summary>
    /// The handler is kept in a field so that Dispose can unsubscribe the same delegate instance. A
    /// new lambda would not match it.
    /// </summary>
    private readonly EventHandler _languageChangedHandler;

    public VpnProtocolListEntry(ConnectionProtocol connectionProtocol, ITranslationProvider translationProvider)
    {
        _translationProvider = translationProvider;
        _languageChangedHandler = (o, e) => Text = connectionProtocol.Translate();
        ConnectionProtocol = connectionProtocol;
        Text = connectionProtocol.Translate();
        _translationProvider.ExecuteOnLanguageChanged(_languageChangedHandler);
    }

    public ConnectionProtocol ConnectionProtocol { get; }
    /// <summary>
    /// Until Dispose is called, the translation provider keeps the handler and keeps updating Text.
    /// </summary>
    public void Dispose()
    {
        _translationProvider.StopExecutingOnLanguageChanged(_languageChangedHandler);
    }
}
