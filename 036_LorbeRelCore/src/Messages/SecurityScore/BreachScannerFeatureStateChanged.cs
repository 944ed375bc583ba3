/*
 * Immutable MediatR notification telling the UI whether the breach scanner is on.
 */
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.SecurityScore
{
    /// <summary>Represent breach scanner feature changed</summary>
    public readonly struct BreachScannerFeatureStateChanged : IUiEvent, INotification
    {
        /// <summary>
        /// A default-constructed instance has Enabled false, the same as passing false.
        /// </summary>
        public BreachScannerFeatureStateChanged(bool enabled)
        {
            Enabled = enabled;
        }

        public bool Enabled { get; }
    }
}
