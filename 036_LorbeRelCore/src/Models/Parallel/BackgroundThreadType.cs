/*
 * Lists background thread kinds, with Worker as 0 and the default.
 */
namespace LorbeRel.Core.Models.Parallel
{
    public enum BackgroundThreadType
    {
        Worker,

        MessageQueue,

        Analytics,

        Startup
    }
}
