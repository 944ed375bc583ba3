/*
 * Gets or creates a GUID; the flag selects the connection one.
 */
using System;

namespace LorbeRel.Service.Contracts.Session;

public interface ISessionManager
{
    public Guid GetGuid(bool isConnection = false);
    public Guid CreateNewGuid(bool isConnection = false);
}
