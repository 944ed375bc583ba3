/*
 * View-model for one element in a rating row, identified by Index. Mouse enter, leave and down are
 * raised through static events that every instance shares. A single subscriber therefore sees all
 * elements and tells them apart by the Index carried in RatingElementEventArgs. The hover flag
 * also rebuilds an automation identifier.
 */
using System;
using Caliburn.Micro;
using LorbeRel.Core.Models.UserFeedback;

namespace LorbeRel.Application.Core.ViewModels.UserFeedback
{
    public class RatingElementViewModel : Screen
    {
        private bool _ratingElementOnHover;
        private string _userFeedbackRatingElementAutomationId;

        public static EventHandler<RatingElementEventArgs> MouseEntered;
        public static EventHandler<RatingElementEventArgs> MouseLeft;
        public static EventHandler<RatingElementEventArgs> MouseClicked;

        public int Index { get; set; }

        public bool RatingElement_OnHover
        {
            get => _ratingElementOnHover;
            set
            {
                Set(ref _ratingElementOnHover, value);
                // For example, Index 3 with hover on gives UserFeedbackRatingElement3_marked.
                // Index is read at this moment, so it must be set before the hover flag to produce
                // the right identifier.
                UserFeedbackRatingElementAutomationId = $"UserFeedbackRatingElement{Index}_{(value ? "marked" : "unmarked")}";
            }
        }

        public string UserFeedbackRatingElementAutomationId
        {
            get => _userFeedbackRatingElementAutomationId;
            set => Set(ref _userFeedbackRatingElementAutomationId, value);
        }

        public void RatingElement_MouseEnter()
        {
            MouseEntered?.Invoke(this, new RatingElementEventArgs(Index));
        }

        public void RatingElement_MouseLeave()
        {
            MouseLeft?.Invoke(this, new RatingElementEventArgs(Index));
        }

        public void RatingElement_MouseDown()
        {
            MouseClicked?.Invoke(this, new RatingElementEventArgs(Index));
        }
    }
}
