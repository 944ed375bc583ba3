/*
 * Outcome of a network configuration command: OK or an execution error.
 */
namespace BrareVan.LorbeRel.NetworkConfiguration.Results
{
    public enum ErrorCode
    {
        OK,
        CommandExecutionError
    }
}
