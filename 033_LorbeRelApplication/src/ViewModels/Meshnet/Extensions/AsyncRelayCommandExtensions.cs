/*
 * Lets an async command re-check whether it can run whenever any property along a chain such as x
 * => x.A.B changes on an observable object. Observe turns the lambda into an ordered list of
 * property names, then Subscribe walks the live object graph along it, attaching a PropertyChanged
 * handler at each level. When a link in the chain is replaced, its handler unsubscribes the old
 * sub-chain and subscribes the new one, so the watched path follows the current objects. All
 * handlers are recorded per command in a weakly keyed table, which is what Unsubscribe later
 * searches to detach them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using CommunityToolkit.Mvvm.Input;

namespace LorbeRel.Application.ViewModels.Meshnet.Extensions;

internal static class AsyncRelayCommandExtensions
{
    /// <summary>
    /// Returns the same command so calls can be chained; an invalid expression throws before any
    /// handler is attached.
    /// </summary>
    public static IAsyncRelayCommand Observe<ObservedType, PropertyType>(this IAsyncRelayCommand command,
        ObservedType observedObject,
        Expression<Func<ObservedType, PropertyType>> propertyExpression)
        where ObservedType : INotifyPropertyChanged
    {
        var path = GetPropertyPath(propertyExpression);
        Subscribe(command, observedObject, path);
        return command;
    }

    /// <summary>
    /// For x =&gt; x.A.B the loop first meets B (owner x.A), then A (owner x), and stops at the
    /// parameter x; reversing the collected list gives [A, B].
    /// </summary>
    private static List<string> GetPropertyPath<ObservedType, PropertyType>(Expression<Func<ObservedType, PropertyType>> propertyExpression)
    {
        if (propertyExpression.Body is not MemberExpression body)
        {
            throw new ArgumentException($"Invalid expression '{propertyExpression}', expression should return a property.");
        }

        var path = new List<string>();

        while (body != null)
        {
            if (body.Member.MemberType != MemberTypes.Property)
            {
                throw new ArgumentException($"Member '{body.Member.Name}' is not a property.");
            }
                
            if (body.Expression is MethodCallExpression)
            {
                throw new ArgumentException($"Invalid expression '{propertyExpression}', expression should not include method calls.");
            }

            // At the root the owner is the lambda parameter itself, so every property in the
            // chain, including the first, must sit on an INotifyPropertyChanged type.
            var type = body.Expression.Type;

            if (!typeof(INotifyPropertyChanged).IsAssignableFrom(type))
            {
                throw new ArgumentException($"Property '{body.Member.Name}' in type '{type}' is not observable.");
            }
                
            path.Add(body.Member.Name);
            // Becomes null once the owner is the parameter rather than another member access,
            // which ends the loop.
            body = body.Expression as MemberExpression;
        }

        path.Reverse();
        return path;
    }

    /// <summary>
    /// Keyed weakly by command, so this table does not keep a command alive and its subscriptions
    /// go with it.
    /// </summary>
    private static readonly ConditionalWeakTable<IAsyncRelayCommand, List<Subscription>> _subscriptionsTable = new();

    private static void Subscribe(IAsyncRelayCommand command, INotifyPropertyChanged obj, List<string> paths)
    {
        var subscriptions = _subscriptionsTable.GetOrCreateValue(command);
        INotifyPropertyChanged current = obj;
        var depth = 0;
            
        foreach (var path in paths)
        {
            // For the path [A, B], the handler on the root (watching A) gets [B], and the handler
            // on A's value (watching B) gets an empty list.
            var remainingPaths = paths.Skip(++depth).ToList();
            var propertyInfo = GetPropertyInfo(current, path);
            var nextValue = GetPropertyValue(current, propertyInfo) as INotifyPropertyChanged;

            PropertyChangedEventHandler handler = (s, e) =>
            {
                // Only a notification whose name exactly matches this segment passes this check.
                if (e.PropertyName != path)
                {
                    return;
                }

                var replacementValue = GetPropertyValue(s, propertyInfo) as INotifyPropertyChanged;
                // nextValue is captured by this closure, so it tracks the child currently
                // subscribed below this level and is updated after each swap.
                if (!Equals(nextValue, replacementValue))
                {
                    if (nextValue != null)
                    {
                        Unsubscribe(command, nextValue, remainingPaths);
                    }
                    if (replacementValue != null)
                    {
                        Subscribe(command, replacementValue, remainingPaths);
                    }

                    nextValue = replacementValue;
                }

                // Raised for every matching notification, even when the child object is unchanged.
                command.NotifyCanExecuteChanged();
            };
            current.PropertyChanged += handler;
            subscriptions.Add(new Subscription(current, handler));

            current = nextValue;
            // Deeper levels are skipped while a link is null; the handler just attached
            // resubscribes them once that property gets a value.
            if (current == null)
            {
                return;
            }
        }
    }

    private static void Unsubscribe(IAsyncRelayCommand command, INotifyPropertyChanged obj, List<string> paths)
    {
        if (_subscriptionsTable.TryGetValue(command, out var subscriptions))
        {
            // Detaches every handler this command holds on that object, whichever path segment it
            // was registered for.
            var removable = subscriptions.Where(s => Equals(s.Object, obj)).ToList();
            foreach (var toRemove in removable)
            {
                toRemove.Object.PropertyChanged -= toRemove.Handler;
                subscriptions.Remove(toRemove);
            }
        }

        // Walks down the remaining segments through the current values and detaches those levels
        // as well.
        if (paths.Count > 0)
        {
            var propertyInfo = GetPropertyInfo(obj, paths[0]);
            if (GetPropertyValue(obj, propertyInfo) is INotifyPropertyChanged nextValue)
            {
                Unsubscribe(command, nextValue, paths.Skip(1).ToList());
            }
        }
    }

    private static PropertyInfo GetPropertyInfo(object obj, string propertyName)
    {
        // Looks up the property on the runtime type of the object, public instance members only.
        return obj.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
    }

    private static object? GetPropertyValue(object obj, PropertyInfo propertyInfo)
    {
        return propertyInfo.GetValue(obj);
    }

    record Subscription(INotifyPropertyChanged Object, PropertyChangedEventHandler Handler);
}
