/*
 * Adds a title to the base description and image, and declares an overridable Interacted event for
 * a notification entry.
 */
using System;

namespace LorbeRel.Application.Core.ViewModels.Header
{
    public class InAppNotification : DefaultInAppNotification
    {
        public InAppNotification(string title, string description, string imagePath) : base(description, imagePath)
        {
            Title = title;
        }
        public string Title { get; }
        public virtual event EventHandler Interacted;
    }
}
