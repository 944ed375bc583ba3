namespace LorbeRel.Core.Interfaces.Startup
{
    /// <summary>
    /// Impleemnt this interface to execute any events use in the Execute method of the
    /// <see cref="IBeforeInitTask"></see>. Must inherit from <see cref="IAppEvent" />.
    /// </summary>
    public interface ISequentialAppEvent : IAppEvent
    {
        /// <summary>
        /// Weight sets the order in which these events run one after another.
        /// </summary>
        int Weight { get; }
    }
}
