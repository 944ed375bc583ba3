/*
 * Picks the WPF data template for a list item: a CountryCard gets ExpandableTemplate or
 * NonExpandableTemplate depending on its IsExpandable flag, and any other item falls back to the
 * base selector.
 */
using LorbeRel.Application.ViewModels.LeapOnboarding.Steps.Models;
using System.Windows;
using System.Windows.Controls;


namespace LorbeRel.Application.ViewModels.LeapOnboarding.Steps;

public class CountriesTemplateSelector : DataTemplateSelector
{
    public DataTemplate? NonExpandableTemplate { get; set; }
    public DataTemplate? ExpandableTemplate { get; set; }

    public override DataTemplate? SelectTemplate(object item, DependencyObject container)
    {
        if (item is not CountryCard country)
        {
            return base.SelectTemplate(item, container);
        }

        if (!country.IsExpandable)
        {
            return NonExpandableTemplate;
        }

        return ExpandableTemplate;
    }
}
