/*
 * Extension methods that change a BindableCollection in place. One swaps all of its contents for a
 * new sequence, the other substitutes a single matching item. Both log an
 * OperationCanceledException raised while doing so instead of rethrowing it.
 */
using System;
using System.Collections.Generic;
using Caliburn.Micro;
using LorbeRel.Logging;
using ILog = LorbeRel.Logging.Abstractions.ILog;

namespace LorbeRel.Application.Core.Extensions
{
    public static class BindableCollectionExtensions
    {
        private static readonly ILog Log = LogProvider.GetCurrentClassLogger();

        /// <summary>
        /// Clears and then refills while holding a lock on the collection itself, so other code
        /// that locks the same instance cannot see the half-cleared state. An empty sequence leaves
        /// the collection empty.
        /// </summary>
        public static void Update<T>(this BindableCollection<T> source, IEnumerable<T> collection)
        {
            try
            {
                lock (source)
                {
                    source.Clear();
                    source.AddRange(collection);
                }
            }
            catch (OperationCanceledException e)
            {
                Log.Error("Timeout error while updating BindableCollection {typeName}", e, source.GetType().Name);
            }
        }

        public static void Replace<T>(this BindableCollection<T> source, T itemToReplace, T itemToReplaceWith)
        {
            try
            {
                // Only the first match found by IndexOf is replaced, and an absent item (-1)
                // leaves the collection unchanged.
                int index = source.IndexOf(itemToReplace);

                if (index != -1)
                {
                    source[index] = itemToReplaceWith;
                }
            }
            catch (OperationCanceledException e)
            {
                Log.Error("Timeout error while replacing BindableCollection {typeName}", e, source.GetType().Name);
            }
        }
    }
}
