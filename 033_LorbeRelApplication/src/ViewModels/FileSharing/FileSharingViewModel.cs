/*
 * Top-level file sharing screen that shows either an off view or the tab container, following
 * meshnet state events. It starts on the off view and exposes a navigation segment whose next
 * target is the active child.
 */
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using LorbeRel.Application.Extensions;
using CoreLibMessages = LorbeRel.Core.Messages;
using Messages = LorbeRel.Core.Models.Meshnet;
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Application.ViewModels.FileSharing
{
    public class FileSharingViewModel : Conductor<Screen>.Collection.OneActive,
        IUiEventHandler<CoreLibMessages.Meshnet.MeshnetStateEvent>,
        INavigatableSegment,
        IOverrideNextNavigatable
    {
        private readonly FileSharingOffViewModel _fileSharingOffViewModel;
        private readonly FileSharingTabContainerViewModel _fileSharingTabContainerViewModel;

        public FileSharingViewModel(FileSharingOffViewModel fileSharingOffViewModel,
            FileSharingTabContainerViewModel fileSharingTabContainerViewModel)
        {
            // Navigation identifies this screen by the fixed segment "container".
            Segment = new NavigationSegment("container".AsSpan());
            _fileSharingOffViewModel = fileSharingOffViewModel;
            _fileSharingTabContainerViewModel = fileSharingTabContainerViewModel;
            this.EnableActiveItemSynchronization<Screen>(null);
        }

        public NavigationSegment Segment { get; }

        public async Task Handle(CoreLibMessages.Meshnet.MeshnetStateEvent notification, CancellationToken ct)
        {
            // Only the On state shows the tabs; any other state shows the off view.
            if (notification.State == MeshnetState.On)
            {
                await ActivateItemAsync(_fileSharingTabContainerViewModel, ct);
            }
            else
            {
                await ActivateItemAsync(_fileSharingOffViewModel, ct);
            }
        }

        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // The off view is the default only when no child has been activated yet, such as by a
            // state event handled earlier. The base initializer is not called here.
            ActiveItem ??= _fileSharingOffViewModel;
            return Task.CompletedTask;
        }

        public object GetNext()
        {
            // The next navigation target is the child that is currently shown.
            return ActiveItem;
        }
    }
}
