/*
 * Events for connecting to and disconnecting from a device. The attempt stores the intended
 * connection time. Disconnect success carries an optional connection id and time value. The others
 * add nothing to the base Event.
 */
using System;

namespace LorbeRel.Core.Models.Notifications.Meshnet.ConnectToDevice;

public class MeshnetConnectionToDeviceAttemptNotification : Event
{
    public MeshnetConnectionToDeviceAttemptNotification(DateTime connectionIntentTime)
    {
        ConnectionIntentTime = connectionIntentTime;
    }

    public DateTime ConnectionIntentTime { get; }
}

public class MeshnetConnectionToDeviceFailureNotification : Event
{
}

public class MeshnetConnectionToDeviceCancelNotification : Event
{
}

public class MeshnetConnectionToDeviceSuccessNotification : Event
{
}

public class MeshnetDisconnectToDeviceSuccessNotification : Event
{
    public MeshnetDisconnectToDeviceSuccessNotification()
    {
    }

    /// <summary>
    /// Sets ConnectionId to Guid.Empty explicitly. The parameterless constructor reaches the same
    /// state by default and also leaves TimeValue null.
    /// </summary>
    public MeshnetDisconnectToDeviceSuccessNotification(int? timeValue)
    {
        TimeValue = timeValue;
        ConnectionId = Guid.Empty;
    }

    public MeshnetDisconnectToDeviceSuccessNotification(Guid connectionId, int? timeValue)
    {
        ConnectionId = connectionId;
        TimeValue = timeValue;
    }

    public Guid ConnectionId { get; }

    public int? TimeValue { get; }
}

public class MeshnetDisconnectToDeviceFailureNotification : Event
{
}

public class MeshnetDisconnectToDeviceCancelNotification : Event
{
}
