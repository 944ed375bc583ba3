using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Errors;

/// <summary>
/// Provides additional info that will be attached to errors
/// </summary>
public interface IMandatoryAdditionalInfoProvider
{
    /// <summary>
    /// The returned entries are attached to every reported error.
    /// </summary>
    Task<Dictionary<string, object>> GetAdditionalInfo();
}
