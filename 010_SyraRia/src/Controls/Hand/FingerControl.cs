/*
 * Shows one finger of a hand as a WPF control and keeps the list of shortcut items assigned to
 * that finger in step with the macro store behind `TrueAPI`. Several paths (Loaded, UI refresh,
 * macro-list and dock events) rebuild `_FingerIconList` from `TrueAPI.Macros` (a URI string mapped
 * to a finger) by matching each URI against `MainWindow.QuickLaunchList`. They detach the
 * CollectionChanged handler while doing so, because that handler is what turns user adds and
 * removes into `CreateMacro`/`DeleteMacro` calls. The `FingerStatus` property callback carries
 * enrollment side effects: it applies an item held back until enrollment finishes, or deletes
 * every macro when the finger is unenrolled. It then raises a static event that every instance
 * receives. Drag and drop goes through `SetPostEnrollShortcutItem`, `AddIcon` and `MoveIcon`,
 * which enforce the per-finger limit and the single-action rule.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using SyraRia.Data;
using SyraRia.Util;

namespace SyraRia.Controls.Hand
{
    /// <summary>
    /// Interaction logic for FingerControl.xaml
    /// </summary>
    /// 
    public partial class FingerControl : UserControl
    {
        #region Public members

        /// <summary>
        /// Tooltip-style text for the finger. It starts empty and is assigned only when
        /// `FingerType` changes, from `GetFingerDescription`.
        /// </summary>
        public static readonly DependencyProperty FingerDescriptionProperty
            = DependencyProperty.Register("FingerDescription",
                                         typeof(String),
                                         typeof(FingerControl),
                                         new UIPropertyMetadata(String.Empty)
                                         );

        /// <summary>
        /// Identifies which finger this control represents. It is used as the key when matching
        /// macros and as a bit in `ShortcutItem.MacroFinger`. The default is `Invalid` until markup
        /// or code sets it, which runs `OnFingerTypeChangedCallback`.
        /// </summary>
        public static readonly DependencyProperty FingerTypeProperty
            = DependencyProperty.Register("FingerType",
                                         typeof(FingerType),
                                         typeof(FingerControl),
                                         new UIPropertyMetadata(FingerType.Invalid, OnFingerTypeChangedCallback)
                                         );

        /// <summary>
        /// Enrollment state of the finger. WPF calls `OnFingerStatusChangedCallback` only when the
        /// value actually changes, so assigning the current status again triggers no enrollment
        /// side effects and no event.
        /// </summary>
        public static readonly DependencyProperty FingerStatusProperty
            = DependencyProperty.Register("FingerStatus",
                                         typeof(FingerStatus),
                                         typeof(FingerControl),
                                         new UIPropertyMetadata(FingerStatus.FingerUnenrolled, OnFingerStatusChangedCallback)
                                         );

        /// <summary>
        /// Mirrors `_FingerIconList.Count` for binding. It is written by every rebuild path and by
        /// `FingerIconList_CollectionChanged`, and `GetFingerDescription` and
        /// `UpdateFingerDescription` read it to choose text.
        /// </summary>
        public static readonly DependencyProperty FingerShortcutCountProperty
            = DependencyProperty.Register("FingerShortcutCount",
                                         typeof(int),
                                         typeof(FingerControl),
                                         new UIPropertyMetadata(0));

        #endregion

        #region Attached Properties and Events 
        public delegate void FingerButtonClicked(FingerControl fingerControl);

        /// <summary>
        /// Static, so one subscription receives clicks from every finger control; the clicked
        /// control is passed as the argument.
        /// </summary>
        public static event FingerButtonClicked OnFingerButtonClicked;

        public delegate void FingerStatusChanged(
                        FingerControl fingerControl,
                        FingerStatus oldStatus,
                        FingerStatus newStatus
                        );

        /// <summary>
        /// Static and raised for every instance's status change. Each control also subscribes to it
        /// itself, so handlers must compare the sender with the control they care about.
        /// </summary>
        public static event FingerStatusChanged OnFingerStatusChanged;

        #endregion
        #region Instance members

        /// <summary>
        /// The shortcut items assigned to this finger, bound as the items control's source. Other
        /// `FingerControl` instances remove entries from it directly when an icon is moved away.
        /// Every Add or Remove while the handler is attached creates or deletes a macro.
        /// </summary>
        public ObservableCollection<ShortcutItem> _FingerIconList;
        /// <summary>
        /// Item dropped on this finger while it was not yet enrolled. It is added when
        /// `FingerStatus` becomes `FingerEnrolled`, or dropped if enrollment is abandoned.
        /// </summary>
        ShortcutItem _ItemToAddAfterEnrollment = null;
        /// <summary>
        /// Finger the pending item was dragged from. If the pending add succeeds after enrollment,
        /// the item is removed from this finger.
        /// </summary>
        FingerControl _DragSourceFinger = null;
        /// <summary>
        /// Captured once at construction and used without null checks by the view and message
        /// helpers below.
        /// </summary>
        MainWindow _MainWindow = null;

        #endregion

        #region Constructor

        public FingerControl()
        {
            try
            {
                // Must run first so that `_FingerIconItemsControl` and `_FingerContextMenu` exist
                // before they are used.
                InitializeComponent();

                _FingerIconList = new ObservableCollection<ShortcutItem>();

                Loaded += new RoutedEventHandler(FingerControl_Loaded);
                _FingerIconItemsControl.ItemsSource = _FingerIconList;

                // The control listens to its own static status event.
                // `FingerControl_OnFingerStatusChanged` filters out other fingers' changes.
                OnFingerStatusChanged += new FingerStatusChanged(FingerControl_OnFingerStatusChanged);

                MainWindow.OnViewStateChanged += new MainWindow.ViewStateChanged(MainWindow_OnViewStateChanged);

                _MainWindow = Application.Current.MainWindow as MainWindow;

                ShortcutItem.OnItemDeleted += new ShortcutItem.HiddenChangedDelegate(ShortcutItem_OnItemDeleted);

                MainWindow.OnUpdatedUIControl += new MainWindow.UpdatedUIControl(this.MainWindow_OnUpdatedUIControl);

                ShortcutItemList.OnUpdatedMacroIconList += new ShortcutItemList.UpdatedMacroIconList(ShortcutItemList_OnUpdatedMacroIconList);

                QuickLaunch.QuickLaunchDock.OnRemovedMacroIcon += new QuickLaunch.QuickLaunchDock.RemovedMacroIcon(this.QuickLaunchDock_OnRemovedMacroIcon);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Rebuilds the icon list only when the control is visible and `status` is true. It follows
        /// the same steps as `FingerControl_Loaded`, including setting `FingerStatus` from the
        /// enrollment store.
        /// </summary>
        public void MainWindow_OnUpdatedUIControl(bool status)
        {
            if (this.IsVisible)
            {
                if (status)
                {
                    // Detached so that the `Clear` and `Add` calls below only reload the view and
                    // do not delete or re-create macros in `TrueAPI`. Removing a freshly
                    // constructed delegate works because delegates with the same target and method
                    // compare equal.
                    _FingerIconList.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(FingerIconList_CollectionChanged);

                    MainWindow m = Application.Current.MainWindow as MainWindow;
                    this._FingerIconList.Clear();
                    // For each macro bound to this finger, the first quick launch item whose URI
                    // text equals the key is added. Keys with no matching item are skipped. For
                    // example, macros {"a"→LeftIndex, "b"→RightThumb, "c"→LeftIndex} with quick
                    // launch items a and c give a LeftIndex list of [a, c] and a count of 2.
                    foreach (KeyValuePair<string, FingerType> entry in m.TrueAPI.Macros)
                    {
                        if (entry.Value == this.FingerType)
                        {
                            foreach (ShortcutItem i in m.QuickLaunchList)
                            {
                                if (i.Uri.ToString() == entry.Key)
                                {
                                    this._FingerIconList.Add(i);
                                    break;
                                }

                            }
                        }
                    }
                    this.FingerShortcutCount = this._FingerIconList.Count;
                    this.GetFingerDescription();
                    if (Util.Enrollment.IsFingerEnrolled(this.FingerType))
                    {
                        // If this changes the status, the status callback runs. If the property
                        // was `FingerEnrolled` but the store now reports the finger unenrolled,
                        // the branch below triggers the callback's unenroll cleanup, which deletes
                        // this finger's macros.
                        this.FingerStatus = Hand.FingerStatus.FingerEnrolled;
                        this._FingerIconItemsControl.Visibility = Visibility.Visible;
                        this._FingerIconItemsControl.Opacity = 1;
                    }
                    else
                    {
                        this.FingerStatus = Hand.FingerStatus.FingerUnenrolled;

                        // Unenrolled fingers hide their icons in the setup views and show them
                        // dimmed at half opacity in other views.
                        if (this._MainWindow.View == MainWindow.ViewState.PreLaunch ||
                            this._MainWindow.View == MainWindow.ViewState.SencondEnrollment)
                        {
                            this._FingerIconItemsControl.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            this._FingerIconItemsControl.Visibility = Visibility.Visible;
                            this._FingerIconItemsControl.Opacity = .5;
                        }

                    }
                    // Reattached only after the list is fully rebuilt, so later user edits reach
                    // `TrueAPI` again.
                    this._FingerIconList.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(this.FingerIconList_CollectionChanged);
                }
            }
        }

        /// <summary>
        /// Same rebuild as `MainWindow_OnUpdatedUIControl`, but it runs whether or not the control
        /// is visible.
        /// </summary>
        public void ShortcutItemList_OnUpdatedMacroIconList()
        {
            _FingerIconList.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(FingerIconList_CollectionChanged);

            MainWindow m = Application.Current.MainWindow as MainWindow;
            this._FingerIconList.Clear();
            foreach (KeyValuePair<string, FingerType> entry in m.TrueAPI.Macros)
            {
                if (entry.Value == this.FingerType)
                {
                    foreach (ShortcutItem i in m.QuickLaunchList)
                    {
                        if (i.Uri.ToString() == entry.Key)
                        {
                            this._FingerIconList.Add(i);
                            break;
                        }

                    }
                }
            }
            this.FingerShortcutCount = this._FingerIconList.Count;
            this.GetFingerDescription();
            if (Util.Enrollment.IsFingerEnrolled(this.FingerType))
            {
                this.FingerStatus = Hand.FingerStatus.FingerEnrolled;
                this._FingerIconItemsControl.Visibility = Visibility.Visible;
                this._FingerIconItemsControl.Opacity = 1;
            }
            else
            {
                this.FingerStatus = Hand.FingerStatus.FingerUnenrolled;

                if (this._MainWindow.View == MainWindow.ViewState.PreLaunch ||
                    this._MainWindow.View == MainWindow.ViewState.SencondEnrollment)
                {
                    this._FingerIconItemsControl.Visibility = Visibility.Hidden;
                }
                else
                {
                    this._FingerIconItemsControl.Visibility = Visibility.Visible;
                    this._FingerIconItemsControl.Opacity = .5;
                }

            }
            this._FingerIconList.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(this.FingerIconList_CollectionChanged);

        }
        /// <summary>
        /// Same rebuild again, run after the quick launch dock removes a macro icon, so the list no
        /// longer shows it.
        /// </summary>
        public void QuickLaunchDock_OnRemovedMacroIcon()
        {

            _FingerIconList.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(FingerIconList_CollectionChanged);

            MainWindow m = Application.Current.MainWindow as MainWindow;
            this._FingerIconList.Clear();
            foreach (KeyValuePair<string, FingerType> entry in m.TrueAPI.Macros)
            {
                if (entry.Value == this.FingerType)
                {
                    foreach (ShortcutItem i in m.QuickLaunchList)
                    {
                        if (i.Uri.ToString() == entry.Key)
                        {
                            this._FingerIconList.Add(i);
                            break;
                        }

                    }
                }
            }
            this.FingerShortcutCount = this._FingerIconList.Count;
            this.GetFingerDescription();
            if (Util.Enrollment.IsFingerEnrolled(this.FingerType))
            {
                this.FingerStatus = Hand.FingerStatus.FingerEnrolled;
                this._FingerIconItemsControl.Visibility = Visibility.Visible;
                this._FingerIconItemsControl.Opacity = 1;
            }
            else
            {
                this.FingerStatus = Hand.FingerStatus.FingerUnenrolled;

                if (this._MainWindow.View == MainWindow.ViewState.PreLaunch ||
                    this._MainWindow.View == MainWindow.ViewState.SencondEnrollment)
                {
                    this._FingerIconItemsControl.Visibility = Visibility.Hidden;
                }
                else
                {
                    this._FingerIconItemsControl.Visibility = Visibility.Visible;
                    this._FingerIconItemsControl.Opacity = .5;
                }

            }
            this._FingerIconList.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(this.FingerIconList_CollectionChanged);
        }

        /// <summary>
        /// `Remove` drops only the first occurrence, so the loop repeats until none remain. The
        /// handler stays attached, so each removal also deletes the macro and clears the finger
        /// bit.
        /// </summary>
        private void ShortcutItem_OnItemDeleted(ShortcutItem item)
        {
            while (_FingerIconList.Contains(item))
            {
                _FingerIconList.Remove(item);
            }
        }

        /// <summary>
        /// Reapplies the menu, icon visibility and tooltip, since each depends on the current view.
        /// </summary>
        void MainWindow_OnViewStateChanged(MainWindow.ViewState newState, MainWindow.ViewState oldState)
        {
            this.SetContextMenuVisibility(this.FingerStatus);
            this.SetIconListVisibility(this.FingerStatus);
            this.GetFingerDescription();
        }

        void FingerControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Detaches itself so the rebuild runs only on the first Loaded event. Later re-loads,
            // for example after the control re-enters the visual tree, keep the current list.
            Loaded -= new RoutedEventHandler(FingerControl_Loaded);
            _FingerIconList.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(FingerIconList_CollectionChanged);
            this._FingerIconList.Clear();

            //Load favorites
            MainWindow m = Application.Current.MainWindow as MainWindow;
            // The null check guards only the fill loop. The visibility branch below still reads
            // `_MainWindow.View`.
            if (m != null)
                foreach (KeyValuePair<string, FingerType> entry in m.TrueAPI.Macros)
                {
                    if (entry.Value == this.FingerType)
                    {
                        foreach (ShortcutItem i in m.QuickLaunchList)
                        {
                            if (i.Uri.ToString() == entry.Key)
                            {
                                this._FingerIconList.Add(i);
                                break;
                            }

                        }
                    }
                }

            this.FingerShortcutCount = this._FingerIconList.Count;

            GetFingerDescription();

            if (Util.Enrollment.IsFingerEnrolled(this.FingerType))
            {
                this.FingerStatus = Hand.FingerStatus.FingerEnrolled;
                this._FingerIconItemsControl.Visibility = Visibility.Visible;
                this._FingerIconItemsControl.Opacity = 1;
            }
            else
            {
                this.FingerStatus = Hand.FingerStatus.FingerUnenrolled;

                if (this._MainWindow.View == MainWindow.ViewState.PreLaunch ||
                    this._MainWindow.View == MainWindow.ViewState.SencondEnrollment)
                {
                    this._FingerIconItemsControl.Visibility = Visibility.Hidden;
                }
                else
                {
                    this._FingerIconItemsControl.Visibility = Visibility.Visible;
                    this._FingerIconItemsControl.Opacity = .5;
                }

            }

            _FingerIconList.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(FingerIconList_CollectionChanged);
        }

        /// <summary>
        /// Turns user edits into macro store calls. Add creates a macro and sets this finger's bit
        /// in `MacroFinger`; Remove deletes it and clears the bit. For example, an item on
        /// LeftIndex and RightThumb keeps only the LeftIndex bit after removal from RightThumb. A
        /// `Clear` raises Reset, which neither branch handles, so callers that clear the list
        /// delete the macros themselves first.
        /// </summary>
        void FingerIconList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            FingerShortcutCount = _FingerIconList.Count;
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (ShortcutItem item in e.NewItems)
                {
                    ShortcutItem.TrueAPI.CreateMacro(this.FingerType, item);
                    item.MacroFinger |= FingerType;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (ShortcutItem item in e.OldItems)
                {
                    ShortcutItem.TrueAPI.DeleteMacro(this.FingerType, item.Uri);
                    item.MacroFinger &= ~this.FingerType;
                }
            }

            GetFingerDescription();
        }

        /// <summary>
        /// Ignores status changes of other finger controls, since the event is static.
        /// </summary>
        void FingerControl_OnFingerStatusChanged(FingerControl fingerControl, FingerStatus oldStatus, FingerStatus newStatus)
        {
            if (fingerControl == this)
            {
                this.SetContextMenuVisibility(newStatus);
                this.SetIconListVisibility(newStatus);
                GetFingerDescription();
            }
        }

        /// <summary>
        /// The setup views always hide the icons. Outside them, nothing changes unless the sensor
        /// is connected. An unenrolled finger with no icons and the `FingerEnrolling` status both
        /// leave the current visibility as it is.
        /// </summary>
        private void SetIconListVisibility(FingerStatus newStatus)
        {
            if (this._MainWindow.View == MainWindow.ViewState.PreLaunch ||
               this._MainWindow.View == MainWindow.ViewState.SencondEnrollment)
            {
                this._FingerIconItemsControl.Visibility = Visibility.Hidden;
                return;
            }
            if (MainWindow._sensorConnected)
            {
                //Set to dull display
                if (newStatus == FingerStatus.FingerUnenrolled)
                {
                    if (_FingerIconList.Count > 0)
                    {
                        this._FingerIconItemsControl.Visibility = Visibility.Visible;
                        this._FingerIconItemsControl.Opacity = .5;
                    }
                }
                //Set to bright display
                else if (newStatus == Hand.FingerStatus.FingerEnrolled)
                {
                    this._FingerIconItemsControl.Visibility = Visibility.Visible;
                    this._FingerIconItemsControl.Opacity = 1;
                }
            }
        }

        /// <summary>
        /// The context menu appears only for an enrolled finger in the Launch view; in every other
        /// case it is collapsed so that it takes no space.
        /// </summary>
        private void SetContextMenuVisibility(FingerStatus newStatus)
        {
            this._FingerContextMenu.Visibility = (newStatus == Hand.FingerStatus.FingerEnrolled && _MainWindow.View == MainWindow.ViewState.Launch) ? Visibility.Visible : Visibility.Collapsed;
        }

        public string FingerDescription
        {
            get { return (string)GetValue(FingerDescriptionProperty); }
            set { SetValue(FingerDescriptionProperty, value); }
        }
        /// <summary>
        /// Changes the tooltip only in the Launch or Enrollment view for an enrolled finger with 3
        /// icons, 2 icons, or 1 non-action icon. In every other case the tooltip stays as it was.
        /// For example, when `AddIcon` refuses because the single icon is an action, the count-1
        /// branch does not match and the error text is not applied.
        /// </summary>
        public void UpdateFingerDescription(bool isDefaultText, string newTooltip)
        {
            if (this._MainWindow.View == MainWindow.ViewState.Launch ||
                this._MainWindow.View == MainWindow.ViewState.Enrollment)
            {

                if (FingerShortcutCount == 3 && this.FingerStatus == FingerStatus.FingerEnrolled)
                {
                    if (isDefaultText)
                        this.ToolTip = Properties.Resources.txtFingerTooltip4;
                    else
                        this.ToolTip = newTooltip;
                    return;
                }

                else if (FingerShortcutCount == 2 && this.FingerStatus == FingerStatus.FingerEnrolled)
                {
                    if (isDefaultText)
                        this.ToolTip = Properties.Resources.txtFingerTooltip3;
                    else
                        this.ToolTip = newTooltip;
                    return;
                }
                else if (FingerShortcutCount == 1 && this.FingerStatus == FingerStatus.FingerEnrolled && _FingerIconList[0].Kind != ShortcutKind.Action)
                {
                    if (isDefaultText)
                        this.ToolTip = Properties.Resources.txtFingerTooltip3;
                    else
                        this.ToolTip = newTooltip;
                    return;
                }
            }

        }
        /// <summary>
        /// Computes the text for the current view, status and icon count, and also assigns it to
        /// `ToolTip` as a side effect. Most callers ignore the return value. With no main window,
        /// the result is empty and the tooltip is cleared.
        /// </summary>
        private string GetFingerDescription()
        {
            string description = string.Empty;

            if (this._MainWindow != null)
            {
                //Setup View
                if (this._MainWindow.View == MainWindow.ViewState.Enrollment ||
                    this._MainWindow.View == MainWindow.ViewState.PreLaunch ||
                    this._MainWindow.View == MainWindow.ViewState.SencondEnrollment)
                {
                    // In the setup views, fingers not yet enrolled get a prompt. Enrolled fingers
                    // get their localized name, or the enum name for a type not listed. Any other
                    // status leaves the text empty.
                    if (this.FingerStatus == FingerStatus.FingerUnenrolled
                        || this.FingerStatus == FingerStatus.FingerEnrolling)
                    {
                        description = Properties.Resources.txtFingerTooltip1;
                    }
                    else if (this.FingerStatus == FingerStatus.FingerEnrolled)
                    {
                        switch (FingerType)
                        {
                            case FingerType.LeftIndex:
                                description = Properties.Resources.txtLeftIndexFinger;
                                break;

                            case FingerType.LeftMiddle:
                                description = Properties.Resources.txtLeftMiddleFinger;
                                break;

                            case FingerType.LeftPinky:
                                description = Properties.Resources.txtLeftPinkyFinger;
                                break;

                            case FingerType.LeftRing:
                                description = Properties.Resources.txtLeftRingFinger;
                                break;

                            case FingerType.LeftThumb:
                                description = Properties.Resources.txtLeftThumb;
                                break;

                            case FingerType.RightIndex:
                                description = Properties.Resources.txtRightIndexFinger;
                                break;

                            case FingerType.RightMiddle:
                                description = Properties.Resources.txtRightMiddleFinger;
                                break;

                            case FingerType.RightPinky:
                                description = Properties.Resources.txtRightPinkyFinger;
                                break;

                            case FingerType.RightRing:
                                description = Properties.Resources.txtRightRingFinger;
                                break;

                            case FingerType.RightThumb:
                                description = Properties.Resources.txtRightThumb;
                                break;

                            default:
                                description = this.FingerType.ToString();
                                break;

                        }
                    }
                }

                //Launch view
                else
                {
                    // Any view other than the three setup views is treated as the launch view. For
                    // an enrolled finger the text depends on the count: 0 gets one text, 1 depends
                    // on whether the item is an action, and 3 gets its own text. 2, or any count
                    // above 3, falls to the final branch.
                    if (this.FingerStatus == FingerStatus.FingerUnenrolled ||
                        this.FingerStatus == FingerStatus.FingerEnrolling)
                    {
                        description = Properties.Resources.txtFingerTooltip1;
                    }
                    else if (FingerShortcutCount == 0)
                    {
                        description = Properties.Resources.txtFingerTooltip2;
                    }

                    else if (FingerShortcutCount == 1)
                    {
                        if (_FingerIconList[0].Kind == ShortcutKind.Action)
                            description = Properties.Resources.txtActionItemsSolo;
                        else
                            description = Properties.Resources.txtFingerTooltip3;
                    }

                    else if (FingerShortcutCount == 3)
                    {
                        description = Properties.Resources.txtFingerTooltip4;
                    }

                    else
                    {
                        description = Properties.Resources.txtFingerTooltip3;
                    }
                }
            }

            this.ToolTip = description;

            return description;
        }
        /// <summary>
        /// Returns the description, so it also updates the tooltip each time it is called.
        /// </summary>
        public override string ToString()
        {
            return GetFingerDescription();
        }

        public FingerType FingerType
        {
            get { return (FingerType)GetValue(FingerTypeProperty); }
            set { SetValue(FingerTypeProperty, value); }
        }

        /// <summary>
        /// Skipped in the designer, where the enrollment store is not consulted. Otherwise it
        /// refreshes the description and sets the status from the store, which can in turn run the
        /// status callback.
        /// </summary>
        static void OnFingerTypeChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!DesignerProperties.GetIsInDesignMode(d))
            {
                FingerControl fc = d as FingerControl;
                if (fc != null)
                {
                    FingerType newident = (FingerType)e.NewValue;
                    fc.FingerDescription = fc.GetFingerDescription();

                    if (Enrollment.IsFingerEnrolled(fc.FingerType))
                        fc.FingerStatus = Hand.FingerStatus.FingerEnrolled;
                    else
                        fc.FingerStatus = Hand.FingerStatus.FingerUnenrolled;
                }
            }

        }

        public FingerStatus FingerStatus
        {
            get { return (FingerStatus)GetValue(FingerStatusProperty); }
            set { SetValue(FingerStatusProperty, value); }
        }

        /// <summary>
        /// Applies the enrollment side effects and then raises `OnFingerStatusChanged` with the old
        /// and new values, whichever branch ran.
        /// </summary>
        static void OnFingerStatusChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FingerControl fc = d as FingerControl;
            if (fc != null)
            {
                FingerStatus newStatus = (FingerStatus)e.NewValue;
                if (newStatus == FingerStatus.FingerEnrolled)
                {
                    // Completes a drop that arrived before enrollment finished.
                    if (fc._ItemToAddAfterEnrollment != null)
                    {
                        // AddIcon applies the action and limit rules again. If it refuses, the
                        // item stays on the source finger and the pending state is still
                        // cleared.
                        if (fc.AddIcon(fc._ItemToAddAfterEnrollment) && fc._DragSourceFinger != null)
                        {
                            // This removal fires the source finger's CollectionChanged handler,
                            // which deletes the source finger's macro and clears its bit.
                            fc._DragSourceFinger._FingerIconList.Remove(fc._ItemToAddAfterEnrollment);
                        }
                        fc._DragSourceFinger = null;

                        fc._ItemToAddAfterEnrollment = null;
                    }
                }

                else
                {
                    // Unenrolling an enrolled finger deletes every macro for it explicitly,
                    // because the `Clear` below raises a Reset that the collection handler does
                    // not act on. It then removes the enrollment from the store.
                    if (newStatus == FingerStatus.FingerUnenrolled &&
                            (FingerStatus)e.OldValue == FingerStatus.FingerEnrolled)
                    {
                        foreach (ShortcutItem item in fc._FingerIconList)
                        {
                            ShortcutItem.TrueAPI.DeleteMacro(fc.FingerType, item.Uri);
                            item.MacroFinger &= ~fc.FingerType;
                        }

                        fc._FingerIconList.Clear();
                        Enrollment.UnenrollFinger(fc.FingerType);
                    }
                    // When enrolling is abandoned, the pending drop is discarded unless the main
                    // window flagged a retry. The flag is consumed here, so the pending item
                    // survives only one retry.
                    if (newStatus == FingerStatus.FingerUnenrolled &&
                                (FingerStatus)e.OldValue == FingerStatus.FingerEnrolling)
                    {
                        if (!fc._MainWindow._enrollAgain)
                        {
                            fc._ItemToAddAfterEnrollment = null;
                            fc._DragSourceFinger = null;
                        }

                        fc._MainWindow._enrollAgain = false;
                    }
                }

                if (OnFingerStatusChanged != null)
                    OnFingerStatusChanged(fc, (FingerStatus)e.OldValue, (FingerStatus)e.NewValue);
            }
        }

        public int FingerShortcutCount
        {
            get { return (int)GetValue(FingerShortcutCountProperty); }
            set { SetValue(FingerShortcutCountProperty, value); }
        }

        /// <summary>
        /// Stores a drop for a finger that is not enrolled yet. It is accepted only while the count
        /// is below the configured limit and the item matches a quick launch entry not already on
        /// this finger. The action rule is not checked here; `AddIcon` applies it when the drop
        /// completes. It returns whether the item was stored.
        /// </summary>
        internal bool SetPostEnrollShortcutItem(ShortcutItem item, FingerControl sourceFinger)
        {
            bool retval = false;

            ShortcutItem actItem = GetActualShortcutItem(item);

            if (this.FingerStatus == FingerStatus.FingerEnrolling ||
                this.FingerStatus == FingerStatus.FingerUnenrolled)
            {
                // For example, with a limit of 3 and two icons present the drop is stored; with
                // three icons it is rejected.
                if (_FingerIconList.Count < Properties.Settings.Default.FingerShortcutLimit)
                {
                    if (actItem != null && !_FingerIconList.Contains(actItem))
                    {
                        // The dragged item itself is kept, not its resolved match; `AddIcon`
                        // resolves it again later.
                        _ItemToAddAfterEnrollment = item;
                        _DragSourceFinger = sourceFinger;
                        retval = true;
                    }
                }
            }
            return retval;
        }

        internal bool IsPostEnrollShortcutItemSet()
        {
            return _ItemToAddAfterEnrollment != null;
        }

        /// <summary>
        /// True only for an enrolled finger and an item found in the quick launch list. The limit
        /// and duplicates are not checked here; `AddIcon` does that.
        /// </summary>
        internal bool CanAddIcon(ShortcutItem icon)
        {
            bool retval = false;
            ShortcutItem actualIcon = GetActualShortcutItem(icon);

            if (FingerStatus == Hand.FingerStatus.FingerEnrolled && actualIcon != null)
                retval = true;

            return retval;
        }

        /// <summary>
        /// Maps a dragged item onto the quick launch instance that compares equal to it, by a
        /// linear search that stops at the first match. It returns null when nothing matches; a
        /// null argument throws on the `Equals` call.
        /// </summary>
        internal static ShortcutItem GetActualShortcutItem(ShortcutItem draggedItem)
        {
            ShortcutItem retval = null;
            foreach (ShortcutItem i in (Application.Current.MainWindow as MainWindow).QuickLaunchList)
            {
                if (draggedItem.Equals(i))
                {
                    retval = i;
                    break;
                }
            }
            return retval;
        }

        /// <summary>
        /// Checks run in this order: the single-action rule, the limit, then enrollment and
        /// duplicates. Only the first two show a message. A refused duplicate, or a finger that is
        /// not enrolled, just returns false. The item is expected to resolve to a quick launch
        /// entry, since `Kind` is read from the result directly.
        /// </summary>
        internal bool AddIcon(ShortcutItem icon)
        {
            bool retval = false;
            ShortcutItem actualIcon = GetActualShortcutItem(icon);

            //Ensure that there is only 1 shortcut slotted on custom macro
            if ((actualIcon.Kind == SyraRia.Data.ShortcutKind.Action && _FingerIconList.Count != 0) ||//New item is an action, and the icon its being added is NOT empty
                (_FingerIconList.Count > 0 && _FingerIconList[0].Kind == ShortcutKind.Action)) //This icon therefore will break the single Action rule.
            {
                ShowActionItemsSoloError();
                this.UpdateFingerDescription(false, Properties.Resources.txtActionItemsSolo);
            }
            else if (_FingerIconList.Count >= Properties.Settings.Default.FingerShortcutLimit)
            {
                ShowTooManyIconsError();
                this.UpdateFingerDescription(false, Properties.Resources.txtPleaseRemoveShortcutFromFinger);
            }
            else
            {
                if (CanAddIcon(actualIcon) && !_FingerIconList.Contains(actualIcon))
                {
                    // This Add fires `FingerIconList_CollectionChanged`, which creates the macro
                    // in `TrueAPI`.
                    _FingerIconList.Add(actualIcon);
                    retval = true;

                    //"Great experience - QL turns on upon first icon added to finger:  ""Quick launch is now enabled"""
                    if (_MainWindow.ProductType != BioLayConvert.TS_PRODUCT_TYPE.TS_PRODUCT_TYPE_DEMO && _MainWindow.ProductType != BioLayConvert.TS_PRODUCT_TYPE.TS_PRODUCT_TRIAL_EXPIRED)
                    {
                        // Turns quick launch on and saves the setting the first time, except for
                        // the demo and expired trial product types. Once the setting is true, the
                        // message is not shown again.
                        if (!Properties.Settings.Default.QuickLaunch)
                        {
                            Properties.Settings.Default.QuickLaunch = true;
                            Properties.Settings.Default.Save();
                            _MainWindow._DetailViewer.ShowMessage(Properties.Resources.txtQuickLaunchEnabled, DetailViewer.MessageFlags.None, TimeSpan.FromSeconds(5));
                        }
                    }
                    //Set flag for whether a user has dragged icons onto a finger to help suggest creating shortcuts when they are first realizing how easy it is to launch programs.
                    if (!Properties.Settings.Default.IsUserDragedIcon)
                    {
                        Properties.Settings.Default.IsUserDragedIcon = true;
                        Properties.Settings.Default.Save();
                    }
                }
            }

            return retval;

        }

        /// <summary>
        /// Clicking the button and releasing the left mouse button on it both raise the same static
        /// event.
        /// </summary>
        private void _FingerButton_Click(object sender, RoutedEventArgs e)
        {
            if (OnFingerButtonClicked != null)
                OnFingerButtonClicked(this);
        }

        /// <summary>
        /// The sender's `DataContext` is the item shown by that icon, and removing it from the list
        /// deletes its macro through the collection handler.
        /// </summary>
        private void RemoveLink_Click(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement && (sender as FrameworkElement).DataContext is ShortcutItem)
            {
                _FingerIconList.Remove((sender as FrameworkElement).DataContext as ShortcutItem);
                SetContextMenuVisibility(FingerStatus);
            }
        }
        #endregion
        private void UnEnroll_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (this.FingerStatus == FingerStatus.FingerEnrolled)
            {
                // Only when this finger holds the last enrollment does the user confirm. Only an
                // explicit false result cancels; a null dialog result still proceeds.
                int n = Util.Enrollment.GetEnrollmentCount();

                bool shouldDelete = true;

                if (n == 1)
                {
                    Dialogs.WarningDeleteLast wdl = new Dialogs.WarningDeleteLast();
                    wdl.ShowDialog();

                    if (wdl.DialogResult == false)
                    {
                        shouldDelete = false;
                    }
                }
                if (shouldDelete)
                {
                    // The status callback then deletes this finger's macros, clears the list and
                    // removes the enrollment.
                    this.FingerStatus = Hand.FingerStatus.FingerUnenrolled;
                }
            }

            else if (this.FingerStatus == FingerStatus.FingerUnenrolled)
            {
                // Removes icons one at a time from the end, for example at indexes 2, 1 and 0 for
                // three icons. Each `RemoveAt` raises a Remove action, so every macro is deleted,
                // which a single `Clear` would not do.
                int g = _FingerIconList.Count;
                for (int i = g - 1; i >= 0; --i)
                {
                    _FingerIconList.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Shows the single-action message for 5 seconds; the too-many message below stays for 10
        /// seconds.
        /// </summary>
        internal void ShowActionItemsSoloError()
        {
            _MainWindow._DetailViewer.ShowMessage(Properties.Resources.txtActionItemsSolo, DetailViewer.MessageFlags.None, TimeSpan.FromSeconds(5));
        }

        internal void ShowTooManyIconsError()
        {
            _MainWindow._DetailViewer.ShowMessage(Properties.Resources.txtPleaseRemoveShortcutFromFinger, DetailViewer.MessageFlags.None, TimeSpan.FromSeconds(10));
        }

        /// <summary>
        /// Drops on the same finger are ignored. The icon leaves the source finger only if
        /// `AddIcon` accepted it, so a refused move keeps the icon where it was. The target bit is
        /// set on add and the source bit is cleared on removal.
        /// </summary>
        internal void MoveIcon(FingerControl srcfinger, ShortcutItem draggedItem)
        {
            ShortcutItem actualItem = GetActualShortcutItem(draggedItem);
            if (srcfinger != this)
            {
                if (AddIcon(actualItem))
                {
                    srcfinger._FingerIconList.Remove(actualItem);
                }
            }
        }

        /// <summary>
        /// Re-syncs the status with the enrollment store. This runs the callback only when the
        /// stored state differs from the property.
        /// </summary>
        public void updateFingerStatus()
        {
            if (Util.Enrollment.IsFingerEnrolled(this.FingerType))
                this.FingerStatus = Hand.FingerStatus.FingerEnrolled;
            else
                this.FingerStatus = Hand.FingerStatus.FingerUnenrolled;
        }

        private void _FingerButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (OnFingerButtonClicked != null)
                OnFingerButtonClicked(this);
        }

        /// <summary>
        /// Passes the mouse-up to the quick launch dock before the finger's own mouse-up handler
        /// runs.
        /// </summary>
        private void _FingerButton_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _MainWindow._QuickLaunch._QuickLaunchDock.HandleImageButtonClicked(sender);       
        }

        /// <summary>
        /// Deletes every macro explicitly before clearing, because the Reset raised by `Clear` is
        /// not handled by the collection handler.
        /// </summary>
        private void RemoveAllLink_Click(object sender, RoutedEventArgs e)
        {  
                foreach (ShortcutItem item in _FingerIconList)
                {
                    ShortcutItem.TrueAPI.DeleteMacro(this.FingerType, item.Uri);
                    item.MacroFinger &= ~this.FingerType;
                }
                _FingerIconList.Clear();
        }
    }
}
