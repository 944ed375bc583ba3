/*
 * Provides a base for the dark web monitor screens: a conductor with one active child screen that
 * also acts as a breadcrumb entry. Its title is read from a translation key. The constructor
 * registers a language-changed callback that re-announces the title, and Dispose removes that
 * callback once. The learn-more action publishes an interaction event and then asks the manager to
 * open more information.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Caliburn.Micro;
using Melranex.UI.Controls.Controls.Navigation;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.DarkWebMonitor;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.DarkWebMonitor;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.DarkWebMonitor;

public abstract class DarkWebMonitorBaseViewModel : Conductor<Screen>.Collection.OneActive, IDisposable, IBreadcrumb
{
    private readonly ITranslationProvider _translationProvider;
    private bool _cleanupComplete;
    private IBreadcrumb? _parentCrumb;

    protected IEventFacade EventFacade { get; }
    protected IDarkWebMonitorManager DarkWebMonitorManager { get; }

    public IBreadcrumb? ParentCrumb
    {
        get => _parentCrumb;
        set
        {
            if (Equals(_parentCrumb, value))
            {
                return;
            }

            _parentCrumb = value;
            NotifyOfPropertyChange(nameof(ParentCrumb));
        }
    }

    public string Title
    {
        get => TranslationKeys.SettingsPageDarkWebMonitorTitle.GetValue();
        // The setter never stores the value, because the getter always returns the translated
        // text; a differing value only raises a change notification.
        set
        {
            if (string.Equals(Title, value, StringComparison.Ordinal))
            {
                return;
            }

            NotifyOfPropertyChange(nameof(Title));
        }
    }

    protected DarkWebMonitorBaseViewModel(
        ITranslationProvider translationProvider,
        IEventFacade eventFacade,
        IDarkWebMonitorManager darkWebMonitorManager)
    {
        _translationProvider = translationProvider;
        // This registration is removed in Dispose(true), and only there.
        _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);

        EventFacade = eventFacade;
        DarkWebMonitorManager = darkWebMonitorManager;
    }

    public async Task OnLearnMoreClicked()
    {
        // The event is fire-and-forget, so it is published before the manager call starts and
        // whatever that call does.
        EventFacade.PublishAndForget<LearnMoreClicked>();
        await DarkWebMonitorManager.OpenDarkWebMonitorMoreInfo();
    }

    private void HandleLanguageChanged(object? sender, EventArgs e)
    {
        NotifyOfPropertyChange(nameof(Title));
    }

    ~DarkWebMonitorBaseViewModel()
    {
        // Passes false, so finalization skips the translation provider and only marks cleanup as
        // done.
        Dispose(false);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool shouldReleaseManagedResources)
    {
        // Makes a second Dispose call, or the finalizer after Dispose, do nothing.
        if (_cleanupComplete)
        {
            return;
        }

        try
        {
            if (shouldReleaseManagedResources)
            {
                _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
            }
        }
        finally
        {
            // Set in finally, so cleanup counts as done even if unsubscribing throws.
            _cleanupComplete = true;
        }
    }
}
