/*
 * Maps Xaml element names to numeric string ids in the resource dll, kept as an array of name/id
 * pairs. Mui.Load creates a new XmalStrings only after the resource dll has loaded, and copies
 * every pair into a Hashtable keyed by name. Mui.GetString(string) then looks a name up, casts its
 * id back to int and loads that string from the dll. A name absent from the table gives an empty
 * string, since that lookup has no English fallback. The table holds no logic of its own, so its
 * order and its repeated names decide what those lookups return.
 */
namespace SyraRia.TBAUtilities
{
    /// <summary>
    ///  A structure contains all tables of strings use in Xaml files.
    /// and it's corresponding id.
    /// The 'GetStrings.exe' will auto-generated according to magnus_string.rc 
    /// This file should locate under the 'Untilities' project folder.
    /// This file should be the same as the one in 'SyraRia' project folder.
    /// </summary>
    public sealed class XmalStrings
    {
        /// <summary>
        /// Mui.Load reads the entries in array order and overwrites a name already in its
        /// Hashtable, so for a repeated name the last entry wins. For example, txtUserFeedback
        /// appears with 145, 361 and 418, so after Load it resolves to 418. In the same way txtMsg
        /// resolves to 146, not 140, and lblPassword to 304, not 406. Repeats with the same id,
        /// such as btnOK with 301 or lblMessageInLock with 407, change nothing. Moving or removing
        /// one entry of a repeated name can therefore change the text an element shows.
        /// </summary>
        public StringPair[] stringPairs = new StringPair[] 
        { 
             new StringPair("m_btnCancel",		158),
             new StringPair("m_lblLockingFile",		267),
             new StringPair("m_lblHeader",		318),
             new StringPair("m_lblCurrentFile",		167),
             new StringPair("m_lblCurrentProgress",		168),
             new StringPair("m_lblProgressLocking",		110),
             new StringPair("btnOK",		301),
             new StringPair("m_txtHeaderMessage",		222),
             new StringPair("txtMsg",		140),
             new StringPair("btnOK1",		301),
             new StringPair("btnOK",		301),
             new StringPair("btnCancel",		158),
             new StringPair("TSMsgBox_Title",		487),
             new StringPair("lblMsg",		280),
             new StringPair("txtMsg",		146),
             new StringPair("TextBlock_1",		293),
             new StringPair("txtHeaderText",		188),
             new StringPair("m_EnrollmentOfferDlg",		449),
             new StringPair("m_EnrollmentOfferDlg_para1",		388),
             new StringPair("bGoStartedInEnroll",		228),
             new StringPair("cbxDontShowAgain",		181),
             new StringPair("CloseInSetupFP",		163),
             new StringPair("m_UpdateLogInDlg_userid",		479),
             new StringPair("m_UpdateLogInDlg_pwdLabel",		305),
             new StringPair("bsaveInUpdateDlg",		351),
             new StringPair("bCancelInUpdateDlg",		158),
             new StringPair("ComboBoxItem1",		294),
             new StringPair("ComboBoxItem2",		248),
             new StringPair("ComboBoxItem3",		248),
             new StringPair("ComboBoxItem5",		334),
             new StringPair("bCancelInPrint",		158),
             new StringPair("btnEnter",		351),
             new StringPair("m_SetupFPLogOnDlg_popuphdrText",		493),
             new StringPair("chkDontShow",		182),
             new StringPair("cbxShowPassword",		383),
             new StringPair("CloseButton",		163),
             new StringPair("OKButton",		301),
             new StringPair("lblPassword",		406),
             new StringPair("m_TSAUTHUC_SWLC_lblWebSiteLogOn",		158),
             new StringPair("chkLogon",		270),
             new StringPair("m_TSAUTHUC_RUC_lblReading",		547),
             new StringPair("m_TSTryAgainUC_HeaderText",		316),
             new StringPair("m_TSAUTHUC_SWLC_lblGuideMe",		231),
             new StringPair("m_TSVerifyUCDialog_HeaderText",		317),
             new StringPair("lblMessageInImportUC",		407),
             new StringPair("m_GuideMe",		231),
             new StringPair("lblMessageInLock",		407),
             new StringPair("m_TSAUTHUC_SWLC_lblWLOUseWindowsPasswordToLogon",		238),
             new StringPair("lblMessageInLock",		407),
             new StringPair("btnRevealPWD",		342),
             new StringPair("m_btnOK",		301),
             new StringPair("m_lblPassword",		309),
             new StringPair("m_lblCorrectPassword",		313),
             new StringPair("lblRevealPWDMessage",		492),
             new StringPair("m_btnCancel",		158),
             new StringPair("lblMessageInVerifyUC",		407),
             new StringPair("lblMessageInLock",		407),
             new StringPair("lblMessageInLock",		407),
             new StringPair("m_AboutYourReaderPanelClose",		163),
             new StringPair("m_AboutYourReaderPanelBringYourWorldTogether",		155),
             new StringPair("m_GlobalLabel_Legal",		118),
             new StringPair("WarningInAboutl",		559),
             new StringPair("TabMySettings",		291),
             new StringPair("m_AdministrationPanelImportMyIdentity",		244),
             new StringPair("m_AdministrationPanelExportMyIdentity",		194),
             new StringPair("m_AdministrationPanelActiveUser",		134),
             new StringPair("m_AdministrationPanelBrowsePersonalizePicture",		157),
             new StringPair("m_AdministrationPanelPersonalizationSettings",		310),
             new StringPair("m_AdministrationPanelSelectTheme",		364),
             new StringPair("comThemeSelection",		438),
             new StringPair("m_Aquamarine",		532),
             new StringPair("m_Evritra",		533),
             new StringPair("m_Amethyst",		699),
             new StringPair("m_Crystal",		534),
             new StringPair("m_Diamond",		535),
             new StringPair("m_Emerald",		536),
             new StringPair("m_Garnet",		537),
             new StringPair("m_Onyx",		538),
             new StringPair("m_Pearl",		539),
             new StringPair("m_Peridot",		540),
             new StringPair("m_Ruby",		541),
             new StringPair("m_Sapphire",		542),
             new StringPair("m_Tanzanite",		543),
             new StringPair("m_Topaz",		544),
             new StringPair("m_Tourmaline",		545),
             new StringPair("chkscreenSaver",		352),
             new StringPair("LabelWait",		485),
             new StringPair("Labelminutes",		288),
             new StringPair("Labelresume",		302),
             new StringPair("WindowsLogin",		498),
             new StringPair("chkWLO",		493),
             new StringPair("chkfingerLogon",		198),
             new StringPair("m_AdministrationPanelTouchControls",		453),
             new StringPair("TouchControlsFUS",		197),
             new StringPair("TouchControlsQL",		330),
             new StringPair("TouchControlsFUSAndQL",		607),
             new StringPair("Disable",		177),
             new StringPair("TouchControlsNAV",		354),
             new StringPair("TouchControlsPage",		694),
             new StringPair("LableMotionSensitivity",		289),
             new StringPair("LableSlow",		390),
             new StringPair("LableFast",		196),
             new StringPair("LableRepeatDelay",		337),
             new StringPair("LableShort",		382),
             new StringPair("LableLong",		283),
             new StringPair("LableOrientation",		373),
             new StringPair("TabCorporateAdmin",		560),
             new StringPair("TabManageUsers",		284),
             new StringPair("chkSingleSwipe",		389),
             new StringPair("LabelSwipLock",		473),
             new StringPair("LabelSwipLockAttempts",		128),
             new StringPair("LabelSwipLockTime",		437),
             new StringPair("LabelSwipLockTimeTicks",		121),
             new StringPair("LabelLockApp",		264),
             new StringPair("LabelLockApp",		264),
             new StringPair("LabelLockAppTime",		122),
             new StringPair("chkAllowPWDRecovery",		142),
             new StringPair("TPM",		450),
             new StringPair("chkPreBoot",		474),
             new StringPair("chkSingleSwipe",		389),
             new StringPair("m_TS_SECURITY_SETTING",		561),
             new StringPair("m_ManageUersManageUsers",		284),
             new StringPair("m_ManageUersImportUsers",		246),
             new StringPair("m_ManageUersExportSelectedUsers",		195),
             new StringPair("m_ManageUersDeleteSelectedUsers",		172),
             new StringPair("m_ManageUersManageUsersFingers",		285),
             new StringPair("button1",		170),
             new StringPair("lblAdministration",		291),
             new StringPair("m_AdministrationPanelFileAndProgramLock",		198),
             new StringPair("TextNote",		232),
             new StringPair("button_Yes",		503),
             new StringPair("m_Delete",		562),
             new StringPair("m_AboutYourReaderPanelBringYourWorldTogether",		155),
             new StringPair("m_GetStartedUseYourFingerprintSensorTo",		471),
             new StringPair("m_GetStartedSignInToYourFav",		386),
             new StringPair("m_GetStartedLockYourPCFrom",		265),
             new StringPair("m_GetStartedProtectPersonalFilesAndFolders",		328),
             new StringPair("m_GetStartedManageYourLifestyle",		286),
             new StringPair("m_GetStartedManageWithOurEasyToUseSoftware",		502),
             new StringPair("m_TS_GetStarted",		228),
             new StringPair("m_GetStartedManageItsAllAtYourFingertip",		252),
             new StringPair("m_GetStartedManageDoYouWantToLearnMore",		179),
             new StringPair("m_Getting_Started",		229),
             new StringPair("m_TS_ENROLL_TUTOR",		563),
             new StringPair("m_TS_SELECT_FINGER",		564),
             new StringPair("m_NewPopUpDlg_Personlize",		311),
             new StringPair("m_TS_SETTING_LIFESTYLE",		565),
             new StringPair("txtUserFeedback",		145),
             new StringPair("btnStart",		503),
             new StringPair("m_NavigationControlEnrollment",		185),
             new StringPair("m_RevealPasswordSwipeNowToReveal",		405),
             new StringPair("btnSave",		351),
             new StringPair("btnBrowse",		156),
             new StringPair("m_CreateMyIdentity",		166),
             new StringPair("lblCreateMyIdentity",		457),
             new StringPair("m_CreateMyIdentityPressSave",		322),
             new StringPair("m_CreateMyIdentityClickBrowse",		162),
             new StringPair("m_NewPopUpDlg_GetStarted",		229),
             new StringPair("m_PassphraseDialog_Title",		189),
             new StringPair("lblPassword",		304),
             new StringPair("m_PassphraseDialog_ExportPrompt",		524),
             new StringPair("lblWarning",		525),
             new StringPair("m_PasswordDialog_Para1",		190),
             new StringPair("lblConfirmPassword",		165),
             new StringPair("txtUserFeedback",		361),
             new StringPair("txtMsgFailure",		186),
             new StringPair("badSwipsytaNor",		409),
             new StringPair("m_EnrlPanel_ImageCaptured",		242),
             new StringPair("txtMsgSuccess",		378),
             new StringPair("txtUserFeedback",		418),
             new StringPair("readingLabel1",		419),
             new StringPair("readingLabel2",		419),
             new StringPair("readingLabel3",		419),
             new StringPair("m_EnrollmentPanelSelectFinger",		367),
             new StringPair("btnContinue",		230),
             new StringPair("btnAddFile",		261),
             new StringPair("btnAddFolder",		262),
             new StringPair("BtnUnLock",		463),
             new StringPair("m_FileLockingPanelLockingFiles",		268),
             new StringPair("m_FileLockingPanelStep1",		119),
             new StringPair("m_FileLockingPanelStep2",		123),
             new StringPair("m_FileLockingPanelStep3",		126),
             new StringPair("ChkBoxFPLStatus",		133),
             new StringPair("m_SSPanel_para1",		444),
             new StringPair("m_SSPanel_Wait",		486),
             new StringPair("m_SSPanel_Note",		299),
             new StringPair("m_SSPanel_NotsytaNor",		500),
             new StringPair("m_ScrollWheelPanelUseDefaults",		468),
             new StringPair("btnPrint",		323),
             new StringPair("btnHidePassword",		236),
             new StringPair("BtnRemove",		171),
             new StringPair("m_WebSiteLogonPanelRegisterWebSite",		332),
             new StringPair("m_WebSiteLogonPanelStep1",		120),
             new StringPair("m_WebSiteLogonPanelStep2",		124),
             new StringPair("m_WebSiteLogonPanelStep3",		125),
             new StringPair("m_WebSiteLogonPanelStep4",		127),
			 new StringPair("WBF_StoreCredentialFailure",		647),
			 new StringPair("WBF_StoreCredentialDisabled",		648),
			 new StringPair("WBF_DomainUserStoreCredentialDisabled",	649),
			 new StringPair("WBF_DomainUserStoreCredentialDisabledByGroupPolicy", 650),
			 new StringPair("m_FeedText",		651),
			 new StringPair("m_LaunchTSBtn",		652),
			 new StringPair("FPLPanel_btnOpenExplorer",		700),
			 new StringPair("FPLPanel_btnOpenExplorerTip",		701),
			 new StringPair("m_btnUpdateText",		720),
			 new StringPair("PremiumTrialExpiredNotification",		722), 
			 new StringPair("EnterSerialNumberAndClickNext",		723), 
			 new StringPair("InvalidSerialNumber",		724), 
			 new StringPair("Next",		732), 
			 new StringPair("KeyMustAtLeast4Chars",		736)

              
        };

