/*
 * Extends the WPF ComboBox so the drop-down is placed over the box with the selected entry lined
 * up on it. The drop-down's height is capped once the item count passes
 * MaxDropDownItemsBeforeScrollbar, Return clicks the toggle while the box is closed, and a press
 * outside both the box and the popup closes the drop-down. OnApplyTemplate resolves five named
 * template parts, throwing if any is absent, and installs PlacePopup as the popup's custom
 * placement callback. OnItemsChanged forces the template in, and it and OnApplyTemplate each call
 * SetupDropDownPlacement once both template and items exist, whichever comes first. PlacePopup
 * recomputes the height cap on every placement and asks GetVerticalOffset where the popup's top
 * goes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Melranex.UI.Controls.Controls.Bars;
using Melranex.UI.Controls.Extensions;
using Melranex.UI.Controls.Helpers;

namespace Melranex.UI.Controls.Controls.Lists
{
    [ActionBarControl]
    public class ComboBox : System.Windows.Controls.ComboBox
    {
        /// <summary>
        /// These names and PopupName are the template parts OnApplyTemplate looks up; a template
        /// lacking any of them makes it throw.
        /// </summary>
        private const string PopupBorderName = "DropDownBorder";
        private const string ToggleButtonName = "ToggleButton";
        private const string ItemsPresenterName = "ItemsPresenter";
        private const string ScrollViewerName = "DropDownScrollViewer";

        public static readonly DependencyProperty MakeTightProperty = DependencyProperty.Register("MakeTight",
            typeof(bool), typeof(ComboBox), new PropertyMetadata(false));

        /// <summary>
        /// With the default of 5, a list of more than five entries is height-limited to five rows
        /// and centred on the scroll viewer.
        /// </summary>
        public static readonly DependencyProperty MaxDropDownItemsBeforeScrollbarProperty =
            DependencyProperty.Register("MaxDropDownItemsBeforeScrollbar", typeof(int), typeof(ComboBox),
                new PropertyMetadata(5));

        /// <summary>
        /// Defaults to ContentSize.Custom.
        /// </summary>
        public static readonly DependencyProperty ComboBoxSizeProperty = DependencyProperty.Register("ComboBoxSize",
            typeof(ContentSize), typeof(ComboBox), new PropertyMetadata(ContentSize.Custom));

        /// <summary>
        /// Both edge-spacing flags default to false here, while the ListBox and ListView versions
        /// default to true.
        /// </summary>
        public static readonly DependencyProperty FirstElementsTopSpacingEnabledProperty =
            DependencyProperty.Register("FirstElementsTopSpacingEnabled", typeof(bool), typeof(ComboBox),
                new PropertyMetadata(false));

        public static readonly DependencyProperty LastElementsBottomSpacingEnabledProperty =
            DependencyProperty.Register("LastElementsBottomSpacingEnabled", typeof(bool), typeof(ComboBox),
                new PropertyMetadata(false));

        /// <summary>
        /// Protected so subclasses can reach the template parts; all stay null until
        /// OnApplyTemplate has run, and the placement code expects them set.
        /// </summary>
        protected const string PopupName = "PART_Popup";
        protected Popup DropDownPopup;
        protected FrameworkElement ItemsPresenter;
        protected Scrolling.ScrollViewer ScrollViewer;
        protected ComboBoxToggle ToggleButton;
        protected Border PopupBorder;

        /// <summary>
        /// _templateApplied and _itemsAssigned together gate SetupDropDownPlacement, which needs
        /// the popup from the template and a meaningful Items.Count, either of which can arrive
        /// first.
        /// </summary>
        private bool _templateApplied;

        private bool _itemsAssigned;

        static ComboBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ComboBox),
                new FrameworkPropertyMetadata(null));

            // Registered once for the type, so FixComboBoxOutClick sees the preview left-button
            // press of every instance.
            EventManager.RegisterClassHandler(typeof(ComboBox), PreviewMouseLeftButtonDownEvent,
                new MouseButtonEventHandler(FixComboBoxOutClick));
        }

        public bool FirstElementsTopSpacingEnabled
        {
            get => (bool)GetValue(FirstElementsTopSpacingEnabledProperty);
            set => SetValue(FirstElementsTopSpacingEnabledProperty, value);
        }

        public bool LastElementsBottomSpacingEnabled
        {
            get => (bool)GetValue(LastElementsBottomSpacingEnabledProperty);
            set => SetValue(LastElementsBottomSpacingEnabledProperty, value);
        }

        public ContentSize ComboBoxSize
        {
            get => (ContentSize)GetValue(ComboBoxSizeProperty);
            set => SetValue(ComboBoxSizeProperty, value);
        }

        public int MaxDropDownItemsBeforeScrollbar
        {
            get => (int)GetValue(MaxDropDownItemsBeforeScrollbarProperty);
            set => SetValue(MaxDropDownItemsBeforeScrollbarProperty, value);
        }

        public bool MakeTight
        {
            get => (bool)GetValue(MakeTightProperty);
            set => SetValue(MakeTightProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _templateApplied = true;

            ToggleButton = Template.FindName(ToggleButtonName, this) as ComboBoxToggle;

            ScrollViewer = Template.FindName(ScrollViewerName, this) as Scrolling.ScrollViewer;

            DropDownPopup = Template.FindName(PopupName, this) as Popup;

            ItemsPresenter = Template.FindName(ItemsPresenterName, this) as FrameworkElement;

            PopupBorder = Template.FindName(PopupBorderName, this) as Border;

            // The checks run in this order, and the first missing part throws an
            // ArgumentNullException that carries the part's name.
            if (ToggleButton == null)
            {
                throw new ArgumentNullException(ToggleButtonName);
            }

            if (ScrollViewer == null)
            {
                throw new ArgumentNullException(ScrollViewerName);
            }

            if (DropDownPopup == null)
            {
                throw new ArgumentNullException(PopupName);
            }

            if (ItemsPresenter == null)
            {
                throw new ArgumentNullException(ItemsPresenterName);
            }

            if (PopupBorder == null)
            {
                throw new ArgumentNullException(PopupBorderName);
            }

            // The callback only takes effect once Placement is Custom, which
            // SetupDropDownPlacement sets.
            DropDownPopup.CustomPopupPlacementCallback = PlacePopup;

            // Items that arrived before the template could not be set up then, so the pending
            // setup happens here.
            if (_itemsAssigned)
            {
                SetupDropDownPlacement();
            }
        }

        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            _itemsAssigned = true;
            // Forces the template in so the popup exists; on a first application OnApplyTemplate
            // already runs SetupDropDownPlacement, and the call below repeats it with the same
            // result.
            ApplyTemplate();

            if (_templateApplied)
            {
                SetupDropDownPlacement();
            }
        }

        private void SetupDropDownPlacement()
        {
            DropDownPopup.Placement = PlacementMode.Custom;

            if (Items.Count > MaxDropDownItemsBeforeScrollbar)
            {
                DropDownPopup.MaxHeight = GetPopupMaxHeight();
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Return on a closed box goes to the toggle's click, while an open drop-down keeps the
            // base handling. Marking the preview event handled also stops the paired KeyDown from
            // reaching ordinary handlers.
            if (!IsDropDownOpen && e.Key == Key.Return)
            {
                ToggleButton.OnKeyDown(this, e);
                e.Handled = true;
            }

            base.OnPreviewKeyDown(e);
        }

        private CustomPopupPlacement[] PlacePopup(Size popupSize, Size targetSize, Point offset)
        {
            // Recomputed on every placement so the cap follows sizes measured since
            // SetupDropDownPlacement ran.
            if (Items.Count > MaxDropDownItemsBeforeScrollbar)
            {
                DropDownPopup.MaxHeight = GetPopupMaxHeight();
            }

            // The primary placement is shifted left by the border's left margin times the display
            // scaling, so the border itself, not its margin, meets the box's left edge;
            // GetVerticalOffset gives the vertical position.
            var placement1 = new CustomPopupPlacement(
                new Point(-PopupBorder.Margin.Left * DisplayHelper.GetWindowsDisplayScaling(), GetVerticalOffset()),
                PopupPrimaryAxis.Vertical);
            // Fallback tried when the first placement does not fit on screen: the same horizontal
            // shift, with the popup's top level with the box's top.
            var placement2 = new CustomPopupPlacement(
                new Point(-PopupBorder.Margin.Left * DisplayHelper.GetWindowsDisplayScaling(), 0),
                PopupPrimaryAxis.Horizontal);

            return new[] { placement1, placement2 };
        }

        /// <summary>
        /// Returns the popup's vertical offset from the box's top, scaled by the display factor;
        /// negative values lift the popup to cover the box. Subclasses may override it.
        /// </summary>
        protected virtual double GetVerticalOffset()
        {
            var scaling = DisplayHelper.GetWindowsDisplayScaling();
            double verticalOffset = 0;

            if (Items.Count > MaxDropDownItemsBeforeScrollbar)
            {
                // For long lists the popup is lifted by half the scroll viewer's height, so a
                // 200-high viewer at scaling 1.5 gives -150.
                return -(ScrollViewer.ActualHeight / 2) * scaling;
            }

            if (SelectedIndex == -1)
            {
                // In case no entry is selected, the popup will be placed BELOW the combobox.
                return (ActualHeight + BorderThickness.Bottom) * scaling;
            }

            // Walks the containers up to the selected one. Item 0 adds only the presenter's top
            // margin and its own margins, and each later item adds its height and margins, the
            // selected one included. With a presenter top margin of 4 and items 30 high with
            // margins of 2 and 2, SelectedIndex 2 sums to 8, then 42, then 76, and the method
            // returns -76 times scaling. If no container reports IsSelected, the whole list is
            // summed.
            for (var i = 0; i < Items.Count; i++)
            {
                var itemContainer = (ComboBoxItem)ItemContainerGenerator.ContainerFromIndex(i);

                if (i != 0)
                {
                    verticalOffset +=
                        itemContainer.ActualHeight + itemContainer.Margin.Top + itemContainer.Margin.Bottom;
                }
                else
                {
                    // ItemsPresenter margin must be taken into account for the first element
                    verticalOffset +=
                        ItemsPresenter.Margin.Top + itemContainer.Margin.Top + itemContainer.Margin.Bottom;
                }

                if (itemContainer.IsSelected)
                {
                    break;
                }
            }

            return -verticalOffset * scaling;
        }

        private double GetPopupMaxHeight()
        {
            // The box's own desired height serves as one row, and itemHeight stays 4 when there is
            // no first container.
            var itemControlHeight = DesiredSize.Height;
            double itemHeight = 4;
            var popupMargin = PopupBorder.Margin.Top + PopupBorder.Margin.Bottom;
            double additionalHeightForPartialItem = 0;

            var comboBoxItem = HasItems ? ItemContainerGenerator.ContainerFromIndex(0) as ComboBoxItem : null;
            // With neither a first container nor a selection box item, only one box height is used
            // and no extra is added.
            if (comboBoxItem != null || SelectionBoxItem != null)
            {
                if (comboBoxItem != null)
                {
                    // Here itemHeight is the first container's desired height minus the box's, not
                    // a full row height.
                    itemHeight = comboBoxItem.DesiredSize.Height - itemControlHeight;
                }

                // Take a box with a desired height of 32, a first item of 36 and a limit of 5.
                // itemHeight is 4, the extra is 4*2*4 = 32 and the rows come to 160. With border
                // margins of 8 and 8, no padding and border thicknesses of 1 and 1, the result is
                // 160 + 32 + 16 + 2 = 210. A negative extra, from a limit below 1 or an item
                // smaller than the box, is clamped to 0.
                additionalHeightForPartialItem = itemHeight * 2 * (MaxDropDownItemsBeforeScrollbar - 1);
                additionalHeightForPartialItem =
                    additionalHeightForPartialItem >= 0 ? additionalHeightForPartialItem : 0;
                itemControlHeight *= MaxDropDownItemsBeforeScrollbar;
            }

            return itemControlHeight + additionalHeightForPartialItem + popupMargin +
                   Padding.Bottom + Padding.Top + PopupBorder.BorderThickness.Bottom + PopupBorder.BorderThickness.Top;
        }

        /// <summary>
        /// Closes the drop-down when a left press lands outside both the box's bounds and the
        /// rendered area of the popup's child; a press inside either is left alone.
        /// </summary>
        private static void FixComboBoxOutClick(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is ComboBox comboBox))
            {
                return;
            }

            var clickLocation = Mouse.GetPosition(comboBox);
            if (clickLocation.X < 0 || clickLocation.Y < 0 || clickLocation.X > comboBox.ActualWidth ||
                clickLocation.Y > comboBox.ActualHeight)
            {
                // The click is outside of the ComboBox
                var popup = comboBox.FindChild<Popup>(PopupName);
                // The press is located relative to the popup's content and tested against its
                // RenderSize, just as the box was tested against ActualWidth and ActualHeight.
                var popupChild = popup.Child;
                var locationInPopup = Mouse.GetPosition(popupChild);
                if (locationInPopup.X < 0 || locationInPopup.Y < 0 ||
                    locationInPopup.X > popupChild.RenderSize.Width || locationInPopup.Y > popupChild.RenderSize.Height)
                {
                    // The click is not in the popup
                    comboBox.IsDropDownOpen = false;
                }
            }
        }
    }
}
