namespace Liberation.OS
{
    /// <summary>
    /// Reads the OS facts from the registry through OSInfo.
    /// </summary>
    public class OsInfoRetriever : IOsInfoRetriever
    {
        public bool TryGetMachineGuid(out string machineGuid)
        {
            machineGuid = OSInfo.GetMachineGUID();
            return !string.IsNullOrWhiteSpace(machineGuid);
        }
    }
}
