/*
 * Shows the shortcut icons assigned to one finger and keeps that list, the macros stored through
 * TrueAPI and the finger's hotkey in step. _FingerIconList is the shared state: it is rebuilt from
 * MainWindow's TrueAPI.Macros and QuickLaunchList on load and whenever static events from
 * MainWindow, ShortcutItemList or QuickLaunchDock fire, with its change handler detached so a
 * rebuild writes no macros. User edits through AddIcon, MoveIcon and the remove handlers go
 * through the collection. FingerIconList_CollectionChanged turns each add or remove into a macro
 * create or delete, a MacroFinger bit change and, on the first or last item, a hotkey activation
 * or deactivation. Every change then refreshes FingerShortcutCount and the tooltip.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SyraRia.Data;
using SyraRia.Util;
using TrueAPIAdapter;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;

namespace SyraRia.Controls.Hand
{
    /// <summary>
    /// Interaction logic for HotFingerControl.xaml
    /// </summary>
    public partial class HotFingerControl : UserControl
    {
        /// <summary>
        /// Attached bool with no metadata, so it defaults to false; the static Get/Set pair serves
        /// any element, while the HotFingerBtnFoucused instance property reads and writes the same
        /// property on this control.
        /// </summary>
        public static readonly DependencyProperty HotFingerBtnFocusedProperty = DependencyProperty.RegisterAttached("HotFingerBtnFoucused", typeof(bool), typeof(HotFingerControl));

        public static readonly DependencyProperty FingerDescriptionProperty = DependencyProperty.Register(
          "FingerDescription", typeof(string), typeof(HotFingerControl),
          new UIPropertyMetadata(string.Empty)
        );

        /// <summary>
        /// Mirrors _FingerIconList.Count and is written by every rebuild and by the
        /// collection-changed handler, before the tooltip text is chosen from it.
        /// </summary>
        public static readonly DependencyProperty FingerShortcutCountProperty = DependencyProperty.Register(
          "FingerShortcutCount", typeof(int), typeof(HotFingerControl),
          new UIPropertyMetadata(0)
        );

        /// <summary>
        /// Defaults to Invalid; selects which macros belong to this control and feeds the
        /// tray-index and hotkey-number lookups.
        /// </summary>
        public static readonly DependencyProperty FingerTypeProperty = DependencyProperty.Register(
          "FingerType", typeof(FingerType), typeof(HotFingerControl),
          new UIPropertyMetadata(
            FingerType.Invalid, OnFingerTypeChangedCallback)
        );

        /// <summary>
        /// The one list of icons on this finger; the ItemsControl displays it and its change events
        /// drive macro and hotkey updates.
        /// </summary>
        public ObservableCollection<ShortcutItem> _FingerIconList;
        private ShortcutItem _ItemToAddAfterEnrollment = null;
        /// <summary>
        /// Stored together with _ItemToAddAfterEnrollment by SetPostEnrollShortcutItem.
        /// </summary>
        private HotFingerControl _DragSourceFinger = null;
        private MainWindow _MainWindow;
        // declare a delegate so others can do something when a finger is clicked
        public delegate void HotFingernClicked(HotFingerControl fingerControl);
        /// <summary>
        /// Static, so one subscription hears clicks from every finger control; the sender control
        /// is passed as the argument.
        /// </summary>
        public static event HotFingernClicked OnHotFingernClicked;

        public static void SetHotFingerBtnFocused(DependencyObject element, bool value)
        {
            element.SetValue(HotFingerBtnFocusedProperty, value);
        }
        public static bool GetHotFingerBtnFocused(DependencyObject element)
        {
            return (bool)element.GetValue(HotFingerBtnFocusedProperty);
        }

        public bool HotFingerBtnFoucused
        {
            get { return (bool)GetValue(HotFingerBtnFocusedProperty); }
            set { SetValue(HotFingerBtnFocusedProperty, value); }
        }
        /// <summary>
        /// If InitializeComponent throws, the exception text is shown in a message box and
        /// construction continues.
        /// </summary>
        public HotFingerControl()
        {
            try
            {
                InitializeComponent();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

            _FingerIconList = new ObservableCollection<ShortcutItem>();
            // Handled once; the handler removes itself on first load.
            this.Loaded += HotFingerControl_Loaded;

            //set the item source of the items control
            _FingerIconItemsControl.ItemsSource = _FingerIconList;
            _MainWindow = Application.Current.MainWindow as MainWindow;
            // These are static events, so every HotFingerControl instance subscribes and each one
            // reacts to every notification.
            ShortcutItem.OnItemDeleted += ShortcutItem_OnItemDeleted;

            MainWindow.OnUpdatedUIControl += new MainWindow.UpdatedUIControl(MainWindow_OnUpdatedUIControl);
            ShortcutItemList.OnUpdatedMacroIconList += new ShortcutItemList.UpdatedMacroIconList(ShortcutItemList_OnUpdatedMacroIconList);
            Controls.QuickLaunch.QuickLaunchDock.OnRemovedMacroIcon += new Controls.QuickLaunch.QuickLaunchDock.RemovedMacroIcon(QuickLaunchDock_OnRemovedMacroIcon);

        }

        public void MainWindow_OnUpdatedUIControl(bool status)
        {
            // Rebuilds only while the control is visible and the reported status is false;
            // otherwise the list is left as it is.
            if (IsVisible && !status)
            {
                // Detaching first keeps Clear and the Adds below from creating or deleting macros
                // and toggling hotkeys, since they only mirror stored data.
                _FingerIconList.CollectionChanged -= FingerIconList_CollectionChanged;

                MainWindow wnd = Application.Current.MainWindow as MainWindow;

                _FingerIconList.Clear();

                // Each stored macro whose finger value equals this control's FingerType is matched
                // by URI string to the first QuickLaunchList entry and added; a macro with no
                // matching entry adds nothing.
                foreach (var pair in wnd.TrueAPI.Macros)
                {
                    if (pair.Value == FingerType)
                    {
                        foreach (var item in wnd.QuickLaunchList)
                        {
                            if (item.Uri.ToString() == pair.Key)
                            {
                                _FingerIconList.Add(item);
                                break;
                            }
                        }

                    }
                }

                // Set by hand because the change handler, which normally keeps the count, is
                // detached during the rebuild.
                FingerShortcutCount = _FingerIconList.Count;
                GetFingerDescription();
                _FingerIconList.CollectionChanged += new NotifyCollectionChangedEventHandler(FingerIconList_CollectionChanged);
            }
        }


        /// <summary>
        /// Same rebuild as MainWindow_OnUpdatedUIControl, but without the visibility or status
        /// test.
        /// </summary>
        public void ShortcutItemList_OnUpdatedMacroIconList()
        {
            _FingerIconList.CollectionChanged -= FingerIconList_CollectionChanged;

            MainWindow wnd = Application.Current.MainWindow as MainWindow;

            _FingerIconList.Clear();

            foreach (var pair in wnd.TrueAPI.Macros)
            {
                if (pair.Value == FingerType)
                {
                    foreach (var item in wnd.QuickLaunchList)
                    {
                        if (item.Uri.ToString() == pair.Key)
                        {
                            _FingerIconList.Add(item);
                            break;
                        }
                    }

                }
            }

            FingerShortcutCount = _FingerIconList.Count;
            GetFingerDescription();
            _FingerIconList.CollectionChanged += new NotifyCollectionChangedEventHandler(FingerIconList_CollectionChanged);
        }

        /// <summary>
        /// Same unconditional rebuild, run when the quick-launch dock reports a removed macro icon.
        /// </summary>
        public void QuickLaunchDock_OnRemovedMacroIcon()
        {
            _FingerIconList.CollectionChanged -= FingerIconList_CollectionChanged;

            MainWindow wnd = Application.Current.MainWindow as MainWindow;

            _FingerIconList.Clear();

            foreach (var pair in wnd.TrueAPI.Macros)
            {
                if (pair.Value == FingerType)
                {
                    foreach (var item in wnd.QuickLaunchList)
                    {
                        if (item.Uri.ToString() == pair.Key)
                        {
                            _FingerIconList.Add(item);
                            break;
                        }
                    }

                }
            }

            FingerShortcutCount = _FingerIconList.Count;
            GetFingerDescription();
            _FingerIconList.CollectionChanged += new NotifyCollectionChangedEventHandler(FingerIconList_CollectionChanged);
        }

        private void ShortcutItem_OnItemDeleted(ShortcutItem item)
        {
            // Loops so every copy of the item is removed; each Remove raises a Remove change,
            // which deletes this finger's macro for it.
            while (_FingerIconList.Contains(item))
                _FingerIconList.Remove(item);
        }

        private void HotFingerControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler runs once. The list is cleared first, since an earlier rebuild may
            // already have filled it.
            this.Loaded -= HotFingerControl_Loaded;
            _FingerIconList.CollectionChanged -= FingerIconList_CollectionChanged;
            _FingerIconList.Clear();

            MainWindow wnd = Application.Current.MainWindow as MainWindow;

            foreach (var pair in wnd.TrueAPI.Macros)
            {
                if (pair.Value == FingerType)
                {
                    foreach (var item in wnd.QuickLaunchList)
                    {
                        if (item.Uri.ToString() == pair.Key)
                        {
                            _FingerIconList.Add(item);
                            break;
                        }
                    }

                }
            }

            FingerShortcutCount = _FingerIconList.Count;
            GetFingerDescription();
            _FingerIconList.CollectionChanged += new NotifyCollectionChangedEventHandler(FingerIconList_CollectionChanged);
        }

        private void FingerIconList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Updated before the branches so the Count tests below and GetFingerDescription see
            // the new size.
            FingerShortcutCount = _FingerIconList.Count;
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (ShortcutItem item in e.NewItems)
                {
                    // Stores the macro and sets this finger's bits in the item's MacroFinger, so
                    // the item records every finger it sits on.
                    ShortcutItem.TrueAPI.CreateMacro(FingerType, item);
                    item.MacroFinger |= FingerType;
                }

                // Only the first item on a finger asks about the hotkey: it is activated when the
                // query returns 0 and reports Actived; any other return value leaves the hotkey
                // alone.
                if (_FingerIconList.Count == 1)
                {
                    bool Actived;
                    // The same query, with the same arguments, is made in AddIcon before the first
                    // icon is added.
                    int iRet = BioLayConvert.IsHotkeyVacant(2u, ConverFingerTypeToHotKeyNum(FingerType), out Actived);
                    if (iRet == 0)
                        if (Actived)
                        {
                            BioLayConvert.ActivateHotkey(ConverFingerTypeToTrayIndex(FingerType), 2u, ConverFingerTypeToHotKeyNum(FingerType));
                        }
                }

            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // Mirrors the Add branch: the macro for each removed item's URI is deleted and
                // this finger's bits are cleared from its MacroFinger.
                foreach (ShortcutItem item in e.OldItems)
                {
                    ShortcutItem.TrueAPI.DeleteMacro(FingerType, item.Uri);
                    item.MacroFinger &= ~FingerType;
                }

                // When the last item leaves, the hotkey at this finger's tray index is
                // deactivated.
                if (_FingerIconList.Count == 0)
                {
                    BioLayConvert.DeactivateHotkey(ConverFingerTypeToTrayIndex(FingerType));
                }

            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // A Reset carries no removed items, so no macros are deleted here; callers that
                // Clear the list, such as RemoveAllLink_Click, delete the macros themselves first.
                if (_FingerIconList.Count == 0)
                {
                    BioLayConvert.DeactivateHotkey(ConverFingerTypeToTrayIndex(FingerType));
                }
            }
            GetFingerDescription();
        }

        public string FingerDescription
        {
            get { return (string)GetValue(FingerDescriptionProperty); }
            set { SetValue(FingerDescriptionProperty, value); }
        }

        public int FingerShortcutCount
        {
            get { return (int)GetValue(FingerShortcutCountProperty); }
            set { SetValue(FingerShortcutCountProperty, value); }
        }

        /// <summary>
        /// Picks the tooltip text from FingerShortcutCount: 0 gives the quick-launch hint; 1 gives
        /// the action-solo text if the only item is an Action, otherwise the hint; 3 gives the
        /// hot-finger tip; 2 or more than 3 give the hint. It sets ToolTip as a side effect and
        /// returns the same text.
        /// </summary>
        private string GetFingerDescription()
        {

            string description = string.Empty;

            if (FingerShortcutCount == 0)
            {
                description = Properties.Resources.txtQuickLaunchHint;
            }
            else if (FingerShortcutCount == 1)
            {
                // Requires _FingerIconList to match the count; both are kept in step by the
                // rebuilds and the change handler.
                if (_FingerIconList[0].Kind == ShortcutKind.Action)
                {
                    description = Properties.Resources.txtActionItemsSoloInBiometricless;
                }
                else
                {
                    description = Properties.Resources.txtQuickLaunchHint;

                }
            }
            else if (FingerShortcutCount == 3)
            {
                description = Properties.Resources.txtHotFingerTip;
            }
            else
            {
                description = Properties.Resources.txtQuickLaunchHint;
            }
            this.ToolTip = description;
            return description;
        }

        /// <summary>
        /// Overrides the tooltip only for counts 3, 2, and 1 with a non-Action item; isDefaultText
        /// picks the standard text for that count, otherwise newTooltip is used. For count 0, a
        /// single Action item, or more than 3, the tooltip stays unchanged.
        /// </summary>
        public void UpdateFingerDescription(bool isDefaultText, string newTooltip)
        {
            if (FingerShortcutCount == 3)
            {
                if (isDefaultText)
                    this.ToolTip = Properties.Resources.txtHotFingerTip;
                else
                    this.ToolTip = newTooltip;
            }
            else if (FingerShortcutCount == 2)
            {
                if (isDefaultText)
                    this.ToolTip = Properties.Resources.txtQuickLaunchHint;
                else
                    this.ToolTip = newTooltip;
            }
            else if (FingerShortcutCount == 1 && _FingerIconList[0].Kind != ShortcutKind.Action)
            {
                if (isDefaultText)
                    this.ToolTip = Properties.Resources.txtQuickLaunchHint;
                else
                    this.ToolTip = newTooltip;
            }
        }

        /// <summary>
        /// Calling ToString also resets ToolTip, because GetFingerDescription writes it.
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

        private static void OnFingerTypeChangedCallback(
          DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var obj = d as HotFingerControl;
            if (obj != null)
            {
                var value = (FingerType)e.NewValue;
            }
        }

        /// <summary>
        /// Records an item to add later; it succeeds only if the finger is below
        /// FingerShortcutLimit, the item resolves to a QuickLaunchList entry, and that entry is not
        /// already on this finger. The item passed in is stored, not the resolved entry.
        /// </summary>
        internal bool SetPostEnrollShortcutItem(ShortcutItem item, HotFingerControl sourceFinger)
        {
            bool rslt = false;
            ShortcutItem iconSource = GetActualShortcutItem(item);

            if ((_FingerIconList.Count < SyraRia.Properties.Settings.Default.FingerShortcutLimit) && (iconSource != null) &&
                !_FingerIconList.Contains(iconSource))
            {
                // The stored item and source finger are kept until the next successful call.
                _ItemToAddAfterEnrollment = item;
                _DragSourceFinger = sourceFinger;
                rslt = true;
            }
            return rslt;
        }

        /// <summary>
        /// True once SetPostEnrollShortcutItem has succeeded at least once.
        /// </summary>
        internal bool IsPostEnrollShortcutItemSet()
        {
            return (_ItemToAddAfterEnrollment != null);
        }

        /// <summary>
        /// True exactly when the icon resolves to an entry in QuickLaunchList; the limit and
        /// duplicate checks are done elsewhere.
        /// </summary>
        internal bool CanAddIcon(ShortcutItem icon)
        {
            bool canadd = false;

            ShortcutItem iconSource = GetActualShortcutItem(icon);
            if (iconSource != null)
            {
                canadd = true;
            }
            return canadd;
        }

        /// <summary>
        /// Returns a reference to the actual shortcut item in the central list that is equivalent to the shortcut item being dragged,
        /// if it exists otherwise returns null.
        /// </summary>
        /// <param name="draggedItem">The link being dragged</param>
        /// <returns>the actual shortcut item in the central list or null</returns>
        internal static ShortcutItem GetActualShortcutItem(ShortcutItem draggedItem)
        {
            ShortcutItem source = null;

            //get source
            foreach (var item in (Application.Current.MainWindow as MainWindow).QuickLaunchList)
            {
                // Matching uses ShortcutItem.Equals, so a dragged copy finds the central entry.
                // The first match wins, and draggedItem must not be null because Equals is called
                // on it.
                if (draggedItem.Equals(item))
                {
                    source = item;
                    break;
                }
            }
            return source;
        }
        /// <summary>
        /// Returns true only when the resolved entry was added. source is read with no null test,
        /// so icon must resolve to a QuickLaunchList entry.
        /// </summary>
        internal bool AddIcon(ShortcutItem icon)
        {
            bool ret = false;

            ShortcutItem source = GetActualShortcutItem(icon);

            // an action item must be alone on a finger
            if ((source.Kind == ShortcutKind.Action && _FingerIconList.Count != 0) ||
                (_FingerIconList.Count > 0 && _FingerIconList[0].Kind == ShortcutKind.Action))
            {
                // The Action rule is checked before the limit. An Action item can only go onto an
                // empty finger, and nothing can join a finger whose first item is an Action. For
                // example, adding an Action to a finger holding one link, or anything to a finger
                // holding an Action, both end here.
                ShowActionItemsSoloError();
                UpdateFingerDescription(false, Properties.Resources.txtActionItemsSoloInBiometricless);
            }
            else if (_FingerIconList.Count >= SyraRia.Properties.Settings.Default.FingerShortcutLimit)
            {
                // Reached when the list already holds FingerShortcutLimit or more items; the error
                // stays up for 10 seconds.
                ShowTooManyIconsError();
                UpdateFingerDescription(false, Properties.Resources.txtPleaseRemoveShortcutFromFinger);
            }
            else if (CanAddIcon(source) && !_FingerIconList.Contains(source))
            {
                // check the hand status is disabled
                // if current finger is the first shortcut item of this finger, we should check it
                if (_FingerIconList.Count == 0)
                {
                    // is shortcut disable? show the notification!
                    bool Actived;
                    // Only for the first icon: if the query returns 0 and reports the hotkey
                    // inactive, a 5-second notice is shown and nothing is added. A nonzero return
                    // lets the add go ahead.
                    int iRet = BioLayConvert.IsHotkeyVacant(2u, ConverFingerTypeToHotKeyNum(FingerType), out Actived);

                    if (iRet == 0)
                        if (Actived == false)
                        {
                            _MainWindow._DetailViewer.ShowMessage(Properties.Resources.txtShortcutDisable, DetailViewer.MessageFlags.None, TimeSpan.FromSeconds(5));
                            return false;
                        }
                }

                // Add the icon to the finger's Icon List
                _FingerIconList.Add(source);
                // The Add above has already run the change handler, which created the macro and
                // may have activated the hotkey.
                ret = true;

                // Clears any earlier error message once an add succeeds.
                _MainWindow._DetailViewer.HideMessage();

                // automatically turn on quicklaunch if QuickLaunch hasn't been enabled and Full or Trial mode.
                if (((int)_MainWindow.ProductType != 0) && (_MainWindow.ProductType != BioLayConvert.TS_PRODUCT_TYPE.TS_PRODUCT_TRIAL_EXPIRED) && SyraRia.Properties.Settings.Default.QuickLaunch == false)
                {
                    // Done only when ProductType is not 0, not TS_PRODUCT_TRIAL_EXPIRED, and
                    // QuickLaunch is still off; the setting is saved at once and the user is told.
                    SyraRia.Properties.Settings.Default.QuickLaunch = true;
                    SyraRia.Properties.Settings.Default.Save();
                    _MainWindow._DetailViewer.ShowMessage(Properties.Resources.txtQuickLaunchEnabled, DetailViewer.MessageFlags.None, TimeSpan.FromSeconds(5));
                }
                // Records once, and persists, that the user has placed an icon.
                if (SyraRia.Properties.Settings.Default.IsUserDragedIcon == false)
                {
                    SyraRia.Properties.Settings.Default.IsUserDragedIcon = true;
                    SyraRia.Properties.Settings.Default.Save();
                }
            }

            return ret;

        }

        /// <summary>
        /// LeftPinky through LeftThumb map to 1 through 5, RightThumb through RightPinky map to 6
        /// through 10, and any other value, such as Invalid, gives 0. For example, RightIndex gives
        /// 7.
        /// </summary>
        private uint ConverFingerTypeToTrayIndex(FingerType fingertype)
        {
            uint iIndex = 0;
            switch (fingertype)
            {
                case FingerType.RightPinky:
                    {
                        iIndex = 10;
                        break;
                    }
                case FingerType.LeftPinky:
                    {
                        iIndex = 1;
                        break;
                    }
                case FingerType.LeftRing:
                    {
                        iIndex = 2;
                        break;
                    }
                case FingerType.LeftMiddle:
                    {
                        iIndex = 3;
                        break;
                    }
                case FingerType.LeftIndex:
                    {
                        iIndex = 4;
                        break;
                    }
                case FingerType.LeftThumb:
                    {
                        iIndex = 5;
                        break;
                    }
                case FingerType.RightThumb:
                    {
                        iIndex = 6;
                        break;
                    }
                case FingerType.RightIndex:
                    {
                        iIndex = 7;
                        break;
                    }
                case FingerType.RightMiddle:
                    {
                        iIndex = 8;
                        break;
                    }
                case FingerType.RightRing:
                    {
                        iIndex = 9;
                        break;
                    }

            }
            return iIndex;

        }

        /// <summary>
        /// Uses the same finger order as the tray index: tray indexes 1 to 9 give 49 to 57,
        /// RightPinky (tray index 10) gives 48, and an unlisted finger gives 0.
        /// </summary>
        private uint ConverFingerTypeToHotKeyNum(FingerType fingertype)
        {
            uint iHotkeyNum = 0;
            switch (fingertype)
            {
                case FingerType.RightPinky:
                    {
                        iHotkeyNum = 48;
                        break;
                    }
                case FingerType.LeftPinky:
                    {
                        iHotkeyNum = 49;
                        break;
                    }
                case FingerType.LeftRing:
                    {
                        iHotkeyNum = 50;
                        break;
                    }
                case FingerType.LeftMiddle:
                    {
                        iHotkeyNum = 51;
                        break;
                    }
                case FingerType.LeftIndex:
                    {
                        iHotkeyNum = 52;
                        break;
                    }
                case FingerType.LeftThumb:
                    {
                        iHotkeyNum = 53;
                        break;
                    }
                case FingerType.RightThumb:
                    {
                        iHotkeyNum = 54;
                        break;
                    }
                case FingerType.RightIndex:
                    {
                        iHotkeyNum = 55;
                        break;
                    }
                case FingerType.RightMiddle:
                    {
                        iHotkeyNum = 56;
                        break;
                    }
                case FingerType.RightRing:
                    {
                        iHotkeyNum = 57;
                        break;
                    }

            }
            return iHotkeyNum;

        }

        private void _FingerButton_Click(object sender, RoutedEventArgs e)
        {
            // Raises the static click event with this control as the argument, and only when
            // someone has subscribed.
            if (OnHotFingernClicked != null)
                OnHotFingernClicked(this);
        }

        /// <summary>
        /// Single Item is removed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RemoveLink_Click(object sender, RoutedEventArgs e)
        {
            // Removes the item bound as the clicked element's DataContext. The Remove change then
            // deletes its macro and deactivates the hotkey if the finger is left empty.
            if (sender is FrameworkElement)
            {
                if ((sender as FrameworkElement).DataContext is ShortcutItem)
                {
                    _FingerIconList.Remove((sender as FrameworkElement).DataContext as ShortcutItem);
                }
            }
        }

        private void UnEnroll_MenuItem_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Shown for 5 seconds; AddIcon pairs it with an updated tooltip.
        /// </summary>
        internal void ShowActionItemsSoloError()
        {
            _MainWindow._DetailViewer.ShowMessage(Properties.Resources.txtActionItemsSoloInBiometricless, DetailViewer.MessageFlags.None, TimeSpan.FromSeconds(5));
        }

        /// <summary>
        /// Shown for 10 seconds, twice as long as the other messages here.
        /// </summary>
        internal void ShowTooManyIconsError()
        {
            _MainWindow._DetailViewer.ShowMessage(Properties.Resources.txtPleaseRemoveShortcutFromFinger, DetailViewer.MessageFlags.None, TimeSpan.FromSeconds(10));
        }

        /// <summary>
        /// Moves an icon from another finger to this one; dropping onto the same finger does
        /// nothing.
        /// </summary>
        internal void MoveIcon(HotFingerControl srcfinger, ShortcutItem draggedItem)
        {
            ShortcutItem source = GetActualShortcutItem(draggedItem);
            if (srcfinger != this)
            {
                // Adding comes first, so an add rejected by the Action, limit or disabled-hotkey
                // checks leaves the source finger untouched. Removing from the source then fires
                // that finger's own handler, which deletes its macro.
                if (AddIcon(source))
                    srcfinger._FingerIconList.Remove(source);
            }
        }


        /// <summary>
        /// Remove All Menu item clicked
        /// </summary>
        /// <remarks>
        /// Deletes the macros of all items on this finger and clears the finger's list.
        /// </remarks>        
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RemoveAllLink_Click(object sender, RoutedEventArgs e)
        {
            // The macros are deleted one by one here because the Clear below raises only a Reset,
            // which deletes nothing.
            foreach (ShortcutItem item in _FingerIconList)
            {
                ShortcutItem.TrueAPI.DeleteMacro(FingerType, item.Uri);
                item.MacroFinger &= ~FingerType;
            }
            // Raises Reset, so the handler sets the count to 0, deactivates the hotkey and
            // refreshes the tooltip.
            _FingerIconList.Clear();
        }

        

        private void Button_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Passes the clicked element to the quick-launch dock, which handles the click.
            _MainWindow._QuickLaunch._QuickLaunchDock.HandleImageButtonClicked(sender);
        }

        private void _FingerButton_IsKeyboardFocusedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Copies the finger button's keyboard-focus state into the attached property on this
            // control.
            HotFingerBtnFoucused = (bool)e.NewValue;
        }
    }
}
