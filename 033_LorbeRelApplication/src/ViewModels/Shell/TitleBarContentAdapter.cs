/*
 * Screen that offers a title bar content provider to the view only while it is active. Activation
 * publishes the injected provider through ContentProvider and activates it. Deactivation
 * deactivates the provider and then clears the property.
 */
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.Shell;

public class TitleBarContentAdapter : Screen
{
    private readonly ITitleBarContentProvider _titleBarContentProvider;

    private ITitleBarContentProvider? _contentProvider;

    public ITitleBarContentProvider? ContentProvider
    {
        get => _contentProvider;
        private set
        {
            // Notifies only on an actual change, so re-activating with the same provider raises
            // nothing.
            if (Equals(_contentProvider , value))
            {
                return;
            }

            _contentProvider = value;
            NotifyOfPropertyChange(nameof(ContentProvider));
        }
    }

    public TitleBarContentAdapter(ITitleBarContentProvider titleBarContentProvider)
    {
        _titleBarContentProvider = titleBarContentProvider;
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        ContentProvider = _titleBarContentProvider;
        return ContentProvider.ActivateAsync(cancellationToken);
    }

    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        // Guards against deactivation when nothing was activated or the provider was already
        // cleared.
        if (ContentProvider == null)
        {
            return;
        }

        await ContentProvider.DeactivateAsync(close, cancellationToken);
        // Cleared only after the provider finished deactivating, so bindings lose it last.
        ContentProvider = null;
    }
}
