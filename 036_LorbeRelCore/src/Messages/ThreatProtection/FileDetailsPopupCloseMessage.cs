/*
 * Asks for the file details popup identified by Id to close.
 */
using System;

namespace LorbeRel.Core.Messages.ThreatProtection
{
    public struct FileDetailsPopupCloseMessage
    {
        public Guid Id { get; set; }
    }
}
