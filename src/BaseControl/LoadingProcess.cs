/*
 * Draws a horizontal progress bar as one blurred stroke whose right end moves. The path has a
 * single line segment, registered as "LineTo2" in the control's own name scope, so storyboards can
 * target it by name. Processing chains point animations, each moving the end from the last reached
 * x to a new x. Completed then runs one last animation to the full ActualWidth on a second
 * storyboard. Reset removes the segment and zeroes the remembered x. Processing adds the segment
 * back, so drawing resumes on the next run.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using Hevo.UI;
using System.Windows.Controls.Primitives;

namespace Product.FuturePro.BaseControl;

public class LoadingProcess : UserControl
{
    /// <summary>
    /// Per instance, so each control keeps the thickness passed to its own constructor.
    /// </summary>
    double thickness = 10d;
    /// <summary>
    /// The y of the line's centre, so a stroke of the given thickness fills the control's height
    /// exactly. For example, thickness 2 gives core 1, and the stroke spans y 0 to 2.
    /// </summary>
    private double core => thickness / 2;
    private Storyboard storyboard = new Storyboard();
    public Storyboard storyboard2 = new Storyboard();
    private LineSegment lineTo = new LineSegment();
    private PathFigure pathFigure = new PathFigure() { IsClosed = false };
    public LoadingProcess(double thicknesss = 2)
    {
        // HoldEnd keeps the bar at its last animated position after each storyboard ends.
        this.storyboard2.FillBehavior = FillBehavior.HoldEnd;
        this.storyboard.FillBehavior = FillBehavior.HoldEnd;
        thickness = thicknesss;
        Height = thickness;
        Canvas canvas = new Canvas();
        Content = canvas;
        // Without its own name scope, RegisterName and the storyboards' target name "LineTo2"
        // could not be resolved against this control.
        NameScope.SetNameScope(this, new NameScope());


        Path path = new Path()
        {
            StrokeThickness = thickness,
        };
        path.SetResourceReference(Shape.StrokeProperty, "BaseBrush.Main");
        path.Effect = new BlurEffect()
        {
            Radius = 2,
            RenderingBias = RenderingBias.Performance,
            KernelType = KernelType.Gaussian
        };

        PathGeometry geometry = new PathGeometry()
        {
            FillRule = FillRule.Nonzero,
        };
        geometry.Figures.Add(pathFigure);
        RegisterName("LineTo2", this.lineTo);
        lineTo.Point = new Point(0, core);
        pathFigure.StartPoint = new Point(0, core);
        pathFigure.Segments.Add(lineTo);


        path.Data = geometry;
        canvas.Children.Add(path);
    }

    public void Reset()
    {
        lastPointx = 0;
        pathFigure.Segments.Clear();
    }

    /// <summary>
    /// Keys are target x positions and values are durations in milliseconds. Start times add up so
    /// the steps run back to back. For example, {100:200, 300:500} moves the end from 0 to 100 over
    /// 0–200 ms, then from 100 to 300 over 200–700 ms.
    /// </summary>
    public void Processing(Dictionary<double, double> xpoints)
    {
        pathFigure.Segments.Add(lineTo);
        storyboard.Children.Clear();
        double beginTime = 0;
        foreach (var item in xpoints)
        {
            AddAnimation(storyboard, core, lastPointx, item.Key, item.Value, beginTime);
            beginTime += item.Value;
            lastPointx = item.Key;
        }
        // The storyboard is cleared at the start of each call, so only the steps from this call
        // are played.
        this.storyboard.Begin(this, true);
    }

    /// <summary>
    /// The x reached by the last queued step. The next Processing call starts from here.
    /// </summary>
    double lastPointx = 0;

    /// <summary>
    /// Builds one frozen animation of the segment's end point along the horizontal line at the
    /// given height. It is timed by the given begin time and duration in milliseconds.
    /// </summary>
    PointAnimation AddAnimation(Storyboard story, double height, double fromPoint, double toPointx, double interval, double beginTime)
    {
        PointAnimation eachanimation = new PointAnimation(new Point(fromPoint, height), new Point(toPointx, height), new Duration(TimeSpan.FromMilliseconds(interval)));
        Storyboard.SetTargetName(eachanimation, "LineTo2");
        Storyboard.SetTargetProperty(eachanimation, new PropertyPath(LineSegment.PointProperty));
        eachanimation.BeginTime = TimeSpan.FromMilliseconds(beginTime);
        eachanimation.Freeze();

        story.Children.Add(eachanimation);
        return eachanimation;
    }

    /// <summary>
    /// Moves the end from wherever it is now to the control's full width over the given
    /// milliseconds. The first storyboard is stopped and removed so its held value no longer
    /// overrides the final animation.
    /// </summary>
    public void Completed(double during)
    {
        AddAnimation(this.storyboard2, core, this.lineTo.Point.X, this.ActualWidth, during, 0);
        storyboard.Stop(this);
        storyboard.Remove(this);
        storyboard2.Begin(this, false);
    }
}
