/*
 * Bindable model for one dark web breach, seeded from a DarkWebMonitorBreach. Every setter returns
 * early when the value is unchanged; otherwise it stores the value and raises a change
 * notification named after the calling property.
 */
using System;
using Caliburn.Micro;
using LorbeRel.Application.Extensions.EventFacade;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Models.DarkWebMonitor;
using LorbeRel.Core.Models.Notifications.DarkWebMonitor;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.DarkWebMonitor.Models
{
    public class Breach : PropertyChangedBase
    {
        private int _sourceId;
        private int _subscriptionId;
        private string _name;
        private string _description;
        private bool _acknowledged;

        private string[] _compromisedData;

        /// <summary>
        /// Fields are written directly, so construction raises no change notifications.
        /// CompromisedData keeps the same array reference as the source breach, so edits to that
        /// array's elements show up in both.
        /// </summary>
        public Breach(DarkWebMonitorBreach breach)
        {
            _sourceId = breach.SourceID;
            _subscriptionId = breach.SubscriptionID;
            _name = breach.Name;
            _description = breach.Description;
            _acknowledged = breach.Acknowledged;
            _compromisedData = breach.CompromisedData;
        }

        public int SourceID
        {
            get => _sourceId;
            set
            {
                // Skipping equal values stops bindings from being notified when nothing changed.
                if (_sourceId == value)
                {
                    return;
                }

                _sourceId = value;
                NotifyOfPropertyChange();
            }
        }

        public int SubscriptionID
        {
            get => _subscriptionId;
            set
            {
                if (_subscriptionId == value)
                {
                    return;
                }

                _subscriptionId = value;
                NotifyOfPropertyChange();
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                // The comparison is ordinal and case-sensitive, and two nulls count as equal, so
                // setting null over null raises nothing.
                if (string.Equals(_name, value, StringComparison.Ordinal))
                {
                    return;
                }

                _name = value;
                NotifyOfPropertyChange();
            }
        }

        public string Description
        {
            get => _description;
            set
            {
                if (string.Equals(_description, value, StringComparison.Ordinal))
                {
                    return;
                }

                _description = value;
                NotifyOfPropertyChange();
            }
        }

        public bool Acknowledged
        {
            get => _acknowledged;
            set
            {
                if (_acknowledged == value)
                {
                    return;
                }

                _acknowledged = value;
                NotifyOfPropertyChange();
            }
        }

        public string[] CompromisedData
        {
            get => _compromisedData;
            set
            {
                // Equals on arrays compares references. A new array with identical contents still
                // counts as a change and raises a notification, while changing elements in place
                // raises none.
                if (Equals(_compromisedData, value))
                {
                    return;
                }

                _compromisedData = value;
                NotifyOfPropertyChange();
            }
        }
    }
}
