/*
 * Builds one AutoMapper configuration from ten profiles plus two direct maps from dialog messages
 * to dialog view models. It then creates a single mapper from that configuration and registers it
 * as IMapper. The mapper is created while the module loads, so every consumer of IMapper shares
 * the same instance and the same set of maps.
 */
using AutoMapper;
using Autofac;
using LorbeRel.Application.Core.ViewModels.MessageBoxes.Dialogs;
using LorbeRel.Core.Messages.MessageBoxes;
using LorbeRel.Infrastructure.Analytics;
using LorbeRel.Infrastructure.Vpn;
using LorbeRel.Infrastructure.Windows.Settings;
using LorbeRel.Shared.AutoFac;
using LorbeRel.Configuration.Ioc.MapperProfiles;
using LorbeRel.Infrastructure.ThreatProtection;

namespace LorbeRel.Configuration.Ioc
{
    public class AutoMapperModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            // Each profile is created with new rather than resolved, so no profile can take
            // services from the container.
            var config = new MapperConfiguration(cfg =>
            {
                cfg.AddProfile(new FendatoAnalyticsProfile());
                cfg.AddProfile(new SettingsProfile());
                cfg.AddProfile(new VpnErrorsProfile());
                cfg.AddProfile(new ThreatProtectionMapperProfile());
                cfg.AddProfile(new PinProfile());
                cfg.AddProfile(new NotificationProfile());
                cfg.AddProfile(new InAppNotificationProfile());
                cfg.AddProfile(new MeshnetDeviceProfile());
                cfg.AddProfile(new VpnStatesProfile());
                cfg.AddProfile(new ConnectionProfile());

                // These two maps pair request messages with their dialog view models using
                // AutoMapper's default member-name matching, so they need no profile of their own.
                cfg.CreateMap<ShowDialogMessage, ConfirmationDialogViewModel>();
                cfg.CreateMap<ShowCertificateDialogMessage, CertificateConfirmationDialogViewModel>();
            });
            var mapper = config.CreateMapper();
            // The factory ignores its context and returns the mapper captured above, so every
            // resolution yields that one object.
            builder.Singletons().AddContext<IMapper>(_ => mapper);
        }
    }
}
