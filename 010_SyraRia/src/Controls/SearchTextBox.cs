/*
 * Text box that raises OnSearchModeChanged when typing pauses, on Enter, or on a click of the
 * template's search image, and raises it with InputMode when cleared. A DispatcherTimer debounces
 * typing: each text change restarts it. Its tick, like Enter or the image click, stops it and runs
 * RaiseSearchEvent. SearchMode records whether a search is active, and OnTextChanged uses it to
 * turn an emptied box into a clear.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace SyraRia.Controls
{
    public class SearchTextBox : TextBox
    {
        public delegate void SearchModeChanged(TextBoxMode mode);
        /// <summary>
        /// Works as a one-shot timer because its tick handler stops it first.
        /// </summary>
        DispatcherTimer _SearchDelayTimer;

        public event SearchModeChanged OnSearchModeChanged;

        static SearchTextBox()
        {
            SearchModePropety = DependencyProperty.Register("SearchMode", typeof(TextBoxMode), typeof(SearchTextBox), new PropertyMetadata(TextBoxMode.InputMode));
            SearchTimeDelayProperty = DependencyProperty.Register("SearchTimeDelay", typeof(Duration), typeof(SearchTextBox), new PropertyMetadata(new Duration(TimeSpan.FromMilliseconds(500))));
            // this code made sure that the ResourceKey from themes/Generic.xaml.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SearchTextBox), new FrameworkPropertyMetadata(typeof(SearchTextBox)));
        }

        public SearchTextBox()
        {
            _SearchDelayTimer = new DispatcherTimer();
            // The interval is read once here; later changes to SearchTimeDelay do not update the
            // timer.
            _SearchDelayTimer.Interval = SearchTimeDelay.TimeSpan;
            _SearchDelayTimer.Tick += new EventHandler(OnSearchDelayTimer);
        }

        public static DependencyProperty SearchModePropety;
        public static DependencyProperty SearchTimeDelayProperty;

        public TextBoxMode SearchMode
        {
            get { return (TextBoxMode)GetValue(SearchModePropety); }
            set { SetValue(SearchModePropety, value); }
        }

        public Duration SearchTimeDelay
        {
            get { return (Duration)GetValue(SearchTimeDelayProperty); }
            set { SetValue(SearchTimeDelayProperty, value); }
        }


        void OnSearchDelayTimer(object sender, EventArgs e)
        {
            this._SearchDelayTimer.Stop();
            RaiseSearchEvent();
        }

        /// <summary>
        /// Emptying the box during a search clears at once, while emptying it in InputMode does
        /// nothing. Any non-empty text restarts the timer, so with the 500 ms default the search
        /// fires 500 ms after the last change.
        /// </summary>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);

            if (SearchMode == TextBoxMode.SearchMode && Text.Length == 0)
            {
                this._SearchDelayTimer.Stop();
                RaiseClearEvent(); return;
            }

            if (Text.Length != 0)
            {
                this._SearchDelayTimer.Stop();
                this._SearchDelayTimer.Start();
            }

        }

        /// <summary>
        /// Enter searches at once and is not passed to the base class; other keys are.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Enter)
            {
                this._SearchDelayTimer.Stop();
                RaiseSearchEvent();
            }
            else
                base.OnKeyDown(e);
        }

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Both template parts are optional; a template without them simply has no image-click
            // search or clear button.
            Image Image = GetTemplateChild("SearchImage") as Image;
            Button closeButton = GetTemplateChild("ClearImage") as Button;

            if (Image != null)
            {
                Image.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(searchImage_MouseLeftButtonUp);
            }

            if (closeButton != null)
            {
                closeButton.Click += new RoutedEventHandler(clearBtn_Click);
            }
        }

        void searchImage_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this._SearchDelayTimer.Stop();
            RaiseSearchEvent();
        }

        void clearBtn_Click(object sender, RoutedEventArgs e)
        {
            this._SearchDelayTimer.Stop();
            RaiseClearEvent();
        }

        /// <summary>
        /// SearchMode becomes SearchMode only for non-empty text, but the event is raised with
        /// SearchMode either way.
        /// </summary>
        internal void RaiseSearchEvent()
        {
            if (!String.IsNullOrEmpty(Text)) SearchMode = TextBoxMode.SearchMode;
            if (OnSearchModeChanged != null) OnSearchModeChanged(TextBoxMode.SearchMode);
        }
        internal void RaiseClearEvent()
        {
            // Setting Text runs OnTextChanged before SearchMode is reset below.
            Text = "";
            SearchMode = TextBoxMode.InputMode; if (OnSearchModeChanged != null) OnSearchModeChanged(TextBoxMode.InputMode);
        } //when user clicks on the clear button of the searchmodebox
    }

}
