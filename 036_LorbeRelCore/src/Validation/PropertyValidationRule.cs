/*
 * Base for rules that read one property through a selector expression and judge its value in
 * ValidateProperty; the same selector names the rule through GetPropertyName.
 */
using System;
using System.Linq.Expressions;
using LorbeRel.Core.Models.Functional;

namespace LorbeRel.Core.Validation;

public abstract class PropertyValidationRule<TProperty> : ValidationRule
{
    private readonly Expression<Func<TProperty>> _propertySelector;
    private readonly string _message;

    protected PropertyValidationRule(Expression<Func<TProperty>> propertySelector, string message)
        : base(GetPropertyName(propertySelector))
    {
        _propertySelector = propertySelector;
        _message = message;
    }

    protected abstract bool ValidateProperty(TProperty propertyValue);

    public override Result Validate()
    {
        // The selector is compiled on every Validate call, so each run reads the property's
        // current value.
        var func = _propertySelector.Compile();
        var value = func();

        return !ValidateProperty(value) ? Result.Fail(_message) : Result.Ok();
    }
}
