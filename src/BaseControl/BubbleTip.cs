/*
 * A popup that shows a caller-supplied element inside a white, rounded, shadowed bubble with a
 * small upward arrow near its top-left corner. The constructor does all the work. It sets the
 * popup to open below its placement target, wraps the element in a bordered box, builds a triangle
 * path, and stacks both in one grid so the arrow sits over the box's top margin. The popup starts
 * closed, and callers show it by setting IsOpen.
 */
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Controls.Primitives;
using Hevo.UI.Theme;

namespace Product.FuturePro.BaseControl;

public class BubbleTip : Popup
{
    private static Color ColorBorder = Color.FromArgb(255, 204, 204, 204);
    /// <summary>
    /// The same grey is used for the border, the arrow outline and the drop shadow.
    /// </summary>
    private SolidColorBrush BrushBorder = SolidColorBrushes.CreateFrozenSolidColorBrush(ColorBorder);
    private SolidColorBrush BrushBackground = Brushes.White;

    public BubbleTip(UIElement uIElement)
    {
        AllowsTransparency = true;
        // With StaysOpen true, clicks outside do not close the popup, so the caller has to set
        // IsOpen back to false.
        StaysOpen = true;
        PopupAnimation = PopupAnimation.Fade;
        IsOpen = false;
        Placement = PlacementMode.Bottom;

        Grid grid = new Grid();

        // The top margin of 7 leaves room for the 8-unit-high arrow. The arrow's last unit covers
        // the border's 1-unit top line, and its white fill hides that line under the arrow.
        Border border = new Border()
        {
            CornerRadius = new CornerRadius(2),
            BorderThickness = new Thickness(1),
            Margin = new Thickness(0, 7, 0, 3),
            Padding = new Thickness(12, 5, 12, 5),
        };
        border.BorderBrush = BrushBorder;
        border.Background = BrushBackground;
        DropShadowEffect effect = new DropShadowEffect()
        {
            Opacity = 0.15,
            Direction = 270,
            ShadowDepth = 2,
            BlurRadius = 6,
        };
        border.Effect = effect;
        // The effect is not frozen, so setting its colour after assigning it to the border still
        // takes effect.
        effect.Color = ColorBorder;
        border.Child = uIElement;

        PathGeometry geometry = new PathGeometry();

        PathFigure figure = new PathFigure()
        {
            StartPoint = new Point(0, 8),
        };
        figure.Segments.Add(new LineSegment()
        {
            Point = new Point(6, 0)
        });
        figure.Segments.Add(new LineSegment()
        {
            Point = new Point(12, 8)
        });
        geometry.Figures.Add(figure);

        // The figure is open, so the stroke draws only the two slanted sides, while the fill still
        // covers the whole triangle. The margin places the arrow from x 20 to 32.
        Path arrow = new Path()
        {
            HorizontalAlignment = HorizontalAlignment.Left,
            Fill = BrushBackground,
            Stroke = BrushBorder,
            Data = geometry,
            Margin = new Thickness(20, 0, 0, 0)
        };

        grid.Children.Add(border);
        grid.Children.Add(arrow);
        this.Child = grid;
    }
}
