/*
 * Wraps the BioLayConvert enrollment API for the UI as a static class. The static constructor
 * registers DSEventCallback for database events and hooks application exit to unregister it and
 * abort any enrollment. DoEnrolment resets the shared swipe state, calls CreateEnrollment with
 * ConversationCallback as its callback, and maps the returned error code to EnrollReslt.
 * ConversationCallback updates the static swipe counters and raises progress, start and completion
 * events. When asked, it also runs a password dialog on the UI thread and hands the result back.
 * IsFingerEnrolled answers from a cached finger list, which DoEnrolment and
 * setReloadEnrollmentFlag mark for reload.
 */
using System;
using System.Runtime.InteropServices;
using SyraRia.Properties;
using System.Windows;
using SyraRia.Util;
using ProfileManagement;
using System.Windows.Controls;

namespace SyraRia.Util
{
	static class Enrollment
	{
		/// <summary>
		/// Kept in a static field so the same delegate instance stays reachable for as long as the
		/// class, for every CreateEnrollment call that receives it.
		/// </summary>
		private static SyraRia.Util.BioLayConvert.ConversationCallbackDelegate _enrollCallback;
		/// <summary>
		/// When true, the next IsFingerEnrolled call reloads m_FingerIndex from
		/// BioLayConvert.GetEnrollment. DoEnrolment and setReloadEnrollmentFlag set it back to
		/// true.
		/// </summary>
		public static bool _firstTime = true;
		public static event EnrollmentStarted OnEnrollmentStarted;
		public static event EnrollmentProgress OnEnrollmentProgress;
		public static event EnrollmentCompleted OnEnrollmentCompleted;
		public static event ShortcutListChanged OnShortcutListChanged;
		private static SyraRia.Util.BioLayConvert.DatabaseEventProcDelegate dsCallback;
		/// <summary>
		/// Shared progress state: DoEnrolment resets the count to 0 and the minimum to 5.
		/// ConversationCallback advances the count, may replace the minimum, and stores the last
		/// reported percent in _currentPercent.
		/// </summary>
		private static int _goodSwipeCount = 0;
		private static int _currentPercent = 0;
		private static int _requiredGoodSwipesMinimum;
		/// <summary>
		/// Status text sent with the next progress event; DoEnrolment seeds it and each swipe
		/// result replaces it.
		/// </summary>
		private static string _swipeStatusMessage;
		/// <summary>
		/// Cache of enrolled fingers with ten slots; after a reload, unused slots hold
		/// TM_FINGER_NONE.
		/// </summary>
		private static SyraRia.Util.BioLayConvert.teTM_FINGER_INDEX[] m_FingerIndex = new SyraRia.Util.BioLayConvert.teTM_FINGER_INDEX[10];
        /// <summary>
        /// DialogResult and pwdValue carry the password dialog's outcome from DelegatePasswordUI
        /// back to ConversationCallback, which clears both after copying the password out.
        /// </summary>
        private static bool DialogResult = false;
        private static string pwdValue=string.Empty;
        /// <summary>
        /// Native check of a local Windows user's password; IsEmptyWindowsPassword treats a 0
        /// return as the password being accepted.
        /// </summary>
        [DllImport("EnumWindowsUsers.dll")]
        static extern int VerifyLocalWindowsUserPassword(
[MarshalAs(UnmanagedType.LPWStr)]string userName, 
[MarshalAs(UnmanagedType.LPWStr)]string password);
        /// <summary>
        /// Runs on the UI thread through Dispatcher.Invoke from ConversationCallback. When the
        /// Windows account has an empty password, the dialog opens in create-password mode. The
        /// typed password is stored only on a true result, while DialogResult is set in both cases
        /// for the callback to read.
        /// </summary>
        private static void DelegatePasswordUI()
        {
            SyraRia.Dialogs.Password dialog = new SyraRia.Dialogs.Password();
            if (Enrollment.IsEmptyWindowsPassword())
            {
                dialog.ShowCreatePassword = true;
            }
            else
            {
                dialog.ShowCreatePassword = false;
            }
            dialog.ShowDialog();
            if (bool.Equals(dialog.DialogResult.Value, true))
            {
                pwdValue = dialog.PasswordValue;
            }
            DialogResult = dialog.DialogResult.Value;
        }
		static Enrollment()
		{
			// On exit the database callback is unregistered and any running enrollment is aborted.
			Application.Current.Exit += new ExitEventHandler(Current_Exit);
			_enrollCallback = ConversationCallback;
			dsCallback = DSEventCallback;
			// The database-event callback is registered once, the first time any member of
			// Enrollment is used.
			BioLayConvert.RegisterDsEventProc(IntPtr.Zero, dsCallback);
		}

