/*
 * Shows a given element in a popup bubble: a white box with a light grey border and a soft shadow,
 * and a small triangular pointer at its top-left. The popup starts closed and is placed above its
 * target. A grid stacks the border and the pointer in one cell; the border's 7-pixel top margin
 * lets the 8-pixel-high triangle overlap its top edge.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Product.FuturePro;

public class BubbleTip : Popup
{
    /// <summary>
    /// Shared by the border brush and the shadow, so both use the same grey.
    /// </summary>
    static Color ColorBorder = Color.FromArgb(0xff, 0xcc, 0xcc, 0xcc);

    SolidColorBrush BrushBorder = Hevo.UI.Theme.SolidColorBrushes.CreateFrozenSolidColorBrush(ColorBorder);
    SolidColorBrush BrushBackground = (SolidColorBrush)Brushes.White;
    public BubbleTip(UIElement uIElement)
    {
        // WPF plays PopupAnimation only when AllowsTransparency is true; it also keeps the area
        // around the pointer and shadow see-through.
        AllowsTransparency = true;
        // Clicking outside does not close the popup; the caller must set IsOpen back to false.
        StaysOpen = true;
        PopupAnimation = PopupAnimation.Slide;
        IsOpen = false;
        Placement = PlacementMode.Top;
        Grid grid = new Grid();
        Border border = new Border
        {
            Margin = new Thickness(0, 7, 0, 3),
            BorderBrush = BrushBorder,
            Background = BrushBackground,
            CornerRadius = new CornerRadius(2.0),
            BorderThickness = new Thickness(1.0),
            Padding = new Thickness(12, 5, 12, 5)
        };
        // A direction of 270 degrees casts the shadow straight down.
        DropShadowEffect dropShadowEffect = new DropShadowEffect
        {
            Color = ColorBorder,
            Opacity = 0.15,
            Direction = 270.0,
            ShadowDepth = 2.0,
            BlurRadius = 6.0
        };
        border.Effect = dropShadowEffect;
        border.Child = uIElement;
        // The open figure runs (0,8) to (6,0) to (12,8): a 12-wide, 8-high pointer with no stroke
        // along its base.
        PathGeometry pathGeometry = new PathGeometry();
        PathFigure pathFigure = new PathFigure
        {
            StartPoint = new Point(0.0, 8.0)
        };
        pathFigure.Segments.Add(new LineSegment
        {
            Point = new Point(6.0, 0.0)
        });
        pathFigure.Segments.Add(new LineSegment
        {
            Point = new Point(12.0, 8.0)
        });
        pathGeometry.Figures.Add(pathFigure);
        Path path = new Path
        {
            Fill = BrushBackground,
            Stroke = BrushBorder,
            Data = pathGeometry,
            Margin = new Thickness(20, 0, 0, 0),
            HorizontalAlignment = HorizontalAlignment.Left
        };
        // The path is added last so it draws over the border, and its white fill covers the border
        // line under the pointer.
        grid.Children.Add(border);
        grid.Children.Add(path);
        Child = grid;
    }
}
