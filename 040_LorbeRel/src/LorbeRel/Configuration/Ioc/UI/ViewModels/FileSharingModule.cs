/*
 * Registers the file-sharing view models with Autofac, each by its concrete type only and none
 * against an interface.
 */
using Autofac;
using LorbeRel.Application.ViewModels.FileSharing;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Configuration.Ioc.UI.ViewModels;

internal class FileSharingModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // All seven entries pass true for the first two flags. FileSharingContainerViewModel is
        // the only one whose third flag is also true.
        builder.Singletons()
            .Add<FileSharingContainerViewModel>(null, true, true, true)
            .Add<FileSharingOffViewModel>(null, true, true, false)
            .Add<FileSharingHistoryViewModel>(null, true, true, false)
            .Add<FileSharingNewTransferViewModel>(null, true, true, false)
            .Add<FileSharingTabContainerViewModel>(null, true, true, false)
            .Add<FileSharingReviewViewModel>(null, true, true, false)
            .Add<FileSharingViewModel>(null, true, true, false);
    }
}
