/*
 * Adds a feedback entry to the main screen that behaves as a button rather than a tab page: it is
 * docked at the bottom, shows a help icon and a translated tooltip, and on a navigation request
 * publishes a ShowFeedbackModalMessage for the feedback form on the UI thread. Its activation and
 * deactivation methods do nothing and complete at once, so it holds no screen state of its own.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using Caliburn.Micro;
using Melranex.UI.Controls;
using Melranex.UI.Controls.Controls;
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.ViewModels.Shell;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.Feedback;
using LorbeRel.Core.Models.HelpDesk;
using LorbeRel.Resources;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.UserFeedback.Form.Modal
{
    public class FeedbackMainScreenButton : IMainScreenTab
    {
        private readonly IEventFacade _eventFacade;

        public int Weight { get; set; } = 2;
        public bool Available { get; set; } = true;
        public Dock Docking { get; } = Dock.Bottom;
        public IconTypes IconType { get; set; } = IconTypes.Help;

        public FeedbackMainScreenButton(IEventFacade eventFacade)
        {
            _eventFacade = eventFacade;
            // A fixed identifier that lets UI automation find this menu item.
            AutomationId = "FeedbackMenuItem";
        }

        public bool IsButton => true;

        public string AutomationId { get; set; }

        public Task OnTabInitializingAsync()
        {
            return Task.CompletedTask;
        }

        public State State { get; set; }

        /// <summary>
        /// Resolved each time it is read, so the tooltip follows the current translation.
        /// </summary>
        public string ToolTipText => TranslationKeys.GiveFeedback.GetValue();

        public async Task OnNavigationRequested()
        {
            // Opening the modal is left to whoever handles this message; this button only asks for
            // the feedback form type.
            await _eventFacade.PublishOnUIThreadAsync(new ShowFeedbackModalMessage(FeedbackFormTypes.FeedbackForm));
        }

        /// <summary>
        /// Activation is a no-op because the button never shows a page of its own.
        /// </summary>
        public Task ActivateAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

        public bool IsActive { get; }

        public event AsyncEventHandler<ActivationEventArgs>? Activated;

        public Task DeactivateAsync(bool close, CancellationToken cancellationToken = default) => Task.CompletedTask;

        public event EventHandler<DeactivationEventArgs>? AttemptingDeactivation;
        public event AsyncEventHandler<DeactivationEventArgs>? Deactivated;
    }
}
