/*
 * One day's bar in the protection usage chart. It holds VPN, Meshnet and unused minutes and
 * exposes their sums for display. Changing any part also notifies Total, and changing VPN or
 * Meshnet also notifies Connected, so bindings to the sums refresh.
 */
using System;
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.DashboardOld.VPN
{
    public class ProtectionUsageData : PropertyChangedBase
    {
        private double _vpn;
        private double _meshnet;
        private double _noUsage;
        private DateTime _day;

        public double VPN
        {
            get => _vpn;
            set
            {
                if (_vpn == value) 
                {
                    return;
                }

                // Set already assigns the value and raises VPN's own notification; the extra
                // notifications cover the derived Total and Connected values.
                if (Set(ref _vpn, value))
                {
                    NotifyOfPropertyChange(nameof(Total));
                    NotifyOfPropertyChange(nameof(Connected));
                }

                NotifyOfPropertyChange(nameof(VPN));
            }
        }
        
        public double Meshnet
        {
            get => _meshnet;
            set
            {
                if (_meshnet == value) 
                {
                    return;
                }

                if (Set(ref _meshnet, value))
                {
                    NotifyOfPropertyChange(nameof(Total));
                    NotifyOfPropertyChange(nameof(Connected));
                }

                NotifyOfPropertyChange(nameof(Meshnet));
            }
        }
        
        public double NoUsage
        {
            get => _noUsage;
            set
            {
                if (_noUsage == value)
                {
                    return;
                }

                // NoUsage is not part of Connected, so only Total is refreshed.
                if (Set(ref _noUsage, value))
                {
                    NotifyOfPropertyChange(nameof(Total));
                }

                NotifyOfPropertyChange(nameof(NoUsage));
            }
        }
        
        public DateTime Day
        {
            get => _day;
            set
            {
                if (Equals(_day, value))
                {
                    return;
                }

                _day = value;
                NotifyOfPropertyChange(nameof(Day));
            }
        }

        /// <summary>
        /// Example: VPN 30, Meshnet 0 and NoUsage 90 give a Total of 120 and a Connected value of
        /// 30.
        /// </summary>
        public double Total => VPN + Meshnet + NoUsage;
        
        public double Connected => VPN + Meshnet;
        
        public override string ToString()
        {
            // Formats as {Day, VPN, NoUsage Total} for logging; Meshnet is left out.
            return $"{{{Day}, {VPN}, {NoUsage} {Total}}}";
        }
    }
}
