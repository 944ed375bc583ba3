namespace LorbeRel.Application.UIServices.Resiliency
{
    using System.Threading.Tasks;
    using LorbeRel.Resources;

    /// <summary>
    /// Starts or restarts the background service from the application.
    /// </summary>
    public interface IServiceControlManager
    {
        /// <summary>
        /// Try to restart the service
        /// </summary>
        /// <returns>if a restart was successful</returns>
        Task<bool> TryRestart();

        /// <summary>
        /// Try to start the service
        /// </summary>
        /// <returns>if the start was successful</returns>
        Task<bool> TryStart();
    }
}
