namespace UpdaterWindowsService.Diagnostics
{
    /// <summary>
    /// The user's consent to diagnostics.
    /// </summary>
    public interface IDiagnosticsState
    {
        bool DiagnosticsEnabled { get; }

        void UpdateDiagnosticsConsent(bool isEnabled);
    }
}
