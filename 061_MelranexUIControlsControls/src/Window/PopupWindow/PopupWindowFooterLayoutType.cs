namespace Melranex.UI.Controls.Controls.Window.PopupWindow;

/// <summary>
/// How a popup window lays out its footer.
/// </summary>
public enum PopupWindowFooterLayoutType
{
    NONE,
    ButtonsOnly,
    SingleButtonInTheMiddle,
    TwoButtonsNearHorizontalEdges,
    CTAcontainer,
}
