/*
 * Defines one static class of public string identifiers named after UI elements, views and menu
 * items, grouped in blocks by screen or feature with blank lines between the blocks. Most values
 * are nameof expressions, which the compiler turns into the referenced field's own name, so the
 * text stays equal to the identifier when the field is renamed through the language. The rest are
 * written as literals or as composite format strings with {0} and {1} placeholders, and these keep
 * their text no matter what the field is called. The class has no methods and holds no state
 * beyond these values.
 */
namespace LorbeRel.Core;

/// <summary>
/// Static, so it can't be instantiated or inherited. Every const member is a compile-time constant,
/// and the compiler copies its value into each place that reads it, including code in other
/// assemblies. A changed value therefore reaches that code only after it is rebuilt. The four
/// members declared static instead of const are read from this class at run time.
/// </summary>
public static class AutomationIds
{
    /// <summary>
    /// Login screen ids. nameof(LoginViewSignInButton) evaluates at compile time to the text
    /// "LoginViewSignInButton", so the value is exactly the field name, with no namespace or class
    /// prefix added.
    /// </summary>
    public const string LoginViewCreateMelranexAccountButton = nameof(LoginViewCreateMelranexAccountButton);
    public const string LoginViewSignInButton = nameof(LoginViewSignInButton);
    public const string LoginViewHelpButton = nameof(LoginViewHelpButton);
    public const string LoginView = nameof(LoginView);
    /// <summary>
    /// These two drop the View segment that the login ids above carry. Since nameof copies the
    /// field name as written, the values are "LoginKillSwitchDisableCheckBox" and
    /// "LoginLanguageButton", and any lookup must use that shorter form.
    /// </summary>
    public const string LoginKillSwitchDisableCheckBox = nameof(LoginKillSwitchDisableCheckBox);
    public const string LoginLanguageButton = nameof(LoginLanguageButton);

    /// <summary>
    /// Non-button login elements: two icons, the title text and an alert link. Only the suffix of
    /// each name (Icon, Text, Link) tells their kind apart, because the values carry no other type
    /// information.
    /// </summary>
    public const string LoginViewMelranexIcon = nameof(LoginViewMelranexIcon);
    public const string LoginViewMainIcon = nameof(LoginViewMainIcon);
    public const string LoginViewTitleText = nameof(LoginViewTitleText);
    public const string LoginAlertLink = nameof(LoginAlertLink);

    /// <summary>
    /// Registration form ids for the user and password inputs and the continue action. They name
    /// the controls only, and nothing here holds or checks what is typed into them.
    /// </summary>
    public const string RegisterViewUserInput = nameof(RegisterViewUserInput);
    public const string RegisterViewPasswordInput = nameof(RegisterViewPasswordInput);
    public const string RegisterViewContinueButton = nameof(RegisterViewContinueButton);

    /// <summary>
    /// Two auth view actions. nameof takes the whole field name, prefix included, so this
    /// create-account value differs from CreateAccountViewCreateAccountButton further down even
    /// though both end in CreateAccountButton.
    /// </summary>
    public const string AuthViewCreateAccountButton = nameof(AuthViewCreateAccountButton);
    public const string AuthViewGoBackButton = nameof(AuthViewGoBackButton);

    /// <summary>
    /// Two views with one action each. Each value is its field name, and the view prefix is what
    /// keeps it apart from similarly named reconnect and extend actions elsewhere in the class.
    /// </summary>
    public const string CyberSecRecViewRecconectButton = nameof(CyberSecRecViewRecconectButton);
    public const string ExpiredMembershipViewExtendButton = nameof(ExpiredMembershipViewExtendButton);

    /// <summary>
    /// Status bar actions. Disconnect, Disable and Untrust share the StatusBar prefix and differ
    /// only in the verb, so a match on the prefix alone would return all three.
    /// </summary>
    public const string StatusBarDisconnect = nameof(StatusBarDisconnect);
    public const string StatusBarDisable = nameof(StatusBarDisable);
    public const string StatusBarUntrust = nameof(StatusBarUntrust);

    /// <summary>
    /// Tray ids: the icon, its menu and two menu entries. "TrayMenu" is itself the start of
    /// "TrayMenuOpenApp" and "TrayMenuQuitApp", so a starts-with match on the menu id would also
    /// hit both entries.
    /// </summary>
    public const string TrayAppIcon = nameof(TrayAppIcon);
    public const string TrayMenu = nameof(TrayMenu);
    public const string TrayMenuOpenApp = nameof(TrayMenuOpenApp);
    public const string TrayMenuQuitApp = nameof(TrayMenuQuitApp);

    /// <summary>
    /// Header bar buttons. HeaderBarBackButton has no View segment while its neighbours do, so its
    /// value is "HeaderBarBackButton", not "HeaderBarViewBackButton".
    /// </summary>
    public const string HeaderBarViewConnectButton = nameof(HeaderBarViewConnectButton);
    public const string HeaderBarBackButton = nameof(HeaderBarBackButton);
    public const string HeaderBarViewMapButton = nameof(HeaderBarViewMapButton);
    public const string HeaderBarViewServersButton = nameof(HeaderBarViewServersButton);
    public const string HeaderBarViewSettingsButton = nameof(HeaderBarViewSettingsButton);

    /// <summary>
    /// The app select and kill switch views each expose a browse action and an add-selected action
    /// with the same suffixes. Only the prefix tells the two pairs apart.
    /// </summary>
    public const string AppSelectViewBrowseButton = nameof(AppSelectViewBrowseButton);
    public const string AppSelectViewAddSelectedButton = nameof(AppSelectViewAddSelectedButton);

    public const string KillSwitchViewBrowseButton = nameof(KillSwitchViewBrowseButton);
    public const string KillSwitchViewAddSelectedButton = nameof(KillSwitchViewAddSelectedButton);

    public const string P2PModalViewReconnectButton = nameof(P2PModalViewReconnectButton);
    public const string P2PServersDropdown = nameof(P2PServersDropdown);

    public const string BillingAlertActionButton = nameof(BillingAlertActionButton);

    /// <summary>
    /// Support center entries. The link and the two buttons are separate ids. The diagnostics id
    /// begins with "SupportCenter" but not with "SupportCenterButton", so a prefix match on the
    /// button id finds only that button.
    /// </summary>
    public const string VisitSupportCenterLink = nameof(VisitSupportCenterLink);
    public const string SupportCenterButton = nameof(SupportCenterButton);
    public const string SupportCenterDiagnosticsButton = nameof(SupportCenterDiagnosticsButton);

    /// <summary>
    /// User feedback ids for the dismiss action, rating bar, feedback button and screenshot button.
    /// </summary>
    public const string UserFeedbackDismissButton = nameof(UserFeedbackDismissButton);
    public const string UserFeedbackRatingBar = nameof(UserFeedbackRatingBar);
    /// <summary>
    /// A composite format string rather than a fixed id. string.Format(UserFeedbackRatingElementId,
    /// 2, 5) yields "UserFeedbackRatingElement2_5". Both placeholders must be supplied, because
    /// formatting with only one argument throws a FormatException when {1} has nothing to bind to.
    /// </summary>
    public const string UserFeedbackRatingElementId = "UserFeedbackRatingElement{0}_{1}";
    public const string UserFeedbackButton = nameof(UserFeedbackButton);
    public const string AddScreenShotButton = nameof(AddScreenShotButton);

    /// <summary>
    /// Auto-connect settings: two switches, the recommended-protocol switch, the settings view
    /// itself and its dropdowns.
    /// </summary>
    public const string AutoConnectSettingSwitch = nameof(AutoConnectSettingSwitch);
    public const string AutoConnectOnUntrustedWifiSwitch = nameof(AutoConnectOnUntrustedWifiSwitch);
    public const string RecommendedProtocolSwitch = nameof(RecommendedProtocolSwitch);
    public const string AutoConnectSettingView = nameof(AutoConnectSettingView);
    public const string ConnectionProtocolDropdown = nameof(ConnectionProtocolDropdown);
    /// <summary>
    /// Written as a literal, so the value is "AutoConnectModeDropdown" and not the field name.
    /// Renaming this field leaves the value as it is, and code that locates the element must use
    /// the Mode form.
    /// </summary>
    public const string AutoConnectTypeDropdown = "AutoConnectModeDropdown";
    public const string AutoConnectDropdown = nameof(AutoConnectDropdown);
    public const string AutoConnectServerDropdown = nameof(AutoConnectServerDropdown);

