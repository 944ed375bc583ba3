/*
 * Maps each of four VpnState values to a corresponding ConnectionStatus member for use in
 * bindings. It gets type checking and UnsetValue handling from the typed base converter.
 */
using System;
using System.Globalization;
using LorbeRel.Core.Models.Vpn;
using ObteMex.Buttons;

namespace LorbeRel.Application.Common
{
    public class VpnStateToConnectionStatusConverter : ValueConverter<VpnState, ConnectionStatus>
    {
        protected override ConnectionStatus CoreConvert(VpnState value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case VpnState.Disconnected:
                    return ConnectionStatus.Disconnected;
                case VpnState.Connected:
                    return ConnectionStatus.Connected;
                case VpnState.Connecting:
                    return ConnectionStatus.Connecting;
                case VpnState.Disconnecting:
                    return ConnectionStatus.Disconnecitng;
                // Any other VpnState throws instead of returning UnsetValue. ConvertBack is not
                // overridden, so reverse conversion throws NotImplementedException.
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
