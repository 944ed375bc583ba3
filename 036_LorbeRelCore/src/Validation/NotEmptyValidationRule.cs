/*
 * Rule that fails on null, empty or whitespace-only strings such as "  ", and passes anything
 * else.
 */
using System;
using System.Linq.Expressions;

namespace LorbeRel.Core.Validation;

public class NotEmptyValidationRule : PropertyValidationRule<string>
{
    public NotEmptyValidationRule(Expression<Func<string>> propertySelector, string message) : base(propertySelector, message)
    { }

    protected override bool ValidateProperty(string propertyValue)
    {
        return !string.IsNullOrWhiteSpace(propertyValue);
    }
}
