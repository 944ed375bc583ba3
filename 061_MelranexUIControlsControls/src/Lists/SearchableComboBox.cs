using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Melranex.UI.Controls.Controls.InputFields;
using Melranex.UI.Controls.Helpers;
using TextBox = Melranex.UI.Controls.Controls.InputFields.TextBox;

namespace Melranex.UI.Controls.Controls.Lists
{
    /// <summary>
    /// A ComboBox that has a search box for the queries on the list items.
    /// </summary>
    public class SearchableComboBox : ComboBox
    {
        private const string SearchBoxName = "Searchbox";
        private const string NoResultsContainerName = "NoResultsContainer";
        private const string PinnedItemName = "PinnedItem";
        private const string PinnedItemContainerName = "PinnedItemContainer";
        private static readonly RoutedEvent PinnedItemClickedEvent = EventManager.RegisterRoutedEvent("PinnedItemClicked", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SearchableComboBox));       

        private Panel? _noResultsContainer;
        
        private Melranex.UI.Controls.Controls.InputFields.TextBox? _searchBox;
        private DispatcherTimer? _typingTimer;
        private bool _selectionSavingHappened;
        private bool _selectedPinnedItem;
        private object? _savedSelectedItem;
        
        private ListBoxItem? _pinnedItem;
        private Panel? _pinnedItemContainer;

