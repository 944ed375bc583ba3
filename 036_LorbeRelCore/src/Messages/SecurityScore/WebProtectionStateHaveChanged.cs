/*
 * UI notification carrying the web protection feature state through MediatR.
 */
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.ThreatProtection;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace LorbeRel.Core.Messages.SecurityScore
{
    /// <summary>Represent Web Protection state changed</summary>
    public struct WebProtectionStateHaveChanged : IUiEvent, INotification
    {
        /// <summary>
        /// There is no constructor, so set this with an initializer; otherwise it holds the enum's
        /// default value.
        /// </summary>
        public ThreatProtectionFeatureState State { get; set; }
    }
}
