/*
 * Holds the display state of one list row: optional left and right icons plus the row text. Each
 * setter goes through Set, which raises a change notification only when the value actually
 * changes.
 */
using Caliburn.Micro;
using Melranex.UI.Controls.Controls.Icons;
using Melranex.UI.Controls.Controls.Lists;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Localization;

namespace LorbeRel.Application.Core.ViewModels.Common
{
    public class ListEntryBase : PropertyChangedBase, IListEntry
    {
        private bool _showLeftIcon;
        private bool _showRightIcon;
        private IconTypes _leftIconType;
        /// <summary>
        /// Stored separately from LeftIconType; both can hold values at once.
        /// </summary>
        private FlagIconType _leftFlagIconType;
        private IconTypes _rightIconType;
        /// <summary>
        /// The null-forgiving initializer means Text is null until something assigns it.
        /// </summary>
        private string _text = null!;

        public bool ShowLeftIcon
        {
            get => _showLeftIcon;
            set => Set(ref _showLeftIcon, value);
        }

        public bool ShowRightIcon
        {
            get => _showRightIcon;
            set => Set(ref _showRightIcon, value);
        }

        public IconTypes LeftIconType
        {
            get => _leftIconType;
            set => Set(ref _leftIconType, value);
        }

        public FlagIconType LeftFlagIconType
        {
            get => _leftFlagIconType;
            set => Set(ref _leftFlagIconType, value);
        }

        public IconTypes RightIconType
        {
            get => _rightIconType;
            set => Set(ref _rightIconType, value);
        }

        public string Text
        {
            get => _text;
            set => Set(ref _text, value);
        }

        public override string ToString()
        {
            // Lets the row show its text wherever it is turned into a string, for example in a
            // control that displays items without a template; this returns null before Text is
            // set.
            return Text;
        }
    }
}
