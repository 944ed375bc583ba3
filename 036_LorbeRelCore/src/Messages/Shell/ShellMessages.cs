/*
 * Shell messages: FocusApp and SetTopBarBackgroundColorRequested are UI events, while
 * OverlayStateChangeRequested is a plain IEvent holding a show flag.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Shell;

public sealed class FocusApp : IUiEvent
{
}

public sealed class OverlayStateChangeRequested : IEvent
{
    public OverlayStateChangeRequested(bool show)
    {
        Show = show;
    }

    public bool Show { get; }
}

public sealed class SetTopBarBackgroundColorRequested : IUiEvent
{
    public SetTopBarBackgroundColorRequested(string colorHex)
    {
        // Stored as given; the hex format is not checked here.
        ColorHex = colorHex;
    }

    public string ColorHex { get; }
}
