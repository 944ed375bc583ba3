/*
 * UI notification carrying the file protection feature state through MediatR.
 */
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.ThreatProtection;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace LorbeRel.Core.Messages.SecurityScore
{
    /// <summary>Represent file protection state changed</summary>
    public struct FileProtectionStateHaveChanged : IUiEvent, INotification
    {
        /// <summary>
        /// There is no constructor, so senders set this with an initializer; an unset instance
        /// holds the enum's default value.
        /// </summary>
        public ThreatProtectionFeatureState State { get; set; }
    }
}
