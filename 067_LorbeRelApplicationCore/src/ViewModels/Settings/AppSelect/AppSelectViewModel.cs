namespace LorbeRel.Application.Core.ViewModels.Settings.AppSelect
{
    using Caliburn.Micro;
    using LorbeRel.Core.Interfaces;
    using LorbeRel.Core.Interfaces.Application;
    using LorbeRel.Core.Interfaces.Files;
    using LorbeRel.Core.Models.Process;
    using LorbeRel.Core.Models.Settings;
    using LorbeRel.Application.Core.Messages.Popups;
    using LorbeRel.Application.ViewModels.Settings.AppSelect;
    using LorbeRel.Shared;
    using LorbeRel.EventFacade.Infrastructure;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Represents view model for select application users browse.
    /// </summary>
    public class AppSelectViewModel : Screen
    {
        private readonly IFileDialogService _fileDialogService;
        private readonly IProcessInformationService _processInformationService;
        private readonly IFileIO _fileIO;

        /// <summary>
        /// Predicate used to check if a certain app should be added to the filter.
        /// </summary>
        public Func<ProcessItemViewModel, bool> AppsAddedToFilter = (p) => false;

        /// <summary>
        /// Which list (kill switch or split tunnelling) the picked apps are for.
        /// </summary>
        public AppSelectType AppSelectType { get; set; }

        private bool _clickedClose;
        private CancellationTokenSource _processDrawCancellationTokenSource = new CancellationTokenSource();
        private Task _processDrawTask;
        private readonly IEventFacade _eventFacade;
        private readonly global::LorbeRel.Application.UIServices.Navigation.Dialog.IDialogService _dialogService;
        private bool _showAllProcesses;
        private bool _showLoader = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="AppSelectViewModel"/> class.
        /// </summary>
        /// <param name="processInformationService">The process information service.</param>
        /// <param name="fileDialogService">Service used to display file dialog.</param>
        /// <param name="fileIO">Service used to check if file exists.</param>
        /// <param name="eventFacade">Service used to invoke events.</param>
        /// <param name="dialogService">Shows this picker as a modal dialog.</param>
        public AppSelectViewModel(
            IProcessInformationService processInformationService,
            IFileDialogService fileDialogService,
            IFileIO fileIO,
            IEventFacade eventFacade,
            global::LorbeRel.Application.UIServices.Navigation.Dialog.IDialogService dialogService)
        {
            _processInformationService = processInformationService;
            _fileDialogService = fileDialogService;
            _fileIO = fileIO;
            _eventFacade = eventFacade;
            _dialogService = dialogService;
        }

        /// <summary>
        /// Gets list of processes.
        /// </summary>
        public BindableCollection<ProcessItemViewModel> Processes { get; } = new BindableCollection<ProcessItemViewModel>();

        /// <summary>
        /// Gets unselected processes.
        /// </summary>
        public BindableCollection<ProcessItemViewModel> UnselectedProcesses { get; } = new BindableCollection<ProcessItemViewModel>();

        /// <summary>
        /// Gets or sets a value indicating whether to show all processes.
        /// </summary>
        public bool ShowAllProcesses
        {
            get => _showAllProcesses;
            set => Set(ref _showAllProcesses, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show loader.
        /// </summary>
        public bool ShowLoader
        {
            get => _showLoader;
            set => Set(ref _showLoader, value);
        }

        /// <summary>
        /// Gets dialog result for app selection.
        /// </summary>
        /// <param name="alreadySelectedApps">Items which are already check to be activated.</param>
        /// <returns>A <see cref="Task"/> which represents the asynchronous operation.</returns>
        public virtual async Task<IList<ProcessItemViewModel>> GetDialogResult(IEnumerable<ProcessItemViewModel> alreadySelectedApps)
        {
            // The modal returns once the picker has closed, so the result below is the user's.
            await _dialogService.ShowModal(this);
            // Null means the user cancelled. Otherwise the result is the selected rows whose files
            // still exist, plus earlier picks the user did not untick, merged with path-based
            // equality.
            return _clickedClose
                ? null
                : Processes
                    .Where(s => s.Selected && _fileIO.Exists(s.Path))
                    .Union(alreadySelectedApps.Except(UnselectedProcesses))
                    .ToList();
        }

        /// <summary>
        /// Toggles app selection.
        /// </summary>
        /// <param name="item">Item to toggle.</param>
        public void SelectToggleApp(ProcessItemViewModel item)
        {
            item.Selected = !item.Selected;
            SelectApp(item);
        }

        /// <summary>
        /// Sets app selection.
        /// </summary>
        /// <param name="item">Item to select.</param>
        public void SelectApp(ProcessItemViewModel item)
        {
            // Unselected items are recorded only so that earlier picks can be left out of the
            // result; the lookups use path equality.
            if (UnselectedProcesses.Contains(item) && item.Selected)
            {
                UnselectedProcesses.Remove(item);
            }
            else if (!UnselectedProcesses.Contains(item) && !item.Selected)
            {
                UnselectedProcesses.Add(item);
            }
        }

        /// <summary>
        /// Adds selected apps.
        /// </summary>
        public async Task AddSelected()
        {
            await TryCloseAsync();
        }

        /// <summary>
        /// Redraw app list.
        /// </summary>
        public async Task Redraw()
        {
            // The running load is cancelled and awaited before the token source is disposed,
            // because the old task still uses its token.
            _processDrawCancellationTokenSource.Cancel();
            await _processDrawTask;
            _processDrawCancellationTokenSource.Dispose();
            _processDrawCancellationTokenSource = new CancellationTokenSource();
            _processDrawTask = LoadProcessesVmInChunks(_processDrawCancellationTokenSource.Token);
            await _processDrawTask;
        }

        /// <summary>
        /// Add selected file to the app list.
        /// </summary>
        /// <returns>A <see cref="Task"/> which represents the asynchronous operation.</returns>
        public async Task OpenFileSelect()
        {
            // Cancelling the file dialog returns an empty list; the dialog then stays open.
            var exePaths = _fileDialogService.GetFiles(".exe", "Executables (*.exe)|*.exe").ToList();
            if (!exePaths.Any())
            {
                return;
            }

            var processItems = exePaths.Select(ProcessItemViewModel.CreateFromExecutable).ToList();
            // Browsed executables are pre-selected so they appear in the result if they exist on
            // disk.
            processItems.ForEach(s => s.Selected = true);
            Processes.AddRange(processItems);
            await TryCloseAsync();
        }

        /// <summary>
        /// Closes Dialog.
        /// </summary>
        public async Task Close()
        {
            _clickedClose = true;
            await TryCloseAsync();
        }

        /// <inheritdoc/>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            // The task is stored rather than awaited so activation returns at once while rows
            // load; Redraw later awaits it.
            _processDrawTask = LoadProcessesVmInChunks(_processDrawCancellationTokenSource.Token);
        }

        public async Task ActivateAsync(CancellationToken cancellationToken = default)
        {
            await OnActivateAsync(cancellationToken);
        }

        private async Task LoadProcessesVmInChunks(CancellationToken cancellationToken)
        {
            try
            {
                Processes.Clear();
                ShowLoader = true;
                // The process list is split into two partitions, each turned into its own task of
                // items.
                var cpuCores = 2;
                var processItemTasks = _processInformationService
                    .FindProcesses(ShowAllProcesses)
                    .Partition(cpuCores)
                    .UnwrapToTask(CreateProcessItems, cancellationToken);

                foreach (var processItemTask in processItemTasks)
                {
                    // ConfigureAwait(false) can continue off the UI thread, so this AddRange
                    // relies on BindableCollection marshalling to the UI.
                    var processes = await processItemTask.ConfigureAwait(false);
                    processes.Apply(s => s.Selected = AppsAddedToFilter(s));
                    Processes.AddRange(processes);
                }

                // Remove the process entry for current application. Since we need just exe name - we don't need to launch Path.GetFileNameWithoutExtension().
                Processes.RemoveAll(app => app.DisplayName == "LorbeRel" || app.DisplayName == "lorberel-service");
                // On cancellation this line is skipped, so the loader stays visible until the next
                // load finishes.
                ShowLoader = false;
            }
            catch (TaskCanceledException)
            {
                // Deliberately empty
            }
        }

        private static IEnumerable<ProcessItemViewModel> CreateProcessItems(IEnumerable<ActiveProcess> processes) =>
            processes.Select(p => new ProcessItemViewModel(p.Name, p.DisplayName, p.ExePath, p.IconPath, p.AppType, p.StartupArgs));
    }
}
