namespace LorbeRel.Service.RestartOnDemand
{
    /// <summary>
    /// Whether the app asked for the service to be restarted.
    /// </summary>
    public interface IServiceRestartOnDemand
    {
        void RequestRestart();

        bool ShouldRestart();
    }
}
