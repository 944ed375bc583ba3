/*
 * Detaches a handler for one named property from an INotifyPropertyChanged instance through
 * PropertyChangedEventManager. When the instance is null, it returns without touching the manager.
 */
using System;
using System.ComponentModel;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Models;

/// <summary>
/// Extensions to unsubscribe from change notifications.
/// </summary>
internal static class UpdateNotificationsForInstance
{
    public static void RemovePropertyChangedHandler<TInstance>(this TInstance instance, EventHandler<PropertyChangedEventArgs> handler, string propertyName) where TInstance : INotifyPropertyChanged
    {
        if (instance == null)
        {
            return;
        }

        PropertyChangedEventManager.RemoveHandler(instance, handler, propertyName);
    }
}