    /// <summary>
    /// Settings view ids, mostly switches and radio buttons. Each value keeps the SettingsView
    /// prefix, which separates it from similarly named ids elsewhere, such as
    /// ExpressOnboardingKillSwitchToggle.
    /// </summary>
    public const string SettingsViewAppVersionButton = nameof(SettingsViewAppVersionButton);
    public const string SettingsViewAutoStartupSwitch = nameof(SettingsViewAutoStartupSwitch);
    public const string SettingsViewMeshnetOsContextMenuSwitch = nameof(SettingsViewMeshnetOsContextMenuSwitch);
    public const string SettingsViewMeshnetMultiUserSwitch = nameof(SettingsViewMeshnetMultiUserSwitch);
    public const string SettingsViewKillSwitchSwitch = nameof(SettingsViewKillSwitchSwitch);
    public const string SettingsViewInternetKillSwitchSwitch = nameof(SettingsViewInternetKillSwitchSwitch);
    public const string SettingsViewNotificationsSwitch = nameof(SettingsViewNotificationsSwitch);
    public const string SettingsViewBackgroundProcessSwitch = nameof(SettingsViewBackgroundProcessSwitch);
    public const string SettingsViewStartMinimizedSwitch = nameof(SettingsViewStartMinimizedSwitch);
    /// <summary>
    /// Radio button pairs, metric and imperial here and UDP and TCP below, get one id per option
    /// rather than one id for the group.
    /// </summary>
    public const string SettingsViewUseMetricsRadioButton = nameof(SettingsViewUseMetricsRadioButton);
    public const string SettingsViewUseImperialRadioButton = nameof(SettingsViewUseImperialRadioButton);
    /// <summary>
    /// The advanced-section buttons and the two KnowWhatDoing buttons come in open and close pairs,
    /// each with its own id.
    /// </summary>
    public const string SettingsViewCloseAdvancedButton = nameof(SettingsViewCloseAdvancedButton);
    public const string SettingsViewShowAdvancedButton = nameof(SettingsViewShowAdvancedButton);
    public const string SettingsViewKnowWhatDoingButton = nameof(SettingsViewKnowWhatDoingButton);
    public const string SettingsViewKnowWhatDoingCloseButton = nameof(SettingsViewKnowWhatDoingCloseButton);
    public const string SettingsViewUseUdpRadioButton = nameof(SettingsViewUseUdpRadioButton);
    public const string SettingsViewUseTcpRadioButton = nameof(SettingsViewUseTcpRadioButton);
    public const string SettingsViewUseCustomDnsSwitch = nameof(SettingsViewUseCustomDnsSwitch);
    public const string SettingsViewObfuscatedSwitch = nameof(SettingsViewObfuscatedSwitch);
    public const string SettingsViewRunDiagnosticsButton = nameof(SettingsViewRunDiagnosticsButton);
    public const string SettingsViewLocalNetworkBlockSwitch = nameof(SettingsViewLocalNetworkBlockSwitch);

    /// <summary>
    /// Fixed literals that carry neither the SettingsView prefix nor the field names. They follow
    /// the PART_ naming used for named parts of a control template, and renaming these fields does
    /// not change them.
    /// </summary>
    public const string SettingsViewScrollUpButton = "PART_LineUpButton";
    public const string SettingsViewScrollDownButton = "PART_LineDownButton";

    /// <summary>
    /// Data consent toggle and trusted Wi-Fi settings. Trust and untrust are separate buttons, and
    /// the connected and not-connected labels are separate ids as well.
    /// </summary>
    public const string DataConsentToggle = nameof(DataConsentToggle);
    public const string SettingsTrustWifiButton = nameof(SettingsTrustWifiButton);
    public const string SettingsUntrustWifiButton = nameof(SettingsUntrustWifiButton);
    public const string SettingsConnectedToWifiLabel = nameof(SettingsConnectedToWifiLabel);
    public const string SettingsConnectedToWifiNameLabel = nameof(SettingsConnectedToWifiNameLabel);
    public const string SettingTrustedWifiListView = nameof(SettingTrustedWifiListView);
    public const string SettingNotConnectedToWifiLabel = nameof(SettingNotConnectedToWifiLabel);
    /// <summary>
    /// A format string with one placeholder. string.Format(SettingsTrustedWifiInListView, "Home")
    /// yields "SettingsTrustedWifiInListView_Home". The inserted text is used as is, so a network
    /// name that contains spaces or underscores ends up in the id unchanged.
    /// </summary>
    public const string SettingsTrustedWifiInListView = "SettingsTrustedWifiInListView_{0}";

    public const string InactiveAccountViewActivateButton = nameof(InactiveAccountViewActivateButton);

    /// <summary>
    /// Post-quantum cryptography switch and its learn-more link. The link declaration below is
    /// split over two lines, which has no effect on its value.
    /// </summary>
    public const string SettingsViewPostQuantumCryptographySwitch = nameof(SettingsViewPostQuantumCryptographySwitch);

    public const string SettingsViewPostQuantumCryptographyLearnMoreHyperLink =
        nameof(SettingsViewPostQuantumCryptographyLearnMoreHyperLink);

    /// <summary>
    /// Map zoom buttons. The map's own ids, such as MapView and MapViewZoomLevel, follow in a
    /// separate block further down.
    /// </summary>
    public const string MapViewZoomInButton = nameof(MapViewZoomInButton);
    public const string MapViewZoomOutButton = nameof(MapViewZoomOutButton);

    /// <summary>
    /// The single go-back action of the select-auto-connect view. Its SelectAutoConnectView prefix
    /// differs from the AutoConnect ids above, so the two never share a value.
    /// </summary>
    public const string SelectAutoConnectViewGoBackButton = nameof(SelectAutoConnectViewGoBackButton);

    public const string SearchViewSearchButton = nameof(SearchViewSearchButton);

    /// <summary>
    /// Server list and group views. ConnectToFastestButton has no view prefix, while the group-view
    /// ids repeat ServersGroupsView so that a row's connect button and the country connect button
    /// stay distinct.
    /// </summary>
    public const string ServersSidePanelConnectButton = nameof(ServersSidePanelConnectButton);
    public const string ConnectToFastestButton = nameof(ConnectToFastestButton);
    public const string ServersGroupsViewShowServersButton = nameof(ServersGroupsViewShowServersButton);
    public const string ServersGroupsViewRowConnectButton = nameof(ServersGroupsViewRowConnectButton);
    public const string ServersGroupsViewGroupsList = nameof(ServersGroupsViewGroupsList);
    public const string ServersGroupsViewConnectToCountryButton = nameof(ServersGroupsViewConnectToCountryButton);
    public const string ServersGroupsTabsViewTabs = nameof(ServersGroupsTabsViewTabs);
    public const string DetailedServersViewServersList = nameof(DetailedServersViewServersList);

    /// <summary>
    /// Start view choice between the new-user and existing-user paths.
    /// </summary>
    public const string StartViewNewUserButton = nameof(StartViewNewUserButton);
    public const string StartViewExistingUserButton = nameof(StartViewExistingUserButton);

    public const string SubHeaderBarTextBlock = nameof(SubHeaderBarTextBlock);

    /// <summary>
    /// Account creation form: email and password boxes, the submit button and an error box.
    /// </summary>
    public const string CreateAccountViewPasswordBox = nameof(CreateAccountViewPasswordBox);
    public const string CreateAccountViewEmailBox = nameof(CreateAccountViewEmailBox);
    public const string CreateAccountViewCreateAccountButton = nameof(CreateAccountViewCreateAccountButton);
    public const string CreateAccountViewErrorBox = nameof(CreateAccountViewErrorBox);

    /// <summary>
    /// Plan picker ids. PlanViewItem lacks the Plans prefix of the list id PlansViewPlansList, so
    /// the two differ by more than a suffix.
    /// </summary>
    public const string PlansViewErrorBox = nameof(PlansViewErrorBox);
    public const string PlansViewCheckoutButton = nameof(PlansViewCheckoutButton);
    public const string PlansViewPickLaterButton = nameof(PlansViewPickLaterButton);
    public const string PlansViewPlansList = nameof(PlansViewPlansList);
    public const string PlanViewItem = nameof(PlanViewItem);

    /// <summary>
    /// Declared static rather than const, so callers read the value from this class at run time
    /// instead of getting a compiled-in copy. It also can't be used where C# needs a constant
    /// expression, such as a case label or an attribute argument. Its initializer still sets it to
    /// the field name.
    /// </summary>
    public static string PaymentSuccessViewTitle = nameof(PaymentSuccessViewTitle);

    /// <summary>
    /// Checkout form fields and the submit button. CheckoutButton has no View segment, unlike the
    /// form fields around it.
    /// </summary>
    public const string CheckoutViewSubtitle = nameof(CheckoutViewSubtitle);
    public const string CheckoutViewTitle = nameof(CheckoutViewTitle);
    public const string CheckoutViewCardHolderName = nameof(CheckoutViewCardHolderName);
    public const string CheckoutViewCardNumber = nameof(CheckoutViewCardNumber);
    public const string CheckoutViewCardExpirationDate = nameof(CheckoutViewCardExpirationDate);
    public const string CheckoutViewCVV = nameof(CheckoutViewCVV);
    public const string CheckoutButton = nameof(CheckoutButton);
    public const string CheckoutViewPostalCode = nameof(CheckoutViewPostalCode);

