/*
 * Abstract rule that holds the name of the property it checks, with Validate returning a Result.
 */
using System;
using System.Linq.Expressions;
using LorbeRel.Resources.Properties;
using LorbeRel.Core.Models.Functional;

namespace LorbeRel.Core.Validation;

public abstract class ValidationRule
{
    public string Property { get; }

    protected ValidationRule(string property)
    {
        Property = property;
    }

    public abstract Result Validate();

    /// <summary>
    /// Accepts only a lambda whose body is a member access and returns that member's name; any
    /// other body throws ArgumentException with a localised message.
    /// </summary>
    protected static string GetPropertyName<T>(Expression<Func<T>> propertyLambda)
    {
        if (propertyLambda.Body is not MemberExpression member)
        {
            throw new ArgumentException(Translations.PropertyExpressionIsInvalid);
        }

        return member.Member.Name;
    }
}
