namespace LorbeRel.Application.Core.ViewModels.Settings.Connection
{
    using Caliburn.Micro;
    using LorbeRel.Core.Common;
    using System.Text.RegularExpressions;

    /// <summary>
    /// View model for DNS hosts.
    /// </summary>
    public sealed class DnsViewModel : PropertyChangedBase
    {
        private string _host;
        private bool _isValid;
        private bool _isEnabled;
        private bool _isSaved;

        /// <summary>
        /// Initializes a new instance of the <see cref="DnsViewModel"/> class.
        /// </summary>
        /// <param name="host">DNS host ip address.</param>
        /// <param name="enabled">Determines whether private DNS is enabled.</param>
        /// <param name="saved">Determines whether DNS host is saved.</param>
        public DnsViewModel(string host, bool enabled, bool saved)
        {
            Host = host;
            IsEnabled = enabled;
            IsSaved = saved;
            // Validity is computed once at construction and again only through UpdateHost; Host
            // has no public setter.
            CheckValidation(host);
        }

        /// <summary>
        /// Gets a value indicating whether DNS host is saved.
        /// </summary>
        public bool IsSaved
        {
            get => _isSaved;
            private set => Set(ref _isSaved, value);
        }

        /// <summary>
        /// Gets a value indicating whether private DNS is enabled.
        /// </summary>
        public bool IsEnabled
        {
            get => _isEnabled;
            private set => Set(ref _isEnabled, value);
        }

        /// <summary>
        /// Gets a value indicating whether DNS host is valid.
        /// </summary>
        public bool IsValid
        {
            get => _isValid;
            private set => Set(ref _isValid, value);
        }

        /// <summary>
        /// Gets an IP address of DNS host.
        /// </summary>
        public string Host
        {
            get => _host;
            private set => Set(ref _host, value);
        }

        /// <summary>
        /// Gets regex validation pattern for IP4 address.
        /// </summary>
        public string Ip4ValidationPattern => Consts.Ip4RegexPattern;

        /// <summary>
        /// Update DNS host value.
        /// </summary>
        /// <param name="host">New host.</param>
        public void UpdateHost(string host)
        {
            Host = host;
            CheckValidation(host);
        }

        private void CheckValidation(string host)
        {
            // An empty host never reaches the save list as long as the pattern does not match an
            // empty string; Regex.IsMatch throws on null.
            IsValid = Regex.IsMatch(host, Consts.Ip4RegexPattern);
        }
    }
}
