using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection
{
    /// <summary>
    /// Closes the file details popup of the given file record id.
    /// </summary>
    public sealed class FileDetailsPopupClose : IUiEvent, INotification
    {
        public System.Guid Id { get; init; }
    }
}
