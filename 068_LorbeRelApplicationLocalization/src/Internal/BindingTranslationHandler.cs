using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace LorbeRel.Application.Localization.Internal;

/// <summary>
/// The binding translation handler.
/// </summary>
internal class BindingTranslationHandler(IProvideValueTarget target) : TranslationHandlerBase
{
    /// <summary>
    /// The dependency object.
    /// </summary>
    private readonly DependencyObject _dependencyObject = (DependencyObject)target.TargetObject;

    /// <summary>
    /// The dependency property.
    /// </summary>
    private readonly DependencyProperty _dependencyProperty = (DependencyProperty)target.TargetProperty;

    /// <summary>
    /// Invoked whenever a language changed occurs.
    /// </summary>
    protected override void OnLanguageChanged()
    {
        // LanguageChanged is raised on whichever thread set the language. Invoke runs the refresh
        // on the object's own thread and blocks the caller until it finishes.
        if (!_dependencyObject.Dispatcher.CheckAccess())
        {
            _dependencyObject.Dispatcher.Invoke(RefreshBinding);
        }
        else
        {
            RefreshBinding();
        }
    }

    /// <summary>
    /// The refresh binding.
    /// </summary>
    private void RefreshBinding()
    {
        // UpdateTarget runs the converter again, so the translation uses the new culture. If the
        // binding has been cleared, no expression exists and nothing happens.
        BindingOperations.GetBindingExpression(_dependencyObject, _dependencyProperty)?.UpdateTarget();
    }
}
