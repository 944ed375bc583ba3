/*
 * Event arguments carrying one rating index, set at construction and read-only afterwards.
 */
using System;

namespace LorbeRel.Core.Models.UserFeedback
{
    public sealed class RatingElementEventArgs : EventArgs
    {
        public int RatingIndex { get; }

        public RatingElementEventArgs(int ratingIndex)
        {
            RatingIndex = ratingIndex;
        }
    }
}
