/*
 * Shows a DrawingImage through the template's Image named ImageObject and recolors it by cloning
 * the source and replacing the brushes of its geometry drawings. OnApplyTemplate finds the image,
 * keeps a clone as the enabled-state backup, applies IconBrush, sizes the image and subscribes to
 * brush, source, size and enabled changes. Disabling swaps in a copy painted with
 * DisabledIconBrush, and enabling puts the backup back. A flag guards the subscriptions, so
 * Loaded, template application, Unloaded and Dispose can each attach or detach without doubling
 * handlers.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Melranex.UI.Controls.Helpers;

namespace Melranex.UI.Controls.Controls.Icons;

public class Icon : Control, IDisposable
{
    /// <summary>
    /// Clone of the image source, set back as the source when IsEnabled turns true again.
    /// </summary>
    private DrawingImage? _drawingBackup;
    private Image? _image;
    /// <summary>
    /// Keeps handlers from being added twice when both OnApplyTemplate and Loaded attach.
    /// </summary>
    private bool _eventsAttached;

    /// <summary>
    /// The metadata default is a DrawingImage with an empty DrawingGroup, so Drawing is null only
    /// when it has been set to null.
    /// </summary>
    public static readonly DependencyProperty DrawingProperty = DependencyProperty.Register
        ("Drawing", typeof(DrawingImage), typeof(Icon), new PropertyMetadata(new DrawingImage { Drawing = new DrawingGroup() }));
    public static readonly DependencyProperty IconTypeProperty = DependencyProperty.Register
        ("IconType", typeof(IconTypes), typeof(Icon), new PropertyMetadata(IconTypes.Custom));
    public static readonly DependencyProperty ScaleImageWithControlSizeProperty = DependencyProperty.Register
        ("ScaleImageWithControlSize", typeof(bool), typeof(Icon), new PropertyMetadata(false, OnScaleImageWithControlSizeChanged));
    public static readonly DependencyProperty IconBrushProperty = DependencyProperty.Register
        ("IconBrush", typeof(Brush), typeof(Icon), new PropertyMetadata(null, OnIconBrushChanged));
    public static readonly DependencyProperty DisabledIconBrushProperty = DependencyProperty.Register
        ("DisabledIconBrush", typeof(Brush), typeof(Icon), new PropertyMetadata(null));
    public static readonly DependencyProperty StateProperty = DependencyProperty.Register
        ("State", typeof(State), typeof(Icon), new PropertyMetadata(State.Info));

    static Icon() => DefaultStyleKeyProperty.OverrideMetadata(typeof(Icon), new FrameworkPropertyMetadata(typeof(Icon)));

    public State State
    {
        set => SetValue(StateProperty, value);
        get => (State)GetValue(StateProperty);
    }
    public Brush? DisabledIconBrush
    {
        set => SetValue(DisabledIconBrushProperty, value);
        get => (Brush?)GetValue(DisabledIconBrushProperty);
    }
    public IconTypes IconType
    {
        set => SetValue(IconTypeProperty, value);
        get => (IconTypes)GetValue(IconTypeProperty);
    }
    public DrawingImage? Drawing
    {
        set => SetValue(DrawingProperty, value);
        get => (DrawingImage?)GetValue(DrawingProperty);
    }
    public bool ScaleImageWithControlSize
    {
        set => SetValue(ScaleImageWithControlSizeProperty, value);
        get => (bool)GetValue(ScaleImageWithControlSizeProperty);
    }
    public Brush? IconBrush
    {
        set => SetValue(IconBrushProperty, value);
        get => (Brush?)GetValue(IconBrushProperty);
    }

    public Icon()
    {
        Unloaded += OnUnloaded;
        Loaded += OnLoaded;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // Before a template is applied there is no image to hook, so attaching waits for
        // OnApplyTemplate.
        if (_image != null) AttachEvents();
    }

    private void OnUnloaded(object sender, RoutedEventArgs e) => DetachEvents();

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // A Custom icon with a null Drawing fails here with an exception instead of rendering
        // empty.
        if (IconType == IconTypes.Custom && Drawing == null)
            throw new ArgumentException("Icon drawing image not set!");

        _image = Template.FindName("ImageObject", this) as Image ?? throw new ArgumentException("Image object not found in template!");

        // Taken before SynchronizeIconBrush recolors the source. UpdateImageSize below replaces it
        // with the recolored clone unless ScaleImageWithControlSize is true.
        _drawingBackup = GetDrawingImage();

        SynchronizeIconBrush();
        UpdateImageSize();

        AttachEvents();
    }

    private void AttachEvents()
    {
        if (_eventsAttached) return;

        ToolTipOpening += PanelPlacementCalculator.OnToolTipOpening!;

        // Adding a Changed handler to a frozen Freezable throws, so only unfrozen objects are
        // hooked.
        if (IconBrush is { IsFrozen: false })
            IconBrush.Changed += IconBrushOnChanged;
        if (_image!.Source is { IsFrozen: false })
        {
            _image.Source.Changed += ImageSourceOnChanged;
            _image.SourceUpdated += ImageOnSourceUpdated;
        }

        SizeChanged += OnSizeChanged;
        IsEnabledChanged += OnIsEnabledChanged;

        _eventsAttached = true;
    }

    private void DetachEvents()
    {
        if (!_eventsAttached) return;

        try
        {
            ToolTipOpening -= PanelPlacementCalculator.OnToolTipOpening!;

            if (IconBrush is { IsFrozen: false })
                IconBrush.Changed -= IconBrushOnChanged;
            if (_image?.Source is { IsFrozen: false })
            {
                _image.Source.Changed -= ImageSourceOnChanged;
                _image.SourceUpdated -= ImageOnSourceUpdated;
            }

            SizeChanged -= OnSizeChanged;
            IsEnabledChanged -= OnIsEnabledChanged;
        }
        catch (Exception e) when (e is NullReferenceException or ArgumentException)
        {
            //ignored
        }
        finally
        {
            _eventsAttached = false;
        }
    }

    private void SynchronizeIconBrush(Brush? newBrush = null)
    {
        if (_image == null) return;

        var image = GetDrawingImage();
        // The clone must have a DrawingGroup at its root, and any other drawing throws.
        if (image.Drawing is not DrawingGroup drawingGroup) throw new ArgumentException("Image source drawing not found in template!");
        var drawingBackup = SynchronizeBrushRecursively(drawingGroup, newBrush);
        // The recolored clone becomes the new source only if some drawing changed. Otherwise the
        // current source is left alone.
        if (drawingBackup) SetDrawingImage(image);
    }

    /// <summary>
    /// Works depth-first: child groups are recolored before this group's own GeometryDrawings. It
    /// returns true if any drawing anywhere below was changed.
    /// </summary>
    private bool SynchronizeBrushRecursively(DrawingGroup drawingGroup, Brush? newBrush)
    {
        var anyFound = false;

        var drawingGroups = drawingGroup.Children.OfType<DrawingGroup>().ToList();
        if (drawingGroups.Any())
            foreach (var dGroup in drawingGroup.Children.OfType<DrawingGroup>())
                if (SynchronizeBrushRecursively(dGroup, newBrush)) anyFound = true;

        foreach (var gDrawing in drawingGroup.Children.OfType<GeometryDrawing>())
        {
            // An explicit brush such as DisabledIconBrush wins. When it is null IconBrush is used,
            // and with both null nothing changes.
            var brush = newBrush ?? IconBrush;
            if (brush != null && !gDrawing.IsFrozen)
            {
                // The fill brush is replaced when one is set. Otherwise the outline pen is
                // recolored instead.
                if (gDrawing.Brush != null)
                    gDrawing.Brush = brush;
                else
                    gDrawing.Pen.Brush = brush;
                anyFound = true;
            }
        }

        return anyFound;
    }

    /// <summary>
    /// Stores IconBrush in the image's resources under ImageForegroundBrush rather than recoloring
    /// the drawing.
    /// </summary>
    private void IconBrushOnChanged(object? sender, EventArgs e) => _image!.Resources["ImageForegroundBrush"] = IconBrush;
    private void ImageSourceOnChanged(object? sender, EventArgs e) => UpdateImageSize();
    private void ImageOnSourceUpdated(object? sender, DataTransferEventArgs e) => UpdateImageSize();
    private void OnSizeChanged(object sender, SizeChangedEventArgs e) => UpdateImageSize();

    private static void OnScaleImageWithControlSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        (d as Icon)?.UpdateImageSize();
    }

    /// <summary>
    /// Before the template is applied _image is null, so this does nothing and OnApplyTemplate
    /// applies the brush later.
    /// </summary>
    private static void OnIconBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        (d as Icon)?.SynchronizeIconBrush();
    }

    private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // Example: with IconBrush blue and DisabledIconBrush gray, disabling sets a gray-painted
        // copy as the source, and enabling sets _drawingBackup back. A null DisabledIconBrush
        // falls back to IconBrush.
        if (e.NewValue is bool isEnabled && !isEnabled)
            SynchronizeIconBrush(DisabledIconBrush);
        else
            SetDrawingImage(_drawingBackup);
    }

    /// <summary>
    /// CloneCurrentValue returns a modifiable copy, so frozen resources can be recolored without
    /// touching the original. A source that is not a DrawingImage throws.
    /// </summary>
    private DrawingImage GetDrawingImage() => _image!.Source!.CloneCurrentValue() as DrawingImage ?? throw new ArgumentException("Image source not found in template!");
    private void SetDrawingImage(DrawingImage? drawingImage) => _image!.Source = drawingImage;

    private void UpdateImageSize()
    {
        if (_image == null) return;

        // Scaling copies the control's Width and Height, which stay NaN when unset. Otherwise the
        // image takes the source's natural size.
        if (ScaleImageWithControlSize)
        {
            _image.Width = Width;
            _image.Height = Height;
        }
        else if (_image.Source != null)
        {
            _image.Width = _image.Source.Width;
            _image.Height = _image.Source.Height;
            // The backup is refreshed here while enabled so a later re-enable restores the current drawing.
            if (IsEnabled) _drawingBackup = GetDrawingImage();
        }
    }

    /// <summary>
    /// Only detaches handlers; the image and the backup stay referenced.
    /// </summary>
    public void Dispose() => DetachEvents();
}