		public static void DSEventCallback(IntPtr pCallerContext, int uiType, int uiKind)
		{
			LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "+DSEventCallback Type: " + uiType.ToString());
			// An enrollment change and insertion of the default registration both raise
			// OnShortcutListChanged; other event types are only traced.
			switch (uiType)
			{
				case (int)SyraRia.Util.BioLayConvert.TS_DATABASE_EVENT_TYPE.TS_DATABASE_EVENT_ENROLLMENT:
					if (OnShortcutListChanged != null)
						OnShortcutListChanged();
					break;
				case (int)SyraRia.Util.BioLayConvert.TS_DATABASE_EVENT_TYPE.TS_DATABASE_EVENT_INSERT_DEFAULT_REG:
					if (OnShortcutListChanged != null)
						OnShortcutListChanged();
					break;
			}
			LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "-DSEventCallback");
		}

		private static void Current_Exit(object sender, ExitEventArgs e)
		{
			BioLayConvert.UnRegisterDsEventProc();
			BioLayConvert.AbortEnrollment();  // just in case its still doing something.
		}

		public static bool UnenrollFinger(SyraRia.Controls.Hand.FingerType finger)
		{
			bool result = true;
			// delete the enrollment
			int uiRetVal = (int)BioLayConvert.DeleteEnrollment((SyraRia.Util.BioLayConvert.teTM_FINGER_INDEX)finger);

			// A nonzero code from DeleteEnrollment means failure. The cast of FingerType to
			// teTM_FINGER_INDEX relies on both numbering fingers the same way.
			if (uiRetVal != 0)
			{
				result = false;
			}
         return result;
		}

		public static void CancelEnrollment()
		{
			BioLayConvert.AbortEnrollment();
		}

		public static void setReloadEnrollmentFlag(bool reload)
		{
			_firstTime = true;
		}

		public static bool IsFingerEnrolled(SyraRia.Controls.Hand.FingerType finger)
		{
			bool foundFinger = false;
			// fCount starts at the array's capacity of 10 and is passed by reference to
			// GetEnrollment.
			int fCount = m_FingerIndex.Length;
			if (_firstTime)
			{
				// Slots are reset to TM_FINGER_NONE before reloading, so entries the native call
				// does not fill cannot match a real finger.
				for (int i = 0; i < fCount; i++)
				{
					m_FingerIndex[i] = SyraRia.Util.BioLayConvert.teTM_FINGER_INDEX.TM_FINGER_NONE;
				}
				BioLayConvert.GetEnrollment(ref fCount, m_FingerIndex);
				_firstTime = false;
			}

			// The lookup is a linear scan of the cached list, not a fresh native query.
			foreach (SyraRia.Util.BioLayConvert.teTM_FINGER_INDEX i1 in m_FingerIndex)
			{
				if (i1.Equals((SyraRia.Util.BioLayConvert.teTM_FINGER_INDEX)finger))
				{
					foundFinger = true;
					break;
				}
			}

			return foundFinger;
		}
		public static int GetEnrollmentCount()
		{
			// Unlike IsFingerEnrolled, this always queries the native list. fCount goes in as the
			// capacity 10 and comes back as the number of enrolled fingers, which is returned; the
			// finger indexes themselves are discarded.
			int fCount = 10;
			BioLayConvert.teTM_FINGER_INDEX[] fIndexArr = new BioLayConvert.teTM_FINGER_INDEX[10];
			BioLayConvert.GetEnrollment(ref fCount, fIndexArr);
			return fCount;
		}
		/// <summary>
		/// Outcome of an enrollment, used both as DoEnrolment's return value and as
		/// OnEnrollmentCompleted's argument. Duplicate and ThreeBadSwipes come only from the
		/// callback's failure mapping; FlashIsFull and MultiSensorFound come only from DoEnrolment.
		/// </summary>
		public enum EnrollReslt
		{
			Success = 0,
			Cancelled = 1,
			Duplicate = 2,
			Failed = 3,
			ThreeBadSwipes = 4,
			BiometricNotAllowed = 5,
         FlashIsFull = 6,
         MultiSensorFound = 7
		}

		public delegate void EnrollmentStarted();
		public delegate void EnrollmentProgress(int percent, string status);
		public delegate void EnrollmentCompleted(EnrollReslt success);
		public delegate void ShortcutListChanged();
		private delegate void PasswordUI();

		public static EnrollReslt DoEnrolment(SyraRia.Controls.Hand.FingerType finger)
		{
			LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "+DoEnrolment");
			var result = EnrollReslt.Failed;
			// Any exception inside this block is swallowed, so the method then returns Failed, the
			// initial value.
			try
			{
				// Resetting these before each enrollment makes IsFingerEnrolled reload its list
				// afterwards. It also restarts the good-swipe count at zero with a default minimum
				// of five, which the native side may change through ConversationCallback.
				_firstTime = true;
				_goodSwipeCount = 0;
				_requiredGoodSwipesMinimum = 5;
				_swipeStatusMessage = Properties.Resources.txtSlideTheSelectedFinger;

            // Do not allow quick launch for trial expired product state
            if (((Application.Current.MainWindow as MainWindow).ProductType != BioLayConvert.TS_PRODUCT_TYPE.TS_PRODUCT_UNACTIVATED) && ((Application.Current.MainWindow as MainWindow).ProductType != BioLayConvert.TS_PRODUCT_TYPE.TS_PRODUCT_TRIAL_EXPIRED)
               &&
				(SyraRia.Properties.Settings.Default.QuickLaunch == false))
				{
					// Quick launch is switched on automatically only when all of these hold: the
					// product is neither unactivated nor trial-expired, the setting is still off,
					// and the selected finger already has a post-enroll shortcut item. The status
					// text then announces it.
					SyraRia.Controls.Hand.FingerControl f = (Application.Current.MainWindow as MainWindow)._HandControl.GetFingerControl(finger);
					if ((f != null) && f.IsPostEnrollShortcutItemSet())
					{
						SyraRia.Properties.Settings.Default.QuickLaunch = true;
						SyraRia.Properties.Settings.Default.Save();
						_swipeStatusMessage = Properties.Resources.txtQuickLaunchEnabledEnroll;
					}
				}
            // Both branches make the same CreateEnrollment call and the same error-code mapping;
            // they differ only in the trace text recording whether the user already had a finger
            // enrolled.
            if (BioLayConvert.IsCurrentUserEnrolled())
            {
               LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Create enrollment, more than one finger");
               int rtn = BioLayConvert.CreateEnrollment((BioLayConvert.teTM_FINGER_INDEX)finger, IntPtr.Zero, null, _enrollCallback, IntPtr.Zero);
               LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, String.Format("returned {0}", rtn));

               SyraRia.Util.BioLayConvert.TS_ERROR_CODE TsRetVal;
               TsRetVal = (SyraRia.Util.BioLayConvert.TS_ERROR_CODE)rtn;

               // TS_ERROR_NONE maps to Success, and an invalid flash allocation is reported the
               // same as BiometricNotAllowed. Codes not listed become Failed.
               switch (TsRetVal)
               {
                  case SyraRia.Util.BioLayConvert.TS_ERROR_CODE.TS_ERROR_NONE:
                     result = EnrollReslt.Success;
                     break;
                  case SyraRia.Util.BioLayConvert.TS_ERROR_CODE.TS_ERROR_ENROLLMENT_CANCELED:
                     result = EnrollReslt.Cancelled;
                     break;
                  case SyraRia.Util.BioLayConvert.TS_ERROR_CODE.TS_ERROR_TOUCH_FAILED:
                     result = EnrollReslt.Failed;
                     break;
                  case SyraRia.Util.BioLayConvert.TS_ERROR_CODE.TS_ERROR_BIOMETRIC_NOT_ALLOWED:
                     result = EnrollReslt.BiometricNotAllowed;
                     break;
                  case SyraRia.Util.BioLayConvert.TS_ERROR_CODE.TS_ERROR_INVALID_FLASH_MALLOC:
                     result = EnrollReslt.BiometricNotAllowed;
                     break;
                  case SyraRia.Util.BioLayConvert.TS_ERROR_CODE.TS_ERROR_FLASH_FULL:
                     result = EnrollReslt.FlashIsFull;
                     break;
                  case SyraRia.Util.BioLayConvert.TS_ERROR_CODE.TS_ERROR_MORE_SENSOR_THAN_LICENSED:
                     result = EnrollReslt.MultiSensorFound;
                     break;
                  default:
                     result = EnrollReslt.Failed;
                     break;
               }
            }
            else
            {
               LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "Create enrollment, first finger");
               int rtn = BioLayConvert.CreateEnrollment((BioLayConvert.teTM_FINGER_INDEX)finger, IntPtr.Zero, null, _enrollCallback, IntPtr.Zero);
               LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, String.Format("returned {0}", rtn));

               SyraRia.Util.BioLayConvert.TS_ERROR_CODE TsRetVal;
               TsRetVal = (SyraRia.Util.BioLayConvert.TS_ERROR_CODE)rtn;

               // Same mapping as the branch above.
               switch (TsRetVal)
               {
                  case SyraRia.Util.BioLayConvert.TS_ERROR_CODE.TS_ERROR_NONE:
                     result = EnrollReslt.Success;
                     break;
                  case SyraRia.Util.BioLayConvert.TS_ERROR_CODE.TS_ERROR_ENROLLMENT_CANCELED:
                     result = EnrollReslt.Cancelled;
                     break;
                  case SyraRia.Util.BioLayConvert.TS_ERROR_CODE.TS_ERROR_TOUCH_FAILED:
                     result = EnrollReslt.Failed;
                     break;
                  case SyraRia.Util.BioLayConvert.TS_ERROR_CODE.TS_ERROR_BIOMETRIC_NOT_ALLOWED:
                     result = EnrollReslt.BiometricNotAllowed;
                     break;
                  case SyraRia.Util.BioLayConvert.TS_ERROR_CODE.TS_ERROR_INVALID_FLASH_MALLOC:
                     result = EnrollReslt.BiometricNotAllowed;
                     break;
                  case SyraRia.Util.BioLayConvert.TS_ERROR_CODE.TS_ERROR_FLASH_FULL:
                     result = EnrollReslt.FlashIsFull;
                     break;
                  case SyraRia.Util.BioLayConvert.TS_ERROR_CODE.TS_ERROR_MORE_SENSOR_THAN_LICENSED:
                     result = EnrollReslt.MultiSensorFound;
                     break;
                  default:
                     result = EnrollReslt.Failed;
                     break;
               }
            }

			}
			catch (Exception)
			{
			}
			LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "-DoEnrolment");
			return result;
		}

		private static void UpdateEnrollmentStatus(int progress, string message)
		{
			if (OnEnrollmentProgress != null)
				OnEnrollmentProgress(progress, message);
		}
		/// <param name="uiMessage"> 전달되는 uiMessage의 종류 </param>
		/// <param name="wParam"> uiMessage에 따른 wParam의 세부 Code </param>
		/// <param name="lParam"> uiMessage에 따른  wParam의 값 </param>  
		public static int ConversationCallback(IntPtr pCallbackContext, uint uiMessage, UIntPtr wParam, IntPtr lParam)
		{
			// do stuff with the enrollment
			LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, string.Format("ConversationCallback (uiMessage,wParam,lParam) {0} {1} {2}", uiMessage, wParam, lParam));
			// Message kinds and sub-codes not listed fall through to the final return of 0; only
			// the password request returns anything else.
			switch ((BioLayConvert.CBIOLAYER_UIMESSAGE)uiMessage)
			{
				case BioLayConvert.CBIOLAYER_UIMESSAGE.ShowSwipeProgress:
					switch ((BioLayConvert.SWIPE_RESULTS)wParam.ToUInt32())
					{
                  case BioLayConvert.SWIPE_RESULTS.UI_SWIPE_SUCCESSFUL:
							// Only a successful swipe advances the count. An error swipe just
							// replaces the status text, which goes out with the next count-change
							// event.
							_goodSwipeCount++;
							_swipeStatusMessage = Properties.Resources.txtSlideTheSelectedFinger;
							break;
                  case BioLayConvert.SWIPE_RESULTS.UI_SWIPE_ERROR_SWIPE_HIGH:
							_swipeStatusMessage = Properties.Resources.txtErrorSwipeTooHigh;
							break;
                  case BioLayConvert.SWIPE_RESULTS.UI_SWIPE_ERROR_SWIPE_LOW:
							_swipeStatusMessage = Properties.Resources.txtErrorSwipeTooLow;
							break;
                  case BioLayConvert.SWIPE_RESULTS.UI_SWIPE_ERROR_SWIPE_FAR_LEFT:
							_swipeStatusMessage = Properties.Resources.txtErrorSwipeFarLeft;
							break;
                  case BioLayConvert.SWIPE_RESULTS.UI_SWIPE_ERROR_SWIPE_FAR_RIGHT:
							_swipeStatusMessage = Properties.Resources.txtErrorSwipeFarRight;
							break;
                  case BioLayConvert.SWIPE_RESULTS.UI_SWIPE_ERROR_TOO_FAST:
							_swipeStatusMessage = Properties.Resources.txtErrorSwipeTooFast;
							break;
                  case BioLayConvert.SWIPE_RESULTS.UI_SWIPE_ERROR_TOO_SLOW:
							_swipeStatusMessage = Properties.Resources.txtErrorSwipeTooSlow;
							break;
                  case BioLayConvert.SWIPE_RESULTS.UI_SWIPE_ERROR_DIRTY:
							// Dirty-sensor and no-match-surface results share the default error
							// text.
							_swipeStatusMessage = Properties.Resources.txtErrorSwipeDefault;
							break;
                  case BioLayConvert.SWIPE_RESULTS.UI_SWIPE_ERROR_NO_MATCH_SURFACE:
							_swipeStatusMessage = Properties.Resources.txtErrorSwipeDefault;
							break;
                  case BioLayConvert.SWIPE_RESULTS.UI_SWIPE_ERROR_SWIPE_TOO_SHORT:
							_swipeStatusMessage = Properties.Resources.txtErrorSwipeTooShort;
							break;
						default:
							_swipeStatusMessage = Properties.Resources.txtErrorSwipeDefault;
							break;
					}
					break;
				case BioLayConvert.CBIOLAYER_UIMESSAGE.ShowEnrollmentStatus:
					switch ((BioLayConvert.ENROLLMENT_RESULTS)wParam.ToUInt32())
					{
                  case BioLayConvert.ENROLLMENT_RESULTS.UI_ENROLLMENT_BADSWIPECOUNTCHANGED:
						case BioLayConvert.ENROLLMENT_RESULTS.UI_ENROLLMENT_GOODSWIPECOUNTCHANGED:
							{
								// Example with the default minimum of 5: after 3 good swipes the
								// percent is 3/5*100 = 60. Once the count reaches the minimum,
								// each event closes half the remaining gap with truncation: from
								// 80 the next events give 90, 95, 97, 98, 99 and then stay at 99.
								// A bad-swipe event runs the same formula, so below the minimum it
								// repeats the current percent with the new error text.
								int percentComplete = 0;
								if (_goodSwipeCount > _requiredGoodSwipesMinimum - 1)
								{
									percentComplete = _currentPercent + (int)((100.0 - _currentPercent) / 2.0);
								}
								else
								{
									percentComplete = (int)((_goodSwipeCount / (double)_requiredGoodSwipesMinimum) * 100.0);
								}
								UpdateEnrollmentStatus(percentComplete, _swipeStatusMessage);
								_currentPercent = percentComplete;
							}
							break;
                  case BioLayConvert.ENROLLMENT_RESULTS.UI_ENROLLMENT_REQUIREDSWIPECOUNTCHANGED:
							// The native side can replace the five-swipe default; the new minimum
							// affects the percent computed by later count events.
							_requiredGoodSwipesMinimum = (int)lParam;
							break;
                  case BioLayConvert.ENROLLMENT_RESULTS.UI_ENROLLMENT_REQUESTPASSWORD:
                     pwdValue=string.Empty;
                     // Invoke blocks this callback until the password dialog closes on the UI
                     // thread, so DialogResult and pwdValue are set before they are read below.
                     Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new PasswordUI(DelegatePasswordUI));
                     if (DialogResult == true)
                     {
                        // The password's UTF-16 characters are copied into the native buffer at
                        // lParam, and pwdValue is cleared right after. TS_ERROR_NONE reports a
                        // confirmed password; a cancelled dialog returns TS_ERROR_CANCELED.
                        Marshal.Copy(pwdValue.ToCharArray(), 0, lParam, pwdValue.Length);
                        pwdValue = string.Empty;
                        DialogResult = false;
                        return (int)BioLayConvert.TS_ERROR_CODE.TS_ERROR_NONE;
                     }
                     else
                     {
                        return (int)BioLayConvert.TS_ERROR_CODE.TS_ERROR_CANCELED;
                     }
					}
					break;
				case BioLayConvert.CBIOLAYER_UIMESSAGE.ShowEnrollmentResult:
					switch ((BioLayConvert.ENROLLMENT_RESULTS)wParam.ToUInt32())
					{
                  case BioLayConvert.ENROLLMENT_RESULTS.UI_ENROLLMENT_STARTED:
							if (OnEnrollmentStarted != null)
								OnEnrollmentStarted();
							break;
                  case BioLayConvert.ENROLLMENT_RESULTS.UI_ENROLLMENT_COMPLETED:
                     // Completion records the trial start time before subscribers hear of success.
                     BioLayConvert.SetStartTrialTime();
							if (OnEnrollmentCompleted != null)
								OnEnrollmentCompleted(EnrollReslt.Success);
							break;
                  case BioLayConvert.ENROLLMENT_RESULTS.UI_ENROLLMENT_FAILED:
                     EnrollReslt enrollResult;
                     // The failure reason arrives in lParam. An already-enrolled finger maps to
                     // Duplicate, both cancel codes to Cancelled, and three bad swipes to
                     // ThreeBadSwipes. Use-other-finger, not-allowed and invalid-argument all map
                     // to BiometricNotAllowed; anything else becomes Failed.
                     switch (lParam.ToInt32())
                     {
                        case (int)SyraRia.Util.BioLayConvert.TS_ERROR_CODE.TS_ERROR_FINGER_ALREADY_ENROLLED:
                           enrollResult = EnrollReslt.Duplicate;
                           break;
                        case (int)SyraRia.Util.BioLayConvert.TS_ERROR_CODE.TS_ERROR_ENROLLMENT_CANCELED:
                        case (int)SyraRia.Util.BioLayConvert.TS_ERROR_CODE.TS_ERROR_CANCELED:
                           enrollResult = EnrollReslt.Cancelled;
                           break;
                        case (int)SyraRia.Util.BioLayConvert.TS_ERROR_CODE.TS_ERROR_ENROLLMENT_FAILED_3_BAD_SWIPES:
                           enrollResult = EnrollReslt.ThreeBadSwipes;
                           break;
                        case (int)SyraRia.Util.BioLayConvert.TS_ERROR_CODE.TS_ERROR_USE_OTHER_FINGER:
                        case (int)SyraRia.Util.BioLayConvert.TS_ERROR_CODE.TS_ERROR_BIOMETRIC_NOT_ALLOWED:
                        case (int)SyraRia.Util.BioLayConvert.TS_ERROR_CODE.TS_ERROR_INVALID_ARGUMENT:
                           enrollResult = EnrollReslt.BiometricNotAllowed;
                           break;

                        default:
                           enrollResult = EnrollReslt.Failed;
                           break;
                     }
						if (OnEnrollmentCompleted != null)
							OnEnrollmentCompleted(enrollResult);
						break;
					}
					break;
			}

			// Every path except the password request answers 0.
			return 0;
		}
      internal static bool IsEmptyWindowsPassword()
      {
         bool isEmptyPassword = false;
         // Only a local account, where the machine name equals the user's domain name ignoring
         // case, is checked. For any other account the method returns false without calling native
         // code.
         if (System.Environment.MachineName.ToUpper().Equals(System.Environment.UserDomainName.ToUpper()))
            isEmptyPassword = VerifyLocalWindowsUserPassword(System.Environment.UserName, "") == 0;//if 0 is returned, the password is valid
         return isEmptyPassword;
      }

		public static bool CheckIsSensorConnected(out int sensorCount)
		{
         LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "+CheckIsSensorConnected");
			bool bSensorConnected = false;
			sensorCount = 0;

			try
			{
				BioLayConvert.sBIO_DEVICE_UNIT_INORMATION deviceInfo;
				// returns 0 if successful
				if (BioLayConvert.GetDeviceInfo(out deviceInfo) == 0)
				{ // compare device info results to know sensors connected
					// sensorCount reports the native device count even when it is zero. On a
					// failed call or an exception it stays 0 and the method returns false.
					sensorCount = deviceInfo.deviceCount;
					if (deviceInfo.deviceCount > 0)
					{
						bSensorConnected = true;
					}
				}
			}
			catch (System.Exception)
			{
			}

			LogFile.LogLine(LogFile.LogLevel.LogLevel_Trace, "-CheckIsSensorConnected");
			return bSensorConnected;
		}
	}
}
