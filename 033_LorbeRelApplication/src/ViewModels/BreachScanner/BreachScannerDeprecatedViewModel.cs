using System;
using Melranex.UI.Controls.Controls.Navigation;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.ViewModels.Deprecation;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Updates;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.BreachScanner;

/// <summary>
/// Notice shown in place of the breach scanner once the feature is retired, with the update action
/// of the base page; it is also a breadcrumb under the breach scanner title.
/// </summary>
public class BreachScannerDeprecatedViewModel : BaseFeatureDeprecatedViewModel, IBreadcrumb
{
    private IBreadcrumb? _parentCrumb;

    public BreachScannerDeprecatedViewModel(
        IAppUpdateChecker appUpdateChecker,
        IEventFacade eventFacade,
        ITranslationProvider translationProvider)
        : base(appUpdateChecker, eventFacade, translationProvider)
    {
    }

    public IBreadcrumb? ParentCrumb
    {
        get => _parentCrumb;
        set
        {
            if (Equals(_parentCrumb, value))
            {
                return;
            }

            _parentCrumb = value;
            NotifyOfPropertyChange(nameof(ParentCrumb));
        }
    }

    public string Title => TranslationKeys.DarkWebMonitorTitle.GetValue();

    protected override string InitialSubHeaderText => TranslationKeys.DeprecatedDarkWebMonitorSubheader.GetValue();

    protected override void HandleLanguageChanged(object? sender, EventArgs e)
    {
        SubHeaderText = TranslationKeys.DeprecatedDarkWebMonitorSubheader.GetValue();
        NotifyOfPropertyChange(nameof(Title));
    }
}
