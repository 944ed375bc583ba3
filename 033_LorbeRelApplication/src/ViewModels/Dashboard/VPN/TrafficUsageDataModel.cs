/*
 * One chart data point pairing a day with a time in minutes. Both properties notify bound views
 * when changed, with the property name supplied by the caller-member-name form of
 * NotifyOfPropertyChange.
 */
using System;
using System.Runtime.CompilerServices;
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.Dashboard.VPN
{
    public class TrafficUsageDataModel : PropertyChangedBase
    {
        public double TimeInMinutes
        {
            get;
            set
            {
                if (field == value)
                {
                    return;
                }

                field = value;
                NotifyOfPropertyChange();
            }
        }

        public DateTime Day
        {
            get;
            set
            {
                if (DateTime.Equals(field, value))
                {
                    return;
                }

                field = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// Assigns through the setters, so values equal to the defaults raise no notification.
        /// </summary>
        public TrafficUsageDataModel(double timeInMinutes, in DateTime day)
        {
            TimeInMinutes = timeInMinutes;
            Day = day;
        }
    }
}
