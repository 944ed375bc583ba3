/*
 * Carries the setup executable path for a restart forced by a mandatory update.
 */
namespace LorbeRel.Core.Messages.Updates
{
    public struct MandatoryUpdateRestartMessage
    {
        public MandatoryUpdateRestartMessage(string setupExe)
        {
            SetupExe = setupExe;
        }

        public string SetupExe { get; }
    }
}
