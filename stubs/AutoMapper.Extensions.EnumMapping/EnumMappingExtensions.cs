// Stand-in for the AutoMapper.Extensions.EnumMapping package (not served by NuGet):
// ConvertUsingEnumMapping makes an enum-to-enum map convert each member by value (the default) or,
// after MapByName, by member name; MapValue sets one source member's destination explicitly.
using System;
using System.Collections.Generic;

namespace AutoMapper.Extensions.EnumMapping
{
    public interface IEnumConfigurationExpression<TSource, TDestination>
    {
        IEnumConfigurationExpression<TSource, TDestination> MapByName(bool ignoreCase = false);

        IEnumConfigurationExpression<TSource, TDestination> MapByValue();

        IEnumConfigurationExpression<TSource, TDestination> MapValue(TSource source, TDestination destination);
    }

    internal sealed class EnumConfigurationExpression<TSource, TDestination> : IEnumConfigurationExpression<TSource, TDestination>
    {
        private bool _byName;
        private bool _ignoreCase;
        private readonly Dictionary<TSource, TDestination> _values = new();

        public IEnumConfigurationExpression<TSource, TDestination> MapByName(bool ignoreCase = false)
        {
            _byName = true;
            _ignoreCase = ignoreCase;
            return this;
        }

        public IEnumConfigurationExpression<TSource, TDestination> MapByValue()
        {
            _byName = false;
            return this;
        }

        public IEnumConfigurationExpression<TSource, TDestination> MapValue(TSource source, TDestination destination)
        {
            _values[source] = destination;
            return this;
        }

        public TDestination Map(TSource source) => _values.TryGetValue(source, out var destination)
            ? destination
            : _byName
            ? (TDestination)Enum.Parse(typeof(TDestination), source!.ToString()!, _ignoreCase)
            : (TDestination)Enum.ToObject(typeof(TDestination), Convert.ToInt64(source));
    }

    public static class EnumMappingExpressionExtensions
    {
        public static IMappingExpression<TSource, TDestination> ConvertUsingEnumMapping<TSource, TDestination>(
            this IMappingExpression<TSource, TDestination> mappingExpression,
            Action<IEnumConfigurationExpression<TSource, TDestination>>? options = null)
        {
            var configuration = new EnumConfigurationExpression<TSource, TDestination>();
            options?.Invoke(configuration);
            mappingExpression.ConvertUsing((source, _) => configuration.Map(source));
            return mappingExpression;
        }
    }
}