    /// <summary>
    /// Another static field, not a const, so the same run-time lookup and the same limits on
    /// constant expressions apply as for PaymentSuccessViewTitle.
    /// </summary>
    public static string CheckoutViewBillingPrice = nameof(CheckoutViewBillingPrice);

    /// <summary>
    /// The confirmation button is a const, while the title and open-confirmation ids below are
    /// static fields. Only this one can therefore appear in a case label or attribute argument.
    /// </summary>
    public const string WaitingConfirmationViewConfirmationButton = nameof(WaitingConfirmationViewConfirmationButton);

    public static string WaitingConfirmationViewTitle = nameof(WaitingConfirmationViewTitle);
    public static string WaitingConfirmationViewOpenConfirmationButton = nameof(WaitingConfirmationViewOpenConfirmationButton);

    /// <summary>
    /// Map view ids: the pins list, a single pin, a cluster, the map itself and the zoom level
    /// element.
    /// </summary>
    public const string MapViewPinsList = nameof(MapViewPinsList);
    public const string MapViewPin = nameof(MapViewPin);
    public const string MapViewCluster = nameof(MapViewCluster);
    public const string MapView = nameof(MapView);
    public const string MapViewZoomLevel = nameof(MapViewZoomLevel);

    public const string SidePanelCloseSign = nameof(SidePanelCloseSign);

    /// <summary>
    /// Upsell actions for downloads and an email form. The email input and the send button are two
    /// separate ids.
    /// </summary>
    public const string UpsellAndroidDownloadButton = nameof(UpsellAndroidDownloadButton);
    public const string UpsellIosDownloadButton = nameof(UpsellIosDownloadButton);
    public const string UpsellBrowserExtensionButton = nameof(UpsellBrowserExtensionButton);
    public const string UpsellChromeDownloadButton = nameof(UpsellChromeDownloadButton);
    public const string UpsellFirefoxDownloadButton = nameof(UpsellFirefoxDownloadButton);
    public const string UpsellEmailInputControl = nameof(UpsellEmailInputControl);
    public const string UpsellEmailSendButton = nameof(UpsellEmailSendButton);

    public const string SettingsScanQrCodeButton = nameof(SettingsScanQrCodeButton);

    public const string MobilePromoButton = nameof(MobilePromoButton);

    /// <summary>
    /// Service failure window and its start button.
    /// </summary>
    public const string ServiceFailureWindow = nameof(ServiceFailureWindow);
    public const string ServiceFailureStartButton = nameof(ServiceFailureStartButton);

    /// <summary>
    /// Update popup with its install and cancel buttons. The settings page has its own update-now
    /// and restart ids below, distinct from these.
    /// </summary>
    public const string UpdatePopup = nameof(UpdatePopup);
    public const string UpdatePopupInstallButton = nameof(UpdatePopupInstallButton);
    public const string UpdatePopupCancelButton = nameof(UpdatePopupCancelButton);

    public const string SettingsUpdateNowButton = nameof(SettingsUpdateNowButton);
    public const string SettingsUpdateRestartButton = nameof(SettingsUpdateRestartButton);

    /// <summary>
    /// In-app notifications popup and the notification bell.
    /// </summary>
    public const string InAppNotificationsPopup = nameof(InAppNotificationsPopup);
    public const string NotificationBell = nameof(NotificationBell);

    /// <summary>
    /// ItemList is a generic id with no screen prefix. SidebarInteractorRemove is the literal
    /// "Remove", a plain word that does not follow the field name, so renaming the field does not
    /// change it.
    /// </summary>
    public const string ItemList = nameof(ItemList);
    public const string SidebarInteractorRemove = "Remove";

    /// <summary>
    /// Unlike the nameof ids, these three values are phrases with spaces, and their text stays
    /// fixed regardless of the field names.
    /// </summary>
    public const string WindowsPinToTaskbar = "Pin to taskbar"; // Do not translate
    public const string WindowsUnpinFromTaskbar = "Unpin from taskbar"; // Do not translate
    public const string WindowsCloseWindow = "Close window"; // Do not translate

    /// <summary>
    /// App selection view and list, with one title id for each of the two feature names the fields
    /// carry.
    /// </summary>
    public const string AppSelectView = nameof(AppSelectView);
    public const string AppSelectListView = nameof(AppSelectListView);
    public const string AppSelectListToggleAppSelection = nameof(AppSelectListToggleAppSelection);
    public const string AppSelectListRemoveAppButton = nameof(AppSelectListRemoveAppButton);
    /// <summary>
    /// A literal ending in "CheckBox" with a capital B, while the field name ends in "Checkbox". A
    /// case-sensitive comparison with the field's name would not match this value.
    /// </summary>
    public const string AppSelectListSelectAppCheckbox = "AppSelectListSelectAppCheckBox";
    public const string AppSelectKillSwitchTitle = nameof(AppSelectKillSwitchTitle);
    public const string AppSelectSplitTunnelingTitle = nameof(AppSelectSplitTunnelingTitle);
    public const string AppSelectViewShowProcessesCheckbox = nameof(AppSelectViewShowProcessesCheckbox);
    /// <summary>
    /// The split tunneling and kill switch app lists each have an add-apps button, a list view and
    /// an empty-list info bar. The names run in parallel, so only the feature prefix tells them
    /// apart.
    /// </summary>
    public const string SplitTunnelingCheckbox = nameof(SplitTunnelingCheckbox);
    public const string SplitTunnelingModeSelectionDropdown = nameof(SplitTunnelingModeSelectionDropdown);
    public const string SplitTunnelingAddAppsButton = nameof(SplitTunnelingAddAppsButton);
    public const string SplitTunnelingAppListEmptyInfoBar = nameof(SplitTunnelingAppListEmptyInfoBar);
    public const string SplitTunnelingAppListView = nameof(SplitTunnelingAppListView);
    public const string KillSwitchAddAppsButton = nameof(KillSwitchAddAppsButton);
    public const string KillSwitchAppListView = nameof(KillSwitchAppListView);
    public const string KillSwitchAppListEmptyInfoBar = nameof(KillSwitchAppListEmptyInfoBar);

    /// <summary>
    /// Close button for the login error section and the copy-URL action.
    /// </summary>
    public const string CloseLoginErrorSectionButton = nameof(CloseLoginErrorSectionButton);
    public const string CopyUrlFromUnableToOpenBrowser = nameof(CopyUrlFromUnableToOpenBrowser);

    /// <summary>
    /// In-app notification list ids: the header indicator, the close button and the per-item new
    /// indicator.
    /// </summary>
    public const string NewNotificationsHeaderIndicator = nameof(NewNotificationsHeaderIndicator);
    public const string CloseInAppNotificationsListButton = nameof(CloseInAppNotificationsListButton);
    public const string NewInAppNotificationIndicator = nameof(NewInAppNotificationIndicator);
    public const string InAppNotificationCta = "InAppNotificaitonCta";
    public const string InAppNotificationAge = "InAppNotificaitonAge";

    /// <summary>
    /// Notification content comes in three forms: the preview (Title, Body, Image, ActionButton),
    /// the details view with a Details prefix, and list entries with a Listed prefix. The same
    /// part, such as the title, therefore has a different id in each form.
    /// </summary>
    public const string DismissNotificationPreviewButton = nameof(DismissNotificationPreviewButton);
    public const string NotificationActionButton = nameof(NotificationActionButton);
    public const string NotificationBody = nameof(NotificationBody);
    public const string NotificationImage = nameof(NotificationImage);
    public const string NotificationTitle = nameof(NotificationTitle);
    public const string NotificationDetailsTitle = nameof(NotificationDetailsTitle);
    public const string NotificationDetailsBody = nameof(NotificationDetailsBody);
    public const string NotificationDetailsAction = nameof(NotificationDetailsAction);
    public const string NotificationListedTitle = nameof(NotificationListedTitle);
    public const string NotificationListedBody = nameof(NotificationListedBody);
    public const string NotificationListedAction = nameof(NotificationListedAction);