        /// <summary>
        /// Pairs a name with an id through two public fields that are set by the constructor with
        /// no checks. Different names may share one id, and they then get the same text:
        /// m_btnCancel, btnCancel, bCancelInUpdateDlg, bCancelInPrint and
        /// m_TSAUTHUC_SWLC_lblWebSiteLogOn all use 158. Mui.Load sizes its Hashtable by the array's
        /// Length, which counts repeated names too, so the capacity exceeds the number of distinct
        /// keys; this does not change lookups. A null element in the array would throw
        /// NullReferenceException in Load's foreach when its fields are read.
        /// </summary>
        public sealed class StringPair
        {
            /// <summary>
            /// Mui.Load uses this as the Hashtable key, and it is matched against the name passed
            /// to Mui.GetString(string). Hashtable uses default string equality, so case and exact
            /// spelling must match. A null name makes Hashtable.Contains in Mui.Load throw
            /// ArgumentNullException, and Load does not catch it.
            /// </summary>
            public string stringName;
            /// <summary>
            /// Stored boxed in the Hashtable and read back by Mui.GetString(string) with an (int)
            /// unboxing cast, so it must stay an int. Any other numeric type here would make that
            /// cast throw InvalidCastException. The value goes as is to SysDefLoadString together
            /// with the shared 1024-character stringBuffer, and when that call returns 0 the result
            /// stays empty.
            /// </summary>
            public int stringId;

            /// <summary>
            /// Arguments come as name then id, matching every entry in the table above.
            /// </summary>
            public StringPair(string stringName_, int stringId_)
            {
                // Kept as given, empty names included; nothing trims or checks it.
                stringName = stringName_;
                // Kept as given; no range check happens here or in Mui.Load.
                stringId = stringId_;
            }
        }


    }
}
