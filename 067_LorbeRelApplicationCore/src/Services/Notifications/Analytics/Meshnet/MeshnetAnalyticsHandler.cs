/*
 * Turns Meshnet screen, toggle, link and Magic DNS notifications into analytics calls. The class
 * implements IEventHandler for nine notification types, so a dispatcher can route each
 * notification to the matching Handle overload. Every overload wraps one call on the shared
 * IBridaLiaAnalytics instance in a lambda, passes it to BaseAnalyticsHandler.Handle and awaits the
 * result. The base class is built with a delegate that queries the feature toggle config for
 * Meshnet events.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Meshnet;
using LorbeRel.Core.Models.Notifications.Meshnet.OnBoarding;

namespace LorbeRel.Application.Core.Services.Notifications.Analytics.Meshnet
{
    /// <summary>
    /// The onboarding screens and the main Meshnet screen are reported as screen views. The on/off
    /// toggle is reported as switch clicks, the learn-more link as a hyperlink click and Magic DNS
    /// failures as errors.
    /// </summary>
    public class MeshnetAnalyticsHandler : BaseAnalyticsHandler, 
        IEventHandler<MeshnetOnBoardingWelcomeViewShown>,
        IEventHandler<MeshnetOnBoardingConnectDevicesViewShown>,
        IEventHandler<MeshnetOnBoardingAccessDevicesViewShown>,
        IEventHandler<MeshnetOnBoardingRouteTrafficViewShown>,
        IEventHandler<MeshnetScreenShown>,
        IEventHandler<MeshnetTurnOnClicked>,
        IEventHandler<MeshnetTurnOffClicked>,
        IEventHandler<MagicDnsFailed>,
        IEventHandler<MeshnetLearMoreClicked>
    {
        /// <summary>
        /// Analytics client shared by every Handle overload; it is set once in the constructor and
        /// never reassigned.
        /// </summary>
        private readonly IBridaLiaAnalytics _bridaLiaAnalytics;

        /// <summary>
        /// The lambda defers the toggle lookup: MeshnetEventsEnabled is awaited only when the base
        /// class invokes the delegate with a token c, not during construction.
        /// </summary>
        public MeshnetAnalyticsHandler(IBridaLiaAnalytics bridaLiaAnalytics,
            IFendatoEventToggleConfig fendatoEventToggleConfig) : base(
            async c => await fendatoEventToggleConfig.MeshnetEventsEnabled(c))
        {
            _bridaLiaAnalytics = bridaLiaAnalytics;
        }

        public async Task Handle(MeshnetOnBoardingWelcomeViewShown notification,
            CancellationToken cancellationToken)
        {
            // Only the event type matters here; the notification's content is not read. The screen
            // identifier goes in the second argument, with an empty first argument and a null
            // third, the same shape the other screen-view handlers use.
            await base.Handle(
                ()=>
                {
                    _bridaLiaAnalytics.TabOrScreenShown(string.Empty,
                        "welcome_to_private_network", null);                    
                }, default);
        }

        public async Task Handle(MeshnetOnBoardingConnectDevicesViewShown notification,
            CancellationToken cancellationToken)
        {
            await base.Handle(
                ()=>
                {
                    _bridaLiaAnalytics.TabOrScreenShown(string.Empty,
                        "connect_devices_into_a_secure_network", null);                    
                }, default);
        }

        public async Task Handle(MeshnetOnBoardingAccessDevicesViewShown notification,
            CancellationToken cancellationToken)
        {
            await base.Handle(
                ()=>
                {
                    _bridaLiaAnalytics.TabOrScreenShown(string.Empty,
                        "access_devices_in_two_simple_ways", null);                    
                }, default);
        }

        public async Task Handle(MeshnetOnBoardingRouteTrafficViewShown notification,
            CancellationToken cancellationToken)
        {
            await base.Handle(
                ()=>
                {
                    _bridaLiaAnalytics.TabOrScreenShown(string.Empty,
                        "route_traffic_through_another_device", null);                    
                }, default);
        }

        public async Task Handle(MeshnetScreenShown notification,
            CancellationToken cancellationToken)
        {
            await base.Handle(
                ()=>
                {
                    // This identifier reappears as the first argument of the switch and hyperlink
                    // events below.
                    _bridaLiaAnalytics.TabOrScreenShown(string.Empty,
                        "meshnet_screen", null);                    
                }, default);
        }

        public async Task Handle(MeshnetTurnOnClicked notification,
            CancellationToken cancellationToken)
        {
            await base.Handle(
                ()=>
                {
                    // Turning on and turning off make the same call and differ only in the second
                    // argument: "on" here and "off" in the next handler.
                    _bridaLiaAnalytics.SwitchClicked(
                        "meshnet_screen",
                        "on", null);                    
                }, default);
        }

        public async Task Handle(MeshnetTurnOffClicked notification,
            CancellationToken cancellationToken)
        {
            await base.Handle(
                ()=>
                {
                    _bridaLiaAnalytics.SwitchClicked(
                        "meshnet_screen",
                        "off", null);                    
                }, default);
        }

        public async Task Handle(MagicDnsFailed notification,
            CancellationToken cancellationToken)
        {
            await base.Handle(
                ()=>
                {
                    // This is the only handler that reads its notification. String concatenation
                    // with a null ResultError yields the prefix alone rather than throwing.
                    _bridaLiaAnalytics.LogError(
                        "Magic dns failed with: " + notification.ResultError,
                        -1);                    
                }, default);
        }

        public async Task Handle(MeshnetLearMoreClicked notification,
            CancellationToken cancellationToken)
        {
            await base.Handle(
                ()=>
                {
                    // Reported against "meshnet_screen", with "learn_more" as the link identifier
                    // and null for the third argument.
                    _bridaLiaAnalytics.HyperlinkClicked(
                        "meshnet_screen",
                        "learn_more",
                        null);                    
                }, default);
        }
    }
}
