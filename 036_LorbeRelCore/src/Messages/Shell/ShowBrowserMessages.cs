namespace LorbeRel.Core.Messages.Shell
{
    /// <summary>
    /// Shows URL in a browser.
    /// </summary>
    public sealed class ShowLostPasswordInBrowser : ShowBrowserMessage
    {
        /// <summary>
        /// Constructs show url in browser message.
        /// </summary>
        public ShowLostPasswordInBrowser() : base("https://ucp.vpnservice.example/lost-password/")
        {
        }
    }

    /// <summary>
    /// Shows URL in a browser.
    /// </summary>
    public sealed class ShowPlayStoreAppInBrowser : ShowBrowserMessage
    {
        /// <summary>
        /// Constructs show url in browser message.
        /// </summary>
        public ShowPlayStoreAppInBrowser() : base("https://go.onelink.me/app/a6582c1f")
        {
        }
    }

    /// <summary>
    /// Shows URL in a browser.
    /// </summary>
    public sealed class ShowAppStoreAppInBrowser : ShowBrowserMessage
    {
        /// <summary>
        /// Constructs show url in browser message.
        /// </summary>
        public ShowAppStoreAppInBrowser() : base("https://go.onelink.me/app/9245482c")
        {
        }
    }

    /// <summary>
    /// Shows URL in a browser.
    /// </summary>
    public sealed class ShowUcpInBrowserMessageWithMapUtm : ShowBrowserMessage
    {
        /// <summary>
        /// Constructs show url in browser message.
        /// </summary>
        public ShowUcpInBrowserMessageWithMapUtm() : base(
            "https://ucp.vpnservice.example/login?utm_source=win_app&utm_medium=app&utm_campaign=map&utm_term=expired_activate")
        {
        }
    }

    /// <summary>
    /// Shows URL in a browser.
    /// </summary>
    public sealed class ShowPrivacyPolicyInBrowser : ShowBrowserMessage
    {
        /// <summary>
        /// Constructs show url in browser message.
        /// </summary>
        public ShowPrivacyPolicyInBrowser() : base("https://vpnservice.example/privacy-policy/")
        {
        }
    }

    /// <summary>
    /// Shows URL in a browser.
    /// </summary>
    public sealed class ShowTermsOfServiceInBrowser : ShowBrowserMessage
    {
        /// <summary>
        /// Constructs show url in browser message.
        /// </summary>
        public ShowTermsOfServiceInBrowser() : base("https://vpnservice.example/terms-of-service/")
        {
        }
    }

    /// <summary>
    /// Shows URL in a browser.
    /// </summary>
    public sealed class ShowUcpInBrowserMessage : ShowBrowserMessage
    {
        /// <summary>
        /// Constructs show url in browser message.
        /// </summary>
        public ShowUcpInBrowserMessage() : base("https://ucp.vpnservice.example/login/")
        {
        }
    }

    /// <summary>
    /// Shows URL in a browser.
    /// </summary>
    public sealed class ShowP2PTrafficArticleMessage : ShowBrowserMessage
    {
        /// <summary>
        /// Constructs show url in browser message.
        /// </summary>
        public ShowP2PTrafficArticleMessage() : base("https://support.vpnservice.example/hc/en-us/articles/206939499-Peer-to-Peer-traffic")
        {
        }
    }

    /// <summary>
    /// Shows URL in a browser.
    /// </summary>
    public sealed class ShowHelpCenterMessage : ShowBrowserMessage
    {
        /// <summary>
        /// Constructs show url in browser message.
        /// </summary>
        public ShowHelpCenterMessage() : base("https://support.vpnservice.example/")
        {
        }
    }

    /// <summary>
    /// Shows URL in a browser.
    /// </summary>
    public sealed class ShowCyberSecArticleMessage : ShowBrowserMessage
    {
        /// <summary>
        /// Constructs show url in browser message.
        /// </summary>
        public ShowCyberSecArticleMessage() : base("https://vpnservice.example/special/cybersec/")
        {
        }
    }

    /// <summary>
    /// Shows URL in a browser.
    /// </summary>
    public sealed class ShowUcpInBrowserMessageWithProfileUtm : ShowBrowserMessage
    {
        /// <summary>
        /// Constructs show url in browser message.
        /// </summary>
        public ShowUcpInBrowserMessageWithProfileUtm() : base(
            "https://ucp.vpnservice.example/login?utm_source=win_app&utm_medium=app&utm_campaign=profile&utm_term=expired_activate")
        {
        }
    }

    /// <summary>
    /// Shows URL in a browser.
    /// </summary>
    public sealed class ShowSupportPageInBrowserMessage : ShowBrowserMessage
    {
        /// <summary>
        /// Constructs show url in browser message.
        /// </summary>
        public ShowSupportPageInBrowserMessage() : base("https://vpnservice.example/contact-us/")
        {
        }
    }

    /// <summary>
    /// Shows URL in a browser.
    /// </summary>
    public sealed class ShowOrderPageInBrowserMessage : ShowBrowserMessage
    {
        /// <summary>
        /// Constructs show order page in browser message.
        /// </summary>
        /// <param name="orderPageUrl">Generated order page link.</param>
        public ShowOrderPageInBrowserMessage(string orderPageUrl) : base(orderPageUrl)
        {
        }
    }
}
