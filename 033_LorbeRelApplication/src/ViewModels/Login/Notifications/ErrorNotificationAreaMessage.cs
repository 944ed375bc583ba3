/*
 * Plain data object that implements INotificationMessage for an error notification, holding its
 * id, content, optional expiry and grace period, target area and callbacks. It is closable by
 * default.
 */
using System;
using BrareVan.UI.Aurora.Controls.Notifications;

namespace LorbeRel.Application.ViewModels.Login.Notifications;

public class ErrorNotificationAreaMessage : INotificationMessage
{
    public string Id { get; set; } = null!;
    public object Content { get; set; } = null!;
    public TimeSpan? ExpirationTime { get; set; }
    public TimeSpan? GracePeriod { get; set; }
    public string AreaName { get; set; } = string.Empty;
    public bool IsClosable { get; set; } = true;
    public Action? OnClick { get; set; }
    public Action? OnClose { get; set; }
    public Action? OnShown { get; set; }
    public Action? OnCloseClick { get; set; }
}
