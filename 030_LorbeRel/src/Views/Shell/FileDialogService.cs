/*
 * Wraps the WPF OpenFileDialog to pick one or several files with a given default extension and
 * filter.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using LorbeRel.Core.Interfaces.Application;

namespace LorbeRel.Views.Shell
{
    public class FileDialogService : IFileDialogService
    {
        /// <summary>
        /// This is an iterator, so the dialog opens only when the sequence is enumerated and opens
        /// again on each enumeration; cancelling yields an empty sequence.
        /// </summary>
        public IEnumerable<string> GetFiles(string defaultExtension, string filter)
        {
            var openFileDialog = new OpenFileDialog
            {
                DefaultExt = defaultExtension,
                Filter = filter,
                Multiselect = true
            };

            if (openFileDialog.ShowDialog() == true)
            {
                foreach (var file in openFileDialog.FileNames)
                {
                    yield return file;
                }
            }
        }

        /// <summary>
        /// The interface version turns the sequence into an array, so the dialog opens once, when
        /// the method is called.
        /// </summary>
        string[] IFileDialogService.GetFiles(string defaultExtension, string filter) => GetFiles(defaultExtension, filter).ToArray();

        /// <summary>
        /// One file; cancelling yields null.
        /// </summary>
        public string GetFile(string defaultExtension, string filter)
        {
            var openFileDialog = new OpenFileDialog
            {
                DefaultExt = defaultExtension,
                Filter = filter
            };

            return openFileDialog.ShowDialog() == true ? openFileDialog.FileName : null;
        }
    }
}
