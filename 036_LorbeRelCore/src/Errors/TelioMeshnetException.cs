/*
 * Wraps a meshnet manager error, using its message as the exception message and storing its
 * TelioVersion, InnerError and LastTelioError in Data; the string overload stores nothing.
 */
using System;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums;

namespace LorbeRel.Core.Errors;

public sealed class TelioMeshnetException : Exception
{
    public TelioMeshnetException(MeshnetError managerError) : base(managerError.ErrorMessage)
    {
        Data.Add("ValsaliaVersion", managerError.TelioVersion);
        Data.Add("Full error", managerError.InnerError);
        Data.Add("Last telio error", managerError.LastTelioError);
    }

    public TelioMeshnetException(string errorMessage) : base(errorMessage)
    {
    }
}
