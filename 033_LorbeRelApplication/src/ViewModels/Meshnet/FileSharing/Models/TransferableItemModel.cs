/*
 * Node of the transfer tree that carries the state of one transfer. That state covers the session
 * it belongs to, the file id and path, the direction, progress, status and error result, plus
 * session-level details such as peer, creation time, file count and device. As in the base class,
 * every property raises a change notification only on a real change, and identity values are fixed
 * by the constructor or by init setters. The three action methods each publish a UI interaction
 * event and then an event that acts on the item they are given, all through the shared event
 * facade.
 */
using System;
using Caliburn.Micro;
using BrareVan.DalroFen.Entities.Sessions;
using LorbeRel.Application.ViewModels.FileSharing.Models;
using LorbeRel.Application.ViewModels.Meshnet.FileSharing.FileSharingTransfers.UiEvents;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using LorbeRel.Core.Interfaces;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.Meshnet.FileSharing.Models;

public class TransferableItemModel : ItemModelBase
{
    /// <summary>
    /// May be null, in which case each action method does nothing.
    /// </summary>
    private readonly IEventFacade _eventFacade;
    private double _downloadedPercent;
    private SessionNodeStatus _transferStatus;
    private TransferFinishStatus _errorStatus;
    private Guid _sessionId;
    private bool _isTransferSessionModel;
    private readonly DateTime _createdAt;
    private readonly string _peer;
    private int _filesCount;
    private readonly MeshnetDeviceModel _device;
    /// <summary>
    /// Initialised to the construction time in UTC, before any caller sets it.
    /// </summary>
    private DateTime _updated = DateTime.UtcNow;

    public TransferableItemModel(
        TransferableItemModel parent,
        Guid sessionId,
        string name,
        string fileId,
        string fullPath,
        ItemType itemType,
        IEventFacade eventFacade,
        InOut direction,
        string email,
        string melranexName) : base(parent, name, itemType)
    {
        FullPath = fullPath;
        FileId = fileId;
        SessionId = sessionId;
        _eventFacade = eventFacade;
        Direction = direction;
        EmailPart = email;
        MelranexName = melranexName;
    }

    /// <summary>
    /// Kept separately from ItemModelBase.Parent. The constructor sets a node's parent but does not
    /// add the node to that parent's Children.
    /// </summary>
    public BindableCollection<TransferableItemModel> Children { get; } = new();

    public double DownloadedPercent
    {
        get => _downloadedPercent;
        set
        {
            // Uses an exact floating-point comparison, so any change in progress, however small,
            // raises a notification.
            if (_downloadedPercent == value)
            {
                return;
            }

            _downloadedPercent = value;
            NotifyOfPropertyChange();
        }
    }

    public SessionNodeStatus TransferStatus
    {
        get => _transferStatus;
        set
        {
            if (_transferStatus == value)
            {
                return;
            }

            _transferStatus = value;
            NotifyOfPropertyChange();
        }
    }

    public TransferFinishStatus ErrorStatus
    {
        get => _errorStatus;
        set
        {
            if (_errorStatus == value)
            {
                return;
            }

            _errorStatus = value;
            NotifyOfPropertyChange();
        }
    }

    public Guid SessionId
    {
        get => _sessionId;
        private set
        {
            if (_sessionId == value)
            {
                return;
            }

            _sessionId = value;
            NotifyOfPropertyChange();
        }
    }

    public DateTime Updated
    {
        get => _updated;
        set
        {
            if (DateTime.Equals(_updated, value))
            {
                return;
            }

            _updated = value;
            NotifyOfPropertyChange();
        }
    }

    public string FullPath { get; }
    public string FileId { get; }
    public InOut Direction { get; }

    public bool IsTransferSessionModel
    {
        get => _isTransferSessionModel;
        set
        {
            if (_isTransferSessionModel == value)
            {
                return;
            }

            _isTransferSessionModel = value;
            NotifyOfPropertyChange();
        }
    }

    public string EmailPart { get; }
    public string MelranexName { get; }

    /// <summary>
    /// An init setter, so the guard and the notification can run only during object initialisation.
    /// The value is fixed afterwards.
    /// </summary>
    public DateTime CreatedAt
    {
        get => _createdAt;
        init
        {
            if (DateTime.Equals(_createdAt, value))
            {
                return;
            }

            _createdAt = value;
            NotifyOfPropertyChange();
        }
    }

    public string Peer
    {
        get => _peer;
        init
        {
            if (string.Equals(_peer, value, StringComparison.Ordinal))
            {
                return;
            }

            _peer = value;
            NotifyOfPropertyChange();
        }
    }

    public int FilesCount
    {
        get => _filesCount;
        set
        {
            if (_filesCount == value)
            {
                return;
            }

            _filesCount = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Compared with ==, which is reference equality unless MeshnetDeviceModel defines its own
    /// operator.
    /// </summary>
    public MeshnetDeviceModel Device
    {
        get => _device;
        init
        {
            if (_device == value)
            {
                return;
            }

            _device = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Acts on the item passed in, not on this node, using that item's SessionId and FileId. The
    /// location request is sent through PublishAsync after the click event.
    /// </summary>
    public void OpenFileLocation(TransferableItemModel item)
    {
        _eventFacade?
            .Publish(new ItemOpenFileLocationClicked())
            .SafeIgnore();

        _eventFacade?.PublishAsync(new OpenFileLocationEvent(item.SessionId, item.FileId));
    }

    /// <summary>
    /// Publishes the click event first, then a DeleteTreeItemEvent carrying the given item. The
    /// removal itself is left to whatever handles that event.
    /// </summary>
    public void ClearTransferHistory(TransferableItemModel item)
    {
        _eventFacade?
            .Publish(new ItemClearFromListClicked())
            .SafeIgnore();

        _eventFacade?.Publish(new DeleteTreeItemEvent(item));
    }

    /// <summary>
    /// Follows the same order as ClearTransferHistory, but with a CancelTreeItemTransferEvent
    /// carrying the given item.
    /// </summary>
    public void CancelTransfer(TransferableItemModel item)
    {
        _eventFacade?
            .Publish(new ItemCancelTransferClicked())
            .SafeIgnore();

        _eventFacade?.Publish(new CancelTreeItemTransferEvent(item));
    }
}