    /// <summary>
    /// Refer-a-friend view: the link box, the error alert, the copy actions, the share targets, and
    /// the terms and FAQ buttons.
    /// </summary>
    public const string ReferAFriendLinkBox = nameof(ReferAFriendLinkBox);
    public const string ReferAFriendErrorAlert = nameof(ReferAFriendErrorAlert);
    public const string ReferAFriendCopyButton = nameof(ReferAFriendCopyButton);
    public const string ReferAFriendContextCopyButton = nameof(ReferAFriendContextCopyButton);
    /// <summary>
    /// The literal "IconButton", which follows neither the field name nor the ReferAFriend prefix.
    /// Renaming the field does not change it.
    /// </summary>
    public const string ReferAFriendShareButton = "IconButton";
    public const string ReferAFriendFacebookButton = nameof(ReferAFriendFacebookButton);
    public const string ReferAFriendMessengerButton = nameof(ReferAFriendMessengerButton);
    public const string ReferAFriendTwitterButton = nameof(ReferAFriendTwitterButton);
    public const string ReferAFriendWhatsAppButton = nameof(ReferAFriendWhatsAppButton);
    public const string ReferAFriendEmailButton = nameof(ReferAFriendEmailButton);
    public const string ReferAFriendLinkedinButton = nameof(ReferAFriendLinkedinButton);
    public const string ReferAFriendTermsOfServiceButton = nameof(ReferAFriendTermsOfServiceButton);
    public const string ReferAFriendFaqButton = nameof(ReferAFriendFaqButton);

    /// <summary>
    /// Troubleshooter body, header and button.
    /// </summary>
    public const string TroubleshooterBody = nameof(TroubleshooterBody);
    public const string TroubleshooterHeader = nameof(TroubleshooterHeader);
    public const string TroubleshooterButton = nameof(TroubleshooterButton);

    public const string DeprecationRemindMeLater = nameof(DeprecationRemindMeLater);

    /// <summary>
    /// Meshnet entry in the main menu. The Meshnet view ids start in the blocks below.
    /// </summary>
    public const string MeshnetMenuItem = nameof(MeshnetMenuItem);

    /// <summary>
    /// Top-level Meshnet controls, followed by the three incoming-transfer actions: review, decline
    /// and accept.
    /// </summary>
    public const string MeshnetToggle = nameof(MeshnetToggle);
    public const string MeshnetDeviceSelect = nameof(MeshnetDeviceSelect);
    public const string MoreOptions = nameof(MoreOptions); // Kebab menu
    public const string MeshnetFileSharingIncomingTransfersReviewButton = nameof(MeshnetFileSharingIncomingTransfersReviewButton);
    public const string MeshnetFileSharingIncomingTransfersDeclineButton = nameof(MeshnetFileSharingIncomingTransfersDeclineButton);
    public const string MeshnetFileSharingIncomingTransfersAcceptButton = nameof(MeshnetFileSharingIncomingTransfersAcceptButton);

    /// <summary>
    /// Popup actions for deleting a device and for blocking or allowing incoming connections. A
    /// single id covers both block and allow.
    /// </summary>
    public const string PopupDeleteDevice = nameof(PopupDeleteDevice);
    public const string PopupBlockAllowIncomingConnection = nameof(PopupBlockAllowIncomingConnection);

    /// <summary>
    /// Meshnet device list items. The manage, rename and unlink values end in Button although their
    /// field names do not. The file sharing and traffic routing values are literals equal to their
    /// field names, so renaming those fields leaves the values unchanged.
    /// </summary>
    public const string MeshnetDeviceItem = nameof(MeshnetDeviceItem);
    public const string MeshnetDeviceItemManageDevice = "MeshnetDeviceItemManageDeviceButton";
    public const string MeshnetDeviceItemRenameDevice = "MeshnetDeviceItemRenameDeviceButton";
    public const string MeshnetDeviceItemUnlinkDevice = "MeshnetDeviceItemUnlinkDeviceButton";
    public const string MeshnetDeviceFileSharingItem = "MeshnetDeviceFileSharingItem";
    public const string MeshnetDeviceTrafficRoutingItem = "MeshnetDeviceTrafficRoutingItem";

    public const string MeshnetSwitchMagicDnsWithIp = "MeshnetMeshentSwitchMagicDnsWithIp";
    /// <summary>
    /// The invite-device button in the turned-on state, followed by the invite window's email box,
    /// invite button, success header and close button.
    /// </summary>
    public const string MeshnetTurnedOnInviteDeviceButton = nameof(MeshnetTurnedOnInviteDeviceButton);

    public const string MeshnetInviteWindowEmailBox = nameof(MeshnetInviteWindowEmailBox);
    public const string MeshnetInviteWindowInviteButton = nameof(MeshnetInviteWindowInviteButton);
    public const string MeshnetInviteWindowSuccessHeader = nameof(MeshnetInviteWindowSuccessHeader);
    public const string MeshnetInviteWindowCloseButton = nameof(MeshnetInviteWindowCloseButton);

    /// <summary>
    /// Tabs for received and sent invites.
    /// </summary>
    public const string MeshnetReceivedInvitesTab = nameof(MeshnetReceivedInvitesTab);
    public const string MeshnetSentInvitesTab = nameof(MeshnetSentInvitesTab);

    /// <summary>
    /// Learn-more cards on the Meshnet intro, one per feature: Meshnet, file sharing, remote access
    /// and traffic routing.
    /// </summary>
    public const string MeshnetIntroLearnMoreMeshnetCard = nameof(MeshnetIntroLearnMoreMeshnetCard);
    public const string MeshnetIntroLearnMoreFileSharingCard = nameof(MeshnetIntroLearnMoreFileSharingCard);
    public const string MeshnetIntroLearnMoreRemoteAccessCard = nameof(MeshnetIntroLearnMoreRemoteAccessCard);
    public const string MeshnetIntroLearnMoreTrafficRoutingCard = nameof(MeshnetIntroLearnMoreTrafficRoutingCard);

    /// <summary>
    /// In the turned-on state, the three feature buttons here and the three feature cards below are
    /// separate ids, even where the feature is the same.
    /// </summary>
    public const string MeshnetTurnedOnFileShareButton = nameof(MeshnetTurnedOnFileShareButton);
    public const string MeshnetTurnedOnRoutingButton = nameof(MeshnetTurnedOnRoutingButton);
    public const string MeshnetTurnedOnDeviceLinkingButton = nameof(MeshnetTurnedOnDeviceLinkingButton);

    public const string MeshnetTurnedOnFileShareCard = nameof(MeshnetTurnedOnFileShareCard);
    public const string MeshnetTurnedOnRoutingCard = nameof(MeshnetTurnedOnRoutingCard);
    public const string MeshnetTurnedOnMeshnetCard = nameof(MeshnetTurnedOnMeshnetCard);

    /// <summary>
    /// Learn-more links for the turned-on state and per-device icons for file sharing, traffic
    /// routing and connection type.
    /// </summary>
    public const string MeshnetTurnedOnLearnMoreDeviceLinkingHyperlink = nameof(MeshnetTurnedOnLearnMoreDeviceLinkingHyperlink);
    public const string MeshnetTurnedOnLearnMoreExternalDeviceLinkingButton = nameof(MeshnetTurnedOnLearnMoreExternalDeviceLinkingButton);
    public const string MeshnetTurnedOnDeviceFileSharingIcon = nameof(MeshnetTurnedOnDeviceFileSharingIcon);
    public const string MeshnetTurnedOnDeviceTrafficRountingIcon = nameof(MeshnetTurnedOnDeviceTrafficRountingIcon);
    public const string MeshnetTurnedOnDeviceConnectionTypeIcon = nameof(MeshnetTurnedOnDeviceConnectionTypeIcon);

    /// <summary>
    /// Device details controls: the accept-files and incoming-connection toggles, the share button,
    /// the file-sharing permission toggle, a file-sharing icon and a route-traffic badge.
    /// </summary>
    public const string MeshnetDeviceDetailsAlwayAcceptFileToggle = nameof(MeshnetDeviceDetailsAlwayAcceptFileToggle);
    public const string MeshnetDeviceDetailsAllowIncomingConnectionsToggle =
        nameof(MeshnetDeviceDetailsAllowIncomingConnectionsToggle);
    public const string MeshnetDeviceDetailsShareFileButton = nameof(MeshnetDeviceDetailsShareFileButton);
    public const string MeshnetDeviceDetailsFileSharingPermissionToggle = nameof(MeshnetDeviceDetailsFileSharingPermissionToggle);
    public const string MeshnetShareFilesDeviceFileSharingIcon = nameof(MeshnetShareFilesDeviceFileSharingIcon);
    public const string MeshnetRouteTrafficInfoBadge = nameof(MeshnetRouteTrafficInfoBadge);

