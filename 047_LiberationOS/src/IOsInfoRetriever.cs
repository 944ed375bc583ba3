namespace Liberation.OS
{
    /// <summary>
    /// Reads identifying facts about the running OS.
    /// </summary>
    public interface IOsInfoRetriever
    {
        /// <summary>
        /// False when the machine GUID cannot be read.
        /// </summary>
        bool TryGetMachineGuid(out string machineGuid);
    }
}
