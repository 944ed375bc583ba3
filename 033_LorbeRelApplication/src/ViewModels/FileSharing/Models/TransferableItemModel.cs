/*
 * Models one transferred file or folder node in a session. It adds size, progress, status and
 * timing data to the tree base, plus a Children collection for nested items. FullPath, FileId,
 * Direction and the email and name parts are fixed by the constructor, and CreatedAt, Peer and
 * Device can be set only by an initializer. The progress fields stay writable for live updates.
 * TransferGroupHelper reads CreatedAt, Device, Direction and TransferStatus to choose a heading
 * group.
 */
using BrareVan.DalroFen.Entities.Sessions;
using LorbeRel.Application.Collections;
using LorbeRel.Application.ViewModels.Meshnet.Models;

namespace LorbeRel.Application.ViewModels.FileSharing.Models
{
    public class TransferableItemModel : ItemModelBase
    {
        private long _size;
        private long _transferred;
        private SessionNodeStatus _transferStatus;
        private SessionNodeProgressState _progressState;
        private TransferFinishStatus _errorStatus;
        private Guid _sessionId;
        /// <summary>
        /// Starts at the UTC time of construction, whereas CreatedAt has no default and stays
        /// DateTime.MinValue unless an initializer sets it.
        /// </summary>
        private DateTime _updated = DateTime.UtcNow;
        private readonly DateTime _createdAt;
        private readonly string _peer;
        private int _filesCount;
        private readonly MeshnetDeviceModel _device;

        /// <summary>
        /// Starts empty and is filled by callers; adding a child here does not set the child's
        /// Parent, which comes only from the child's constructor.
        /// </summary>
        public EnhancedObservableCollection<TransferableItemModel> Children { get; } = [];

        public TransferableItemModel(
            TransferableItemModel parent,
            Guid sessionId,
            string name,
            string fileId,
            string fullPath,
            ItemType itemType,
            InOut direction,
            string email,
            string melranexName)
        : base(parent, name, itemType)
        {
            FullPath = fullPath;
            FileId = fileId;
            SessionId = sessionId;
            Direction = direction;
            EmailPart = email;
            MelranexName = melranexName;
        }

        /// <summary>
        /// Size and Transferred are independent counters, and any progress ratio is whatever
        /// callers work out from them; 250 of 1000, for example, is a quarter.
        /// </summary>
        public long Size
        {
            get => _size;
            set
            {
                if (_size == value)
                {
                    return;
                }

                _size = value;
                NotifyOfPropertyChange(nameof(Size));
            }
        }

        public long Transferred
        {
            get => _transferred;
            set
            {
                if (_transferred == value)
                {
                    return;
                }

                _transferred = value;
                NotifyOfPropertyChange(nameof(Transferred));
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
                NotifyOfPropertyChange(nameof(TransferStatus));
            }
        }

        public SessionNodeProgressState ProgressState
        {
            get => _progressState;
            set
            {
                if (_progressState == value)
                {
                    return;
                }

                _progressState = value;
                NotifyOfPropertyChange(nameof(ProgressState));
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
                NotifyOfPropertyChange(nameof(ErrorStatus));
            }
        }

        /// <summary>
        /// The setter is private, so the session is fixed by the constructor; it notifies once
        /// unless the id passed in is Guid.Empty, which matches the default.
        /// </summary>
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
                NotifyOfPropertyChange(nameof(SessionId));
            }
        }

        public DateTime Updated
        {
            get => _updated;
            set
            {
                if (_updated == value)
                {
                    return;
                }

                _updated = value;
                NotifyOfPropertyChange(nameof(Updated));
            }
        }

        public string FullPath { get; }

        public string FileId { get; }

        public InOut Direction { get; }

        public string EmailPart { get; }

        public string MelranexName { get; }

        /// <summary>
        /// Can be set only in an object initializer; an item left at MinValue falls into the
        /// oldest-year bucket of TransferGroupHelper, keyed by its distance in years.
        /// </summary>
        public DateTime CreatedAt
        {
            get => _createdAt;
            init
            {
                if (_createdAt == value)
                {
                    return;
                }

                _createdAt = value;
                NotifyOfPropertyChange(nameof(CreatedAt));
            }
        }

        /// <summary>
        /// Required, so every construction must supply it; TransferGroupHelper uses it as the
        /// incoming-group key when Device is null.
        /// </summary>
        public required string Peer
        {
            get => _peer;
            init
            {
                // String == compares contents ordinally, so assigning an equal string does
                // nothing.
                if (_peer == value)
                {
                    return;
                }

                _peer = value;
                NotifyOfPropertyChange(nameof(Peer));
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
                NotifyOfPropertyChange(nameof(FilesCount));
            }
        }
        /// <summary>
        /// May be left unset; the grouping helper handles a null Device by falling back to Peer and
        /// by not treating the item as pending.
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
                NotifyOfPropertyChange(nameof(Device));
            }
        }
    }
}
