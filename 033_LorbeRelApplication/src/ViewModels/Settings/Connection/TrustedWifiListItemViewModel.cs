/*
 * List item for one trusted Wi-Fi SSID whose equality and hash code depend only on the SSID,
 * compared with case-sensitive ordinal string equality, so two items with the same SSID match in
 * collection lookups such as Remove.
 */
using System;
using Caliburn.Micro;

#nullable enable
namespace LorbeRel.Application.ViewModels.Settings.Connection
{
    public class TrustedWifiListItemViewModel : PropertyChangedBase, IEquatable<TrustedWifiListItemViewModel>
    {
        public TrustedWifiListItemViewModel(string ssid)
        {
            SSID = ssid;
        }

        public string SSID { get; }

        public bool Equals(TrustedWifiListItemViewModel? other)
        {
            return other is not null && other.SSID.Equals(SSID);
        }

        public override bool Equals(object? obj)
        {
            return Equals(obj as TrustedWifiListItemViewModel);
        }

        public override int GetHashCode()
        {
            return SSID.GetHashCode();
        }
    }
}
#nullable disable
