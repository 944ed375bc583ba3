/*
 * Validates a string property chosen by an expression; the selector and message go to the base
 * rule, and ValidateProperty accepts only non-empty text that IsValidEmail accepts.
 */
using System;
using System.Linq.Expressions;
using LorbeRel.Shared;

namespace LorbeRel.Core.Validation;

public class EmailValidationRule : PropertyValidationRule<string>
{
    public EmailValidationRule(Expression<Func<string>> propertySelector, string message) : base(propertySelector, message)
    { }

    protected override bool ValidateProperty(string propertyValue)
    {
        // Null or empty text is not a valid address.
        return !string.IsNullOrEmpty(propertyValue) && propertyValue.IsValidEmail();
    }
}
