namespace Liberation.Vpn.VPN
{
    public enum LiberationVpnAnalyticsEventType
    {
        ConnectInvoked
    }
}
