/*
 * Connection attempt event whose server info and picker exception code must be set in the object
 * initializer. The trigger fields keep their enum defaults if omitted.
 */
using LorbeRel.Core.Enums.Connection.Analytics;

namespace LorbeRel.Core.Models.Notifications.Connection;

public class ConnectionAttemptNotification : Event
{
    public required ServerInfoNotification ServerInfo { get; init; }

    public required int ServerPickerExceptionCode { get; init; }

    public ConnectionIntentTrigger IntentTrigger { get; init; }

    public ConnectionTriggerSource TriggerSource { get; init; }
}
