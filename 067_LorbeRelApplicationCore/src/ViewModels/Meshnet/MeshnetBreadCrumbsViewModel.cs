/*
 * Breadcrumb host for the meshnet screens that starts with the meshnet view model as its active
 * crumb and raises change notification whenever the active crumb is replaced.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Melranex.UI.Controls.Controls.Navigation;
using LorbeRel.Shared;
using Translations = LorbeRel.Resources.Properties.Translations;

namespace LorbeRel.Application.Core.ViewModels.Meshnet
{
    public class MeshnetBreadCrumbsViewModel : Screen, IBreadcrumbHost
    {
        private IBreadcrumb _activeCrumb;
        private readonly TaskCompletionSource _breadcrumbsIsReady = new TaskCompletionSource();

        public MeshnetBreadCrumbsViewModel(MeshnetViewModel meshnetViewModel)
        {
            ActiveCrumb = meshnetViewModel;
        }

        public IBreadcrumb ActiveCrumb
        {
            get => _activeCrumb;
            set => Set(ref _activeCrumb, value);
        }

        public event EventHandler<IBreadcrumb> NavigationRequested;

        public void SetReady()
        {
            // TaskCompletionSource.SetResult throws if the task has already completed, so SetReady
            // may be called only once per instance.
            _breadcrumbsIsReady.SetResult();
        }
    }
}
