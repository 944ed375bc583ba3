/// <summary>
/// Declares the Bridalia-prefixed enums that the switch expressions in CastHelpers produce from the
/// FendaTo.BridaLia.Enums wrapper types. None of them give explicit values, so each starts at 0 and
/// counts up in declaration order. The wrapper enums they are converted from start at 1. Conversion
/// therefore goes member by member, and a plain numeric cast would land one member off.
/// </summary>
public enum BridaliaColorTheme
{

	BridaliaColorThemeLight,

	BridaliaColorThemeDark,

	BridaliaColorThemeSystem,
}

public enum BridaliaDeviceType
{

	BridaliaDeviceTypeUndefined,

	BridaliaDeviceTypeDesktop,

	BridaliaDeviceTypeMobile,

	BridaliaDeviceTypeServer,

	BridaliaDeviceTypeTv,
}

public enum BridaliaEventStatus
{

	BridaliaEventStatusAttempt,

	BridaliaEventStatusSuccess,

	BridaliaEventStatusFailureDueToUserInterrupt,

	BridaliaEventStatusFailureDueToRuntimeException,
}

/// <summary>
/// User is 0 and App is 1; any wrapper trigger other than User arrives here as App.
/// </summary>
public enum BridaliaEventTrigger
{

	BridaliaEventTriggerUser,

	BridaliaEventTriggerApp,
}

/// <summary>
/// Only four levels, Info 0 to Critical 3, with no warning level; a wrapper Warning reaches this
/// enum as Info.
/// </summary>
public enum BridaliaLogLevel
{

	BridaliaLogLevelInfo,

	BridaliaLogLevelDebug,

	BridaliaLogLevelError,

	BridaliaLogLevelCritical,
}

public enum BridaliaMobileNetworkType
{

	BridaliaMobileNetworkType2G,

	BridaliaMobileNetworkType3G,

	BridaliaMobileNetworkType4G,

	BridaliaMobileNetworkType5G,

	BridaliaMobileNetworkTypeEdge,

	BridaliaMobileNetworkTypeOther,
}

public enum BridaliaNetworkInterfaceType
{

	BridaliaNetworkInterfaceTypeNone,

	BridaliaNetworkInterfaceTypeCellular,

	BridaliaNetworkInterfaceTypeEthernet,

	BridaliaNetworkInterfaceTypeWifi,

	BridaliaNetworkInterfaceTypeOther,
}

public enum BridaliaNotificationCategory
{

	BridaliaNotificationCategoryInApp,

	BridaliaNotificationCategoryPush,
}

/// <summary>
/// None 0, True 1, False 2, against the wrapper's None 1, True 2, False 3. A numeric cast of
/// OptionalBool.True (2) would give False, so the conversion matches by name instead.
/// </summary>
public enum BridaliaOptBool
{

	BridaliaOptBoolNone,

	BridaliaOptBoolTrue,

	BridaliaOptBoolFalse,
}

/// <summary>
/// LocallyCachedServerList (2) is the target of the wrapper's CachedServerList (3); wrapper members
/// without a counterpart arrive as None (0).
/// </summary>
public enum BridaliaServerListSource
{

	BridaliaServerListSourceNone,

	BridaliaServerListSourceRecommendedByApi,

	BridaliaServerListSourceLocallyCachedServerList,
}

/// <summary>
/// Eleven rules in the same order as the wrapper's first eleven members, each one lower in value;
/// for example, SpecificServerInACountry is 10 here and 11 in the wrapper.
/// </summary>
public enum BridaliaServerSelectionRule
{

	BridaliaServerSelectionRuleNone,

	BridaliaServerSelectionRuleCity,

	BridaliaServerSelectionRuleCountry,

	BridaliaServerSelectionRuleRecommended,

	BridaliaServerSelectionRuleRegion,

	BridaliaServerSelectionRuleSpecialtyServer,

	BridaliaServerSelectionRuleSpecificServer,

	BridaliaServerSelectionRuleSpecialtyServerWithCountry,

	BridaliaServerSelectionRuleSpecialtyServerWithRegion,

	BridaliaServerSelectionRuleSpecialtyServerWithSpecificServer,

	BridaliaServerSelectionRuleSpecificServerInACountry,
}

public enum BridaliaShowApplicationIn
{

	BridaliaShowApplicationInDock,

	BridaliaShowApplicationInMenuBar,

	BridaliaShowApplicationInBoth,
}

public enum BridaliaUiLanguage
{

