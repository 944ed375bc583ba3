namespace LorbeRel.Core.Enums;

/// <summary>
/// Kind of UI element or event an analytics event reports.
/// </summary>
public enum UIAnalyticItemType
{
    /// <summary>
    /// Button clicked
    /// </summary>
    Button,

    /// <summary>
    /// Switch state switched on or off
    /// </summary>
    Switch,

    /// <summary>
    /// Slider value changed
    /// </summary>
    Slider,

    /// <summary>
    /// Text box used/changed
    /// </summary>
    TextBox,

    /// <summary>
    /// Dropdown option chosen
    /// </summary>
    Dropdown,

    /// <summary>
    /// Tab or screen was shown
    /// </summary>
    TabOrScreenShown,

    /// <summary>
    /// Tab or screen was clicked
    /// </summary>
    TabOrScreenClicked,

    /// <summary>
    /// Link was opened
    /// </summary>
    Hyperlink,

    /// <summary>
    /// Notification was shown
    /// </summary>
    NotificationShown,

    /// <summary>
    /// Notification was closed
    /// </summary>
    NotificationClosed,

    /// <summary>
    /// Notification was opened
    /// </summary>
    NotificationOpened,

    // Further kinds the application's services and view models report
    Action,
    ActionButton,
    Activate,
    ActivityStart,
    BUTTON,
    BUTTON_CLICK,
    Background,
    Banner,
    ButtonClick,
    ButtonClicked,
    CTA,
    Click,
    Clickable,
    Close,
    Closed,
    Component,
    Connect,
    CurrentEvriLixOnboardingState,
    DIALOG_SHOWN,
    DataWarningEvent,
    Default,
    Dialog,
    Disconnect,
    DisplayUI,
    EventV2,
    HighlightedElementShow,
    Impression,
    Info,
    Invitation,
    ItemChanged,
    Link,
    Map,
    MeshnetScreen,
    Navigation,
    None,
    Notification,
    NotificationDisplayed,
    Page,
    PopUp,
    Popup,
    PopupOpen,
    ProductEvent,
    SWITCH,
    Screen,
    ScreenOpen,
    ScreenView,
    Settings,
    SettingsAskToConnectCellularData,
    SettingsAskToConnectTrustedWiFi,
    SettingsAskToConnectUntrustedWiFi,
    SettingsAutoconnect,
    SettingsDmz,
    SettingsKillSwitch,
    SettingsNetworkLockdown,
    SettingsStealth,
    SettingsThreatProtectionLite,
    Simple,
    System,
    Tab,
    TabButton,
    TabButtonClicked,
    TabClicked,
    TabOrScreen,
    TabPageShown,
    Tap,
    TextButton,
    Toggle,
    ToggleButton,
    TrackButton,
    TrackToggle,
    Tray,
    Troubleshooter,
    TroubleshooterButton,
    UCP,
    Value,
    View,
    ViewScreen,
    WindowShown,

    // Members the application's callers use
    BROWSER_ADDON_PAGE,
    Unknown,
    UIButton = Button,
    UIToggle = Toggle
}