        static SearchableComboBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SearchableComboBox), 
                new FrameworkPropertyMetadata(null));
        }

        /// <summary>
        /// PinnedItemClicked is fired when the user clicks on the pinned item.
        /// </summary>
        public event RoutedEventHandler PinnedItemClicked
        {
            add { AddHandler(PinnedItemClickedEvent, value); }
            remove { RemoveHandler(PinnedItemClickedEvent, value); }
        }
        
        /// <summary>
        /// Gets or sets the object that is displayed in the selection box of a <see cref="SearchableComboBox"/>.
        /// </summary>
        public object? CustomSelectionBoxItem
        {
            get => GetValue(CustomSelectionBoxItemProperty);
            set => SetValue(CustomSelectionBoxItemProperty, value);
        }
        
        /// <summary>
        /// Gets or sets the item that is pinned above the list items.
        /// </summary>
        public IListEntry? PinnedItem
        {
            get => (IListEntry?) GetValue(PinnedItemProperty);
            set => SetValue(PinnedItemProperty, value);
        }

        /// <summary>
        /// Get or sets the no results text.
        /// </summary>
        public string? NoResultsText
        {
            get => (string?) GetValue(NoResultsTextProperty);
            set => SetValue(NoResultsTextProperty, value);
        }

        /// <summary>
        /// Represents the filter function used to filter search results.
        /// </summary>
        public Func<object, string, bool> FilterPredicate
        {
            get => (Func<object, string, bool>) GetValue(FilterPredicateProperty);
            set => SetValue(FilterPredicateProperty, value);
        }

        /// <summary>
        /// Gets or sets the filter delay in milliseconds.
        /// </summary>
        public int FilterDelayMilliseconds
        {
            get => (int) GetValue(FilterDelayMillisecondsProperty);
            set => SetValue(FilterDelayMillisecondsProperty, value);
        }

        /// <summary>
        /// For internal use only.
        /// </summary> 
        public bool IsPinnedItemSelectable
        {
            get => (bool) GetValue(IsPinnedItemSelectableProperty);
            set => SetValue(IsPinnedItemSelectableProperty, value);
        }

        /// <summary>
        /// For internal use only.
        /// </summary> 
        public bool IsPinnedItemVisibleOnSearch
        {
            get => (bool) GetValue(IsPinnedItemVisibleOnSearchProperty);
            set => SetValue(IsPinnedItemVisibleOnSearchProperty, value);
        }
        
        /// <summary>
        /// Gets or sets whether the pinned item is selected or not.
        /// </summary>
        public bool IsPinnedItemSelected
        {
            get => (bool) GetValue(IsPinnedItemSelectedProperty);
            set
            {
                // The pinned container is synced only through this CLR setter. Writes that go
                // straight to the dependency property, such as bindings, do not update it.
                SetValue(IsPinnedItemSelectedProperty, value);
                if (_pinnedItem != null)
                {
                    _pinnedItem.IsSelected = value;
                }
            }
        }
        
        /// <summary>
        /// For internal use only.
        /// <see cref="IsOpenProperty"/>
        /// </summary> 
        public new bool IsOpen
        {
            get => (bool) GetValue(IsOpenProperty);
            internal set => SetValue(IsOpenProperty, value);
        }

        /// <summary>
        /// The property is the text that will show up in the grey search box when the dropdown
        /// is opened and no value is specified.
        /// </summary>
        public string SuggestionText
        {
            get => (string) GetValue(SuggestionTextProperty);
            set => SetValue(SuggestionTextProperty, value);
        }
        
        public SearchableComboBox()
        {
            // Stored as a local value per instance, overriding the null default. If it is set to
            // null, filtering throws when the predicate is invoked.
            FilterPredicate = DefaultPredicate;
        }

        /// <summary>
        /// Is being run when the Template is first applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Re-routes the preview wheel event to OnMouseWheel. This runs each time a template is
            // applied.
            PreviewMouseWheel += (sender, args) => OnMouseWheel(args);
            _searchBox = Template.FindName(SearchBoxName, this) as InputFields.TextBox;
            _noResultsContainer = Template.FindName(NoResultsContainerName, this) as Panel;
            _pinnedItem = Template.FindName(PinnedItemName, this) as ListBoxItem;
            _pinnedItemContainer = Template.FindName(PinnedItemContainerName, this) as Panel;

            if (_pinnedItem != null)
            {
                _pinnedItem.IsSelected = IsPinnedItemSelected;
            }
            
            if (_pinnedItemContainer != null && _pinnedItem != null)
            {
                // Only the pinned item is needed for this handler, but it is attached only when
                // its container is present too. It is hooked before the required parts are
                // checked.
                _pinnedItem.PreviewMouseUp += OnPinnedItemOnPreviewMouseUp;
            }

            // The template must provide "Searchbox" and "NoResultsContainer". The exception
            // carries the part name so a broken template is easy to spot.
            if (_searchBox == null)
            {
                throw new ArgumentNullException(SearchBoxName);
            }
            
            if (_noResultsContainer == null)
            {
                throw new ArgumentNullException(NoResultsContainerName);
            }
            
            base.OnApplyTemplate();

            // Opened gets two handlers. This one focuses the search box only if IsOpen is true;
            // the later one refreshes layouts.
            DropDownPopup.Opened += DropDownPopupOnLoaded;
            PopupBorder.UpdateLayout();
            AddOutsideClickHandler();
            UpdateLayouts(PopupBorder?.Child as Panel);
            DropDownPopup.Opened += DropDownPopupOnOpened;

            _searchBox.ClearClicked += SearchBoxOnClearClicked;

            _searchBox.Suggestion = SuggestionText;
            _searchBox.TextChanged += SearchBoxOnTextChanged;
        }

        private void DropDownPopupOnOpened(object? sender, EventArgs e)
        {
            UpdateLayouts(PopupBorder?.Child as Panel);
        }

        private void DropDownPopupOnLoaded(object? sender, EventArgs e)
        {
            if (IsOpen && _searchBox != null)
            {
                _searchBox.Focus();
            }
        }

        /// <summary>
        /// Updates child containers of the specified panel.
        /// </summary>
        /// <param name="panel">Panel to be updated, together with its child panels.</param>
        private void UpdateLayouts(Panel? panel)
        {
            // Only Panel children are descended into. Elements nested inside other container types
            // are not refreshed here.
            UpdateLayout();

            if (panel == null)
            {
                return;
            }
            
            foreach (UIElement? childElement in panel.Children)
            {
                childElement?.UpdateLayout();
                if (childElement is Panel childPanel)
                {
                    UpdateLayouts(childPanel);
                }
            }
        }

        /// <summary>
        /// The HandleClickInsideEvent contains the clicked item, in this case we detect if the
        /// click was actually happening on the item that is shown (because it's shown twice)
        /// and if so, clear the filter and close the dropdown.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);

            // Clicking the item that is already selected raises no SelectionChanged, so
            // OnSelectionChanged would not close the list. This handles that case instead.
            if (!(ItemContainerGenerator.ContainerFromItem(SelectedItem) is IInputElement selectedContainer))
            {
                return;
            }

            if (!selectedContainer.IsMouseOver)
            {
                return;
            }

            IsOpen = false;
            Items.Filter = null;
        }

        /// <summary>
        /// Base this on the container the search box is housed in and box border thickness
        /// </summary>
        protected override double GetVerticalOffset()
        {
            var scale = DisplayHelper.GetWindowsDisplayScaling();

            // Negative, so the popup opens upward over the control by the height of the search
            // area. Example: height 32, margins 4 and 4, presenter top margin 2, border 1 and 1
            // gives 44; at scaling 1.5 the result is -66.
            return -(_searchBox.ActualHeight + _searchBox.Margin.Top + _searchBox.Margin.Bottom + ItemsPresenter.Margin.Top + PopupBorder.BorderThickness.Top + PopupBorder.BorderThickness.Bottom) * scale;
        }

        /// <summary>
        /// Open the dropdown if it has not been opened already instead of selecting an item.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Return on a closed list opens it and focuses the search box. Base handling is
            // skipped, so no item is picked by that key.
            if (e.Key == Key.Return && !IsOpen)
            {
                IsOpen = true;
                _searchBox?.Focus();
                e.Handled = true;

                return;
            }

            base.OnPreviewKeyDown(e);
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // The flag is set by PreserveSelectedItem while typing restores the selection, and by
            // ApplyFilter while the filter drops it. That change is not a user pick, so the list
            // stays open and the filter stays applied.
            if (!_selectionSavingHappened)
            {
                IsOpen = false;
                Items.Filter = null;
            }

            // A list pick and the pinned item exclude each other. Any added item clears the pinned
            // selection.
            if (e.AddedItems.Count > 0)
            {
                IsPinnedItemSelected = false;
            }

            // The flag is one-shot. It is cleared on every selection change, whatever caused it.
            _selectionSavingHappened = false;
            // The selection box shows the pinned item's container while that is selected,
            // otherwise the list selection.
            CustomSelectionBoxItem = _pinnedItem?.IsSelected == true ? _pinnedItem : SelectedItem;

            base.OnSelectionChanged(e);
        }

        private void OnPinnedItemOnPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // The event is raised on every click, even when the pinned item cannot be selected.
            RaiseEvent(new RoutedEventArgs(PinnedItemClickedEvent, this));

            if (IsPinnedItemSelectable)
            {
                // The pinned item must be marked selected before SelectedItem is cleared. The
                // resulting SelectionChanged has no added items, so OnSelectionChanged keeps the
                // pinned item selected and shows it in the selection box.
                IsPinnedItemSelected = _pinnedItem.IsSelected = true;
                SelectedItem = null;
                CustomSelectionBoxItem = _pinnedItem;
                IsOpen = false;
                Items.Filter = null;                
            }
        }

        private void SearchBoxOnClearClicked(object sender, RoutedEventArgs e)
        {
            // Clearing the text, hiding the message, restoring the pinned item and dropping the
            // filter together bring back the full, unfiltered list.
            _searchBox.Clear();
            ResetNoResultsError();
            SetPinnedItemContainerVisibility();

            Items.Filter = null;
        }

        private void SearchBoxOnTextChanged(object? sender, TextChangedEventArgs e)
        {
            HandleTextChanged();
        }

        /// <summary>
        /// Close the ComboBox when the user clicks anywhere else while open. In some cases the MouseOver
        /// property might return true if the control is hidden, so it's important to invalidate the
        /// current state of the mouse and hide the popup.
        /// </summary>
        private void HandleClickOutsideOfControl(object sender, MouseButtonEventArgs e)
        {
            IsOpen = false;
            Items.Filter = null;
        }

        /// <summary>
        /// <see cref="HandleClickOutsideOfControl"/>
        /// </summary>
        private void AddOutsideClickHandler()
        {
            // The final true makes this run even when another element has already handled the
            // mouse-down.
            AddHandler(Mouse.PreviewMouseDownOutsideCapturedElementEvent, new MouseButtonEventHandler(HandleClickOutsideOfControl), true);
        }

        /// <summary>
        /// Takes a snapshot of the current selection and puts it back. The saved item outlives a
        /// null SelectedItem, so a later keystroke can restore a selection the filter had removed.
        /// </summary>
        private void PreserveSelectedItem(object selectedPinnedItem = null)
        {
            if (SelectedItem != null)
            {
                _selectionSavingHappened = true;

                if (selectedPinnedItem != null)
                {
                    _savedSelectedItem = selectedPinnedItem;
                }
                else
                {
                    _savedSelectedItem = SelectedItem;
                }
            }

            if (_savedSelectedItem != null)
            {
                // Set before assigning SelectedItem so the resulting OnSelectionChanged keeps the
                // list open.
                _selectionSavingHappened = true;
                
                if (_selectedPinnedItem || IsPinnedItemSelected)
                {
                    _pinnedItem.IsSelected = true;
                }
                else
                {
                    SelectedItem = _savedSelectedItem;
                }

                _selectionSavingHappened = false;
            }
        }

        private void HandleTextChanged()
        {
            PreserveSelectedItem();

            // The timer is created once, on the first keystroke. Its interval is read then, so
            // later changes to FilterDelayMilliseconds do not affect it.
            if (_typingTimer == null)
            {
                _typingTimer = new DispatcherTimer
                {
                    Interval = TimeSpan.FromMilliseconds(FilterDelayMilliseconds)
                };
                _typingTimer.Tick += ValidateInput;
            }

            // Stop and Start restart the countdown. With the default 300 ms, keys typed 100 ms
            // apart filter only once, 300 ms after the last key.
            _typingTimer.Stop();
            _typingTimer.Start();
        }

        private void ValidateInput(object? sender, EventArgs e)
        {
            if (!(sender is DispatcherTimer timer))
            {
                return;
            }

            // Stopped so the filter runs once per pause rather than every interval.
            timer.Stop();

            ApplyFilter();
        }

        private bool DefaultPredicate(object o, string text)
        {
            // Prefix match that ignores case and uses the invariant culture. For example, "ab"
            // matches "Abc" but not "cab".
            return o.ToString().StartsWith(_searchBox.Text, StringComparison.InvariantCultureIgnoreCase);
        }

        private void ApplyFilter()
        {
            // Items.Count below reflects the filtered view, so zero means nothing matched.
            // A selected item the filter drops changes the selection; the flag keeps the list open.
            _selectionSavingHappened = true;
            Items.Filter = o => FilterPredicate.Invoke(o, _searchBox.Text);
            _selectionSavingHappened = false;

            if (Items.Count == 0)
            {
                SetNoResultsError();
            }
            else
            {
                ResetNoResultsError();
            }
            
            SetPinnedItemContainerVisibility();
        }

        private void SetPinnedItemContainerVisibility()
        {
            if (_pinnedItemContainer == null)
            {
                return;
            }

            // The pinned item shows only when PinnedItem is set and either the search text is
            // blank or IsPinnedItemVisibleOnSearch is true.
            if (string.IsNullOrWhiteSpace(_searchBox.Text) || IsPinnedItemVisibleOnSearch)
            {
                if (PinnedItem != null)
                {
                    _pinnedItemContainer.Visibility = Visibility.Visible;
                    return;
                }
            }
            
            _pinnedItemContainer.Visibility = Visibility.Collapsed;
        }

        private void SetNoResultsError()
        {
            if (_noResultsContainer != null) _noResultsContainer.Visibility = Visibility.Visible;
            _searchBox.IsError = true;
        }

        private void ResetNoResultsError()
        {
            if (_noResultsContainer != null) _noResultsContainer.Visibility = Visibility.Collapsed;
            _searchBox.IsError = false;
            // Stopping the timer also drops any filter still waiting on a typing pause.
            _typingTimer?.Stop();
        }
        
        private static void IsOpenPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is SearchableComboBox sb))
            {
                return;
            }

            if (!(e.NewValue is bool isOpen))
            {
                return;
            }

            // Every open or close also hides the no-results message, cancels a pending filter and
            // empties the search box.
            sb.IsDropDownOpen = isOpen;
            sb.ResetNoResultsError();
            sb._searchBox?.Clear();
        }

        private static void OnPinnedItemPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is SearchableComboBox sb))
            {
                return;
            }

            sb.SetPinnedItemContainerVisibility();
        }

        #region DependencyProperties
        
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
            nameof(IsOpen), typeof(bool), typeof(SearchableComboBox), new PropertyMetadata(false, IsOpenPropertyChangedCallback));

        public static readonly DependencyProperty SuggestionTextProperty = DependencyProperty.Register(
            nameof(SuggestionText), typeof(string), typeof(SearchableComboBox), new PropertyMetadata(null));
        
        /// <summary>
        /// A custom filter function to compare a strings
        /// </summary>
        public static readonly DependencyProperty FilterPredicateProperty = DependencyProperty.Register(
            nameof(FilterPredicate), typeof(Func<object, string, bool>), typeof(SearchableComboBox), new PropertyMetadata(null));

        /// <summary>
        /// The property is the number of milliseconds the SearchBox will wait from typing in the
        /// box before trying to filter the results of the ComboBox.
        /// </summary>
        public static readonly DependencyProperty FilterDelayMillisecondsProperty = DependencyProperty.Register(
            nameof(FilterDelayMilliseconds), typeof(int), typeof(SearchableComboBox), new PropertyMetadata(300));
    
        /// <summary>
        /// The property is the text that will show if no results were found in the applied filter.
        /// </summary>
        public static readonly DependencyProperty NoResultsTextProperty = DependencyProperty.Register(
            nameof(NoResultsText), typeof(string), typeof(SearchableComboBox), new PropertyMetadata(null));

        public static readonly DependencyProperty PinnedItemProperty = DependencyProperty.Register(
            PinnedItemName, typeof(IListEntry), typeof(SearchableComboBox), new PropertyMetadata(null, OnPinnedItemPropertyChangedCallback));

        /// <summary>
        /// For internal use only.
        /// </summary> 
        public static readonly DependencyProperty IsPinnedItemSelectableProperty = DependencyProperty.Register(
            nameof(IsPinnedItemSelectable), typeof(bool), typeof(SearchableComboBox), new PropertyMetadata(true));
    
        /// <summary>
        /// For internal use only.
        /// </summary> 
        public static readonly DependencyProperty IsPinnedItemVisibleOnSearchProperty = DependencyProperty.Register(
            nameof(IsPinnedItemVisibleOnSearch), typeof(bool), typeof(SearchableComboBox), new PropertyMetadata(false));
        
        public static readonly DependencyProperty CustomSelectionBoxItemProperty = DependencyProperty.Register(
            nameof(CustomSelectionBoxItem), typeof(object), typeof(SearchableComboBox), new PropertyMetadata(null));

        /// <summary>
        /// For internal use only.
        /// </summary> 
        public static readonly DependencyProperty IsPinnedItemSelectedProperty = DependencyProperty.Register(
            nameof(IsPinnedItemSelected), typeof(bool), typeof(SearchableComboBox), new PropertyMetadata(false));
        
        #endregion
    }
}
