/*
 * A page of the security wizard, with its order, button labels, and busy, hidden and enabled
 * flags. It also has first-page and last-page markers that callers set and unset. Unlike
 * FeatureIsEnabled, feature availability is checked asynchronously.
 */
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.ViewModels.SecurityScore
{
    public interface IWizardPageViewModel
    {
        int Order { get; }

        string PrimaryButtonTextLabel { get; }

        string SecondaryButtonTextLabel { get; }

        bool FeatureIsEnabled { get; }

        bool IsFirstPage { get; }

        bool IsLastPage { get; }

        bool IsBusy { get; }

        bool IsHidden { get; }

        void UnsetAsFirstPage();

        void UnsetAsLastPage();

        void SetAsFirstPage();

        void SetAsLastPage();

        Task<bool> FeatureIsAvailable();

        Task Enable();
    }
}
