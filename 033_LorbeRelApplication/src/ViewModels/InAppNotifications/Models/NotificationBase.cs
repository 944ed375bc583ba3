/*
 * Bindable base for the notification view models, built on Caliburn.Micro's PropertyChangedBase.
 * Each property setter compares the new value with the stored one and calls NotifyOfPropertyChange
 * only on a real change, so reassigning the same value, as derived constructors do, causes no
 * redundant UI updates. The constructor stores the notification data first, so derived
 * constructors can read NotificationData.
 */
using System;
using System.ComponentModel;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Models.InAppNotifications;

namespace LorbeRel.Application.ViewModels.InAppNotifications.Models;

public class NotificationBase : Caliburn.Micro.PropertyChangedBase
{
    private Guid _id;
    private Guid _transferId;
    private InAppNotificationData _notificationData;
    private InAppNotificationState _state;
    private bool _isNotificationShown;
    private DateTime _creationTime;

    public NotificationBase(InAppNotificationData notificationData)
    {
        NotificationData = notificationData;
    }

    /// <summary>
    /// Browsable(false) hides the property from property-grid style designers; it does not affect
    /// binding.
    /// </summary>
    [Browsable(false)]
    public Guid Id
    {
        get => _id;
        set
        {
            if (_id == value)
            {
                return;
            }

            _id = value;
            NotifyOfPropertyChange(nameof(Id));
        }
    }

    [Browsable(false)]
    public Guid TransferId
    {
        get => _transferId;
        set
        {
            if (_transferId == value)
            {
                return;
            }

            _transferId = value;
            NotifyOfPropertyChange(nameof(TransferId));
        }
    }

    [Browsable(false)]
    public InAppNotificationData NotificationData
    {
        get => _notificationData;
        set
        {
            // Uses object.Equals, so the comparison follows whatever equality the data type
            // defines.
            if (Equals(_notificationData, value))
            {
                return;
            }

            _notificationData = value;
            NotifyOfPropertyChange(nameof(NotificationData));
        }
    }

    public InAppNotificationState State
    {
        get => _state;
        set
        {
            if (_state == value)
            {
                return;
            }

            _state = value;
            NotifyOfPropertyChange(nameof(State));
        }
    }

    public bool IsNotificationShown
    {
        get => _isNotificationShown;
        set
        {
            if (_isNotificationShown == value)
            {
                return;
            }

            _isNotificationShown = value;
            NotifyOfPropertyChange(nameof(IsNotificationShown));
        }
    }

    [Browsable(false)]
    public DateTime CreationTime
    {
        get => _creationTime;
        set
        {
            // DateTime.Equals compares ticks only, so a value that differs only in Kind, local
            // versus UTC, is treated as unchanged.
            if (DateTime.Equals(_creationTime, value))
            {
                return;
            }

            _creationTime = value;
            NotifyOfPropertyChange(nameof(CreationTime));
        }
    }
}
