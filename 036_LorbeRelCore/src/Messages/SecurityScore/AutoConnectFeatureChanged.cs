/*
 * Immutable UI notification carrying the auto-connect flags, published through MediatR as an
 * INotification.
 */
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.SecurityScore
{
    /// <summary>Represent auto-connect feature changed</summary>
    public readonly struct AutoConnectFeatureChanged : IUiEvent, INotification
    {
        /// <summary>
        /// Enabled and Blocked are set independently; nothing here stops both from being true.
        /// </summary>
        public AutoConnectFeatureChanged(bool enabled, bool blocked)
        {
            Enabled = enabled;
            Blocked = blocked;
        }

        public bool Enabled { get; }

        public bool Blocked { get; }
    }
}
