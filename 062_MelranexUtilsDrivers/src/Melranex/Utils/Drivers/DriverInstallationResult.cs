namespace Melranex.Utils.Drivers
{
    /// <summary>
    /// Outcome of one pnputil run: the exit code as the tool returned it, and whether it was zero.
    /// </summary>
    public class DriverInstallationResult
    {
        public DriverInstallationResult(uint exitCode)
        {
            ExitCode = exitCode;
        }

        public uint ExitCode { get; }

        public bool Success => ExitCode == 0;
    }
}
