/*
 * Declares session access: GetSession and GetValues read, while ResetValues can reset the
 * connection and connection flow ids and returns the resulting values.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Session;

namespace LorbeRel.Core.Interfaces.Session;

public interface ISessionManagerClient
{
    [Obsolete("Use ResetValues query to generate session guid")]
    Task<Guid> GenerateGuid(bool isConnection = false);
    Task<Guid> GetSession(bool isConnection = false);
    Task<SessionValues> ResetValues(bool resetConnectionId = false, bool resetConnectionFlowId = false);
    Task<SessionValues> GetValues();
}
