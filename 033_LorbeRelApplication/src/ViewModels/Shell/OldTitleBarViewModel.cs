/*
 * Title bar screen that holds the content adapter and the environment badges and tracks the
 * current button layout. The adapter is conducted by this screen, so its activation and
 * deactivation follow this one's. The layout starts from the static default field and changes only
 * through SetTitleBarButtonsLayout.
 */
using Caliburn.Micro;
using Melranex.UI.Controls.Controls.TitleBar;
using LorbeRel.Core.Interfaces.Instrumentation;

namespace LorbeRel.Application.ViewModels.Shell;

public class OldTitleBarViewModel : Screen, ITitleBar
{
    private static readonly TitleBarButtonsLayout _defaultTitleBarButtonsLayout;

    public TitleBarContentAdapter TitleBarContentAdapter { get; }

    public TitleBarEnvironmentBadgesViewModel TitleBarEnvironmentBadgesViewModel { get; }

    public TitleBarButtonsLayout CurrentTitleBarButtonsLayout
    {
        get => _currentTitleBarButtonsLayout;
        private set
        {
            // Raises no notification when the same layout is set again, so repeated calls cost
            // nothing.
            if (_currentTitleBarButtonsLayout == value)
            {
                return;
            }
            _currentTitleBarButtonsLayout = value;
            NotifyOfPropertyChange(nameof(CurrentTitleBarButtonsLayout));
        }
    }
    private TitleBarButtonsLayout _currentTitleBarButtonsLayout = _defaultTitleBarButtonsLayout;

    public OldTitleBarViewModel(
        TitleBarContentAdapter titleBarContentAdapter,
        TitleBarEnvironmentBadgesViewModel titleBarEnvironmentBadgesViewModel)
    {
        TitleBarContentAdapter = titleBarContentAdapter;
        TitleBarEnvironmentBadgesViewModel = titleBarEnvironmentBadgesViewModel;
        // Conducting the adapter from here is what triggers its OnActivateAsync, which publishes
        // the content provider.
        TitleBarContentAdapter.ConductWith(this);
    }

    public void SetTitleBarButtonsLayout(TitleBarButtonsLayout layout)
    {
        CurrentTitleBarButtonsLayout = layout;
    }
}
