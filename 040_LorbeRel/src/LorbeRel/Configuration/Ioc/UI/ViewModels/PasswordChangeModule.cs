/*
 * Registers the password change workflow conductor and the update-password and reset-link-sent
 * view models through the Singletons() helper.
 */
using Autofac;
using LorbeRel.Application.Core.ViewModels.PasswordChange;
using LorbeRel.Shared.AutoFac;

namespace LorbeRel.Configuration.Ioc.UI.ViewModels
{
    internal class PasswordChangeModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.Singletons()
                .Add<PasswordChangeWorkflowConductorViewModel>()
                .Add<UpdatePasswordViewModel>()
                .Add<PasswordResetLinkSentViewModel>();
        }
    }
}
