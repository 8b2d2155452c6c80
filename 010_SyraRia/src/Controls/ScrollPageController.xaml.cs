/*
 * Shows a list of page numbers and reports which page is selected. Setting PageCount to a new
 * value clears the inner ListBox and fills it with the indices 0 to PageCount-1. A change to
 * SelectedPage raises OnSelectedPageChanged with the new value. Both properties are WPF dependency
 * properties, so their static callbacks find the owning instance through the DependencyObject
 * argument.
 */
using System.Windows;
using System.Windows.Controls;

namespace SyraRia.Controls
{
    /// <summary>
    /// Interaction logic for ScrollPageController.xaml
    /// </summary>
    public partial class ScrollPageController : UserControl
    {
        public delegate void SelectedPageChanged(int newPage);
        public event SelectedPageChanged OnSelectedPageChanged;

        public static readonly DependencyProperty PageCountProperty = DependencyProperty.Register("PageCount", typeof(int), typeof(ScrollPageController), new UIPropertyMetadata(0, OnPageCountChangedCallback));
        /// <summary>
        /// The default of -1 stands for no page selected. WPF runs the callback only when the
        /// stored value really changes, so assigning the current page again raises no event.
        /// </summary>
        public static readonly DependencyProperty SelectedPageProperty = DependencyProperty.Register("SelectedPage", typeof(int), typeof(ScrollPageController), new UIPropertyMetadata(-1, OnSelectedPageChangedCallback));
       
        public ScrollPageController()
        {
            InitializeComponent();
        }

        public int PageCount
        {
            get { return (int)GetValue(PageCountProperty); }
            set { SetValue(PageCountProperty, value); }
        }
        private static void OnPageCountChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScrollPageController comp = d as ScrollPageController;
            if (comp != null)
            {
                int newPageCount = (int)e.NewValue;
                
                // update contents of ListBox
                comp._ListBox.Items.Clear();
                // For a new count of 3 the list holds 0, 1 and 2. A count of zero or less leaves
                // it empty after the Clear.
                for (int i = 0; i < newPageCount; i++)
                    comp._ListBox.Items.Add(i);
            }
        }

        public int SelectedPage
        {
            get { return (int)GetValue(SelectedPageProperty); }
            set { SetValue(SelectedPageProperty, value); }
        }
        private static void OnSelectedPageChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScrollPageController comp = d as ScrollPageController;
            // The event fires only when a handler is attached, and it receives the new value from
            // the change arguments.
            if ((comp != null) && (comp.OnSelectedPageChanged != null))
                comp.OnSelectedPageChanged((int)e.NewValue);
        }
    }
}
