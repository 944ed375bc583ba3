/*
 * Gives every message box a three-way outcome: the primary button gives true, the secondary false,
 * and the tertiary null, each closing the dialog.
 */
using System.Threading.Tasks;
using Caliburn.Micro;

namespace LorbeRel.Application.Core.ViewModels.MessageBoxes.Dialogs
{
    public abstract class BaseMessageBoxViewModel : Screen
    {
        /// <summary>
        /// Null means either the tertiary button or no choice yet.
        /// </summary>
        public bool? Result { get; set; }
        
        public virtual async Task PrimaryButtonClicked()
        {
            Result = true;
            await TryCloseAsync(true);
        }

        public virtual async Task SecondaryButtonClicked()
        {
            Result = false;
            await TryCloseAsync(false);
        }

        public virtual async Task TertiaryButtonClicked()
        {
            Result = null;
            // Closes with no dialog result, so the caller sees the same null as Result.
            await TryCloseAsync();
        }
    }
}
