namespace LorbeRel.DiagnosticsTool.Ioc.Properties
{
    /// <summary>
    /// The tool's settings; DiagnosticsModule reads them when it loads.
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// Host of the help desk that takes the diagnostics tickets.
        /// </summary>
        public static string HelpDeskBaseUrl { get; set; } = "https://support.vpn-service.example";
    }
}
