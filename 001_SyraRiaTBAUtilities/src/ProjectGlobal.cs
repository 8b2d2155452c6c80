/*
 * Holds static WPF helpers: visibility toggles for a UIElement, a lookup for another running
 * process with this process's name, and text localisation for named controls. LoadStrings walks
 * the children of a Grid or DockPanel and hands each child to __LoadStrings. __LoadStrings
 * recurses into nested Grid and DockPanel panels. For known control types with a non-empty Name,
 * it replaces the text, content or header with the string that Mui.GetString returns for that
 * name.
 */
using System;
using System.Text;
using System.Security;
using System.Security.Cryptography;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls; 


namespace SyraRia.TBAUtilities
{
	public sealed class ProjectGlobal
	{
		#region Mui Lang

		static ProjectGlobal()
		{

		}



		// Prevents the class from being instantiated.
		private ProjectGlobal() { }

		/// <summary>
		/// Hidden keeps the element's layout space, unlike Collapse; a null element is ignored.
		/// </summary>
		internal static void Hide(UIElement anyUIElement)
		{

			if (anyUIElement != null)
			{
				anyUIElement.Visibility = Visibility.Hidden;
			}
		}
		internal static void Show(UIElement anyUIElement)
		{
			if (anyUIElement != null)
			{
				anyUIElement.Visibility = Visibility.Visible;
			}
		}
		/// <summary>
		/// false hides rather than collapses, so the element still takes up its layout space.
		/// </summary>
		internal static void Show(UIElement anyUIElement, bool showUIElement)
		{
			if (anyUIElement != null)
			{
				anyUIElement.Visibility = (showUIElement == true) ? Visibility.Visible : Visibility.Hidden;
			}
		}
		/// <summary>
		/// Unlike Hide and Show, the Collapse overloads do not check for null, so callers must pass
		/// an element.
		/// </summary>
		internal static void Collapse(UIElement anyUIElement)
		{
			anyUIElement.Visibility = Visibility.Collapsed;
		}
		/// <summary>
		/// Only collapses: passing false leaves the current visibility unchanged and does not show
		/// the element.
		/// </summary>
		internal static void Collapse(UIElement anyUIElement, bool isCollapsed)
		{
			if (isCollapsed == true)
			{
				anyUIElement.Visibility = Visibility.Collapsed;
			}
		}

		/// <summary>
		/// Get the running instance of a program.
		/// </summary>
		internal static Process GetRunningInstance()
		{
			// Returns the first other process with this process's name, or null when no other
			// exists; the current process is skipped by comparing Ids.
			Process currentProcess = Process.GetCurrentProcess();

			Process[] allProcesses = Process.GetProcessesByName(currentProcess.ProcessName);

			foreach (Process process in allProcesses)
			{
				if (process.ProcessName == currentProcess.ProcessName)
				{
					if (process.Id != currentProcess.Id)
					{
						return process;
					}
				}
			}

			return null;
		}

