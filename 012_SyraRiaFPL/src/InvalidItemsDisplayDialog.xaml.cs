/*
 * Shows a caller-supplied list of file names through the ObjectDataProvider resource
 * lstUnlockedFiles that the XAML binds to, with captions fetched from Mui by numeric id. Each
 * constructor loads the list into that provider's InvalidItem instance and wires lifecycle
 * handlers. Loaded attaches a key filter that swallows Alt+Space, Unloaded detaches it, and Closed
 * clears resources held by the window and its controls.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using SyraRia.FPLGUI;
using SyraRia.TBAUtilities;
namespace SyraRia.FPL
{
    /// <summary>
    /// This class will display Locking, Unlocking, Encrypting & Decrypting failed items
    /// </summary>
    public partial class InvalidItemsDisplayDialog : WindowBase
    {
        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="lstUnlockedfiles"></param>
        public InvalidItemsDisplayDialog(List<string> lstUnlockedfiles)
        {
            InitializeComponent();
            this.btnOK.Content = Mui.GetString(102);
            this.m_txtHeaderMessage.Text = Mui.GetString(103);
            btnOK.Focus();
            // The provider's ObjectInstance is cast to InvalidItem, so the resource must be
            // declared with that type. Refresh afterwards makes bindings re-query the provider, so
            // they show the list just set.
            System.Windows.Data.ObjectDataProvider objData = (System.Windows.Data.ObjectDataProvider)this.FindResource("lstUnlockedFiles");
            ((InvalidItem)objData.ObjectInstance).SetUnlockedItemPanelData(lstUnlockedfiles);
            objData.Refresh();
            Loaded += (e, r) => InvalidItemsDisplayDialogLoaded();
            Unloaded += (e, r) => InvalidItemsDisplayDialogUnloaded();
            Closed += (e, r) => InvalidItemsDisplayDialogClosed();

        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="lstUnlockedfiles"></param>
        /// <param name="bIsLock"></param>
        public InvalidItemsDisplayDialog(List<string> lstUnlockedfiles,bool bIsLock)
        {
            // Performs the same setup steps as the single-argument constructor.
            InitializeComponent();
            this.btnOK.Content = Mui.GetString(102);
            this.m_txtHeaderMessage.Text = Mui.GetString(103);
            btnOK.Focus();
            System.Windows.Data.ObjectDataProvider objData = (System.Windows.Data.ObjectDataProvider)this.FindResource("lstUnlockedFiles");
            ((InvalidItem)objData.ObjectInstance).SetUnlockedItemPanelData(lstUnlockedfiles);
            objData.Refresh();

            Loaded += (e, r) => InvalidItemsDisplayDialogLoaded();
            Unloaded += (e, r) => InvalidItemsDisplayDialogUnloaded();
            Closed += (e, r) => InvalidItemsDisplayDialogClosed();

        }
        #endregion
        #region Event Handlers

        void InvalidItemsDisplayDialogLoaded()
        {
            // The handler is attached on Loaded and removed on Unloaded, so it only runs while the
            // window is loaded. Removal works because delegates built from the same method and
            // target compare equal.
            this.KeyDown += new System.Windows.Input.KeyEventHandler(window_KeyDown);
        }

        void InvalidItemsDisplayDialogUnloaded()
        {
            this.KeyDown -= new System.Windows.Input.KeyEventHandler(window_KeyDown);
        }

        void InvalidItemsDisplayDialogClosed()
        {
            try
            {
                // Clears the resource dictionaries of the controls and the window, forcing a
                // collection between steps. Any exception here is caught and ignored, so closing
                // does not fail.
                this.m_txtHeaderMessage.Resources.Clear();
                this.btnOK.Resources.Clear();
                System.GC.Collect();
                if (this.Resources.MergedDictionaries.Count > 0)
                {
                    this.Resources.MergedDictionaries.Clear();
                }
                System.GC.Collect();
            }
            catch (Exception ex)
            {

            }
        }
        private void window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // SystemKey holds the actual key when Alt is down, so this marks Alt+Space as handled
            // and keeps that key press from reaching the window's system menu.
            if (e.SystemKey.ToString().Equals("Space"))
            {
                e.Handled = true;
            }
        }
        #endregion
    }
}
