/*
 * Holds one day's pair of durations, VPN time and OS time, as a bindable record for a chart. Each
 * setter stores the new value and raises a Caliburn.Micro property-change notification. A setter
 * skips the notification when the value is unchanged.
 */
using System;
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.Connection.Charts;

public class ProtectionUsageData : PropertyChangedBase
{
    private double _vpnTime;
    private double _osTime;
    private DateTime _day;

    public double VpnTime
    {
        get { return _vpnTime; }
        set
        {
            if (_vpnTime == value)
            {
                return;
            }

            _vpnTime = value;
            NotifyOfPropertyChange();
        }
    }

    public double OsTime
    {
        get { return _osTime; }
        set
        {
            if (_osTime == value)
            {
                return;
            }

            _osTime = value;
            NotifyOfPropertyChange();
        }
    }

    public DateTime Day
    {
        get
        {
            return _day;
        }

        set
        {
            if (_day.Equals(value))
            {
                return;
            }

            _day = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Formats the record as {day, vpn, os} using the current culture; the doubled braces in the
    /// interpolated string produce literal braces.
    /// </summary>
    public override string ToString() =>
        $"{{{Day.ToString()}, {_vpnTime.ToString()}, {_osTime.ToString()}}}";
}