		public static void __LoadStrings(UIElement element)
		{
			// Matches the exact runtime type. Subclasses of these controls, and panels other than
			// Grid and DockPanel, are left untouched, and their children are not visited.
			Type actType = element.GetType();

			if (actType == typeof(System.Windows.Controls.Grid))
			{
				LoadStrings((System.Windows.Controls.Grid)element);
			}
			else if (actType == typeof(System.Windows.Controls.DockPanel))
			{
				LoadStrings((System.Windows.Controls.DockPanel)element);
			}
			else if (actType == typeof(System.Windows.Controls.TextBlock))
			{
				System.Windows.Controls.TextBlock anyTextBlock = (System.Windows.Controls.TextBlock)element;

				// Controls without a Name are skipped, and an empty result from Mui.GetString
				// keeps the existing text, so names with no string keep their design-time text.
				if (anyTextBlock.Name.Length != 0)
				{
					string val = Mui.GetString(anyTextBlock.Name);
					if (val.Length != 0)
					{
						anyTextBlock.Text = val;
					}
				}
			}
			else if (actType == typeof(System.Windows.Controls.TextBox))
			{
				System.Windows.Controls.TextBox anyTextBox = (System.Windows.Controls.TextBox)element;

				if (anyTextBox.Name.Length != 0)
				{
					string val = Mui.GetString(anyTextBox.Name);
					if (val.Length != 0)
					{
						anyTextBox.Text = val;
					}
				}
			}
			else if (actType == typeof(System.Windows.Controls.Button))
			{
				System.Windows.Controls.Button anyButton = (System.Windows.Controls.Button)element;

				if (anyButton.Name.Length != 0)
				{
					string val = Mui.GetString(anyButton.Name);
					if (val.Length != 0)
					{
						anyButton.Content = val;
					}
				}
			}
			else if (actType == typeof(System.Windows.Controls.CheckBox))
			{
				System.Windows.Controls.CheckBox anyCheckBox = (System.Windows.Controls.CheckBox)element;

				if (anyCheckBox.Name.Length != 0)
				{
					string val = Mui.GetString(anyCheckBox.Name);
					if (val.Length != 0)
					{
						// Of all the controls handled, only check boxes get one leading space
						// before the looked-up caption.
						anyCheckBox.Content = " " + val;
					}
				}
			}
			else if (actType == typeof(System.Windows.Controls.ComboBoxItem))
			{
				System.Windows.Controls.ComboBoxItem anyComboBoxItem = (System.Windows.Controls.ComboBoxItem)element;

				if (anyComboBoxItem.Name.Length != 0)
				{
					string val = Mui.GetString(anyComboBoxItem.Name);
					if (val.Length != 0)
					{
						anyComboBoxItem.Content = val;
					}
				}
			}
			else if (actType == typeof(System.Windows.Controls.ContentPresenter))
			{
				System.Windows.Controls.ContentPresenter anyContentPresenter = (System.Windows.Controls.ContentPresenter)element;

				if (anyContentPresenter.Name.Length != 0)
				{
					string val = Mui.GetString(anyContentPresenter.Name);
					if (val.Length != 0)
					{
						anyContentPresenter.Content = val;
					}
				}
			}
			else if (actType == typeof(System.Windows.Controls.MenuItem))
			{
				System.Windows.Controls.MenuItem anyMenuItem = (System.Windows.Controls.MenuItem)element;

				if (anyMenuItem.Name.Length != 0)
				{
					string val = Mui.GetString(anyMenuItem.Name);
					if (val.Length != 0)
					{
						anyMenuItem.Header = val;
					}
				}

			}
			else if (actType == typeof(System.Windows.Controls.TabItem))
			{
				System.Windows.Controls.TabItem anyTabItem = (System.Windows.Controls.TabItem)element;

				if (anyTabItem.Name.Length != 0)
				{
					string val = Mui.GetString(anyTabItem.Name);
					if (val.Length != 0)
					{
						anyTabItem.Header = val;
					}
				}
			}
			else if (actType == typeof(System.Windows.Controls.ComboBox))
			{
				// For a ComboBox the string is assigned to Text; its items are not changed.
				System.Windows.Controls.ComboBox anyComboBox = (System.Windows.Controls.ComboBox)element;

				if (anyComboBox.Name.Length != 0)
				{
					string val = Mui.GetString(anyComboBox.Name);
					if (val.Length != 0)
					{
						anyComboBox.Text = val;
					}
				}
			}









		}

		/// <summary>
		/// Visits direct children only; deeper Grid and DockPanel levels are reached because
		/// __LoadStrings calls back into these overloads.
		/// </summary>
		internal static void LoadStrings(DockPanel panel)
		{
			foreach (UIElement element in panel.Children)
			{
				__LoadStrings(element);
			}
		}

		public static void LoadStrings(Grid layoutRoot)
		{
			foreach (UIElement element in layoutRoot.Children)
			{
				__LoadStrings(element);
			}
		}
		#endregion






	}
}
