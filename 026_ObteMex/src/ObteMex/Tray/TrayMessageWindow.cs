/*
 * Exposes a template's close button as the CloseClicked event. The hookup runs each time the
 * template is applied, so a template without a ButtonBase named CloseButton never raises the
 * event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ObteMex.Tray
{
    /// <summary>
    /// Content of a tray balloon; its template's CloseButton raises CloseClicked.
    /// </summary>
    [TemplatePart(Name = CloseButtonName, Type = typeof(ButtonBase))]
    public class TrayMessageWindow : UserControl
    {
        private const string CloseButtonName = "CloseButton";

        public event EventHandler CloseClicked;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (GetTemplateChild(CloseButtonName) is ButtonBase closeButton)
            {
                // The event's sender is this window, not the button.
                closeButton.Click += (_, _) => CloseClicked?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
