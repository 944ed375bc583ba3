namespace Liberation.Vpn.ValsaLia.Management {
  /// <summary>
  /// The valsalia state.
  /// </summary>
  public enum ValsaLiaState {
    /// <summary>
    /// The connected.
    /// </summary>
    Connected = 0,

    /// <summary>
    /// The connection with service failed.
    /// </summary>
    ConnectionWithServiceFailed = 1,

    /// <summary>
    /// The disconnect initialized.
    /// </summary>
    DisconnectInitialized = 2
  }
}
