/*
 * Lets callers change which buttons the window title bar shows.
 */
using Melranex.UI.Controls.Controls.TitleBar;

namespace LorbeRel.Application.ViewModels.Shell;

public interface ITitleBar
{
    void SetTitleBarButtonsLayout(TitleBarButtonsLayout layout);
}
