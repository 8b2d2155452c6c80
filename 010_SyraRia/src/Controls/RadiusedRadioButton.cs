/*
 * Radio button with a CornerRadius dependency property that defaults to 3 on every corner, taking
 * its default style from the theme entry keyed by its own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace SyraRia.Controls
{
    public class RadiusedRadioButton : RadioButton
    {

        /// <summary>
        /// Registers the property and overrides the style key when the type is first used.
        /// </summary>
        static RadiusedRadioButton()
        {
            CornerRadiusProperty = DependencyProperty.Register(
                "CornerRadius",
                typeof(CornerRadius),
                typeof(RadiusedRadioButton),
                new UIPropertyMetadata(new CornerRadius(3)));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(RadiusedRadioButton), new FrameworkPropertyMetadata(typeof(RadiusedRadioButton)));
        }

        public static DependencyProperty CornerRadiusProperty;
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

    }
}
