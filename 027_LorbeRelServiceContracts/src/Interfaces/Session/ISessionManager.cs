using System;
using LorbeRel.Core.Models.Session;

namespace LorbeRel.Service.Contracts.Interfaces.Session
{
    /// <summary>
    /// Hands out session and connection identifiers used to correlate events.
    /// </summary>
    public interface ISessionManager
    {
        /// <summary>
        /// To get session identification Guid.
        /// </summary>
        Guid GetGuid(bool isConnection = false);

        /// <summary>
        /// To get session identification Guid. Creates new session identification.
        /// </summary>
        [Obsolete("Use ResetGuids query to generate session guid")]
        Guid CreateNewGuid(bool isConnection = false);

        SessionValues GetFullSession();

        /// <summary>
        /// By default only the connection id is renewed; the connection flow id is kept unless
        /// asked.
        /// </summary>
        SessionValues ResetGuids(bool resetConnectionId = true, bool resetConnectionFlowId = false);
    }
}
