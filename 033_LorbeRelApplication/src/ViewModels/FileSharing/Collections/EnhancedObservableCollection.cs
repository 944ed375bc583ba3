/*
 * Combines the sortable observable collection base with the enhanced collection interface, adding
 * no members or behavior of its own.
 */
using Melranex.UI.Controls.Collections;
using LorbeRel.Application.Collections.Interfaces;

namespace LorbeRel.Application.ViewModels.FileSharing.Collections
{
    public class EnhancedObservableCollection<T> : SortableObservableCollection<T>, IEnhancedObservableCollection<T>
    {
        public EnhancedObservableCollection()
        {
        }
    }
}
