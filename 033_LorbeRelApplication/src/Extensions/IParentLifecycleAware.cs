namespace LorbeRel.Application.Extensions
{
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Represents object that is lifecycle aware though another object.
    /// Imitates an interface offered by Caliburn.Micro for a multiple inheritance scenario.
    /// </summary>
    public interface IParentLifecycleAware
    {
        /// <summary>
        /// Called when the owning object is activated, standing in for its own activation.
        /// </summary>
        Task OnParentActivateAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Called when the owning object is deactivated, mirroring the activation hook.
        /// </summary>
        Task OnParentDeactivateAsync(CancellationToken cancellationToken);
    }
}
