using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace SyraRia.Controls
{
    /// <summary>
    /// Scroll viewer that slides to an offset (AnimateScroll) instead of jumping; the offsets are
    /// animated through two private properties that scroll as they change.
    /// </summary>
    public class AnimatedScrollViewer : ScrollViewerEx
    {
        private static readonly DependencyProperty AnimatedHorizontalOffsetProperty = DependencyProperty.Register("AnimatedHorizontalOffset", typeof(double), typeof(AnimatedScrollViewer), new UIPropertyMetadata(0.0, (d, e) => ((ScrollViewer)d).ScrollToHorizontalOffset((double)e.NewValue)));
        private static readonly DependencyProperty AnimatedVerticalOffsetProperty = DependencyProperty.Register("AnimatedVerticalOffset", typeof(double), typeof(AnimatedScrollViewer), new UIPropertyMetadata(0.0, (d, e) => ((ScrollViewer)d).ScrollToVerticalOffset((double)e.NewValue)));

        public void AnimateScroll(double horizontalOffset, double verticalOffset)
        {
            Duration duration = new Duration(TimeSpan.FromSeconds(0.3));
            BeginAnimation(AnimatedHorizontalOffsetProperty, new DoubleAnimation(HorizontalOffset, horizontalOffset, duration));
            BeginAnimation(AnimatedVerticalOffsetProperty, new DoubleAnimation(VerticalOffset, verticalOffset, duration));
        }
    }
}
