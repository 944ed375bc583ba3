/*
 * Asks for the update file at UpdateFilePath to be installed.
 */
namespace LorbeRel.Core.Messages.Updates
{
    public struct InstallUpdateMessage
    {
        public InstallUpdateMessage(string updateFilePath)
        {
            UpdateFilePath = updateFilePath;
        }

        public string UpdateFilePath { get; }
    }
}
