/// <summary>
/// Enums passed by value into the native analytics calls. With no explicit numbers, each member's
/// value is its position from zero, so reordering or inserting members changes what the library
/// receives.
/// </summary>
public enum ThreatprotectionappEventStatus
{
	ThreatprotectionappEventStatusAttempt,
	ThreatprotectionappEventStatusSuccess,
	ThreatprotectionappEventStatusFailureDueToUserInterrupt,
	ThreatprotectionappEventStatusFailureDueToRuntimeException,
}

public enum ThreatprotectionappEventTrigger
{
	ThreatprotectionappEventTriggerUser,
	ThreatprotectionappEventTriggerApp,
}

/// <summary>
/// Zero is None, so a default value means unset.
/// </summary>
public enum ThreatprotectionappOptBool
{
	ThreatprotectionappOptBoolNone,
	ThreatprotectionappOptBoolTrue,
	ThreatprotectionappOptBoolFalse,
}

public enum ThreatprotectionappLogLevel
{
	ThreatprotectionappLogLevelInfo,
	ThreatprotectionappLogLevelDebug,
	ThreatprotectionappLogLevelError,
	ThreatprotectionappLogLevelCritical,
}
