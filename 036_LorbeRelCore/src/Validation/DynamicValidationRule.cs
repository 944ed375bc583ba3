/*
 * Validation rule whose check is any supplied predicate, named after the property a selector
 * picks; Validate fails with the stored message when the predicate returns false.
 */
using System;
using System.Linq.Expressions;
using LorbeRel.Resources.Properties;
using LorbeRel.Core.Models.Functional;

namespace LorbeRel.Core.Validation;

public class DynamicValidationRule : ValidationRule
{
    private readonly Func<bool> _predicate;
    private readonly string _message;

    public DynamicValidationRule(Expression<Func<object>> propertySelector, Func<bool> predicate, string message)
        : base(GetSelectorPropertyName(propertySelector))
    {
        _predicate = predicate;
        _message = message;
    }

    public override Result Validate()
    {
        return !_predicate() ? Result.Fail(_message) : Result.Ok();
    }

    private static string GetSelectorPropertyName(Expression<Func<object>> propertySelector)
    {
        // Value-type properties arrive boxed inside a Convert node; any other body goes to
        // GetPropertyName, which throws unless it is a member access.
        if (propertySelector.Body is UnaryExpression { NodeType: ExpressionType.Convert, Operand: MemberExpression member })
            return member.Member.Name;
        return GetPropertyName(propertySelector);
    }
}
