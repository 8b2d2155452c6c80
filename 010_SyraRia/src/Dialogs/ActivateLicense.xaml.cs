/*
 * Drives the product-key dialog. On open it builds a status text from the main window's product
 * type and the remaining trial time. From there the user either opens the web store with an
 * encrypted query, or types a five-part key into five boxes. Keyboard handlers limit typed input
 * to ASCII letters and digits and move focus so the boxes behave like one field. On Activate the
 * parts are joined with dashes, length-checked and passed to BioLayConvert.UpdateSerialInfo; only
 * a zero return closes the dialog with a true result.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SyraRia.Util;
using ProfileManagement;
using SyraRia.URLupdater;
using SyraRia.Properties;

namespace SyraRia.Dialogs
{
	/// <summary>
	/// Interaction logic for ActivateLicense.xaml
	/// </summary>
	public partial class ActivateLicense : DialogBase
	{
		public ActivateLicense()
		{
			InitializeComponent();
		
			// Collects the status text for _ActivationDetail: each branch below adds one status
			// line, then a blank line and the purchase prompt follow.
			System.Text.StringBuilder builder = new System.Text.StringBuilder();

			MainWindow mw = Application.Current.MainWindow as MainWindow;
			if (mw.ProductType == BioLayConvert.TS_PRODUCT_TYPE.TS_PRODUCT_TRIAL_EXPIRED)
			{
				builder.AppendLine(Properties.Resources.txtTrialExpired);
			}
			else if(mw.ProductType == BioLayConvert.TS_PRODUCT_TYPE.TS_PRODUCT_TRIAL)
			{
				try
				{
					// GetLeftTrialTime has three meanings here: 0 is treated as expired,
					// UInt32.MaxValue as fully licensed, and any other value is formatted into the
					// expiry text as the remaining amount.
					UInt32 leftTime = BioLayConvert.GetLeftTrialTime();
					if (leftTime == 0)
					{
						builder.AppendLine(Properties.Resources.txtTrialExpired);
					}
					else if (UInt32.MaxValue == leftTime)
					{
						builder.Append(Properties.Resources.txtLicensedTo);
						builder.Append(Environment.UserName);
						builder.AppendLine("");
               			}
					else
					{
						builder.AppendFormat(Properties.Resources.txtEvaluationWillExpire, leftTime);
						builder.AppendLine("");
					}
				}
				catch (Exception)
				{
					// A failure while reading the trial time is reported as expired, so the dialog
					// still shows a status line.
					builder.AppendLine(Properties.Resources.txtTrialExpired);
				}
			}
			else
			{
				// Every other product type is shown as licensed to the current Windows user name.
				builder.Append(Properties.Resources.txtLicensedTo);
				builder.Append(Environment.UserName);
				builder.AppendLine("");
				
			}
			
			builder.Append("\n");
			builder.Append(Properties.Resources.txtPurchaseAndActivate);
			_ActivationDetail.Text = builder.ToString();
         _ProductKeyInputFailure.Text = "";
			// The error label starts hidden and empty; Activate_Click fills it and shows it when a
			// key is rejected.
			_ProductKeyInputFailure.Visibility = Visibility.Hidden;

         // Focus starts in the first of the five key boxes, so typing can begin at once.
         _SerialNumber1.Focus();
		}

		private void Purchase_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				string trackingID = "TS5RenviniaStore";
				// The message has three semicolon-separated fields: a leading s, the fixed
				// tracking id and the current UI culture name such as en-US. It is encrypted with
				// RijndaelSimple before being appended as the data query value.
				string msg = "s;" + trackingID + ";" + System.Globalization.CultureInfo.CurrentUICulture.ToString();
				System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo("http://redirect.example/gather.aspx?data=" + RijndaelSimple.Encrypt(msg));
				info.CreateNoWindow = false;
				info.WindowStyle = System.Diagnostics.ProcessWindowStyle.Maximized;
				// Process.Start on a URL hands it to the shell's default handler. A Win32Exception
				// from this step is logged and replaced by a warning box; other exception types
				// are not caught here.
				System.Diagnostics.Process.Start(info);
			}
			catch(System.ComponentModel.Win32Exception ex)
			{
				LogFile.LogLine(LogFile.LogLevel.LogLevel_Error, String.Format("{0} in launching web store", ex.ToString()));
				MessageBoxEx errorBox = new MessageBoxEx();
				errorBox.SetTextAndIcon(Properties.Resources.txtSetDefaultBrowserWarning, Application.Current.MainWindow.Title, MessageBoxButton.OK, MessageBoxImage.Error);
				errorBox.ShowDialog();
			}
			// The dialog closes whether or not the store page opened.
			Close();
		}
		private void Activate_Click(object sender, RoutedEventArgs e)
		{
			StringBuilder sb = new StringBuilder();
			// Joins the five boxes as AAAAA-BBBBB-CCCCC-DDDDD-EEEEE.
			sb.AppendFormat("{0}-{1}-{2}-{3}-{4}", this._SerialNumber1.Text.ToString(), this._SerialNumber2.Text.ToString(), this._SerialNumber3.Text.ToString(), this._SerialNumber4.Text.ToString(), this._SerialNumber5.Text.ToString());
			String str = sb.ToString();
			// Five groups of five characters plus four dashes make 29. Any shorter total, such as
			// one box holding four characters (28), is rejected before the key reaches native
			// code.
			if (sb.Length < 29)
			{
				_ProductKeyInputFailure.Text = Properties.Resources.txtInvalidProductKey;
				_ProductKeyInputFailure.Visibility = System.Windows.Visibility.Visible;
				_SerialNumber1.Focus();
				return;
			}

			// The key goes to UpdateSerialInfo as ASCII bytes with an explicit byte count rather
			// than as a string.
			byte[] strAry = Encoding.ASCII.GetBytes(sb.ToString());
			Int32 len = Encoding.ASCII.GetByteCount(sb.ToString());
			UInt32 ret = BioLayConvert.UpdateSerialInfo(strAry, (UInt32)len);
			// Any nonzero return means the key was rejected; the dialog stays open with the error
			// text shown.
			if (ret != 0)
			{
				_ProductKeyInputFailure.Text = Properties.Resources.txtInvalidProductKey;
				_ProductKeyInputFailure.Visibility = System.Windows.Visibility.Visible;
				return;
			}
         // A true DialogResult tells the caller that activation succeeded.
         this.DialogResult = true;
         Close();
			
		}

		private void onlyAlphabetNumericAccepted_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
		{
			int numTest = 0;
			// A typed character passes if it parses as an integer (a digit) or is an ASCII letter.
			// Anything else, including empty text, is marked Handled so it never reaches the box.
			bool isNum = Int32.TryParse(e.Text.ToString(), out numTest);
			if (!isNum)
			{
				if (e.Text.Length > 0)
				{
					char c = e.Text[0];
					// if the typed char is not an english character
					if (
						(c < 'a' || 'z' < c)
						&& (c < 'A' || 'Z' < c)
						)
					{
						e.Handled = true;
					}
				}
				else
				{
					e.Handled = true;
				}
			}

			// move focus when text length becomes five.
			TextBox tb = sender as TextBox;
			// Preview events fire before the text is inserted, so a Length of 5 means the box was
			// already full when this character arrived. Focus then moves on: to the next box, or
			// downward to the following control from the last box.
			if (tb != null && 5 == tb.Text.Length)
			{
				System.Windows.Input.FocusNavigationDirection next = System.Windows.Input.FocusNavigationDirection.Next;

				if (tb.Name == this._SerialNumber5.Name)
				{
					next = System.Windows.Input.FocusNavigationDirection.Down;
				}

				System.Windows.Input.TraversalRequest request = new System.Windows.Input.TraversalRequest(next);
				tb.MoveFocus(request);
			}			
		}

		private void textBox_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			// Escape closes the dialog from any key box.
			if (e.Key == System.Windows.Input.Key.Escape)
			{
				Close();
				e.Handled = true;
			}
			
			TextBox tb = sender as TextBox;

			if (e.Key == System.Windows.Input.Key.Back)
			{
				// Backspace moves back only once the box is empty, so it first deletes characters
				// and then steps to the previous box. The first box never moves back.
				if (null != tb && 0 == tb.Text.Length && tb.Name != this._SerialNumber1.Name)
				{
					System.Windows.Input.FocusNavigationDirection direction = System.Windows.Input.FocusNavigationDirection.Previous;

					System.Windows.Input.TraversalRequest request = new System.Windows.Input.TraversalRequest(direction);
					tb.MoveFocus(request);
				}
			}
			else if (e.Key == System.Windows.Input.Key.Left)
			{
				// Left and Right move between boxes on every press, whatever the caret position.
				if (null != tb && tb.Name != this._SerialNumber1.Name)
				{
					System.Windows.Input.FocusNavigationDirection previous = System.Windows.Input.FocusNavigationDirection.Previous;

					System.Windows.Input.TraversalRequest request = new System.Windows.Input.TraversalRequest(previous);
					tb.MoveFocus(request);
				}
			}
			else if (e.Key == System.Windows.Input.Key.Right)
			{
				if (null != tb)
				{
					System.Windows.Input.FocusNavigationDirection next = System.Windows.Input.FocusNavigationDirection.Next;

					System.Windows.Input.TraversalRequest request = new System.Windows.Input.TraversalRequest(next);
					tb.MoveFocus(request);

				}
			}
		}
	}
}
