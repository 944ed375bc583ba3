/*
 * Screen shown while connecting. It starts with the translated connecting text, and on each
 * activation it asks the UI thread to hide the in-app notifications bell before the base
 * activation runs.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.Header;
using LorbeRel.Resources;
using Caliburn.Micro;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Loading;

public sealed class LoadingViewModel : Screen
{
    private readonly IEventFacade _eventFacade;
    private string _text;

    public string Text
    {
        get => _text;
        set => Set(ref _text, value);
    }

    public LoadingViewModel(IEventFacade eventFacade)
    {
        _eventFacade = eventFacade;

        Text = TranslationKeys.Connecting.GetValue();
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // The bell message is awaited before base activation, so it has been published by the time
        // activation finishes.
        await _eventFacade.PublishOnUIThreadAsync(new ShowInAppNotificationsBell(false));
        await base.OnActivateAsync(cancellationToken);
    }
}
