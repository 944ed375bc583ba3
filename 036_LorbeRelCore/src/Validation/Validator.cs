/*
 * Holds a fixed set of rules: the constructor copies the given array, and Rules returns that same
 * list, typed as read-only.
 */
using System.Collections.Generic;
using System.Linq;

namespace LorbeRel.Core.Validation;

public class Validator
{
    private readonly List<ValidationRule> _validationRules;

    public Validator(params ValidationRule[] validationRules)
    {
        _validationRules = validationRules.ToList();
    }

    public IReadOnlyList<ValidationRule> Rules()
    {
        return _validationRules;
    }
}
