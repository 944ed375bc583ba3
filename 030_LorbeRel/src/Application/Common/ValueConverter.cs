/*
 * Adapts WPF's untyped IValueConverter to typed hooks. Convert and ConvertBack check the incoming
 * value's type, call the subclass hook, and turn a mismatched type or a null result into
 * DependencyProperty.UnsetValue.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace LorbeRel.Application.Common
{
    [Obsolete]
    public abstract class ValueConverter<T, V> : IValueConverter
    {
        protected abstract V CoreConvert(T value, Type targetType, object parameter, CultureInfo culture);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value also fails the is-check, so null input returns UnsetValue without
            // reaching the hook.
            if (!(value is T)) return DependencyProperty.UnsetValue;

            V result = CoreConvert((T)value, targetType, parameter, culture);
            return result == null ? DependencyProperty.UnsetValue : result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is V)) return DependencyProperty.UnsetValue;

            T result = CoreConvertBack((V)value, targetType, parameter, culture);
            return result == null ? DependencyProperty.UnsetValue : result;
        }

        /// <summary>
        /// A subclass that does not override this makes ConvertBack throw NotImplementedException.
        /// </summary>
        protected virtual T CoreConvertBack(V value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
