namespace SyraRia.TBAUtilities
{
	using System.Windows;
	using System.Resources;
	using System.IO;
    using NLog;


	/// <summary>
	/// Constant Resource File.
	/// </summary>
	public sealed class StringId
	{
	   /// <summary>
	   /// Every value here is a const, so the compiler copies the number into each assembly that
	   /// reads it. A changed number only reaches code rebuilt against this class; an assembly
	   /// built earlier keeps asking for the old number. The values rise strictly from 100 to 738
	   /// and no two names share one, so each name selects exactly one entry. A name given a number
	   /// already in use would fetch that same entry. The STR labels in the trailing comments run
	   /// from STR_0000 to STR_0606 with no gaps, but the numbers do not. From ID (100, STR_0000)
	   /// to ID_GINA_CANCEL (569, STR_0469) the number is the STR index plus 100. After that the
	   /// offset grows at each gap noted further down.
	   /// </summary>
	   public const int ID = 100; // ResourceID for STR_0000
	   public const int SWPanel_Note22 = 101; // ResourceID for STR_0001
	   public const int GeneralSetupPanel_Finger = 102; // ResourceID for STR_0002
	   public const int GeneralSetupPanel_Fingers = 103; // ResourceID for STR_0003
	   public const int m_TSTBA_CIDLG_Type_Help = 104; // ResourceID for STR_0004
	   public const int m_TSTBA_CIDLG_DomainAccountlogonworkgroup = 105; // ResourceID for STR_0005
	   public const int m_TSTBA_CSDLG_AdminLogonOnly = 106; // ResourceID for STR_0006
	   public const int m_TSTBA_CSDLG_Type_AdminLogonOnly = 107; // ResourceID for STR_0007
	   public const int m_TSTBA_CIDLG_Welcome = 108; // ResourceID for STR_0008
	   public const int m_TSTBA_CIDLG_ActiveEnrollDisabled = 109; // ResourceID for STR_0009
	   public const int TSFPL_LockProgressdlg_lblPercentCompleted = 110; // ResourceID for STR_0010
	   public const int IDS_CP_FP_Disabled_Text = 111; // ResourceID for STR_0011
	   public const int IDS_CP_Sensor_Disconnected_Text = 112; // ResourceID for STR_0012
	   public const int IDS_CP_Sensor_UnPlugged_Text = 113; // ResourceID for STR_0013
	   public const int IDS_CP_Sensor_Locked_Text = 114; // ResourceID for STR_0014
	   public const int IDS_CP_SFI_SMALL_TEXT_Text = 115; // ResourceID for STR_0015
	   /// <summary>
	   /// TIPText2 (116) comes well before TIPText1 (451). TIP (448) and GlobalLabel_Tip (447) are
	   /// two further entries, each with its own number.
	   /// </summary>
	   public const int TIPText2 = 116; // ResourceID for STR_0016
	   public const int FPLPanel_Note = 117; // ResourceID for STR_0017
	   public const int GlobalLabel_Legal = 118; // ResourceID for STR_0018
	   public const int FileLockingPanelStep1 = 119; // ResourceID for STR_0019
	   public const int WebSiteLogonPanelStep1 = 120; // ResourceID for STR_0020
	   public const int CorpAdministrationPanel10Minutes = 121; // ResourceID for STR_0021
	   public const int CorpAdministrationPanel10MinutesOfInactivity = 122; // ResourceID for STR_0022
	   public const int FileLockingPanelStep2 = 123; // ResourceID for STR_0023
	   public const int WebSiteLogonPanelStep2 = 124; // ResourceID for STR_0024
	   public const int WebSiteLogonPanelStep3 = 125; // ResourceID for STR_0025
	   public const int FileLockingPanelStep3 = 126; // ResourceID for STR_0026
	   public const int WebSiteLogonPanelStep4 = 127; // ResourceID for STR_0027
	   public const int CorpAdministrationPanel5FailedAtempts = 128; // ResourceID for STR_0028
	   public const int TSVerifyUCDialog_EmptyPassword = 129; // ResourceID for STR_0029
	   /// <summary>
	   /// AboutRenviniaSyraRia (130) and ID_SYRARIASYSTRAY_ABOUT (131) are neighbours with
	   /// distinct numbers; the system tray names continue at 191, 233, 458 and 482.
	   /// </summary>
	   public const int AboutRenviniaSyraRia = 130; // ResourceID for STR_0030
	   public const int ID_SYRARIASYSTRAY_ABOUT = 131; // ResourceID for STR_0031
	   public const int GeneralSetupPanel_Active = 132; // ResourceID for STR_0032
	   public const int SSPanel_chkActiveFor = 133; // ResourceID for STR_0033
	   public const int AdministrationPanelActiveUser = 134; // ResourceID for STR_0034
	   public const int EnrlPopUp_Inst3 = 135; // ResourceID for STR_0035
	   public const int TroubleshootinPanel_pt3 = 136; // ResourceID for STR_0036
	   public const int FileLockingPanelAddress = 137; // ResourceID for STR_0037
	   public const int GeneralSetupPanel_Administrator = 138; // ResourceID for STR_0038
	   public const int SWPanel_para1 = 139; // ResourceID for STR_0039
	   /// <summary>
	   /// The SharedResourcesTemp numbers are not in suffix order either. Temp8 is 140, Temp1 143,
	   /// Temp10 146, Temp4 280, Temp5 331, Temp6 348 and Temp7 487.
	   /// </summary>
	   public const int SharedResourcesTemp8 = 140; // ResourceID for STR_0040
	   public const int NewPopUpDlg_GetStartedText = 141; // ResourceID for STR_0041
	   public const int CorpAdministrationPanelAllowPasswordRecovery = 142; // ResourceID for STR_0042
	   public const int SharedResourcesTemp1 = 143; // ResourceID for STR_0043
	   public const int RemFingerPanel_Para2 = 144; // ResourceID for STR_0044
	   public const int EnrlPanel_Instruction_NewUser = 145; // ResourceID for STR_0045
	   public const int SharedResourcesTemp10 = 146; // ResourceID for STR_0046
	   public const int IDS_GINA__LOGOFF = 147; // ResourceID for STR_0047
	   public const int IDS_GINA_SHUTDOWN = 148; // ResourceID for STR_0048
	   public const int EnrlPopUp_HeaderText = 149; // ResourceID for STR_0049
	   public const int IDS_IETB_AUTOMATICLOGON = 150; // ResourceID for STR_0050
	   public const int EnrlPanel_btnBack = 151; // ResourceID for STR_0051
	   public const int AdministrationPanel_para3 = 152; // ResourceID for STR_0052
	   public const int IDS_SSR_MSG_FAILED_EXTRACT = 153; // ResourceID for STR_0053
	   public const int EnrlPanel_swipeDefault = 154; // ResourceID for STR_0054
	   public const int AboutYourReaderPanelBringYourWorldTogether = 155; // ResourceID for STR_0055
	   public const int CreateMyIdentityBrowse = 156; // ResourceID for STR_0056
	   public const int AdministrationPanelBrowsePersonalizePicture = 157; // ResourceID for STR_0057
	   /// <summary>
	   /// TS_Cancel (158) is a separate entry from ID_GINA_CANCEL (569), and TS_OKText (301) from
	   /// ID_GINA_OK (568). A caller gets whichever number it names.
	   /// </summary>
	   public const int TS_Cancel = 158; // ResourceID for STR_0058
	   public const int IDS_SSR_MSG_CAPTURE_SUCCESS = 159; // ResourceID for STR_0059
	   public const int IDS_GINA_CHANEGE_PASSWORD = 160; // ResourceID for STR_0060
	   public const int NewPopUpDlg_PersonalizeText = 161; // ResourceID for STR_0061
	   public const int CreateMyIdentityClickBrowse = 162; // ResourceID for STR_0062
	   public const int TS_CloseText = 163; // ResourceID for STR_0063
	   public const int IDS_GINA_ENROLL_FOR_LOGON = 164; // ResourceID for STR_0064
	   public const int PasswordDialog_subHeading2 = 165; // ResourceID for STR_0065
	   public const int CreateMyIdentity = 166; // ResourceID for STR_0066
	   public const int TSFPL_LockProgressdlg_lblCurrentFile = 167; // ResourceID for STR_0067
	   public const int TSFPL_LockProgressdlg_lblCurrentProgress = 168; // ResourceID for STR_0068
	   /// <summary>
	   /// AppShell_TSGinaDelMsg (169) and AppShell_TSGinaMsg (455) differ by one word in the name
	   /// and lie far apart in number.
	   /// </summary>
	   public const int AppShell_TSGinaDelMsg = 169; // ResourceID for STR_0069
	   public const int ManageUersDeleteFinger = 170; // ResourceID for STR_0070
	   public const int WLOPanel_btnRemove = 171; // ResourceID for STR_0071
	   public const int ManageUersDeleteSelectedUsers = 172; // ResourceID for STR_0072
	   public const int WebSiteLogonPanelDeleteSelectedEntries = 173; // ResourceID for STR_0073
	   public const int GeneralSetupPanel_DelAllUserMsg = 174; // ResourceID for STR_0074
	   public const int GeneralSetupPanel_DelSelectUserMsg = 175; // ResourceID for STR_0075
	   public const int AppShell_para1 = 176; // ResourceID for STR_0076
	   public const int AdministrationPanelDisable = 177; // ResourceID for STR_0077
	   public const int WebSiteLogonPanelDisplaySelectedPasswords = 178; // ResourceID for STR_0078
	   public const int GetStartedManageDoYouWantToLearnMore = 179; // ResourceID for STR_0079
	   public const int ManageUsersDomain = 180; // ResourceID for STR_0080
	   public const int SetupFPOfferDlg_chkboxText = 181; // ResourceID for STR_0081
	   public const int GetStartedWindowDontShowMeThisAgain = 182; // ResourceID for STR_0082
	   public const int IDS_IETB_EDITLOGONDETAILS = 183; // ResourceID for STR_0083
	   public const int FPLPanel_btnEditUser = 184; // ResourceID for STR_0084
	   public const int NavigationControlEnrollment = 185; // ResourceID for STR_0085
	   public const int EnrlPanel_SetupFailure = 186; // ResourceID for STR_0086
	   public const int IDS_SSR_MSG_ENRL_TIMEOUT = 187; // ResourceID for STR_0087
	   public const int SetupFPDlg_popuphrdText = 188; // ResourceID for STR_0088
	   public const int PassphraseDialog_Title = 189; // ResourceID for STR_0089
	   public const int PasswordDialog_Para1 = 190; // ResourceID for STR_0090
	   public const int ID_SYRARIASYSTRAY_EXIT = 191; // ResourceID for STR_0091
	   public const int ExploreFeatures_btnExplore = 192; // ResourceID for STR_0092
	   public const int ExploreFeatures_HeaderText = 193; // ResourceID for STR_0093
	   public const int AdministrationPanelExportMyIdentity = 194; // ResourceID for STR_0094
	   public const int ManageUersExportSelectedUsers = 195; // ResourceID for STR_0095
	   public const int AdministrationPanelFast = 196; // ResourceID for STR_0096
	   public const int AdministrationPanelFastUserSwitching = 197; // ResourceID for STR_0097
	   public const int AdministrationPanelFileAndProgramLock = 198; // ResourceID for STR_0098
	   public const int FileLockingPanelFileName = 199; // ResourceID for STR_0099
	   public const int FileLockingPanelFilePath = 200; // ResourceID for STR_0100
	   public const int ExploreFeatures_Para1 = 201; // ResourceID for STR_0101
	   public const int EnrlPanel_swipeDuplicate = 202; // ResourceID for STR_0102
	   public const int m_TSAUTH_OAEUpdate_SFL = 203; // ResourceID for STR_0103
	   public const int m_TSAUTH_AEUpdate_SFR = 204; // ResourceID for STR_0104
	   /// <summary>
	   /// The IDS_SSR_QUAL_TOO_ names fill 205 to 213 in alphabetical order. IDS_SSR_QUAL_NO_FINGER
	   /// (295) and IDS_SSR_QUAL_DEFAULT (329) share the prefix but lie outside this run.
	   /// </summary>
	   public const int IDS_SSR_QUAL_TOO_DARK = 205; // ResourceID for STR_0105
	   public const int IDS_SSR_QUAL_TOO_DRY = 206; // ResourceID for STR_0106
	   public const int IDS_SSR_QUAL_TOO_HIGH = 207; // ResourceID for STR_0107
	   public const int IDS_SSR_QUAL_TOO_LEFT = 208; // ResourceID for STR_0108
	   public const int IDS_SSR_QUAL_TOO_LIGHT = 209; // ResourceID for STR_0109
	   public const int IDS_SSR_QUAL_TOO_LOW = 210; // ResourceID for STR_0110
	   public const int IDS_SSR_QUAL_TOO_RIGHT = 211; // ResourceID for STR_0111
	   public const int IDS_SSR_QUAL_TOO_SMALL = 212; // ResourceID for STR_0112
	   public const int IDS_SSR_QUAL_TOO_STRANGE = 213; // ResourceID for STR_0113
	   public const int ManageUsersFingerCount = 214; // ResourceID for STR_0114
	   public const int ManageUsersFingerIndex = 215; // ResourceID for STR_0115
	   public const int m_TSAUTH_OAEUpdate_UNE = 216; // ResourceID for STR_0116
	   public const int GeneralSetupPanel_chkFLOActive = 217; // ResourceID for STR_0117
	   public const int IDS_GINA_SENSOR_NOT_CONNECTED = 218; // ResourceID for STR_0118
	   public const int IDS_GINA_SNESOR_NOT_FOUND = 219; // ResourceID for STR_0119
	   public const int IDS_SSR_MSG_AUTH_FAILED = 220; // ResourceID for STR_0120
	   public const int FinishPanel_btnFinish = 221; // ResourceID for STR_0121
	   public const int FollowingItemsCannotbeLocked = 222; // ResourceID for STR_0122
	   public const int CannotLockItemDialog_ItemMsg = 223; // ResourceID for STR_0123
	   public const int CannotUnLockItemDialog_ItemMsg = 224; // ResourceID for STR_0124
	   public const int IDS_GINA_FORCE_LOGOFF = 225; // ResourceID for STR_0125
	   public const int FileLockingPanelFriendlyName = 226; // ResourceID for STR_0126
	   public const int SetupFPDlg_FriendlyNameExistText = 227; // ResourceID for STR_0127
	   public const int TS_GetStarted = 228; // ResourceID for STR_0128
	   public const int NewPopUpDlg_GetStarted = 229; // ResourceID for STR_0129
	   public const int EnrollmentPanelGo = 230; // ResourceID for STR_0130
	   public const int TSAUTHUC_SWLC_lblGuideMe = 231; // ResourceID for STR_0131
	   public const int FindSensorControl = 232; // ResourceID for STR_0132
	   public const int ID_SYRARIASYSTRAY_HELP = 233; // ResourceID for STR_0133
	   public const int TroubleshootinPanel_para4 = 234; // ResourceID for STR_0134
	   public const int IDS_GINA_HIBERNATE_TEXT = 235; // ResourceID for STR_0135
	   public const int WebSiteLogonPanelHidePassword = 236; // ResourceID for STR_0136
	   public const int SWPanel_HorizontalScroll = 237; // ResourceID for STR_0137
	   public const int TSAUTHUC_SWLC_lblWLOUseWindowsPasswordToLogon = 238; // ResourceID for STR_0138
	   public const int IDS_GINA_PWD_LOGON = 239; // ResourceID for STR_0139
	   public const int AdministrationPanel_ProfileNotImported = 240; // ResourceID for STR_0140
	   public const int TroubleshootinPanel_para1 = 241; // ResourceID for STR_0141
	   public const int EnrlPanel_ImageCaptured = 242; // ResourceID for STR_0142
	   public const int IDS_SSR_IMAGE_QUAL_PROBLEM = 243; // ResourceID for STR_0143
	   public const int AdministrationPanelImportMyIdentity = 244; // ResourceID for STR_0144
	   public const int AdministrationPanel_btnVault = 245; // ResourceID for STR_0145
	   public const int ManageUersImportUsers = 246; // ResourceID for STR_0146
	   /// <summary>
	   /// The item suffix does not follow the numbers. ComboBoxItem3 is 247, ComboBoxItem2 is 248,
	   /// EnrollmentOfferDlg_CombBoxItem1 is 294 and ComboBoxItem5 is 334. Callers refer to each by
	   /// its exact spelling.
	   /// </summary>
	   public const int EnrollmentOfferDlg_ComboBoxItem3 = 247; // ResourceID for STR_0147
	   public const int EnrollmentOfferDlg_ComboBoxItem2 = 248; // ResourceID for STR_0148
	   public const int IDS_SSR_MSG_DIFF_ENRL = 249; // ResourceID for STR_0149
	   public const int ExploreFeatures_pt4 = 250; // ResourceID for STR_0150
	   /// <summary>
	   /// The digit in the IDS_GINA_Cust_STRn_str names does not give the order of their numbers.
	   /// STR2 is 251, STR5 423, STR6 425, STR8 426, STR4 433, STR3 434, STR7 435 and STR1 445.
	   /// Only the name or number itself identifies the entry.
	   /// </summary>
	   public const int IDS_GINA_Cust_STR2_str = 251; // ResourceID for STR_0151
	   public const int GetStartedManageItsAllAtYourFingertip = 252; // ResourceID for STR_0152
	   public const int AppShell_para3 = 253; // ResourceID for STR_0153
	   public const int HandControlLeftIndex = 254; // ResourceID for STR_0154
	   public const int HandControlLeftMiddle = 255; // ResourceID for STR_0155
	   public const int HandControlLeftPinky = 256; // ResourceID for STR_0156
	   public const int HandControlLeftRing = 257; // ResourceID for STR_0157
	   public const int HandControlLeftThumb = 258; // ResourceID for STR_0158
	   public const int IDS_SSR_MSG_LIB_NOT_INIT = 259; // ResourceID for STR_0159
	   public const int IDS_SSR_MSG_LIFT_FINGER = 260; // ResourceID for STR_0160
	   public const int FPLPanel_btnAddFiles = 261; // ResourceID for STR_0161
	   public const int FPLPanel_btnAddFolder = 262; // ResourceID for STR_0162
	   public const int IDS_CSExt_LOCK_Text = 263; // ResourceID for STR_0163
	   public const int CorpAdministrationPanelLockAppAfter = 264; // ResourceID for STR_0164
	   public const int GetStartedLockYourPCFrom = 265; // ResourceID for STR_0165
	   public const int FPLPanel_Para2 = 266; // ResourceID for STR_0166
	   public const int TSFPL_LockProgressdlg_lblLockingFile = 267; // ResourceID for STR_0167
	   public const int FileLockingPanelLockingFiles = 268; // ResourceID for STR_0168
	   public const int UpdateLogInDlg_loginwofpText = 269; // ResourceID for STR_0169
	   public const int TSAUTHUC_SWLC_chkLogon = 270; // ResourceID for STR_0170
	   public const int IDS_GINA_LOGOFF_TEXT = 271; // ResourceID for STR_0171
	   public const int IDS_GINA_WINDOWS_LOGOFF = 272; // ResourceID for STR_0172
	   public const int GeneralSetupPanel_LogonAccess = 273; // ResourceID for STR_0173
	   public const int AdministrationPanel_radio1 = 274; // ResourceID for STR_0174
	   public const int AdministrationPanel_radio2 = 275; // ResourceID for STR_0175
	   public const int SetupFPOfferDlg_paraTextPart2 = 276; // ResourceID for STR_0176
	   /// <summary>
	   /// IDC_GINA_STATIC_DOMAIN2 (277) is a separate entry from IDC_GINA_STATIC_DOMAIN (573), and
	   /// the name with the 2 has the lower number.
	   /// </summary>
	   public const int IDC_GINA_STATIC_DOMAIN2 = 277; // ResourceID for STR_0177
	   public const int WLOPanel_chkLogon = 278; // ResourceID for STR_0178
	   public const int ExploreFeatures_pt1 = 279; // ResourceID for STR_0179
	   public const int SharedResourcesTemp4 = 280; // ResourceID for STR_0180
	   public const int IDS_GINA_LOGOFF_INFO = 281; // ResourceID for STR_0181
	   public const int IDS_GINA_LOGOFF_MSG = 282; // ResourceID for STR_0182
	   public const int AdministrationPanelLong = 283; // ResourceID for STR_0183
	   public const int ManageUersManageUsers = 284; // ResourceID for STR_0184
	   public const int ManageUersManageUsersFingers = 285; // ResourceID for STR_0185
	   public const int GetStartedManageYourLifestyle = 286; // ResourceID for STR_0186
	   public const int IDS_SSR_MSG_MATCH_DETECTED = 287; // ResourceID for STR_0187
	   public const int SSPanel_min = 288; // ResourceID for STR_0188
	   public const int AdministrationPanelMotionSensitivity = 289; // ResourceID for STR_0189
	   public const int IDS_IETB_PROJNAME = 290; // ResourceID for STR_0190
	   public const int ExloreFeaturesMySettings = 291; // ResourceID for STR_0191
	   public const int MySharedFiles_HeaderText = 292; // ResourceID for STR_0192
	   public const int SetupFPDlg_paraText = 293; // ResourceID for STR_0193
	   public const int EnrollmentOfferDlg_CombBoxItem1 = 294; // ResourceID for STR_0194
	   public const int IDS_SSR_QUAL_NO_FINGER = 295; // ResourceID for STR_0195
	   public const int GeneralSetupPanel_LogonAccess2 = 296; // ResourceID for STR_0196
	   public const int IDS_SSR_MSG_NO_MATCH_DET = 297; // ResourceID for STR_0197
	   public const int GeneralSetupPanel_NonActive = 298; // ResourceID for STR_0198
	   public const int SSPanel_Note = 299; // ResourceID for STR_0199
	   public const int SWPanel_Note1 = 300; // ResourceID for STR_0200
	   public const int TS_OKText = 301; // ResourceID for STR_0201
	   public const int SSPanel_chkOnResume = 302; // ResourceID for STR_0202
	   public const int SWPanel_RollWheelRadio2 = 303; // ResourceID for STR_0203
	   public const int PassphraseDialog_Passphrase = 304; // ResourceID for STR_0204
	   public const int FileLockingPanelPassword = 305; // ResourceID for STR_0205
	   public const int PasswordDialog_PwdMisMatch = 306; // ResourceID for STR_0206
	   public const int GeneralSetupPanel_NotProtected = 307; // ResourceID for STR_0207
	   public const int GeneralSetupPanel_PasswordProtected = 308; // ResourceID for STR_0208
	   public const int IDC_GINA_STATIC_PWD = 309; // ResourceID for STR_0209
	   public const int AdministrationPanelPersonalizationSettings = 310; // ResourceID for STR_0210
	   public const int NewPopUpDlg_Personlize = 311; // ResourceID for STR_0211
	   public const int AdministrationPanel_EnrollBeforeExportProfile = 312; // ResourceID for STR_0212
	   public const int PasswordDialog_PwdInCorrect = 313; // ResourceID for STR_0213
	   public const int PasswordDialog_HeaderText = 314; // ResourceID for STR_0214
	   public const int EnrlPanel_PleaseRepeat = 315; // ResourceID for STR_0215
	   public const int TSTryAgainUC_HeaderText = 316; // ResourceID for STR_0216
	   public const int TSVerifyUCDialog_HeaderText = 317; // ResourceID for STR_0217
	   public const int TSFPL_LockProgressdlg_Header = 318; // ResourceID for STR_0218
	   public const int IDS_GINA_PLEASE_WAIT = 319; // ResourceID for STR_0219
	   public const int EnrlPanel_swipeDemoText2 = 320; // ResourceID for STR_0220
	   public const int m_TSAUTH_OAEUpdate_REVEALPWDSUCCESS = 321; // ResourceID for STR_0221
	   public const int CreateMyIdentityPressSave = 322; // ResourceID for STR_0222
	   public const int WebSiteLogonPanelPrint = 323; // ResourceID for STR_0223
	   public const int WebSiteLogonPanelPrintSelectedPasswords = 324; // ResourceID for STR_0224
	   public const int AdministrationPanel_para5 = 325; // ResourceID for STR_0225
	   public const int AdministrationPanel_ProfileNotExported = 326; // ResourceID for STR_0226
	   public const int ExploreFeatures_pt3 = 327; // ResourceID for STR_0227
	   public const int GetStartedProtectPersonalFilesAndFolders = 328; // ResourceID for STR_0228
	   public const int IDS_SSR_QUAL_DEFAULT = 329; // ResourceID for STR_0229
	   public const int AdministrationPanelQuickLaunch = 330; // ResourceID for STR_0230
	   public const int SharedResourcesTemp5 = 331; // ResourceID for STR_0231
	   public const int WebSiteLogonPanelRegisterWebSite = 332; // ResourceID for STR_0232
	   public const int TroubleshootinPanel_pt1 = 333; // ResourceID for STR_0233
	   public const int EnrollmentOfferDlg_ComboBoxItem5 = 334; // ResourceID for STR_0234
	   public const int IDS_IETB_REMOVEFINGERPRINTLOGON = 335; // ResourceID for STR_0235
	   /// <summary>
	   /// The left-hand names take 254 to 258 in the order Index, Middle, Pinky, Ring, Thumb. That
	   /// is alphabetical order, not the order of fingers on the hand, so stepping through the
	   /// numbers does not walk across the hand.
	   /// </summary>
	   public const int RemFingerPanel_btnRemSetup = 336; // ResourceID for STR_0236
	   public const int AdministrationPanelRepeatDelay = 337; // ResourceID for STR_0237
	   public const int TroubleshootinPanel_pt2 = 338; // ResourceID for STR_0238
	   public const int CorpAdministrationPanelRequireFingerprint = 339; // ResourceID for STR_0239
	   public const int IDS_GINA_RESTART_TEXT = 340; // ResourceID for STR_0240
	   public const int TroubleshootinPanel_para2 = 341; // ResourceID for STR_0241
	   public const int TSRevealPWD_Swipe = 342; // ResourceID for STR_0242
	   public const int HandControlRightIndex = 343; // ResourceID for STR_0243
	   public const int HandControlRightMiddle = 344; // ResourceID for STR_0244
	   public const int HandControlRightPinky = 345; // ResourceID for STR_0245
	   public const int HandControlRightRing = 346; // ResourceID for STR_0246
	   public const int HandControlRightThumb = 347; // ResourceID for STR_0247
	   public const int SharedResourcesTemp6 = 348; // ResourceID for STR_0248
	   public const int SWPanel_RollWheel = 349; // ResourceID for STR_0249
	   public const int TroubleshootinPanel_btnRunTest = 350; // ResourceID for STR_0250
	   public const int TS_SaveText = 351; // ResourceID for STR_0251
	   public const int AdministrationPanelScreenSaverLock = 352; // ResourceID for STR_0252
	   public const int SSPanel_SSSettings = 353; // ResourceID for STR_0253
	   public const int AdministrationPanelScrollWheelMode = 354; // ResourceID for STR_0254
	   public const int IDS_GINA_SECOND_TEXT = 355; // ResourceID for STR_0255
	   public const int m_TSAUTH_OAEUpdate_LOCKTIME = 356; // ResourceID for STR_0256
	   /// <summary>
	   /// The IDS_SSR_DCITEM numbers do not follow their suffixes: DCITEM3 is 357, DCITEM4 is 456
	   /// and DCITEM2 is 501.
	   /// </summary>
	   public const int IDS_SSR_DCITEM3 = 357; // ResourceID for STR_0257
	   public const int IDS_GINA_SECURITY_TEXT = 358; // ResourceID for STR_0258
	   public const int IDS_GINA_PRINT = 359; // ResourceID for STR_0259
	   public const int NewPopUpDlg_SwipeText = 360; // ResourceID for STR_0260
	   public const int EnrlPanel_Instruction = 361; // ResourceID for STR_0261
	   public const int FileLockingPanelSelectFolderThatYou = 362; // ResourceID for STR_0262
	   public const int FinishPanel_Para1 = 363; // ResourceID for STR_0263
	   public const int AdministrationPanelSelectTheme = 364; // ResourceID for STR_0264
	   public const int FinishPanel_Para2 = 365; // ResourceID for STR_0265
	   public const int FileLockingPanelSelectFilesThatYou = 366; // ResourceID for STR_0266
	   public const int EnrollmentPanelSelectFinger = 367; // ResourceID for STR_0267
	   public const int EnrlPopUp_Inst1 = 368; // ResourceID for STR_0268
	   public const int IDC_GINA_SENSOR_DISCONNECT_TEXT = 369; // ResourceID for STR_0269
	   public const int IDC_GINA_SENSOR_UNPLUGGED_TEXT = 370; // ResourceID for STR_0270
	   public const int IDS_GINA_SENSOR_LOCKED = 371; // ResourceID for STR_0271
	   public const int EnrlPanel_MsgSensorNotConnected = 372; // ResourceID for STR_0272
	   public const int AdministrationPanelSensorOrientation = 373; // ResourceID for STR_0273
	   public const int m_TSAUTH_OAEUpdate_SD = 374; // ResourceID for STR_0274
	   public const int EnrlPanel_swipeSensorDirty = 375; // ResourceID for STR_0275
	   public const int IDS_GINA_LOCK_TEXT = 376; // ResourceID for STR_0276
	   public const int IDS_IETB_SETAUTOMATICLOGON = 377; // ResourceID for STR_0277
	   public const int EnrlPanel_SetupComplete = 378; // ResourceID for STR_0278
	   public const int IDS_IETB_SETUPFINGERPRINTLOGON = 379; // ResourceID for STR_0279
	   public const int IDS_CP_SFI_CHECKBOX_Text = 380; // ResourceID for STR_0280
	   public const int EnrollmentOfferDlg_para2Text = 381; // ResourceID for STR_0281
	   public const int AdministrationPanelShort = 382; // ResourceID for STR_0282
	   public const int UpdateLogInDlg_showpwdText = 383; // ResourceID for STR_0283
	   public const int IDS_GINA_SHUTDOWN_TEXT = 384; // ResourceID for STR_0284
	   public const int IDS_GINA_WINDOW_SHUTDOWN = 385; // ResourceID for STR_0285
	   public const int GetStartedSignInToYourFav = 386; // ResourceID for STR_0286
	   public const int NewPopUpDlg_para1 = 387; // ResourceID for STR_0287
	   public const int EnrollmentOfferDlg_para1Text = 388; // ResourceID for STR_0288
	   public const int CorpAdministrationPanelSingleSwipetoDesktop = 389; // ResourceID for STR_0289
	   public const int AdministrationPanelSlow = 390; // ResourceID for STR_0290
	   public const int SplashScreenWindow = 391; // ResourceID for STR_0291
	   public const int IDS_GINA_STANDBY_TEXT = 392; // ResourceID for STR_0292
	   public const int GeneralSetupPanel_NotAdministrator = 393; // ResourceID for STR_0293
	   public const int IDS_GINA_WINDOW_STATUS = 394; // ResourceID for STR_0294
	   public const int Feedback_Successful = 395; // ResourceID for STR_0295
	   public const int NewPopUpDlg_Swipe = 396; // ResourceID for STR_0296
	   public const int EnrlPanel_swipeDemoText1 = 397; // ResourceID for STR_0297
	   public const int IDS_GINA_SWIPE_FINGER_LOGON = 398; // ResourceID for STR_0298
	   public const int TSAUTHUC_SWLC_lblWLOSwipeFingerToLogon = 399; // ResourceID for STR_0299
	   public const int m_TSAUTH_OAEUpdate_WLOREVEALPWD = 400; // ResourceID for STR_0300
	   public const int TSAUTHUC_SWLC_lblWLOSwipeFingerMessage = 401; // ResourceID for STR_0301
	   public const int TSAUTHUC_SWLC_NoCheckBoxMsg = 402; // ResourceID for STR_0302
	   public const int m_TSAUTH_OAEUpdate_STSF = 403; // ResourceID for STR_0303
	   public const int IDC_GINA_STATIC_SWIPE_TEXT = 404; // ResourceID for STR_0304
	   public const int RevealPasswordSwipeNowToReveal = 405; // ResourceID for STR_0305
	   public const int TSAUTHUC_SWLC_lblSwipeFingerMessage = 406; // ResourceID for STR_0306
	   public const int TSVerifyUCDialog_Swipe = 407; // ResourceID for STR_0307
	   public const int m_TSAUTH_OAEUpdate_REVEALPWD = 408; // ResourceID for STR_0308
	   public const int EnrlPanel_BadSwipeMsg = 409; // ResourceID for STR_0309
	   public const int EnrlPanel_para2 = 410; // ResourceID for STR_0310
	   public const int EnrlPopUp_Inst2 = 411; // ResourceID for STR_0311
	   public const int NavigationControlSwipeTutorial = 412; // ResourceID for STR_0312
	   public const int EnrlPanel_swipeTooFarLeft = 413; // ResourceID for STR_0313
	   public const int EnrlPanel_swipeTooFarRight = 414; // ResourceID for STR_0314
	   public const int EnrlPanel_swipeTooFast = 415; // ResourceID for STR_0315
	   public const int EnrlPanel_swipeTooShort = 416; // ResourceID for STR_0316
	   public const int EnrlPanel_swipeTooSlow = 417; // ResourceID for STR_0317
	   public const int EnrlPanel_para1 = 418; // ResourceID for STR_0318
	   public const int Feedback_PleaseSwipe = 419; // ResourceID for STR_0319
	   public const int TroubleshootinPanel_HyperSwipeDemo = 420; // ResourceID for STR_0320
	   public const int IDS_GINA_SYS_PWD_NOT_CHANGED = 421; // ResourceID for STR_0321
	   public const int AdministrationPanel_para2 = 422; // ResourceID for STR_0322
	   public const int IDS_GINA_Cust_STR5_str = 423; // ResourceID for STR_0323
	   public const int SWPanel_RollWheelRadio1 = 424; // ResourceID for STR_0324
	   /// <summary>
	   /// The right-hand names repeat the left-hand order (Index, Middle, Pinky, Ring, Thumb) at
	   /// 343 to 347. Each is exactly 89 above its left-hand partner, for example RightIndex 343 =
	   /// LeftIndex 254 + 89. The five numbers between the two sets belong to unrelated names.
	   /// </summary>
	   public const int IDS_GINA_Cust_STR6_str = 425; // ResourceID for STR_0325
	   public const int IDS_GINA_Cust_STR8_str = 426; // ResourceID for STR_0326
	   public const int IDS_GINA_PWD_MISMATCHED_str = 427; // ResourceID for STR_0327
	   public const int CannotUnLock_ItemMsg = 428; // ResourceID for STR_0328
	   public const int m_TSAUTH_OAEUpdate_SUP = 429; // ResourceID for STR_0329
	   public const int m_TSAUTH_OAEUpdate_PREEMPTION = 430; // ResourceID for STR_0330
	   public const int m_TSAUTH_OAEUpdate_LOCK = 431; // ResourceID for STR_0331
	   public const int m_TSAUTH_OAEUpdate_LOCKWAIT = 432; // ResourceID for STR_0332
	   public const int IDS_GINA_Cust_STR4_str = 433; // ResourceID for STR_0333
	   public const int IDS_GINA_Cust_STR3_str = 434; // ResourceID for STR_0334
	   public const int IDS_GINA_Cust_STR7_str = 435; // ResourceID for STR_0335
	   public const int IDS_GINA_PWD_CHANGED_FAILED_str = 436; // ResourceID for STR_0336
	   public const int CorpAdministrationPanelUserRemainLock = 437; // ResourceID for STR_0337
	   public const int AdministrationPanelTheme = 438; // ResourceID for STR_0338
	   public const int GeneralSetupPanel_DelUserMsg = 439; // ResourceID for STR_0339
	   public const int WLOInstructions1 = 440; // ResourceID for STR_0340
	   public const int WLOPanel_Para1 = 441; // ResourceID for STR_0341
	   public const int RemFingerPanel_Para1 = 442; // ResourceID for STR_0342
	   public const int PassphraseDialog_ImportPrompt = 443; // ResourceID for STR_0343
	   public const int SSPanel_para1 = 444; // ResourceID for STR_0344
	   public const int IDS_GINA_Cust_STR1_str = 445; // ResourceID for STR_0345
	   public const int SWPanel_TileWheel = 446; // ResourceID for STR_0346
	   public const int GlobalLabel_Tip = 447; // ResourceID for STR_0347
	   public const int TIP = 448; // ResourceID for STR_0348
	   public const int EnrollmentOfferDlg_popuphdrText = 449; // ResourceID for STR_0349
	   public const int CorpAdministrationPanelTMPProtection = 450; // ResourceID for STR_0350
	   public const int TIPText1 = 451; // ResourceID for STR_0351
	   public const int WLOPanel_TIP1 = 452; // ResourceID for STR_0352
	   public const int AdministrationPanelTouchControls = 453; // ResourceID for STR_0353
	   public const int SetupFPOfferDlg_paraTextPart1 = 454; // ResourceID for STR_0354
	   public const int AppShell_TSGinaMsg = 455; // ResourceID for STR_0355
	   public const int IDS_SSR_DCITEM4 = 456; // ResourceID for STR_0356
	   public const int CreateMyIdentityProtectIdentity = 457; // ResourceID for STR_0357
	   public const int ID_SYRARIASYSTRAY_QUICK_TRAY = 458; // ResourceID for STR_0358
	   public const int IDS_SSR_DESCRIPTION = 459; // ResourceID for STR_0359
	   public const int Feedback_SwipeAgain = 460; // ResourceID for STR_0360
	   public const int TSVerifyUCDialog_BlankPassword = 461; // ResourceID for STR_0361
	   public const int IDS_SSR_UNABLELOAD_MSG1 = 462; // ResourceID for STR_0362
	   public const int FPLPanel_btnUnLock = 463; // ResourceID for STR_0363
	   public const int IDS_CSExt_UNLOCK_Text = 464; // ResourceID for STR_0364
	   public const int TSFPL_LockProgressdlg_lblUnlockingFile = 465; // ResourceID for STR_0365
	   public const int FileLockingPanelUnlocklectedFiles = 466; // ResourceID for STR_0366
	   public const int IDS_IETB_UPDATELOGONDETAILS = 467; // ResourceID for STR_0367
	   public const int ScrollWheelPanelUseDefaults = 468; // ResourceID for STR_0368
	   public const int AdministrationPanel_para1 = 469; // ResourceID for STR_0369
	   public const int FPLPanel_para1 = 470; // ResourceID for STR_0370
	   public const int GetStartedUseYourFingerprintSensorTo = 471; // ResourceID for STR_0371
	   public const int ManageUsersUser = 472; // ResourceID for STR_0372
	   public const int CorpAdministrationPanelUserAuthIsLockedAfter = 473; // ResourceID for STR_0373
	   public const int CorpAdministrationPanelUserAuthenticationWhen = 474; // ResourceID for STR_0374
	   public const int m_TSAUTH_OAEUpdate_NOMATCH = 475; // ResourceID for STR_0375
	   public const int TSFPL_CFPLM_UNA = 476; // ResourceID for STR_0376
	   public const int FileLockingPanelUserName = 477; // ResourceID for STR_0377
	   public const int IDC_GINA_STATIC_UID = 478; // ResourceID for STR_0378
	   public const int UpdateLogInDlg_userid = 479; // ResourceID for STR_0379
	   public const int AdministrationPanel_para4 = 480; // ResourceID for STR_0380
	   public const int IDS_SSR_MSG_VERIF_TIMEOUT = 481; // ResourceID for STR_0381
	   public const int ID_SYRARIASYSTRAY_VERSION = 482; // ResourceID for STR_0382
	   public const int SWPanel_VerticalScroll = 483; // ResourceID for STR_0383
	   public const int FPLPanel_btnViewSharedFiles = 484; // ResourceID for STR_0384
	   public const int AdministrationPanelWait = 485; // ResourceID for STR_0385
	   public const int SSPanel_Wait = 486; // ResourceID for STR_0386
	   public const int SharedResourcesTemp7 = 487; // ResourceID for STR_0387
	   public const int PassphraseDialog_ImportWarning = 488; // ResourceID for STR_0388
	   public const int Sensor_Error = 489; // ResourceID for STR_0389
	   public const int PasswordDialog_PwdNotSetMsg = 490; // ResourceID for STR_0390
	   public const int MediaPlayMsg = 491; // ResourceID for STR_0391
	   /// <summary>
	   /// The three REVEALPWD hints are split: Hint1 is 492, while Hint2 and Hint3 are 528 and 529.
	   /// </summary>
	   public const int m_TSAUTH_OAEUpdate_REVEALPWD_Hint1 = 492; // ResourceID for STR_0392
	   public const int SetupFPLogOnDlg_popuphdrText = 493; // ResourceID for STR_0393
	   public const int FileLockingPanelWebSiteName = 494; // ResourceID for STR_0394
	   /// <summary>
	   /// IDS_IETB_ONCREATE_TITLE (495) and IDS_IETBARDE_IETB_ONCREATE_TITLE (496) are adjacent but
	   /// distinct. Swapping the names in a caller picks the other entry.
	   /// </summary>
	   public const int IDS_IETB_ONCREATE_TITLE = 495; // ResourceID for STR_0395
	   public const int IDS_IETBARDE_IETB_ONCREATE_TITLE = 496; // ResourceID for STR_0396
	   public const int WheresMyReader_HeaderText = 497; // ResourceID for STR_0397
	   public const int AdministrationPanelWindowsLogIn = 498; // ResourceID for STR_0398
	   public const int IDS_SSR_SOCKETS_INIT_FAILED = 499; // ResourceID for STR_0399
	   public const int SSPanel_NotsytaNor = 500; // ResourceID for STR_0400
	   public const int IDS_SSR_DCITEM2 = 501; // ResourceID for STR_0401
	   public const int GetStartedManageWithOurEasyToUseSoftware = 502; // ResourceID for STR_0402
	   public const int EnrlPanel_SelectFinger = 503; // ResourceID for STR_0403
	   public const int IDS_GINA_REQUIRE_FP_TO_LOGON = 504; // ResourceID for STR_0404
	   public const int TSFPL_CLM_SUIT_UAUD = 505; // ResourceID for STR_0405
	   public const int TSFPL_CLM_SUIT_UAUV = 506; // ResourceID for STR_0406
	   public const int FPLPanel_Note1 = 507; // ResourceID for STR_0407
	   public const int SWPanel_Note21 = 508; // ResourceID for STR_0408
	   public const int AdministrationPanel_AnotherUserProfileImported = 509; // ResourceID for STR_0409
	   public const int AppShell_para2 = 510; // ResourceID for STR_0410
	   public const int SWPanel_Note11 = 511; // ResourceID for STR_0411
	   public const int IDS_GINA_NOT_PERMISSION_LOGOFF = 512; // ResourceID for STR_0412
	   public const int TroubleshootinPanel_para3 = 513; // ResourceID for STR_0413
	   public const int TSFPL_CFPLM_EU = 514; // ResourceID for STR_0414
	   public const int Enroll_Warning = 515; // ResourceID for STR_0415
	   public const int EnrlPopUp_Para1 = 516; // ResourceID for STR_0416
	   public const int PasswordDialog_AccountLockedOut = 517; // ResourceID for STR_0417
	   public const int WheresMyReader_Para1 = 518; // ResourceID for STR_0418
	   public const int AdministrationPanel_ProfileExported = 519; // ResourceID for STR_0419
	   public const int AdministrationPanel_Duplicated = 520; // ResourceID for STR_0420
	   public const int AdministrationPanel_ProfileImported = 521; // ResourceID for STR_0421
	   public const int CreateMyIdentiry_SaveFail = 522; // ResourceID for STR_0422
	   public const int CreateMyIdentiry_SaveSuccessful = 523; // ResourceID for STR_0423
	   public const int PassphraseDialog_ExportPrompt = 524; // ResourceID for STR_0424
	   public const int PassphraseDialog_ExportWarning = 525; // ResourceID for STR_0425
	   public const int IDS_GINA_PWD_CHANGED_HERE = 526; // ResourceID for STR_0426
	   public const int IDS_GINA_PWD_CHANGED_str = 527; // ResourceID for STR_0427
	   public const int m_TSAUTH_OAEUpdate_REVEALPWD_Hint2 = 528; // ResourceID for STR_0428
	   public const int m_TSAUTH_OAEUpdate_REVEALPWD_Hint3 = 529; // ResourceID for STR_0429
	   public const int m_TSAUTH_OAEUpdate_CHANGEPWD = 530; // ResourceID for STR_0430
	   public const int Print_Warning = 531; // ResourceID for STR_0431
	   /// <summary>
	   /// The fourteen Skin_ names here take the consecutive numbers 532 (Skin_Aquamarine) through
	   /// 545 (Skin_Tourmaline). One more Skin_ name sits outside this run, at 699.
	   /// </summary>
	   public const int Skin_Aquamarine = 532; // ResourceID for STR_0432
	   public const int Skin_Evritra = 533; // ResourceID for STR_0433
	   public const int Skin_Crystal = 534; // ResourceID for STR_0434
	   public const int Skin_Diamond = 535; // ResourceID for STR_0435
	   public const int Skin_Emerald = 536; // ResourceID for STR_0436
	   public const int Skin_Garnet = 537; // ResourceID for STR_0437
	   public const int Skin_Onyx = 538; // ResourceID for STR_0438
	   public const int Skin_Pearl = 539; // ResourceID for STR_0439
	   public const int Skin_Peridot = 540; // ResourceID for STR_0440
	   public const int Skin_Ruby = 541; // ResourceID for STR_0441
	   public const int Skin_Sapphire = 542; // ResourceID for STR_0442
	   public const int Skin_Tanzanite = 543; // ResourceID for STR_0443
	   public const int Skin_Topaz = 544; // ResourceID for STR_0444
	   public const int Skin_Tourmaline = 545; // ResourceID for STR_0445
	   public const int IDS_GINA_USERIDANDPASSWORD_LOGON = 546; // ResourceID for STR_0446
	   public const int TSAUTHUC_RUC_lblReading = 547; // ResourceID for STR_0447
	   /// <summary>
	   /// The CAWinLog_OAEUpdate_ names at 548 to 552 share suffixes with m_TSAUTH_OAEUpdate_ names
	   /// elsewhere, for example SFL at 552 here against 203, and STSF at 550 against 403. Each
	   /// prefix selects its own entry.
	   /// </summary>
	   public const int m_TSAUTH_CAWinLog_OAEUpdate_STF = 548; // ResourceID for STR_0448
	   public const int m_TSAUTH_CAWinLog_OAEUpdate_STSL = 549; // ResourceID for STR_0449
	   public const int m_TSAUTH_CAWinLog_OAEUpdate_STSF = 550; // ResourceID for STR_0450
	   public const int m_TSAUTH_CAWinLog_OAEUpdate_SFR = 551; // ResourceID for STR_0451
	   public const int m_TSAUTH_CAWinLog_OAEUpdate_SFL = 552; // ResourceID for STR_0452
	   public const int m_TSAUTH_RUC2_lblReading = 553; // ResourceID for STR_0453
	   public const int m_TSAUTH_TG2_lblTryAgain = 554; // ResourceID for STR_0454
	   public const int m_TSAUTH_TG2_lblTrySwipeSlow = 555; // ResourceID for STR_0455
	   public const int m_TSAUTH_CAWinLog_OAEUpdate_MNotOnD = 556; // ResourceID for STR_0456
	   public const int m_TSAUTH_V2_lblEnterPassword = 557; // ResourceID for STR_0457
	   public const int m_TSAUTH_V2_lblEmptyPassword = 558; // ResourceID for STR_0458
	   public const int TS_ABOUT_WARN = 559; // ResourceID for STR_0459
	   public const int TS_ADMIN = 560; // ResourceID for STR_0460
	   public const int TS_SECURITY_SETTING = 561; // ResourceID for STR_0461
	   public const int TS_DELETE_TEXT = 562; // ResourceID for STR_0462
	   public const int TS_ENROLL_TUTOR = 563; // ResourceID for STR_0463
	   public const int TS_SELECT_FINGER = 564; // ResourceID for STR_0464
	   public const int TS_SETTING_LIFESTYLE = 565; // ResourceID for STR_0465
	   public const int TS_SELECT_FOLDER = 566; // ResourceID for STR_0466
	   public const int IDC_GINA_STATIC = 567; // ResourceID for STR_0467
	   public const int ID_GINA_OK = 568; // ResourceID for STR_0468
	   public const int ID_GINA_CANCEL = 569; // ResourceID for STR_0469
	   /// <summary>
	   /// From here on a value is no longer its STR index plus 100. IDC_GINA_STATIC_NEWPWD is 571
	   /// but pairs with STR_0470, so the offset becomes 101. No name in this class uses 570. The
	   /// run then stays consecutive up to IDC_GINA_WANT_DO (585, STR_0484).
	   /// </summary>
	   public const int IDC_GINA_STATIC_NEWPWD = 571; // ResourceID for STR_0470
	   public const int IDC_GINA_STATIC_CONFPWD = 572; // ResourceID for STR_0471
	   public const int IDC_GINA_STATIC_DOMAIN = 573; // ResourceID for STR_0472
	   public const int IDC_GINA_MESSAGE = 574; // ResourceID for STR_0473
	   public const int IDC_GINA_STATIC_MSG1 = 575; // ResourceID for STR_0474
	   public const int IDC_GINA_STATIC_MSG2 = 576; // ResourceID for STR_0475
	   public const int IDC_GINA_BTN_LOCKPC = 577; // ResourceID for STR_0476
	   public const int IDC_GINA_BTN_LOGOFF = 578; // ResourceID for STR_0477
	   public const int IDC_GINA_BTN_SHUTDOWN = 579; // ResourceID for STR_0478
	   public const int IDC_GINA_BTN_CHANGEPWD = 580; // ResourceID for STR_0479
	   public const int IDC_GINA_BTN_TASKMANAGER = 581; // ResourceID for STR_0480
	   public const int IDC_GINA_STATIC_SESMSG2 = 582; // ResourceID for STR_0481
	   public const int IDC_GINA_STATIC_SESMSG3 = 583; // ResourceID for STR_0482
	   public const int IDC_GINA_STATIC_SESMSG4 = 584; // ResourceID for STR_0483
	   public const int IDC_GINA_WANT_DO = 585; // ResourceID for STR_0484
	   /// <summary>
	   /// The numbers jump from 585 to 601, and no name in this class uses 586 through 600. The
	   /// offset to the STR index becomes 116 (601 - 485). It holds through QuickLaunchTipforApp
	   /// (622, STR_0506).
	   /// </summary>
	   public const int AdministrationPanelImportMyIdentityHint = 601; // ResourceID for STR_0485
	   public const int AdministrationPanelExportMyIdentityHint = 602; // ResourceID for STR_0486
	   public const int ID_SYRARIA_HELP = 603; // ResourceID for STR_0487
	   public const int EnrlHintText1 = 604; // ResourceID for STR_0488
	   public const int EnrlHintText2 = 605; // ResourceID for STR_0489
	   public const int WLOPrintPassword = 606; // ResourceID for STR_0490
	   public const int AdministrationPanelFastUserSwitchingAndQuickLaunch = 607; // ResourceID for STR_0491
	   public const int QuickLaunchDragIcon = 608; // ResourceID for STR_0492
	   public const int QuickLaunchTypeName = 609; // ResourceID for STR_0493
	   public const int QuickLaunchTypeURL = 610; // ResourceID for STR_0494
	   public const int QuickLaunchOEMStore = 611; // ResourceID for STR_0495
	   public const int QuickLaunchSwipeOrMerchandise = 612; // ResourceID for STR_0496
	   public const int QuickLaunchClientApplication = 613; // ResourceID for STR_0497
	   public const int QuickLaunchImportSelections = 614; // ResourceID for STR_0498
	   public const int QuickLaunchSitesAndWidgets = 615; // ResourceID for STR_0499
	   public const int QuickLaunchSelectItemsTip = 616; // ResourceID for STR_0500
	   public const int QuickLaunchBtnImport = 617; // ResourceID for STR_0501
	   public const int QuickLaunchAddApp = 618; // ResourceID for STR_0502
	   public const int QuickLaunchBrowsefavTip = 619; // ResourceID for STR_0503
	   public const int QuickLaunchBrowseAppTip = 620; // ResourceID for STR_0504
	   public const int QuickLaunchCheckboxTip = 621; // ResourceID for STR_0505
	   public const int QuickLaunchTipforApp = 622; // ResourceID for STR_0506
	   /// <summary>
	   /// No name uses 623, so the offset becomes 117 (624 - 507). It holds through
	   /// AutoUpdate_FailToConnectToServer (673, STR_0556).
	   /// </summary>
	   public const int QuickLaunchImportbtnTip = 624; // ResourceID for STR_0507
	   public const int QuickLaunchAddItems = 625; // ResourceID for STR_0508
	   public const int QuickLauchListText = 626; // ResourceID for STR_0509
	   /// <summary>
	   /// The trial and update texts from here on are spread across the sparse tail of the table.
	   /// Their numbers alone, not the position of a line, decide which entry is fetched.
	   /// </summary>
	   public const int QuickLaunchAddSites = 627; // ResourceID for STR_0510
	   public const int QuickLaunchChk = 628; // ResourceID for STR_0511
	   public const int QuickLaunchImportWebsites = 629; // ResourceID for STR_0512
	   public const int QuickLaunchBtnFavorites = 630; // ResourceID for STR_0513
	   public const int QuickLaunchTypeURLText = 631; // ResourceID for STR_0514
	   public const int QuickLaunchTypeNameText = 632; // ResourceID for STR_0515
	   public const int QuickLaunchRegisterWebsite = 633; // ResourceID for STR_0516
	   public const int QuickLaunchImportSucc = 634; // ResourceID for STR_0517
	   public const int QuickLaunchImportFailed = 635; // ResourceID for STR_0518
	   /// <summary>
	   /// QuickLaunchText2 (636) sits below QuickLaunchText1 (642). The suffix does not give the
	   /// order of the numbers.
	   /// </summary>
	   public const int QuickLaunchText2 = 636; // ResourceID for STR_0519
	   public const int QuickLaunchInvalidURLorPath = 637; // ResourceID for STR_0520
	   public const int LedSettingExpandHead = 638; // ResourceID for STR_0521
	   public const int LedEnableText = 639; // ResourceID for STR_0522
	   public const int LedDefaultSettingText = 640; // ResourceID for STR_0523
	   public const int LedMyColorText = 641; // ResourceID for STR_0524
	   public const int QuickLaunchText1 = 642; // ResourceID for STR_0525
	   public const int PasswordDialog_Para = 643; // ResourceID for STR_0526
	   public const int TSHelpAndAboutTip = 644; // ResourceID for STR_0527
	   public const int Feedback_Successful_enrollment = 645; // ResourceID for STR_0528
	   public const int IDC_FPR_ENROLLMENT_VIDEO_TIP = 646; // ResourceID for STR_0529
	   public const int WBF_StoreCredentialFailure = 647; // ResourceID for STR_0530
	   public const int WBF_StoreCredentialDisabled = 648; // ResourceID for STR_0531
	   public const int WBF_DomainUserStoreCredentialDisabled = 649; // ResourceID for STR_0532
	   public const int WBF_DomainUserStoreCredentialDisabledByGroupPolicy = 650; // ResourceID for STR_0533
	   public const int LEDFeedText = 651; // ResourceID for STR_0534
	   public const int TSLaunchText = 652; // ResourceID for STR_0535
	   public const int QuickLaunchQLAdd = 653; // ResourceID for STR_0536
	   public const int QuickLaunchQLAddBrowserFavorites = 654; // ResourceID for STR_0537
	   /// <summary>
	   /// The QuickLaunchQLAdd names run 653 to 657. The matching success and failure entries are
	   /// 668 and 669, and QuickLaunchImportSucc and QuickLaunchImportFailed take 634 and 635.
	   /// </summary>
	   public const int QuickLaunchQLAddSoftwareApplication = 655; // ResourceID for STR_0538
	   public const int QuickLaunchQLAddFiles = 656; // ResourceID for STR_0539
	   public const int QuickLaunchQLAddFolders = 657; // ResourceID for STR_0540
	   public const int QuickLaunchLocalItem = 658; // ResourceID for STR_0541
	   /// <summary>
	   /// PremiumTrialVersion (659), PremiumBasicVersion (660) and PremiumVersion (661) are
	   /// separate from the PremiumTrial_ names at 704 to 712. Names that read alike, such as
	   /// PremiumTrialVersion and PremiumTrial_PremiumTrialVersion (705), do not share a number.
	   /// </summary>
	   public const int PremiumTrialVersion = 659; // ResourceID for STR_0542
	   public const int PremiumBasicVersion = 660; // ResourceID for STR_0543
	   public const int PremiumVersion = 661; // ResourceID for STR_0544
	   public const int SyraRiaPremiumTrailExpired = 662; // ResourceID for STR_0545
	   public const int TouchControlQLItemDeleted = 663; // ResourceID for STR_0546
	   public const int WLO_QLSelectAccount = 664; // ResourceID for STR_0547
	   public const int WLO_QLSelectAccountText = 665; // ResourceID for STR_0548
	   public const int LED_PanelTitle = 666; // ResourceID for STR_0549
	   public const int QuickLaunchImportSelectionsNew = 667; // ResourceID for STR_0550
	   public const int QuickLaunchQLAddSucc = 668; // ResourceID for STR_0551
	   public const int QuickLaunchQLAddFailed = 669; // ResourceID for STR_0552
	   public const int QuickLaunchLogOn = 670; // ResourceID for STR_0553
	   public const int AutoUpdate_Progress = 671; // ResourceID for STR_0554
	   public const int AutoUpdate_NoUpdate = 672; // ResourceID for STR_0555
	   public const int AutoUpdate_FailToConnectToServer = 673; // ResourceID for STR_0556
	   /// <summary>
	   /// The AutoUpdate_ numbers are not consecutive: 673, 676, 678, 681, 687. No name in this
	   /// class uses 674 or 675, so the offset here is 119 (676 - 557).
	   /// </summary>
	   public const int AutoUpdate_FailToDownloadFile = 676; // ResourceID for STR_0557
	   /// <summary>
	   /// No name uses 677; offset 120 (678 - 558).
	   /// </summary>
	   public const int AutoUpdate_FailToRunFile = 678; // ResourceID for STR_0558
	   /// <summary>
	   /// No name uses 679 or 680; offset 122 (681 - 559).
	   /// </summary>
	   public const int AutoUpdate_NoDiskSpace = 681; // ResourceID for STR_0559
	   /// <summary>
	   /// No name uses 682 through 686; offset 127 (687 - 560).
	   /// </summary>
	   public const int AutoUpdate_StartQueryUpdate = 687; // ResourceID for STR_0560
	   /// <summary>
	   /// No name uses 688; offset 128 (689 - 561). From here the run is consecutive through
	   /// Updatetext (720, STR_0592).
	   /// </summary>
	   public const int WLO_SelectUserAccount = 689; // ResourceID for STR_0561
	   public const int PasswordDialog_CreatePassword = 690; // ResourceID for STR_0562
	   public const int QuickLaunchActionItem = 691; // ResourceID for STR_0563
	   public const int QuickLaunchActionItemAddedWarning = 692; // ResourceID for STR_0564
	   public const int LockEmptyDirectoryWarning = 693; // ResourceID for STR_0565
	   public const int AdministrationPanelPageMode = 694; // ResourceID for STR_0566
	   public const int TS_Continue = 695; // ResourceID for STR_0567
	   public const int QuickLaunchLocalItem_Calculator = 696; // ResourceID for STR_0568
	   public const int SysTrayNotify = 697; // ResourceID for STR_0569
	   public const int AutoUpdate_SoftwareUpdateHint = 698; // ResourceID for STR_0570
	   /// <summary>
	   /// Skin_Amethyst is 699, far from the other Skin_ names, which run unbroken from 532 to 545.
	   /// A loop over 532..545 reaches fourteen skins and not this one.
	   /// </summary>
	   public const int Skin_Amethyst = 699; // ResourceID for STR_0571
	   public const int FPLPanel_btnOpenExplorer = 700; // ResourceID for STR_0572
	   public const int FPLPanel_btnOpenExplorerTip = 701; // ResourceID for STR_0573
	   /// <summary>
	   /// TSShowPassword (702) and TSShowPassword1 (703) differ only by the trailing digit and
	   /// select different entries.
	   /// </summary>
	   public const int TSShowPassword = 702; // ResourceID for STR_0574
	   public const int TSShowPassword1 = 703; // ResourceID for STR_0575
	   public const int PremiumTrial_StarterVersion = 704; // ResourceID for STR_0576
	   public const int PremiumTrial_PremiumTrialVersion = 705; // ResourceID for STR_0577
	   public const int PremiumTrial_PremiumVersion = 706; // ResourceID for STR_0578
	   public const int PremiumTrial_RenviNiaSyraRiaStarter = 707; // ResourceID for STR_0579
	   public const int PremiumTrial_Updates = 708; // ResourceID for STR_0580
	   public const int PremiumTrial_PurchaseUpgrade = 709; // ResourceID for STR_0581
	   public const int PremiumTrial_EvaluationdaysExpired = 710; // ResourceID for STR_0582
	   public const int PremiumTrial_YouHave = 711; // ResourceID for STR_0583
	   public const int PremiumTrial_DaysRemainingToUseYourTSPremiumTrial = 712; // ResourceID for STR_0584
	   public const int SoftwareUpdateHint = 713; // ResourceID for STR_0585
	   public const int TS_AppStore = 714; // ResourceID for STR_0586
	   public const int SoftwareUpdateText = 715; // ResourceID for STR_0587
	   public const int SoftwareUpdateHint2 = 716; // ResourceID for STR_0588
	   public const int Updates_Menu = 717; // ResourceID for STR_0589
	   public const int SWUpdater = 718; // ResourceID for STR_0590
	   public const int AutoUpdate_SoftwareUpdates = 719; // ResourceID for STR_0591
	   public const int Updatetext = 720; // ResourceID for STR_0592
	   /// <summary>
	   /// No name uses 721; offset 129 (722 - 593). It holds through BtnNext (732, STR_0603).
	   /// </summary>
	   public const int PremiumTrialExpiredNotification = 722; // ResourceID for STR_0593
	   public const int EnterSerialNumberAndClickNext = 723; // ResourceID for STR_0594
	   public const int InvalidSerialNumber = 724; // ResourceID for STR_0595
	   public const int QuickLaunchAction_Lock = 725; // ResourceID for STR_0596
	   public const int QuickLaunchAction_LogOff = 726; // ResourceID for STR_0597
	   public const int QuickLaunchAction_ShutDown = 727; // ResourceID for STR_0598
	   public const int QuickLaunchAction_Restart = 728; // ResourceID for STR_0599
	   public const int QuickLaunchAction_Sleep = 729; // ResourceID for STR_0600
	   public const int QuickLaunchAction_Hibernate = 730; // ResourceID for STR_0601
	   public const int QuickLaunchAction_ControlPanel = 731; // ResourceID for STR_0602
	   public const int BtnNext = 732; // ResourceID for STR_0603
	   /// <summary>
	   /// No name uses 733 through 735; offset 132 (736 - 604). The last three names run 736 to 738
	   /// and end at STR_0606.
	   /// </summary>
	   public const int KeyMustAtLeast4Chars = 736; // ResourceID for STR_0604
	   public const int AdministrationPanel_ProfileExportedWarning = 737; // ResourceID for STR_0605
	   public const int AdministrationPanel_ProfileImportedWarning = 738; // ResourceID for STR_0606

	}
} //end of namespace SyraRia.TBAUtilities
