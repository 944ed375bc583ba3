/*
 * Declares a registry of allowed types: types are registered with AddValidType and then checked as
 * types, instances or type names.
 */
using System;

namespace LorbeRel.Infrastructure.EventSourcing.Validation
{
    public interface IEventValidator
    {
        void AddValidType<T>();

        Type ValidateType(Type typeToValidate);

        Type GetObjectValidatedType(object instance);

        /// <summary>
        /// The nullable return lets a name with no match come back as null.
        /// </summary>
        Type? ValidatedNamedType(string typeName);
    }
}