    /// <summary>
    /// Checkboxes and accept or decline buttons used when responding to a device link invitation.
    /// The same four permissions appear again in the InviteExternal block with a different prefix,
    /// so respond and invite ids do not collide.
    /// </summary>
    public const string MeshnetLinkDevicesDeviceRespondAllowFileSharingCheckbox = nameof(MeshnetLinkDevicesDeviceRespondAllowFileSharingCheckbox);
    public const string MeshnetLinkDevicesDeviceRespondAllowTrafficRoutingCheckbox = nameof(MeshnetLinkDevicesDeviceRespondAllowTrafficRoutingCheckbox);
    public const string MeshnetLinkDevicesDeviceRespondAllowLocalNetworkAccessCheckbox = nameof(MeshnetLinkDevicesDeviceRespondAllowLocalNetworkAccessCheckbox);
    public const string MeshnetLinkDevicesDeviceRespondAllowIncomingConnectionCheckbox = nameof(MeshnetLinkDevicesDeviceRespondAllowIncomingConnectionCheckbox);
    public const string MeshnetLinkDevicesDeviceRespondAcceptInvitationButton = nameof(MeshnetLinkDevicesDeviceRespondAcceptInvitationButton);
    public const string MeshnetLinkDevicesDeviceRespondDeclineInvitationButton = nameof(MeshnetLinkDevicesDeviceRespondDeclineInvitationButton);

    /// <summary>
    /// Inviting an external device: three permission checkboxes and the invite and cancel buttons.
    /// The email box and file-sharing checkbox for the same form are declared a few lines below.
    /// </summary>
    public const string MeshnetLinkDevicesInviteExternalAllowTrafficRoutingCheckbox = nameof(MeshnetLinkDevicesInviteExternalAllowTrafficRoutingCheckbox);
    public const string MeshnetLinkDevicesInviteExternalAllowLocalNetworkAccessCheckbox = nameof(MeshnetLinkDevicesInviteExternalAllowLocalNetworkAccessCheckbox);
    public const string MeshnetLinkDevicesInviteExternalAllowIncomingConnectionCheckbox = nameof(MeshnetLinkDevicesInviteExternalAllowIncomingConnectionCheckbox);
    public const string MeshnetLinkDevicesInviteExternalInviteButton = nameof(MeshnetLinkDevicesInviteExternalInviteButton);
    public const string MeshnetLinkDevicesInviteExternalCancelButton = nameof(MeshnetLinkDevicesInviteExternalCancelButton);

    /// <summary>
    /// Share-files device actions and labels: send file, send folder, the send badge and the device
    /// name.
    /// </summary>
    public const string MeshnetShareFilesDeviceSendFileButton = nameof(MeshnetShareFilesDeviceSendFileButton);
    public const string MeshnetShareFilesDeviceSendFolderButton = nameof(MeshnetShareFilesDeviceSendFolderButton);
    public const string MeshnetShareFilesDeviceSendBadge = nameof(MeshnetShareFilesDeviceSendBadge);
    public const string MeshnetShareFilesDeviceNameTextBlock = nameof(MeshnetShareFilesDeviceNameTextBlock);
    public const string MeshnetLinkDevicesInviteExternalEnterEmailTextBox = nameof(MeshnetLinkDevicesInviteExternalEnterEmailTextBox);
    public const string MeshnetLinkDevicesInviteExternalAllowFileSharingCheckbox = nameof(MeshnetLinkDevicesInviteExternalAllowFileSharingCheckbox);

    /// <summary>
    /// Linked device local network access toggle and its outgoing traffic routing badge.
    /// </summary>
    public const string MeshnetLinkedDeviceExecuteLocalNetworkAccessToggle = nameof(MeshnetLinkedDeviceExecuteLocalNetworkAccessToggle);
    public const string MeshnetLinkedDeviceOutgoingTrafficRoutingBadge = nameof(MeshnetLinkedDeviceOutgoingTrafficRoutingBadge);

    /// <summary>
    /// Link-devices learn-more and link-external actions, followed by the share-files links, the
    /// filter checkbox, and the drag-or-browse panel with its add-more and clear buttons.
    /// </summary>
    public const string MeshnetLinkDevicesLearnMoreButton = nameof(MeshnetLinkDevicesLearnMoreButton);
    public const string MeshnetLinkDevicesLinkExternalDeviceButton = nameof(MeshnetLinkDevicesLinkExternalDeviceButton);
    public const string MeshnetShareFilesHowToShareHyperlink = nameof(MeshnetShareFilesHowToShareHyperlink);
    public const string MeshnetShareFilesBenefitsOfFileSharingHyperlink = nameof(MeshnetShareFilesBenefitsOfFileSharingHyperlink);
    public const string MeshnetShareFilesShowOnlyAvailableDevicesCheckbox = nameof(MeshnetShareFilesShowOnlyAvailableDevicesCheckbox);
    public const string MeshnetShareFilesDragOrBrowsePanel = nameof(MeshnetShareFilesDragOrBrowsePanel);
    public const string MeshnetShareFilesDragOrBrowseAddMoreItemsButton = nameof(MeshnetShareFilesDragOrBrowseAddMoreItemsButton);
    public const string MeshnetShareFilesDragOrBrowseClearItemsButton = nameof(MeshnetShareFilesDragOrBrowseClearItemsButton);

    /// <summary>
    /// Linked device file sharing ids: share button, sharing toggle, send badge and always-accept
    /// toggle.
    /// </summary>
    public const string MeshnetLinkedDeviceShareFileButton = nameof(MeshnetLinkedDeviceShareFileButton);
    public const string MeshnetLinkedDeviceFileSharingToggle = nameof(MeshnetLinkedDeviceFileSharingToggle);
    public const string MeshnetLinkedDeviceSendFilesBadge = nameof(MeshnetLinkedDeviceSendFilesBadge);
    public const string MeshnetLinkedDeviceAlwayAcceptFileToggle = nameof(MeshnetLinkedDeviceAlwayAcceptFileToggle);

    /// <summary>
    /// Hyperlinks for responding to an invite, learning about external linking and cancelling.
    /// </summary>
    public const string MeshnetLinkDevicesDeviceInviteRespondHyperlink = nameof(MeshnetLinkDevicesDeviceInviteRespondHyperlink);
    public const string MeshnetLinkDevicesLearnLinkingExternalMoreHyperlink = nameof(MeshnetLinkDevicesLearnLinkingExternalMoreHyperlink);
    public const string MeshnetLinkDevicesDeviceCancelHyperlink = nameof(MeshnetLinkDevicesDeviceCancelHyperlink);

    /// <summary>
    /// Remaining linked device controls: toggles, outgoing badges, feature icons and the unlink
    /// button.
    /// </summary>
    public const string MeshnetLinkedDeviceAllowIncomingConnectionsToggle = nameof(MeshnetLinkedDeviceAllowIncomingConnectionsToggle);
    public const string MeshnetLinkedDeviceOutgoingConnectionBadge = nameof(MeshnetLinkedDeviceOutgoingConnectionBadge);
    public const string MeshnetLinkedDeviceExecuteTrafficRoutingToggle = nameof(MeshnetLinkedDeviceExecuteTrafficRoutingToggle);
    public const string MeshnetLinkedDeviceFileSharingIcon = nameof(MeshnetLinkedDeviceFileSharingIcon);
    public const string MeshnetLinkedDeviceTrafficRoutingIcon = nameof(MeshnetLinkedDeviceTrafficRoutingIcon);
    public const string MeshnetLinkedDeviceLocalNetworkIcon = nameof(MeshnetLinkedDeviceLocalNetworkIcon);
    public const string MeshnetLinkedDeviceConnectionTypeIcon = nameof(MeshnetLinkedDeviceConnectionTypeIcon);
    public const string MeshnetLinkedDeviceUnlinkButton = nameof(MeshnetLinkedDeviceUnlinkButton);
    public const string MeshnetLinkedDeviceOutgoingLocalNetworkAccessBadge = nameof(MeshnetLinkedDeviceOutgoingLocalNetworkAccessBadge);

