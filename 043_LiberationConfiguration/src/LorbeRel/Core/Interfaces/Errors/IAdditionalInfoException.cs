/*
 * Exposes a string-keyed dictionary of extra details attached to an exception.
 */
using System.Collections.Generic;

namespace LorbeRel.Core.Interfaces.Errors;

public interface IAdditionalInfoException
{
    Dictionary<string, object> AdditionalContent { get; }
}
