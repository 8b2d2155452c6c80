using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace SyraRia.Util
{
    internal static class HelperFunctions
    {
        #region Delegate Code For Focus

        private delegate void _FocusElementDelegate(UIElement element);

        private static _FocusElementDelegate _StaticFocusElementDelegate;

        static HelperFunctions()
        {
            _StaticFocusElementDelegate = _FocusElement;
        }

        internal static void FocusElement(UIElement element)
        {
            // Deferred at Input priority so focus is set after pending layout and template work
            // has run.
            element.Dispatcher.BeginInvoke(_StaticFocusElementDelegate, DispatcherPriority.Input, element);
        }

        private static void _FocusElement(UIElement element)
        {
            element.Focus();
        }

        #endregion Delegate Code For Focus

        /// <summary>
        /// Sets the final visibility immediately and animates over 0.3 seconds; FillBehavior.Stop
        /// drops the animations afterwards so the set value shows through.
        /// </summary>
        public static void Control_AnimateFade(FrameworkElement control, Visibility desiredVisibility)
        {
            // Store our current visibility, and set whatever we are animating to our desired visibility
            // Our desiredVisibility is done here, so that during animations we can roll back to the correct visibility
            Visibility myCurVisibility = control.Visibility;
            control.Visibility = desiredVisibility;
            switch (desiredVisibility)
            {
                case Visibility.Collapsed:
                case Visibility.Hidden:
                    // If our control was not visible, there is nothing to fade out
                    if (myCurVisibility == Visibility.Visible)
                    {
                        // fade out
                        DoubleAnimation myOpacityAni = new DoubleAnimation(1.0, 0.0, TimeSpan.FromSeconds(0.3), FillBehavior.Stop);
                        // Keeps the control Visible during the 0.3 second fade, then switches to
                        // the desired state.
                        ObjectAnimationUsingKeyFrames myVisAni = new ObjectAnimationUsingKeyFrames();
                        myVisAni.KeyFrames.Add(new DiscreteObjectKeyFrame(Visibility.Visible, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0.0))));
                        myVisAni.KeyFrames.Add(new DiscreteObjectKeyFrame(desiredVisibility, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0.3))));
                        myVisAni.FillBehavior = FillBehavior.Stop;

                        control.BeginAnimation(FrameworkElement.OpacityProperty, myOpacityAni, HandoffBehavior.Compose);
                        control.BeginAnimation(FrameworkElement.VisibilityProperty, myVisAni, HandoffBehavior.Compose);
                    }
                    break;

                case Visibility.Visible:
                    // If our control is in our desired visibility, we can just stop... nothing to do
                    if (myCurVisibility != desiredVisibility)
                    {
                        // fade in
                        DoubleAnimation myOpacityAni = new DoubleAnimation(0.0, 1.0, TimeSpan.FromSeconds(0.3), FillBehavior.Stop);

                        control.BeginAnimation(FrameworkElement.OpacityProperty, myOpacityAni, HandoffBehavior.Compose);
                    }
                    break;
            }
        }
    }
}