    /// <summary>
    /// Transfer list ids for item text, status, actions, icons, checkbox, progress bar and group
    /// name.
    /// </summary>
    public const string MeshnetTransfersItemDeviceNameText = nameof(MeshnetTransfersItemDeviceNameText);
    /// <summary>
    /// This literal inserts Sent into the value: it is "MeshnetTransfersSentItemStatusText", while
    /// the field is MeshnetTransfersItemStatusText. The two texts must not be treated as
    /// interchangeable when matching.
    /// </summary>
    public const string MeshnetTransfersItemStatusText = "MeshnetTransfersSentItemStatusText";
    public const string MeshnetTransfersItemCanceledStatusText = nameof(MeshnetTransfersItemCanceledStatusText);
    public const string MeshnetTransfersItemSystemFilesButton = nameof(MeshnetTransfersItemSystemFilesButton);
    public const string MeshnetTransfersSentItemActionButton = nameof(MeshnetTransfersSentItemActionButton);
    public const string MeshnetTransfersItemNameText = nameof(MeshnetTransfersItemNameText);
    public const string MeshnetTransfersItemIcon = nameof(MeshnetTransfersItemIcon);
    public const string MeshnetTransfersItemSizeText = nameof(MeshnetTransfersItemSizeText);
    public const string MeshnetTransfersCloseButton = nameof(MeshnetTransfersCloseButton);
    /// <summary>
    /// The sent-transfers menu and its three bulk items: cancel pending, cancel all and clear
    /// completed.
    /// </summary>
    public const string MeshnetTransfersSentMenu = nameof(MeshnetTransfersSentMenu);
    public const string MeshnetTransfersSentCancelAllPendingSentTransfersMenuItem = nameof(MeshnetTransfersSentCancelAllPendingSentTransfersMenuItem);
    public const string MeshnetTransfersSentCancelAllSentTransfersMenuItem = nameof(MeshnetTransfersSentCancelAllSentTransfersMenuItem);
    public const string MeshnetTransfersSentClearCompletedSentTransfersMenuItem = nameof(MeshnetTransfersSentClearCompletedSentTransfersMenuItem);
    public const string MeshnetTransfersItemOpenFileLocationButton = nameof(MeshnetTransfersItemOpenFileLocationButton);
    public const string MeshnetTransfersItemClearTransferHistoryButton = nameof(MeshnetTransfersItemClearTransferHistoryButton);
    public const string MeshnetTransfersCancelTransferButton = nameof(MeshnetTransfersCancelTransferButton);
    public const string MeshnetTransfersItemCheckbox = nameof(MeshnetTransfersItemCheckbox);
    public const string MeshnetTransfersItemExtensionText = nameof(MeshnetTransfersItemExtensionText);
    public const string MeshnetTransfersItemProgressBar = nameof(MeshnetTransfersItemProgressBar);
    public const string MeshnetTransfersGroupNameText = nameof(MeshnetTransfersGroupNameText);

    /// <summary>
    /// The downloads location banner with its icon and button, then the settings entry for the
    /// download location and its change button.
    /// </summary>
    public const string MeshnetFileSharingChangeDownloadsLocationBanner = nameof(MeshnetFileSharingChangeDownloadsLocationBanner);
    public const string MeshnetFileSharingChangeDownloadsLocationBannerIcon = nameof(MeshnetFileSharingChangeDownloadsLocationBannerIcon);
    public const string MeshnetFileSharingChangeDownloadsLocationBannerButton = nameof(MeshnetFileSharingChangeDownloadsLocationBannerButton);
    public const string SettingsViewMeshnetFileDownloadLocation = nameof(SettingsViewMeshnetFileDownloadLocation);
    public const string SettingsViewMeshnetFileDownloadLocationChangeButton = nameof(SettingsViewMeshnetFileDownloadLocationChangeButton);

    /// <summary>
    /// Language select in settings. The login and onboarding screens have their own language
    /// buttons with separate ids.
    /// </summary>
    public const string SettingsViewLanguageSelect = nameof(SettingsViewLanguageSelect);

    /// <summary>
    /// Deactivate button and link-devices navigation bar of the Meshnet main view.
    /// </summary>
    public const string MeshnetMainDeactivateMeshnetButton = nameof(MeshnetMainDeactivateMeshnetButton);
    public const string MeshnetMainLinkDevicesNavigationBar = nameof(MeshnetMainLinkDevicesNavigationBar);

    /// <summary>
    /// Rename dialog actions: reset name, save and cancel.
    /// </summary>
    public const string MeshnetRenameResetToMelranexNameButton = nameof(MeshnetRenameResetToMelranexNameButton);
    public const string MeshnetRenameSaveButton = nameof(MeshnetRenameSaveButton);
    public const string MeshnetRenameCancelButton = nameof(MeshnetRenameCancelButton);

    /// <summary>
    /// Close buttons for the invitation views, with four info buttons in between, one per
    /// permission.
    /// </summary>
    public const string MeshnetLinkedDeviceInvitationCloseButton = nameof(MeshnetLinkedDeviceInvitationCloseButton);
    public const string MeshnetLinkDeviceAllowReceivingFilesInfoButton = nameof(MeshnetLinkDeviceAllowReceivingFilesInfoButton);
    public const string MeshnetLinkDeviceAllowTrafficRoutingInfoButton = nameof(MeshnetLinkDeviceAllowTrafficRoutingInfoButton);
    public const string MeshnetLinkDeviceAllowLocalNetworkInfoButton = nameof(MeshnetLinkDeviceAllowLocalNetworkInfoButton);
    public const string MeshnetLinkDeviceAllowRemoteAccessInfoButton = nameof(MeshnetLinkDeviceAllowRemoteAccessInfoButton);
    public const string MeshnetInvitationNoLongerActiveCloseButton = nameof(MeshnetInvitationNoLongerActiveCloseButton);

    /// <summary>
    /// Meshnet dashboard ids for learn-more, add-device and recent-device.
    /// </summary>
    public const string MeshnetDashboardDevicesLearnMoreButton = nameof(MeshnetDashboardDevicesLearnMoreButton);
    public const string MeshnetDashboardAddDeviceButton = nameof(MeshnetDashboardAddDeviceButton);
    public const string MeshnetDashboardRecentDevice = nameof(MeshnetDashboardRecentDevice);

    /// <summary>
    /// File sharing learn-more links, the new-transfer and all-transfers tabs with the badge text,
    /// the link-your-own-device actions, and cancel transfer.
    /// </summary>
    public const string FileSharingHeaderLearnMoreHyperLink = nameof(FileSharingHeaderLearnMoreHyperLink);
    public const string FileSharingShareWithoutLimitsLearnMore = nameof(FileSharingShareWithoutLimitsLearnMore);
    public const string FileSharingNoQualityLosCardLearnMore = nameof(FileSharingShareWithoutLimitsLearnMore);
    public const string FileSharingStartNewTransferTab = nameof(FileSharingStartNewTransferTab);
    public const string FileSharingAllTransferTab = nameof(FileSharingAllTransferTab);
    public const string FileSharingAllTransferTabBadgeText = nameof(FileSharingAllTransferTabBadgeText);
    public const string FileSharingLinkYourOwnDeviceGotItButton = nameof(FileSharingLinkYourOwnDeviceGotItButton);
    public const string FileSharingLinkYourOwnDeviceLearnMoreHyperlink = nameof(FileSharingLinkYourOwnDeviceLearnMoreHyperlink);
    public const string FileSharingCancelTransferButton = nameof(FileSharingCancelTransferButton);

    /// <summary>
    /// File sharing actions inside the in-app notification. The block below has similar actions
    /// without InApp in their names, so each action has two distinct ids.
    /// </summary>
    public const string FileSharingInAppNotificationAcceptOrReviewButton = nameof(FileSharingInAppNotificationAcceptOrReviewButton);
    public const string FileSharingInAppNotificationDeclineButton = nameof(FileSharingInAppNotificationDeclineButton);
    public const string FileSharingInAppNotificationOpenFileLocationButton = nameof(FileSharingInAppNotificationOpenFileLocationButton);
    public const string FileSharingInAppNotificationReviewButton = nameof(FileSharingInAppNotificationReviewButton);

    public const string FileSharingNotificationAcceptOrReviewButton = nameof(FileSharingNotificationAcceptOrReviewButton);
    public const string FileSharingNotificationDeclineButton = nameof(FileSharingNotificationDeclineButton);
    public const string FileSharingNotificationSendFilesButton = nameof(FileSharingNotificationSendFilesButton);
    public const string FileSharingNotificationButton = nameof(FileSharingNotificationButton);
    public const string FileSharingNotificationSeeDetailsButton = nameof(FileSharingNotificationSeeDetailsButton);
    public const string FileSharingNotificationSendFilesViaTyringFileSharingButton = nameof(FileSharingNotificationSendFilesViaTyringFileSharingButton);
    public const string FileSharingNotificationOpenFileLocationButton = nameof(FileSharingNotificationOpenFileLocationButton);
    public const string FileSharingNotificationReviewButton = nameof(FileSharingNotificationReviewButton);

    /// <summary>
    /// The dashboard send button and its drop-down part are separate ids.
    /// </summary>
    public const string FileSharingDashboardSendButton = nameof(FileSharingDashboardSendButton);
    public const string FileSharingDashboardSendDropDownButton = nameof(FileSharingDashboardSendDropDownButton);

    /// <summary>
    /// Parts of a file sharing in-app notification: the auto-accept checkbox, file icon, extension
    /// and name, files text, device name, title, file count, and the per-transfer extension and
    /// name.
    /// </summary>
    public const string FileSharingInAppNotificationAutoAcceptPermissionCheckBox = nameof(FileSharingInAppNotificationAutoAcceptPermissionCheckBox);
    public const string FileSharingInAppNotificationFileIcon = nameof(FileSharingInAppNotificationFileIcon);
    public const string FileSharingInAppNotificationFileExtension = nameof(FileSharingInAppNotificationFileExtension);
    public const string FileSharingInAppNotificationFileName = nameof(FileSharingInAppNotificationFileName);
    public const string FileSharingInAppNotificationFilesText = nameof(FileSharingInAppNotificationFilesText);
    public const string FileSharingInAppNotificationFileDeviceName = nameof(FileSharingInAppNotificationFileDeviceName);
    public const string FileSharingInAppNotificationTitle = nameof(FileSharingInAppNotificationTitle);
    public const string FileSharingInAppNotificationFileCountText = nameof(FileSharingInAppNotificationFileCountText);
    public const string FileSharingInAppNotificationTransferFileExtension = nameof(FileSharingInAppNotificationTransferFileExtension);
    public const string FileSharingInAppNotificationTransferFileName = nameof(FileSharingInAppNotificationTransferFileName);

