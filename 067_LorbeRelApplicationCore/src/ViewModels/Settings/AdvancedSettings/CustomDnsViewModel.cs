/*
 * One numbered custom DNS entry: Key is its 1-based position in the list, Host is its text, and
 * IsValid records whether Host passed the IPv4 check when it was last set.
 */
using Caliburn.Micro;
using LorbeRel.Core.Extensions;
using System.Collections.Generic;

namespace LorbeRel.Application.Core.ViewModels.Settings.AdvancedSettings
{
    public sealed class CustomDnsViewModel : PropertyChangedBase
    {
        private int _key;
        private string _host;
        private bool _isValid;

        public static void RemoveDnsHostViewModel(IList<CustomDnsViewModel> viewModels, CustomDnsViewModel viewModelToRemove)
        {
            viewModels.Remove(viewModelToRemove);

            // Renumbers the remaining entries so keys stay contiguous from 1. For example,
            // removing the second of keys 1, 2, 3 leaves 1, 2.
            for (int j = 0; j < viewModels.Count; ++j)
            {
                viewModels[j].Key = j + 1;
            }
        }

        public CustomDnsViewModel(int key)
            : this(key, "0.0.0.0")
        {
        }

        public CustomDnsViewModel(int key, string host)
        {
            Key = key;
            Host = host;
            // The field is set directly because no binding listens yet during construction.
            _isValid = host.IsValidIPV4Address();
        }

        public bool IsValid
        {
            get => _isValid;
            private set => Set(ref _isValid, value);
        }

        public string Host
        {
            get => _host;
            private set => Set(ref _host, value);
        }

        public int Key
        {
            get => _key;
            set => Set(ref _key, value);
        }

        public void UpdateHost(string host)
        {
            Host = host;
            // Host can change only through this method, so IsValid is always recomputed from the
            // current host.
            IsValid = Host.IsValidIPV4Address();
        }
    }
}
