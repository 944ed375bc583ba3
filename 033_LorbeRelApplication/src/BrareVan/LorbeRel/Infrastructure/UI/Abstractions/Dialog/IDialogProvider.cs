/*
 * Opens dialogs: message boxes with or without a checkbox, a Window view paired with a
 * Caliburn.Micro Screen view model whose IDialog result is returned, and a custom FrameworkElement
 * view driven by DialogProperties that yields a confirmation result.
 */
using System.Threading.Tasks;
using System.Windows;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using Caliburn.Micro;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;

public interface IDialogProvider
{
    Task<ConfirmationDialogResult> ShowMessageBox(DialogProperties options);

    Task<ConfirmationDialogWithCheckBoxResult> ShowMessageBoxWithCheckBox(DialogPropertiesWithCheckBox properties);

    Task<TResult> Show<TView, TViewModel, TResult>()
        where TView : Window
        where TViewModel : Screen, IDialog<TResult>;

    Task<ConfirmationDialogResult> Show<TView>(DialogProperties properties)
        where TView : FrameworkElement;
}
