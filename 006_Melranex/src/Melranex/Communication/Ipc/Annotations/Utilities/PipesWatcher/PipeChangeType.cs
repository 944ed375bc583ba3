/*
 * Kinds of change to a list of pipes: a pipe was added or removed.
 */
namespace Melranex.Communication.Ipc.Annotations.Utilities.PipesWatcher
{
    public enum PipeChangeType
    {
        Added,
        Removed
    }
}
