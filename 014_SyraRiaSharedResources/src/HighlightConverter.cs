/*
 * Builds an animated highlight brush for a multi-binding. From a brush, a width and a height it
 * returns a DrawingBrush that sweeps a brush-filled rectangle sideways, repeating forever. It
 * returns null when the inputs are unusable, and it converts in one direction only.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows;
using System.Windows.Media.Animation;

namespace SyraRia.SharedResources
{
    public class HighlightConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            var type = typeof(double);

            // Values must be exactly [Brush, double width, double height], and a boxed int fails
            // the double check, so integer bindings yield null.
            if (values == null || values.Length != 3 || values[0] == null || values[1] == null || values[2] == null ||
                !typeof(Brush).IsAssignableFrom(values[0].GetType()) ||
                !type.IsAssignableFrom(values[1].GetType()) || !type.IsAssignableFrom(values[2].GetType()))
                return null;

            var brush = (Brush)values[0];
            var width = (double)values[1];
            var height = (double)values[2];

            if (width <= 0 ||
                double.IsInfinity(width) ||
                double.IsNaN(width) ||
                height <= 0 ||
                double.IsInfinity(height) ||
                double.IsNaN(height))
                return null;

            var dbrush = new DrawingBrush() { 
                ViewportUnits = BrushMappingMode.Absolute,
                ViewboxUnits = BrushMappingMode.Absolute
            };

            var bufferWidth = width * 2;
            // The viewbox spans twice the width starting at -width, which leaves room for the
            // rectangle drawn in the left half to slide across.
            dbrush.Viewport = dbrush.Viewbox = new Rect(-width, 0, bufferWidth, height);
            dbrush.TileMode = TileMode.None;
            dbrush.Stretch = Stretch.None;

            var tile = new DrawingGroup();
            using (var tilectx = tile.Open())
            {
                tilectx.DrawRectangle(brush, null, new Rect(-width, 0, width, height));
            }

            const double speed = 200;
            // At 200 units per second the slide takes 2×width/200 s and is followed by a 1 s hold,
            // so width 100 gives 1 s of motion plus 1 s of pause per cycle.
            var d1 = TimeSpan.FromSeconds(bufferWidth / speed);
            var d2 = TimeSpan.FromSeconds(1);
            var animateTransform = new DoubleAnimationUsingKeyFrames()
            {
                BeginTime = TimeSpan.Zero,
                Duration = new Duration(d1 + d2),
                RepeatBehavior = RepeatBehavior.Forever
            };
            // The only key frame climbs from X's base value of 0 to 2×width at d1, and from d1 to
            // d1+d2 it holds that value before repeating.
            animateTransform.KeyFrames.Add(new LinearDoubleKeyFrame(bufferWidth, d1));

            var transform = new TranslateTransform();
            transform.BeginAnimation(TranslateTransform.XProperty, animateTransform);
            dbrush.Transform = transform;

            dbrush.Drawing = tile;
            return dbrush;
        }

        public object[] ConvertBack(object value, Type[] targetTypes,
            object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