    public const string LabelForUITests = nameof(LabelForUITests);

    /// <summary>
    /// Side menu item for the map, named in the same pattern as MeshnetMenuItem, SettingsMenuItem
    /// and FeedbackMenuItem.
    /// </summary>
    public const string MapMenuItem = nameof(MapMenuItem);

    /// <summary>
    /// Side panel connection actions: quick connect, disconnect and reconnect.
    /// </summary>
    public const string SidePanelQuickConnectButton = nameof(SidePanelQuickConnectButton);
    public const string SidePanelDisconnectButton = nameof(SidePanelDisconnectButton);
    public const string SidePanelReconnectButton = nameof(SidePanelReconnectButton);

    /// <summary>
    /// Settings navigation icons, one per section, and the settings menu item.
    /// </summary>
    public const string SettingsGeneralIcon = nameof(SettingsGeneralIcon);
    public const string SettingsConnectionIcon = nameof(SettingsConnectionIcon);
    public const string SettingsKillSwitchIcon = nameof(SettingsKillSwitchIcon);
    public const string SettingsSplitTunnelingIcon = nameof(SettingsSplitTunnelingIcon);
    public const string SettingsMyAccountIcon = nameof(SettingsMyAccountIcon);
    public const string SettingsReferAFriendIcon = nameof(SettingsReferAFriendIcon);
    public const string SettingsMenuItem = nameof(SettingsMenuItem);

    public const string FeedbackMenuItem = nameof(FeedbackMenuItem);

    /// <summary>
    /// Express onboarding ids. The language button and the two plain Onboarding toggles lack the
    /// Express segment. The auto-connect options have one id per network type: all, Wi-Fi, ethernet
    /// and mobile.
    /// </summary>
    public const string ExpressOnboardingView = nameof(ExpressOnboardingView);
    public const string OnboardingLanguageButton = nameof(OnboardingLanguageButton);
    public const string OnboardingVpnToggle = nameof(OnboardingVpnToggle);
    public const string OnboardingMeshnetToggle = nameof(OnboardingMeshnetToggle);
    public const string ExpressOnboardingAutoConnectDropDown = nameof(ExpressOnboardingAutoConnectDropDown);
    public const string ExpressOnboardingAutoConnectOnAllNetworks = nameof(ExpressOnboardingAutoConnectOnAllNetworks);
    public const string ExpressOnboardingAutoConnectOnWifiNetworks = nameof(ExpressOnboardingAutoConnectOnWifiNetworks);
    public const string ExpressOnboardingAutoConnectOnEthernet = nameof(ExpressOnboardingAutoConnectOnEthernet);
    public const string ExpressOnboardingAutoConnectOnMobileNetworks = nameof(ExpressOnboardingAutoConnectOnMobileNetworks);
    public const string ExpressOnboardingMeshnetToggle = nameof(ExpressOnboardingMeshnetToggle);
    public const string ExpressOnboardingKillSwitchToggle = nameof(ExpressOnboardingKillSwitchToggle);
    public const string ExpressOnboardingNextButton = nameof(ExpressOnboardingNextButton);
    public const string ExpressOnboardingFinishedPrimaryButton = nameof(ExpressOnboardingFinishedPrimaryButton);
    public const string ExpressOnboardingFinishedSecondaryButton = nameof(ExpressOnboardingFinishedSecondaryButton);
    /// <summary>
    /// The promotion step has two hyperlinks, named as they stand, and its own primary and
    /// secondary buttons, separate from the finished-step pair above.
    /// </summary>
    public const string ExpressOnboardingPromotionRalreRaHyperlink = nameof(ExpressOnboardingPromotionRalreRaHyperlink);
    public const string ExpressOnboardingPromotionEvriLixHyperlink = nameof(ExpressOnboardingPromotionEvriLixHyperlink);
    public const string ExpressOnboardingPromotionPrimaryButton = nameof(ExpressOnboardingPromotionPrimaryButton);
    public const string ExpressOnboardingPromotionSecondaryButton = nameof(ExpressOnboardingPromotionSecondaryButton);

    /// <summary>
    /// File sharing entry in the side panel menu.
    /// </summary>
    public const string FileSharingSidePanelMenuItem = nameof(FileSharingSidePanelMenuItem);

    /// <summary>
    /// New-transfer buttons for linking personal or external devices, and dashboard actions for
    /// linking, viewing devices or transfers, and turning Meshnet on.
    /// </summary>
    public const string FileSharingNewTransferLinkPersonalDeviceButton = nameof(FileSharingNewTransferLinkPersonalDeviceButton);
    public const string FileSharingNewTransferLinkExternalDeviceButton = nameof(FileSharingNewTransferLinkExternalDeviceButton);
    public const string FileSharingDashboardLinkDeviceButton = nameof(FileSharingDashboardLinkDeviceButton);
    public const string FileSharingDashboardViewDevicesButton = nameof(FileSharingDashboardViewDevicesButton);
    public const string FileSharingDashboardViewTransfersButton = nameof(FileSharingDashboardViewTransfersButton);
    public const string FileSharingDashboardTurnOnMeshnetButton = nameof(FileSharingDashboardTurnOnMeshnetButton);

    /// <summary>
    /// Static parts of the file sharing dashboard: icon, title, info text, usage pros, containers,
    /// subtitle, and drag-and-drop icon and text.
    /// </summary>
    public const string FileSharingDashboardIcon = nameof(FileSharingDashboardIcon);
    public const string FileSharingDashboardTitle = nameof(FileSharingDashboardTitle);
    public const string FileSharingDashboardInfoText = nameof(FileSharingDashboardInfoText);
    public const string FileSharingDashboardUsagePros = nameof(FileSharingDashboardUsagePros);
    public const string FileSharingDashboardContainer = nameof(FileSharingDashboardContainer);
    public const string FileSharingDashboardRecentDevicesSubtitle = nameof(FileSharingDashboardRecentDevicesSubtitle);
    public const string FileSharingDashboardDragAndDropIcon = nameof(FileSharingDashboardDragAndDropIcon);
    public const string FileSharingDashboardDragAndDropText = nameof(FileSharingDashboardDragAndDropText);
    public const string FileSharingDashboardItemsContainer = nameof(FileSharingDashboardItemsContainer);

    /// <summary>
    /// Generic popup buttons with no feature prefix. Primary and secondary are separate ids.
    /// </summary>
    public const string PopupPrimaryButton = nameof(PopupPrimaryButton);
    public const string PopupSecondaryButton = nameof(PopupSecondaryButton);

    /// <summary>
    /// Dashboard server list container, followed by the side panel containers for the connection,
    /// its state and the dedicated IP.
    /// </summary>
    public const string DashboardServerListContainer = nameof(DashboardServerListContainer);

    public const string SidePanelConnectionContainer = nameof(SidePanelConnectionContainer);
    public const string SidePanelConnectionStateContainer = nameof(SidePanelConnectionStateContainer);
    public const string SidePanelDedicatedIPContainer = nameof(SidePanelDedicatedIPContainer);

    /// <summary>
    /// Connection protocol text in the title bar.
    /// </summary>
    public const string TitleBarConnectionProtocolText = nameof(TitleBarConnectionProtocolText);

    /// <summary>
    /// Dashboard connection state texts: IP, server and connected timer.
    /// </summary>
    public const string DashboardConnectionStateIpText = nameof(DashboardConnectionStateIpText);
    public const string DashboardConnectionStateServerText = nameof(DashboardConnectionStateServerText);
    public const string DashboardConnectionStateConnectedTimerText = nameof(DashboardConnectionStateConnectedTimerText);

    /// <summary>
    /// Server list container, an entry for a country with more than one city, and the specialty
    /// group dots button with its popup connect action.
    /// </summary>
    public const string ServerListContainer = nameof(ServerListContainer);
    public const string ServerListCountryMoreThanOneCity = nameof(ServerListCountryMoreThanOneCity);
    public const string ServerListSpecialtyGroupDotsButton = nameof(ServerListSpecialtyGroupDotsButton);
    public const string ServerListSpecialtyPopupConnect = nameof(ServerListSpecialtyPopupConnect);