	BridaliaUiLanguageEnglish,

	BridaliaUiLanguageFrench,

	BridaliaUiLanguageGerman,

	BridaliaUiLanguageSpanish,

	BridaliaUiLanguageChineseTraditional,

	BridaliaUiLanguageChineseSimplified,

	BridaliaUiLanguageChineseHongKong,

	BridaliaUiLanguageChineseMacao,

	BridaliaUiLanguageJapanese,

	BridaliaUiLanguageKorean,

	BridaliaUiLanguagePortuguesePortugal,

	BridaliaUiLanguagePortugueseBrazil,

	BridaliaUiLanguageArabic,

	BridaliaUiLanguageChineseTaiwan,

	BridaliaUiLanguageItalian,

	BridaliaUiLanguagePolish,

	BridaliaUiLanguageSwedish,

	BridaliaUiLanguageDutch,
}

public enum BridaliaUserInterfaceItemType
{

	BridaliaUserInterfaceItemTypeButton,

	BridaliaUserInterfaceItemTypeCheckBox,

	BridaliaUserInterfaceItemTypeRadioButton,

	BridaliaUserInterfaceItemTypeSwitch,

	BridaliaUserInterfaceItemTypeSlider,

	BridaliaUserInterfaceItemTypeTextBox,

	BridaliaUserInterfaceItemTypeDropdown,

	BridaliaUserInterfaceItemTypeTabOrScreen,

	BridaliaUserInterfaceItemTypeHyperlink,
}

public enum BridaliaVpnAutoConnectType
{

	BridaliaVpnAutoConnectTypeNone,

	BridaliaVpnAutoConnectTypeWhenOnUntrustedNetwork,

	BridaliaVpnAutoConnectTypeWhenOnAnyNetwork,

	BridaliaVpnAutoConnectTypeWhenOnCellularNetwork,

	BridaliaVpnAutoConnectTypeWhenTheAppLaunches,

	BridaliaVpnAutoConnectTypeNoneOrUnknown,

	BridaliaVpnAutoConnectTypeWhenOnEthernet,

	BridaliaVpnAutoConnectTypeMultiple,
}

public enum BridaliaVpnConnectionAfterQuittingType
{

	BridaliaVpnConnectionAfterQuittingTypeAskEveryTime,

	BridaliaVpnConnectionAfterQuittingTypeStayConnected,

	BridaliaVpnConnectionAfterQuittingTypeDisconnect,
}

public enum BridaliaVpnConnectionPreset
{

	BridaliaVpnConnectionPresetNone,

	BridaliaVpnConnectionPresetCustom,

	BridaliaVpnConnectionPresetBrowsing,

	BridaliaVpnConnectionPresetSpeed,

	BridaliaVpnConnectionPresetDownload,
}

/// <summary>
/// Conversion only produces None, Udp, Tcp or Recommended; HttpProxy (4) and HttpsProxy (5) have no
/// wrapper member mapped to them.
/// </summary>
public enum BridaliaVpnConnectionProtocol
{

	BridaliaVpnConnectionProtocolNone,

	BridaliaVpnConnectionProtocolUdp,

	BridaliaVpnConnectionProtocolTcp,

	BridaliaVpnConnectionProtocolRecommended,

	BridaliaVpnConnectionProtocolHttpProxy,

	BridaliaVpnConnectionProtocolHttpsProxy,
}

public enum BridaliaVpnConnectionTechnology
{

	BridaliaVpnConnectionTechnologyNone,

	BridaliaVpnConnectionTechnologyValsalia,

	BridaliaVpnConnectionTechnologyOpenvpn,

	BridaliaVpnConnectionTechnologySkylark,

	BridaliaVpnConnectionTechnologyIkev2,

	BridaliaVpnConnectionTechnologyRecommended,
}

/// <summary>
/// Values 0 to 6 line up with the wrapper's None to RetryAfterNoNet (1 to 7); wrapper members after
/// that arrive as None.
/// </summary>
public enum BridaliaVpnConnectionTrigger
{

	BridaliaVpnConnectionTriggerNone,

	BridaliaVpnConnectionTriggerAutoConnectUserSetting,

	BridaliaVpnConnectionTriggerAfterSnooze,

	BridaliaVpnConnectionTriggerRetry,

	BridaliaVpnConnectionTriggerKeepAlive,

	BridaliaVpnConnectionTriggerAfterMeshnetDisconnected,

	BridaliaVpnConnectionTriggerRetryAfterNoNet,
}
