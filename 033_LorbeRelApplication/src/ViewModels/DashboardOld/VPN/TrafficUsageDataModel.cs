/*
 * Pairs a day with a number of minutes. SimpleChartViewModel builds one per day and target and
 * copies TimeInMinutes into the matching chart bar.
 */
using System;
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.DashboardOld.VPN
{
    public class TrafficUsageDataModel : PropertyChangedBase
    {
        private double _timeInMinutes;
        private DateTime _day;

        public double TimeInMinutes
        {
            get => _timeInMinutes;
            set
            {
                if (_timeInMinutes == value)
                {
                    return;
                }

                _timeInMinutes = value;
                // The call without arguments reports the name of the calling property.
                NotifyOfPropertyChange();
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
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// Both values are assigned through the properties, so each goes through the
        /// change-notification setter.
        /// </summary>
        public TrafficUsageDataModel(double timeInMinutes, in DateTime day)
        {
            TimeInMinutes = timeInMinutes;
            Day = day;
        }


        public override string ToString()
        {
            return $"{{{Day}, {TimeInMinutes}}}";
        }
    }
}
