/*
 * Holds one in-memory flag: once RequestRestart sets it, ShouldRestart reports true, and nothing
 * here clears it.
 */
namespace LorbeRel.Service.RestartOnDemand
{
    public class ServiceRestartOnDemand : IServiceRestartOnDemand
    {
        private bool _shouldRestart;

        public void RequestRestart()
        {
            _shouldRestart = true;
        }

        public bool ShouldRestart()
        {
            return _shouldRestart;
        }
    }
}
