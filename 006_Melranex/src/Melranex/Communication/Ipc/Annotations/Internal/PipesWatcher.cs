/*
 * Compares a known list of pipe channel names with a current one and reports, as two arrays, the
 * names that appeared and those that vanished.
 */
using System.Linq;

namespace Melranex.Communication.Ipc.Annotations.Internal
{
    public static class PipesWatcher
    {
        /// <summary>
        /// Channel names added and removed between a known list and a current one.
        /// </summary>
        public class ChannelsDifference
        {
            public string[] Added { get; }
            public string[] Removed { get; }
            public bool IsEmpty => Added.Length == 0 && Removed.Length == 0;

            private ChannelsDifference(string[] added, string[] removed)
            {
                Added = added;
                Removed = removed;
            }

            /// <summary>
            /// Except uses ordinal, case-sensitive string equality and drops duplicates, so known
            /// {a, b} and current {b, c, c} give Added {c} and Removed {a}.
            /// </summary>
            public static ChannelsDifference Compute(string[] known, string[] current) =>
                new ChannelsDifference(current.Except(known).ToArray(), known.Except(current).ToArray());
        }
    }
}
