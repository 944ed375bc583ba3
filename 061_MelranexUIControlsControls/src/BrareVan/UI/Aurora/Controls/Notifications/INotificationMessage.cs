using System;

namespace BrareVan.UI.Aurora.Controls.Notifications;

/// <summary>
/// A notice shown in a named notification area: its content (a view model), how long it stays
/// (ExpirationTime before it is shown, GracePeriod once shown) and the callbacks for its life.
/// </summary>
public interface INotificationMessage
{
    string? Id { get; }

    object Content { get; }

    TimeSpan? ExpirationTime { get; }

    TimeSpan? GracePeriod { get; }

    string AreaName { get; }

    bool IsClosable { get; }

    Action? OnClick { get; }

    Action? OnClose { get; }

    Action? OnShown { get; }

    Action? OnCloseClick { get; }
}