    /// <summary>
    /// Diagnostics privacy policy link, copy-to-clipboard button and sent-popup close button.
    /// </summary>
    public const string DiagnosticsDisclaimerPrivacyPolicyLink = nameof(DiagnosticsDisclaimerPrivacyPolicyLink);
    public const string DiagnosticsCopyToClipboardButton = nameof(DiagnosticsCopyToClipboardButton);
    public const string DiagnosticsSentPopupCloseButton = nameof(DiagnosticsSentPopupCloseButton);

    /// <summary>
    /// Connection settings link, then open and close ids for the dedicated IP upsell, named after
    /// the place each one appears: side panel, dashboard or settings.
    /// </summary>
    public const string OpenConnectionSettingsHyperlink = nameof(OpenConnectionSettingsHyperlink);
    public const string CloseDedicatedIpUpsellInSidePanel = nameof(CloseDedicatedIpUpsellInSidePanel);
    public const string CloseDedicatedIpUpsellInDashboard = nameof(CloseDedicatedIpUpsellInDashboard);
    public const string OpenDedicatedIpUpsellInDashboard = nameof(OpenDedicatedIpUpsellInDashboard);
    public const string OpenDedicatedIpUpsellInSidePanel = nameof(OpenDedicatedIpUpsellInSidePanel);
    public const string OpenDedicatedIpUpsellInSettings = nameof(OpenDedicatedIpUpsellInSettings);

    /// <summary>
    /// Custom DNS attention box and its input.
    /// </summary>
    public const string CustomDnsAttentionInfoBox = nameof(CustomDnsAttentionInfoBox);
    public const string CustomDnsInput = nameof(CustomDnsInput);

    /// <summary>
    /// Parts of the IP text box: content host, suggestion label, save and clear buttons, and popup.
    /// </summary>
    public const string TextBoxIPContentHost = nameof(TextBoxIPContentHost);
    public const string TextBoxIPSuggestionLabel = nameof(TextBoxIPSuggestionLabel);
    public const string TextBoxIPSaveTextButton = nameof(TextBoxIPSaveTextButton);
    public const string TextBoxIPClearTextButton = nameof(TextBoxIPClearTextButton);
    public const string TextBoxIPPopup = nameof(TextBoxIPPopup);

    /// <summary>
    /// Trusted Wi-Fi location-access subtitle, two actions for making the feature available, and
    /// the button for removing a trusted network.
    /// </summary>
    public const string TrustedWifiAllowLocationAccessSubtitle = nameof(TrustedWifiAllowLocationAccessSubtitle);
    public const string ShowSettingsToMakeTrustedWifiAvailableButton = nameof(ShowSettingsToMakeTrustedWifiAvailableButton);
    public const string InitPopupToMakeTrustedWifiAvailableButton = nameof(InitPopupToMakeTrustedWifiAvailableButton);
    public const string TrustedWifiRemoveTrustedNetworkButton = nameof(TrustedWifiRemoveTrustedNetworkButton);

    /// <summary>
    /// Dedicated IP items control, a single item, and the expander link for its server list.
    /// </summary>
    public const string DedicatedIPItemsControl = nameof(DedicatedIPItemsControl);
    public const string DedicatedIPItem = nameof(DedicatedIPItem);
    public const string DedicatedIPServersListExpanderHyperlink = nameof(DedicatedIPServersListExpanderHyperlink);

    /// <summary>
    /// Dark web monitor menu item, the update and user-action buttons, and the three feature cards.
    /// </summary>
    public const string DarkWebMonitorMenuItem = nameof(DarkWebMonitorMenuItem);
    public const string DarkWebMonitorUpdateApplicationButton = nameof(DarkWebMonitorUpdateApplicationButton);
    public const string DarkWebMonitorExecuteUserActionButton = nameof(DarkWebMonitorExecuteUserActionButton);
    public const string DarkWebMonitorWatchesYourBackCard = nameof(DarkWebMonitorWatchesYourBackCard);
    public const string DarkWebMonitorNotifiesYouInstantlyCard = nameof(DarkWebMonitorNotifiesYouInstantlyCard);
    public const string DarkWebMonitorGuidesToSafetyCard = nameof(DarkWebMonitorGuidesToSafetyCard);
    /// <summary>
    /// Banner buttons for select plan, enable, add emails, and review and resolve.
    /// </summary>
    public const string DarkWebMonitorBannerSelectPlanButton = nameof(DarkWebMonitorBannerSelectPlanButton);
    public const string DarkWebMonitorBannerEnableButton = nameof(DarkWebMonitorBannerEnableButton);
    public const string DarkWebMonitorBannerAddEmailsButton = nameof(DarkWebMonitorBannerAddEmailsButton);
    public const string DarkWebMonitorBannerReviewResolveButton = nameof(DarkWebMonitorBannerReviewResolveButton);
    /// <summary>
    /// Banner images and icons come in three parallel states (disabled, leaks, no leaks), followed
    /// by the status text and the risk evaluation text.
    /// </summary>
    public const string DarkWebMonitorBannerDisabledBackgroundImage = nameof(DarkWebMonitorBannerDisabledBackgroundImage);
    public const string DarkWebMonitorBannerLeaksBackgroundImage = nameof(DarkWebMonitorBannerLeaksBackgroundImage);
    public const string DarkWebMonitorBannerNoLeaksBackgroundImage = nameof(DarkWebMonitorBannerNoLeaksBackgroundImage);
    public const string DarkWebMonitorBannerDisabledIcon = nameof(DarkWebMonitorBannerDisabledIcon);
    public const string DarkWebMonitorBannerLeaksIcon = nameof(DarkWebMonitorBannerLeaksIcon);
    public const string DarkWebMonitorBannerNoLeaksIcon = nameof(DarkWebMonitorBannerNoLeaksIcon);
    public const string DarkWebMonitorBannerStatusText = nameof(DarkWebMonitorBannerStatusText);
    public const string DarkWebMonitorBannerRiskEvaluationText = nameof(DarkWebMonitorBannerRiskEvaluationText);
    /// <summary>
    /// Asset management and go-to-settings sections, each with a title bar, a subtitle and an icon,
    /// plus the two buttons that lead to them.
    /// </summary>
    public const string DarkWebMonitorAssetManagementTitleBar = nameof(DarkWebMonitorAssetManagementTitleBar);
    public const string DarkWebMonitorAssetManagementSubtitle = nameof(DarkWebMonitorAssetManagementSubtitle);
    public const string DarkWebMonitorVerifiedEmailsText = nameof(DarkWebMonitorVerifiedEmailsText);
    public const string DarkWebMonitorPendingEmailsText = nameof(DarkWebMonitorPendingEmailsText);
    public const string DarkWebMonitorAssetManagementIcon = nameof(DarkWebMonitorAssetManagementIcon);
    public const string DarkWebMonitorAssetManagementEmailsPendingIcon = nameof(DarkWebMonitorAssetManagementEmailsPendingIcon);
    public const string DarkWebMonitorGoToSettingsTitleBar = nameof(DarkWebMonitorGoToSettingsTitleBar);
    public const string DarkWebMonitorGoToSettingsSubtitle = nameof(DarkWebMonitorGoToSettingsSubtitle);
    public const string DarkWebMonitorSettingsIcon = nameof(DarkWebMonitorSettingsIcon);
    public const string DarkWebMonitorGoToSettingsButton = nameof(DarkWebMonitorGoToSettingsButton);
    public const string DarkWebMonitorGoToAssetManagementButton = nameof(DarkWebMonitorGoToAssetManagementButton);
    /// <summary>
    /// How-it-works text and three features, each with an icon, a header and a text id, so nine ids
    /// describe the three features.
    /// </summary>
    public const string DarkWebMonitorHowItWorksText = nameof(DarkWebMonitorHowItWorksText);
    public const string DarkWebMonitorWatchesYourBackIcon = nameof(DarkWebMonitorWatchesYourBackIcon);
    public const string DarkWebMonitorNotifiesYouIcon = nameof(DarkWebMonitorNotifiesYouIcon);
    public const string DarkWebMonitorGuidesYouIcon = nameof(DarkWebMonitorGuidesYouIcon);
    public const string DarkWebMonitorWatchesYourBackHeaderText = nameof(DarkWebMonitorWatchesYourBackHeaderText);
    public const string DarkWebMonitorNotifiesYouHeaderText = nameof(DarkWebMonitorNotifiesYouHeaderText);
    public const string DarkWebMonitorGuidesYouHeaderText = nameof(DarkWebMonitorGuidesYouHeaderText);
    public const string DarkWebMonitorWatchesYourBackText = nameof(DarkWebMonitorWatchesYourBackText);
    public const string DarkWebMonitorNotifiesYouText = nameof(DarkWebMonitorNotifiesYouText);
    public const string DarkWebMonitorGuidesYouText = nameof(DarkWebMonitorGuidesYouText);
}
