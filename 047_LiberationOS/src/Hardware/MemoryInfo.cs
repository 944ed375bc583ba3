namespace Liberation.OS.Hardware
{
    /// <summary>
    /// One reading of the machine's memory: sizes in megabytes, brand and module type of the first
    /// memory module.
    /// </summary>
    public struct MemoryInfo
    {
        public int AvailablePhysicalMB { get; set; }
        public int TotalPhysicalMB { get; set; }
        public string Brand { get; set; }
        public string Type { get; set; }
    }
}
