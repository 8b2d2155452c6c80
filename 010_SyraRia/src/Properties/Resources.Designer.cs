namespace SyraRia.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SyraRia.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string EnumCategoryAction {
            get {
                return ResourceManager.GetString("EnumCategoryAction", resourceCulture);
            }
        }
        
        public static string EnumCategoryAll {
            get {
                return ResourceManager.GetString("EnumCategoryAll", resourceCulture);
            }
        }
        
        public static string EnumCategoryApplication {
            get {
                return ResourceManager.GetString("EnumCategoryApplication", resourceCulture);
            }
        }
        
        public static string EnumCategoryFinance {
            get {
                return ResourceManager.GetString("EnumCategoryFinance", resourceCulture);
            }
        }
        
        public static string EnumCategoryFolder {
            get {
                return ResourceManager.GetString("EnumCategoryFolder", resourceCulture);
            }
        }
        
        public static string EnumCategoryGames {
            get {
                return ResourceManager.GetString("EnumCategoryGames", resourceCulture);
            }
        }
        
        public static string EnumCategoryNewsMedia {
            get {
                return ResourceManager.GetString("EnumCategoryNewsMedia", resourceCulture);
            }
        }
        
        public static string EnumCategoryPersonal {
            get {
                return ResourceManager.GetString("EnumCategoryPersonal", resourceCulture);
            }
        }
        
        public static string EnumCategoryServiceProvider {
            get {
                return ResourceManager.GetString("EnumCategoryServiceProvider", resourceCulture);
            }
        }
        
        public static string EnumCategoryShopping {
            get {
                return ResourceManager.GetString("EnumCategoryShopping", resourceCulture);
            }
        }
        
        public static string EnumCategorySocial {
            get {
                return ResourceManager.GetString("EnumCategorySocial", resourceCulture);
            }
        }
        
        public static string EnumCategoryVeriSignVIP {
            get {
                return ResourceManager.GetString("EnumCategoryVeriSignVIP", resourceCulture);
            }
        }
        
        public static string Resources_de {
            get {
                return ResourceManager.GetString("Resources_de", resourceCulture);
            }
        }
        
        public static string String1 {
            get {
                return ResourceManager.GetString("String1", resourceCulture);
            }
        }
        
        public static string textSwipefinger {
            get {
                return ResourceManager.GetString("textSwipefinger", resourceCulture);
            }
        }
        
        public static string txtAbout {
            get {
                return ResourceManager.GetString("txtAbout", resourceCulture);
            }
        }
        
        public static string txtAboutCopyright {
            get {
                return ResourceManager.GetString("txtAboutCopyright", resourceCulture);
            }
        }
        
        public static string txtAboutTitle {
            get {
                return ResourceManager.GetString("txtAboutTitle", resourceCulture);
            }
        }
        
        public static string txtActionItemsSolo {
            get {
                return ResourceManager.GetString("txtActionItemsSolo", resourceCulture);
            }
        }
        
        public static string txtActionItemsSoloInBiometricless {
            get {
                return ResourceManager.GetString("txtActionItemsSoloInBiometricless", resourceCulture);
            }
        }
        
        public static string txtActivate {
            get {
                return ResourceManager.GetString("txtActivate", resourceCulture);
            }
        }
        
        public static string txtActivateLicense {
            get {
                return ResourceManager.GetString("txtActivateLicense", resourceCulture);
            }
        }
        
        public static string txtActivationSuccessful {
            get {
                return ResourceManager.GetString("txtActivationSuccessful", resourceCulture);
            }
        }
        
        public static string txtActivationTitle {
            get {
                return ResourceManager.GetString("txtActivationTitle", resourceCulture);
            }
        }
        
        public static string txtAddLaunchLink {
            get {
                return ResourceManager.GetString("txtAddLaunchLink", resourceCulture);
            }
        }
        
        public static string txtAddQuickLaunch {
            get {
                return ResourceManager.GetString("txtAddQuickLaunch", resourceCulture);
            }
        }
        
        public static string txtAddWebsite {
            get {
                return ResourceManager.GetString("txtAddWebsite", resourceCulture);
            }
        }
        
        public static string txtAppStore {
            get {
                return ResourceManager.GetString("txtAppStore", resourceCulture);
            }
        }
        
        public static string txtAreYouReadyToEnroll {
            get {
                return ResourceManager.GetString("txtAreYouReadyToEnroll", resourceCulture);
            }
        }
        
        public static string txtRenviniaUpdater {
            get {
                return ResourceManager.GetString("txtRenviniaUpdater", resourceCulture);
            }
        }
        
        public static string txtBack {
            get {
                return ResourceManager.GetString("txtBack", resourceCulture);
            }
        }
        
        public static string txtBootToDeskTop {
            get {
                return ResourceManager.GetString("txtBootToDeskTop", resourceCulture);
            }
        }
        
        public static string txtBootToWinLogon {
            get {
                return ResourceManager.GetString("txtBootToWinLogon", resourceCulture);
            }
        }
        
        public static string txtCancel {
            get {
                return ResourceManager.GetString("txtCancel", resourceCulture);
            }
        }
        
        public static string txtCancelEnroll {
            get {
                return ResourceManager.GetString("txtCancelEnroll", resourceCulture);
            }
        }
        
        public static string txtCapsLockIsOn {
            get {
                return ResourceManager.GetString("txtCapsLockIsOn", resourceCulture);
            }
        }
        
        public static string txtCategory {
            get {
                return ResourceManager.GetString("txtCategory", resourceCulture);
            }
        }
        
        public static string txtCategoryEx {
            get {
                return ResourceManager.GetString("txtCategoryEx", resourceCulture);
            }
        }
        
        public static string txtChangeDisplayPic {
            get {
                return ResourceManager.GetString("txtChangeDisplayPic", resourceCulture);
            }
        }
        
        public static string txtChooseImage {
            get {
                return ResourceManager.GetString("txtChooseImage", resourceCulture);
            }
        }
        
        public static string txtClearAllPba {
            get {
                return ResourceManager.GetString("txtClearAllPba", resourceCulture);
            }
        }
        
        public static string txtClearPbaNotAllowed {
            get {
                return ResourceManager.GetString("txtClearPbaNotAllowed", resourceCulture);
            }
        }
        
        public static string txtClose {
            get {
                return ResourceManager.GetString("txtClose", resourceCulture);
            }
        }
        
        public static string txtComplete {
            get {
                return ResourceManager.GetString("txtComplete", resourceCulture);
            }
        }
        
        public static string txtConfirmHide {
            get {
                return ResourceManager.GetString("txtConfirmHide", resourceCulture);
            }
        }
        
        public static string txtConfirmPassPhrase {
            get {
                return ResourceManager.GetString("txtConfirmPassPhrase", resourceCulture);
            }
        }
        
        public static string txtConfirmPassword {
            get {
                return ResourceManager.GetString("txtConfirmPassword", resourceCulture);
            }
        }
        
        public static string txtConfirmPassword1 {
            get {
                return ResourceManager.GetString("txtConfirmPassword1", resourceCulture);
            }
        }
        
        public static string txtCongratsYourPCisSecure {
            get {
                return ResourceManager.GetString("txtCongratsYourPCisSecure", resourceCulture);
            }
        }
        
        public static string txtCreatePassword {
            get {
                return ResourceManager.GetString("txtCreatePassword", resourceCulture);
            }
        }
        
        public static string txtCreatePasswordHintText {
            get {
                return ResourceManager.GetString("txtCreatePasswordHintText", resourceCulture);
            }
        }
        
        public static string txtCredentialID {
            get {
                return ResourceManager.GetString("txtCredentialID", resourceCulture);
            }
        }
        
        public static string txtCryptographicSoftware {
            get {
                return ResourceManager.GetString("txtCryptographicSoftware", resourceCulture);
            }
        }
        
        public static string txtCurrentScrolledPageTooltip {
            get {
                return ResourceManager.GetString("txtCurrentScrolledPageTooltip", resourceCulture);
            }
        }
        
        public static string txtDefaultLoginAccount {
            get {
                return ResourceManager.GetString("txtDefaultLoginAccount", resourceCulture);
            }
        }
        
        public static string txtDefaultLoginAccountEx {
            get {
                return ResourceManager.GetString("txtDefaultLoginAccountEx", resourceCulture);
            }
        }
        
        public static string txtDefaultLoginAccountToolTip {
            get {
                return ResourceManager.GetString("txtDefaultLoginAccountToolTip", resourceCulture);
            }
        }
        
        public static string txtDelete {
            get {
                return ResourceManager.GetString("txtDelete", resourceCulture);
            }
        }
        
        public static string txtDeleteCardToolTip {
            get {
                return ResourceManager.GetString("txtDeleteCardToolTip", resourceCulture);
            }
        }
        
        public static string txtDeleteFinger {
            get {
                return ResourceManager.GetString("txtDeleteFinger", resourceCulture);
            }
        }
        
        public static string txtDeleteToolTip {
            get {
                return ResourceManager.GetString("txtDeleteToolTip", resourceCulture);
            }
        }
        
        public static string txtDeleteUser {
            get {
                return ResourceManager.GetString("txtDeleteUser", resourceCulture);
            }
        }
        
        public static string txtDockToolTip {
            get {
                return ResourceManager.GetString("txtDockToolTip", resourceCulture);
            }
        }
        
        public static string txtDocumentToolTip {
            get {
                return ResourceManager.GetString("txtDocumentToolTip", resourceCulture);
            }
        }
        
        public static string txtDownloadProgress {
            get {
                return ResourceManager.GetString("txtDownloadProgress", resourceCulture);
            }
        }
        
        public static string txtDuplicateShortcut {
            get {
                return ResourceManager.GetString("txtDuplicateShortcut", resourceCulture);
            }
        }
        
        public static string txtEdit {
            get {
                return ResourceManager.GetString("txtEdit", resourceCulture);
            }
        }
        
        public static string txtEditDetails {
            get {
                return ResourceManager.GetString("txtEditDetails", resourceCulture);
            }
        }
        
        public static string txtEmail {
            get {
                return ResourceManager.GetString("txtEmail", resourceCulture);
            }
        }
        
        public static string txtEmailError {
            get {
                return ResourceManager.GetString("txtEmailError", resourceCulture);
            }
        }
        
        public static string txtEmptyPassword {
            get {
                return ResourceManager.GetString("txtEmptyPassword", resourceCulture);
            }
        }
        
        public static string txtEnablePBA {
            get {
                return ResourceManager.GetString("txtEnablePBA", resourceCulture);
            }
        }
        
        public static string txtEnableWLO {
            get {
                return ResourceManager.GetString("txtEnableWLO", resourceCulture);
            }
        }
        
        public static string txtEnaleVIPProtection {
            get {
                return ResourceManager.GetString("txtEnaleVIPProtection", resourceCulture);
            }
        }
        
        public static string txtEnrollFingerProblem {
            get {
                return ResourceManager.GetString("txtEnrollFingerProblem", resourceCulture);
            }
        }
        
        public static string txtEnrollFingerProblemDuplicate {
            get {
                return ResourceManager.GetString("txtEnrollFingerProblemDuplicate", resourceCulture);
            }
        }
        
        public static string txtEnrollFingerProblemDuplicateAgain {
            get {
                return ResourceManager.GetString("txtEnrollFingerProblemDuplicateAgain", resourceCulture);
            }
        }
        
        public static string txtEnrollHelp {
            get {
                return ResourceManager.GetString("txtEnrollHelp", resourceCulture);
            }
        }
        
        public static string txtEnrollProblem {
            get {
                return ResourceManager.GetString("txtEnrollProblem", resourceCulture);
            }
        }
        
        public static string txtEnrollSuccess {
            get {
                return ResourceManager.GetString("txtEnrollSuccess", resourceCulture);
            }
        }
        
        public static string txtEnterPassPhraseTooltip {
            get {
                return ResourceManager.GetString("txtEnterPassPhraseTooltip", resourceCulture);
            }
        }
        
        public static string txtEnterProductKey {
            get {
                return ResourceManager.GetString("txtEnterProductKey", resourceCulture);
            }
        }
        
        public static string txtErrorBiometricNotAllowed {
            get {
                return ResourceManager.GetString("txtErrorBiometricNotAllowed", resourceCulture);
            }
        }
        
        public static string txtErrorExistingPassword {
            get {
                return ResourceManager.GetString("txtErrorExistingPassword", resourceCulture);
            }
        }
        
        public static string txtErrorPasswordMismatch {
            get {
                return ResourceManager.GetString("txtErrorPasswordMismatch", resourceCulture);
            }
        }
        
        public static string txtErrorSwipeDefault {
            get {
                return ResourceManager.GetString("txtErrorSwipeDefault", resourceCulture);
            }
        }
        
        public static string txtErrorSwipeFarLeft {
            get {
                return ResourceManager.GetString("txtErrorSwipeFarLeft", resourceCulture);
            }
        }
        
        public static string txtErrorSwipeFarRight {
            get {
                return ResourceManager.GetString("txtErrorSwipeFarRight", resourceCulture);
            }
        }
        
        public static string txtErrorSwipeTooFast {
            get {
                return ResourceManager.GetString("txtErrorSwipeTooFast", resourceCulture);
            }
        }
        
        public static string txtErrorSwipeTooHigh {
            get {
                return ResourceManager.GetString("txtErrorSwipeTooHigh", resourceCulture);
            }
        }
        
        public static string txtErrorSwipeTooLow {
            get {
                return ResourceManager.GetString("txtErrorSwipeTooLow", resourceCulture);
            }
        }
        
        public static string txtErrorSwipeTooShort {
            get {
                return ResourceManager.GetString("txtErrorSwipeTooShort", resourceCulture);
            }
        }
        
        public static string txtErrorSwipeTooSlow {
            get {
                return ResourceManager.GetString("txtErrorSwipeTooSlow", resourceCulture);
            }
        }
        
        public static string txtErrorTextInCreatePassPhrase {
            get {
                return ResourceManager.GetString("txtErrorTextInCreatePassPhrase", resourceCulture);
            }
        }
        
        public static string txtErrorTextInEnterPassPhrase {
            get {
                return ResourceManager.GetString("txtErrorTextInEnterPassPhrase", resourceCulture);
            }
        }
        
        public static string txtEvaluationWillExpire {
            get {
                return ResourceManager.GetString("txtEvaluationWillExpire", resourceCulture);
            }
        }
        
        public static string txtExportError {
            get {
                return ResourceManager.GetString("txtExportError", resourceCulture);
            }
        }
        
        public static string txtExportFilter {
            get {
                return ResourceManager.GetString("txtExportFilter", resourceCulture);
            }
        }
        
        public static string txtExportSuccess {
            get {
                return ResourceManager.GetString("txtExportSuccess", resourceCulture);
            }
        }
        
        public static string txtExportSuccessWarning {
            get {
                return ResourceManager.GetString("txtExportSuccessWarning", resourceCulture);
            }
        }
        
        public static string txtExportTitle {
            get {
                return ResourceManager.GetString("txtExportTitle", resourceCulture);
            }
        }
        
        public static string txtExportTooltip {
            get {
                return ResourceManager.GetString("txtExportTooltip", resourceCulture);
            }
        }
        
        public static string txtFilterToolTip {
            get {
                return ResourceManager.GetString("txtFilterToolTip", resourceCulture);
            }
        }
        
        public static string txtFingerTooltip1 {
            get {
                return ResourceManager.GetString("txtFingerTooltip1", resourceCulture);
            }
        }
        
        public static string txtFingerTooltip2 {
            get {
                return ResourceManager.GetString("txtFingerTooltip2", resourceCulture);
            }
        }
        
        public static string txtFingerTooltip3 {
            get {
                return ResourceManager.GetString("txtFingerTooltip3", resourceCulture);
            }
        }
        
        public static string txtFingerTooltip4 {
            get {
                return ResourceManager.GetString("txtFingerTooltip4", resourceCulture);
            }
        }
        
        public static string txtFirstName {
            get {
                return ResourceManager.GetString("txtFirstName", resourceCulture);
            }
        }
        
        public static string txtFullFlash {
            get {
                return ResourceManager.GetString("txtFullFlash", resourceCulture);
            }
        }
        
        public static string txtFullName {
            get {
                return ResourceManager.GetString("txtFullName", resourceCulture);
            }
        }
        
        public static string txtGetCode {
            get {
                return ResourceManager.GetString("txtGetCode", resourceCulture);
            }
        }
        
        public static string txtGoodSwipe {
            get {
                return ResourceManager.GetString("txtGoodSwipe", resourceCulture);
            }
        }
        
        public static string txtGridToolTip {
            get {
                return ResourceManager.GetString("txtGridToolTip", resourceCulture);
            }
        }
        
        public static string txtHaveYouFoundYourSensor {
            get {
                return ResourceManager.GetString("txtHaveYouFoundYourSensor", resourceCulture);
            }
        }
        
        public static string txtHide {
            get {
                return ResourceManager.GetString("txtHide", resourceCulture);
            }
        }
        
        public static string txtHidePassword {
            get {
                return ResourceManager.GetString("txtHidePassword", resourceCulture);
            }
        }
        
        public static string txtHintInCreatePassPhrase {
            get {
                return ResourceManager.GetString("txtHintInCreatePassPhrase", resourceCulture);
            }
        }
        
        public static string txtHotFingerTip {
            get {
                return ResourceManager.GetString("txtHotFingerTip", resourceCulture);
            }
        }
        
        public static string txtHowToAdd {
            get {
                return ResourceManager.GetString("txtHowToAdd", resourceCulture);
            }
        }
        
        public static string txtHowToEnroll {
            get {
                return ResourceManager.GetString("txtHowToEnroll", resourceCulture);
            }
        }
        
        public static string txtHowToLaunch {
            get {
                return ResourceManager.GetString("txtHowToLaunch", resourceCulture);
            }
        }
        
        public static string txtImageFilter {
            get {
                return ResourceManager.GetString("txtImageFilter", resourceCulture);
            }
        }
        
        public static string txtImportCRCCheckError {
            get {
                return ResourceManager.GetString("txtImportCRCCheckError", resourceCulture);
            }
        }
        
        public static string txtImportError {
            get {
                return ResourceManager.GetString("txtImportError", resourceCulture);
            }
        }
        
        public static string txtImportHint {
            get {
                return ResourceManager.GetString("txtImportHint", resourceCulture);
            }
        }
        
        public static string txtImportInvalidPassPhraseError {
            get {
                return ResourceManager.GetString("txtImportInvalidPassPhraseError", resourceCulture);
            }
        }
        
        public static string txtImportSuccess {
            get {
                return ResourceManager.GetString("txtImportSuccess", resourceCulture);
            }
        }
        
        public static string txtImportSuccessWarning {
            get {
                return ResourceManager.GetString("txtImportSuccessWarning", resourceCulture);
            }
        }
        
        public static string txtImportTitle {
            get {
                return ResourceManager.GetString("txtImportTitle", resourceCulture);
            }
        }
        
        public static string txtImportTooltip {
            get {
                return ResourceManager.GetString("txtImportTooltip", resourceCulture);
            }
        }
        
        public static string txtInstall {
            get {
                return ResourceManager.GetString("txtInstall", resourceCulture);
            }
        }
        
        public static string txtInstallUpdate {
            get {
                return ResourceManager.GetString("txtInstallUpdate", resourceCulture);
            }
        }
        
        public static string txtInvalidProductKey {
            get {
                return ResourceManager.GetString("txtInvalidProductKey", resourceCulture);
            }
        }
        
        public static string txtInvalidWebFormat {
            get {
                return ResourceManager.GetString("txtInvalidWebFormat", resourceCulture);
            }
        }
        
        public static string txtLastName {
            get {
                return ResourceManager.GetString("txtLastName", resourceCulture);
            }
        }
        
        public static string txtLaunch {
            get {
                return ResourceManager.GetString("txtLaunch", resourceCulture);
            }
        }
        
        public static string txtLaunchText {
            get {
                return ResourceManager.GetString("txtLaunchText", resourceCulture);
            }
        }
        
        public static string txtLeftIndexFinger {
            get {
                return ResourceManager.GetString("txtLeftIndexFinger", resourceCulture);
            }
        }
        
        public static string txtLeftIndexHotFinger {
            get {
                return ResourceManager.GetString("txtLeftIndexHotFinger", resourceCulture);
            }
        }
        
        public static string txtLeftMiddleFinger {
            get {
                return ResourceManager.GetString("txtLeftMiddleFinger", resourceCulture);
            }
        }
        
        public static string txtLeftMiddleHotFinger {
            get {
                return ResourceManager.GetString("txtLeftMiddleHotFinger", resourceCulture);
            }
        }
        
        public static string txtLeftPinkyFinger {
            get {
                return ResourceManager.GetString("txtLeftPinkyFinger", resourceCulture);
            }
        }
        
        public static string txtLeftPinkyHotFinger {
            get {
                return ResourceManager.GetString("txtLeftPinkyHotFinger", resourceCulture);
            }
        }
        
        public static string txtLeftRingFinger {
            get {
                return ResourceManager.GetString("txtLeftRingFinger", resourceCulture);
            }
        }
        
        public static string txtLeftRingHotFinger {
            get {
                return ResourceManager.GetString("txtLeftRingHotFinger", resourceCulture);
            }
        }
        
        public static string txtLeftThumb {
            get {
                return ResourceManager.GetString("txtLeftThumb", resourceCulture);
            }
        }
        
        public static string txtLeftThumbHotFinger {
            get {
                return ResourceManager.GetString("txtLeftThumbHotFinger", resourceCulture);
            }
        }
        
        public static string txtLicensedForIndividual {
            get {
                return ResourceManager.GetString("txtLicensedForIndividual", resourceCulture);
            }
        }
        
        public static string txtLicensedTo {
            get {
                return ResourceManager.GetString("txtLicensedTo", resourceCulture);
            }
        }
        
        public static string txtLoadingStore {
            get {
                return ResourceManager.GetString("txtLoadingStore", resourceCulture);
            }
        }
        
        public static string txtLocation {
            get {
                return ResourceManager.GetString("txtLocation", resourceCulture);
            }
        }
        
        public static string txtLock {
            get {
                return ResourceManager.GetString("txtLock", resourceCulture);
            }
        }
        
        public static string txtLogoff {
            get {
                return ResourceManager.GetString("txtLogoff", resourceCulture);
            }
        }
        
        public static string txtMaximize {
            get {
                return ResourceManager.GetString("txtMaximize", resourceCulture);
            }
        }
        
        public static string txtMinimize {
            get {
                return ResourceManager.GetString("txtMinimize", resourceCulture);
            }
        }
        
        public static string txtMisyncTip {
            get {
                return ResourceManager.GetString("txtMisyncTip", resourceCulture);
            }
        }
        
        public static string txtMobilePhone {
            get {
                return ResourceManager.GetString("txtMobilePhone", resourceCulture);
            }
        }
        
        public static string txtMoreHelp {
            get {
                return ResourceManager.GetString("txtMoreHelp", resourceCulture);
            }
        }
        
        public static string txtMultiSensorNotSupported {
            get {
                return ResourceManager.GetString("txtMultiSensorNotSupported", resourceCulture);
            }
        }
        
        public static string txtMyDocuments {
            get {
                return ResourceManager.GetString("txtMyDocuments", resourceCulture);
            }
        }
        
        public static string txtMyMusic {
            get {
                return ResourceManager.GetString("txtMyMusic", resourceCulture);
            }
        }
        
        public static string txtMyPictures {
            get {
                return ResourceManager.GetString("txtMyPictures", resourceCulture);
            }
        }
        
        public static string txtMyVideos {
            get {
                return ResourceManager.GetString("txtMyVideos", resourceCulture);
            }
        }
        
        public static string txtName {
            get {
                return ResourceManager.GetString("txtName", resourceCulture);
            }
        }
        
        public static string txtNext {
            get {
                return ResourceManager.GetString("txtNext", resourceCulture);
            }
        }
        
        public static string txtNickname {
            get {
                return ResourceManager.GetString("txtNickname", resourceCulture);
            }
        }
        
        public static string txtNo {
            get {
                return ResourceManager.GetString("txtNo", resourceCulture);
            }
        }
        
        public static string txtNoMatch {
            get {
                return ResourceManager.GetString("txtNoMatch", resourceCulture);
            }
        }
        
        public static string txtNotAllowEnroll {
            get {
                return ResourceManager.GetString("txtNotAllowEnroll", resourceCulture);
            }
        }
        
        public static string txtNotAllowGuestAndAdminEnroll {
            get {
                return ResourceManager.GetString("txtNotAllowGuestAndAdminEnroll", resourceCulture);
            }
        }
        
        public static string txtNotAllowGuestAndAdminEnrollForPE {
            get {
                return ResourceManager.GetString("txtNotAllowGuestAndAdminEnrollForPE", resourceCulture);
            }
        }
        
        public static string txtNotApplicable {
            get {
                return ResourceManager.GetString("txtNotApplicable", resourceCulture);
            }
        }
        
        public static string txtNoThanks {
            get {
                return ResourceManager.GetString("txtNoThanks", resourceCulture);
            }
        }
        
        public static string txtNotRequireAuthenticationLogin {
            get {
                return ResourceManager.GetString("txtNotRequireAuthenticationLogin", resourceCulture);
            }
        }
        
        public static string txtNoUpdates {
            get {
                return ResourceManager.GetString("txtNoUpdates", resourceCulture);
            }
        }
        
        public static string txtOK {
            get {
                return ResourceManager.GetString("txtOK", resourceCulture);
            }
        }
        
        public static string txtOpenBrowserError {
            get {
                return ResourceManager.GetString("txtOpenBrowserError", resourceCulture);
            }
        }
        
        public static string txtOpenSSLProject {
            get {
                return ResourceManager.GetString("txtOpenSSLProject", resourceCulture);
            }
        }
        
        public static string txtOptional {
            get {
                return ResourceManager.GetString("txtOptional", resourceCulture);
            }
        }
        
        public static string txtOTPHint1 {
            get {
                return ResourceManager.GetString("txtOTPHint1", resourceCulture);
            }
        }
        
        public static string txtOTPHint2 {
            get {
                return ResourceManager.GetString("txtOTPHint2", resourceCulture);
            }
        }
        
        public static string txtOTPHint3 {
            get {
                return ResourceManager.GetString("txtOTPHint3", resourceCulture);
            }
        }
        
        public static string txtOverWriteprofile {
            get {
                return ResourceManager.GetString("txtOverWriteprofile", resourceCulture);
            }
        }
        
        public static string txtOverWriteWebsite {
            get {
                return ResourceManager.GetString("txtOverWriteWebsite", resourceCulture);
            }
        }
        
        public static string txtPageLeftToolTip {
            get {
                return ResourceManager.GetString("txtPageLeftToolTip", resourceCulture);
            }
        }
        
        public static string txtPageRightToolTip {
            get {
                return ResourceManager.GetString("txtPageRightToolTip", resourceCulture);
            }
        }
        
        public static string txtPassPhraseToolTip {
            get {
                return ResourceManager.GetString("txtPassPhraseToolTip", resourceCulture);
            }
        }
        
        public static string txtPassword {
            get {
                return ResourceManager.GetString("txtPassword", resourceCulture);
            }
        }
        
        public static string txtPasswordCreate {
            get {
                return ResourceManager.GetString("txtPasswordCreate", resourceCulture);
            }
        }
        
        public static string txtPasswordHintText {
            get {
                return ResourceManager.GetString("txtPasswordHintText", resourceCulture);
            }
        }
        
        public static string txtPasswordProvide {
            get {
                return ResourceManager.GetString("txtPasswordProvide", resourceCulture);
            }
        }
        
        public static string txtPasswordTitle {
            get {
                return ResourceManager.GetString("txtPasswordTitle", resourceCulture);
            }
        }
        
        public static string txtPasswordTooltip {
            get {
                return ResourceManager.GetString("txtPasswordTooltip", resourceCulture);
            }
        }
        
        public static string txtPersonalization {
            get {
                return ResourceManager.GetString("txtPersonalization", resourceCulture);
            }
        }
        
        public static string txtPleaseRemoveShortcutFromFinger {
            get {
                return ResourceManager.GetString("txtPleaseRemoveShortcutFromFinger", resourceCulture);
            }
        }
        
        public static string txtPlusApplicationToolTip {
            get {
                return ResourceManager.GetString("txtPlusApplicationToolTip", resourceCulture);
            }
        }
        
        public static string txtPlusToolTip {
            get {
                return ResourceManager.GetString("txtPlusToolTip", resourceCulture);
            }
        }
        
        public static string txtPrint {
            get {
                return ResourceManager.GetString("txtPrint", resourceCulture);
            }
        }
        
        public static string txtPrintAll {
            get {
                return ResourceManager.GetString("txtPrintAll", resourceCulture);
            }
        }
        
        public static string txtPrintToolTip {
            get {
                return ResourceManager.GetString("txtPrintToolTip", resourceCulture);
            }
        }
        
        public static string txtPrivacyPolicyText {
            get {
                return ResourceManager.GetString("txtPrivacyPolicyText", resourceCulture);
            }
        }
        
        public static string txtProcessing {
            get {
                return ResourceManager.GetString("txtProcessing", resourceCulture);
            }
        }
        
        public static string txtProductKey {
            get {
                return ResourceManager.GetString("txtProductKey", resourceCulture);
            }
        }
        
        public static string txtPurchase {
            get {
                return ResourceManager.GetString("txtPurchase", resourceCulture);
            }
        }
        
        public static string txtPurchaseAndActivate {
            get {
                return ResourceManager.GetString("txtPurchaseAndActivate", resourceCulture);
            }
        }
        
        public static string txtQuestionToolTip {
            get {
                return ResourceManager.GetString("txtQuestionToolTip", resourceCulture);
            }
        }
        
        public static string txtQuickLaunchEnabled {
            get {
                return ResourceManager.GetString("txtQuickLaunchEnabled", resourceCulture);
            }
        }
        
        public static string txtQuickLaunchEnabledEnroll {
            get {
                return ResourceManager.GetString("txtQuickLaunchEnabledEnroll", resourceCulture);
            }
        }
        
        public static string txtQuickLaunchHint {
            get {
                return ResourceManager.GetString("txtQuickLaunchHint", resourceCulture);
            }
        }
        
        public static string txtRegister {
            get {
                return ResourceManager.GetString("txtRegister", resourceCulture);
            }
        }
        
        public static string txtRegisterHintMsg {
            get {
                return ResourceManager.GetString("txtRegisterHintMsg", resourceCulture);
            }
        }
        
        public static string txtRegisterLaterText {
            get {
                return ResourceManager.GetString("txtRegisterLaterText", resourceCulture);
            }
        }
        
        public static string txtRegisterMsg1 {
            get {
                return ResourceManager.GetString("txtRegisterMsg1", resourceCulture);
            }
        }
        
        public static string txtRegisterNowText {
            get {
                return ResourceManager.GetString("txtRegisterNowText", resourceCulture);
            }
        }
        
        public static string txtRegisterSoftware {
            get {
                return ResourceManager.GetString("txtRegisterSoftware", resourceCulture);
            }
        }
        
        public static string txtRegistrationFailed {
            get {
                return ResourceManager.GetString("txtRegistrationFailed", resourceCulture);
            }
        }
        
        public static string txtRemoveAllLink {
            get {
                return ResourceManager.GetString("txtRemoveAllLink", resourceCulture);
            }
        }
        
        public static string txtRemoveLink {
            get {
                return ResourceManager.GetString("txtRemoveLink", resourceCulture);
            }
        }
        
        public static string txtReplaceExistingProfile {
            get {
                return ResourceManager.GetString("txtReplaceExistingProfile", resourceCulture);
            }
        }
        
        public static string txtReplaceExistingWebsites {
            get {
                return ResourceManager.GetString("txtReplaceExistingWebsites", resourceCulture);
            }
        }
        
        public static string txtReplaceExistingWebsitesEx {
            get {
                return ResourceManager.GetString("txtReplaceExistingWebsitesEx", resourceCulture);
            }
        }
        
        public static string txtRestart {
            get {
                return ResourceManager.GetString("txtRestart", resourceCulture);
            }
        }
        
        public static string txtRestoreDown {
            get {
                return ResourceManager.GetString("txtRestoreDown", resourceCulture);
            }
        }
        
        public static string txtRestoreIconsConfirm {
            get {
                return ResourceManager.GetString("txtRestoreIconsConfirm", resourceCulture);
            }
        }
        
        public static string txtReturn {
            get {
                return ResourceManager.GetString("txtReturn", resourceCulture);
            }
        }
        
        public static string txtRevealPassword {
            get {
                return ResourceManager.GetString("txtRevealPassword", resourceCulture);
            }
        }
        
        public static string txtRightIndexFinger {
            get {
                return ResourceManager.GetString("txtRightIndexFinger", resourceCulture);
            }
        }
        
        public static string txtRightIndexHotFinger {
            get {
                return ResourceManager.GetString("txtRightIndexHotFinger", resourceCulture);
            }
        }
        
        public static string txtRightMiddleFinger {
            get {
                return ResourceManager.GetString("txtRightMiddleFinger", resourceCulture);
            }
        }
        
        public static string txtRightMiddleHotFinger {
            get {
                return ResourceManager.GetString("txtRightMiddleHotFinger", resourceCulture);
            }
        }
        
        public static string txtRightPinkyFinger {
            get {
                return ResourceManager.GetString("txtRightPinkyFinger", resourceCulture);
            }
        }
        
        public static string txtRightPinkyHotFinger {
            get {
                return ResourceManager.GetString("txtRightPinkyHotFinger", resourceCulture);
            }
        }
        
        public static string txtRightRingFinger {
            get {
                return ResourceManager.GetString("txtRightRingFinger", resourceCulture);
            }
        }
        
        public static string txtRightRingHotFinger {
            get {
                return ResourceManager.GetString("txtRightRingHotFinger", resourceCulture);
            }
        }
        
        public static string txtRightThumb {
            get {
                return ResourceManager.GetString("txtRightThumb", resourceCulture);
            }
        }
        
        public static string txtRightThumbHotFinger {
            get {
                return ResourceManager.GetString("txtRightThumbHotFinger", resourceCulture);
            }
        }
        
        public static string txtSave {
            get {
                return ResourceManager.GetString("txtSave", resourceCulture);
            }
        }
        
        public static string txtScrollLeftToolTip {
            get {
                return ResourceManager.GetString("txtScrollLeftToolTip", resourceCulture);
            }
        }
        
        public static string txtScrollRightToolTip {
            get {
                return ResourceManager.GetString("txtScrollRightToolTip", resourceCulture);
            }
        }
        
        public static string txtScrollToPage {
            get {
                return ResourceManager.GetString("txtScrollToPage", resourceCulture);
            }
        }
        
        public static string txtSearch {
            get {
                return ResourceManager.GetString("txtSearch", resourceCulture);
            }
        }
        
        public static string txtSearchTooltip {
            get {
                return ResourceManager.GetString("txtSearchTooltip", resourceCulture);
            }
        }
        
        public static string txtSecureWithSensor {
            get {
                return ResourceManager.GetString("txtSecureWithSensor", resourceCulture);
            }
        }
        
        public static string txtSeeHelp {
            get {
                return ResourceManager.GetString("txtSeeHelp", resourceCulture);
            }
        }
        
        public static string txtSelectAFinger {
            get {
                return ResourceManager.GetString("txtSelectAFinger", resourceCulture);
            }
        }
        
        public static string txtSelectIcon {
            get {
                return ResourceManager.GetString("txtSelectIcon", resourceCulture);
            }
        }
        
        public static string txtSelectOrContinue {
            get {
                return ResourceManager.GetString("txtSelectOrContinue", resourceCulture);
            }
        }
        
        public static string txtSelectTheme {
            get {
                return ResourceManager.GetString("txtSelectTheme", resourceCulture);
            }
        }
        
        public static string txtSelectUpdate {
            get {
                return ResourceManager.GetString("txtSelectUpdate", resourceCulture);
            }
        }
        
        public static string txtSensorError {
            get {
                return ResourceManager.GetString("txtSensorError", resourceCulture);
            }
        }
        
        public static string txtSetDefaultBrowserWarning {
            get {
                return ResourceManager.GetString("txtSetDefaultBrowserWarning", resourceCulture);
            }
        }
        
        public static string txtSettingEnableKeepSafe {
            get {
                return ResourceManager.GetString("txtSettingEnableKeepSafe", resourceCulture);
            }
        }
        
        public static string txtSettingFUS {
            get {
                return ResourceManager.GetString("txtSettingFUS", resourceCulture);
            }
        }
        
        public static string txtSettingIdentityExport {
            get {
                return ResourceManager.GetString("txtSettingIdentityExport", resourceCulture);
            }
        }
        
        public static string txtSettingIdentityImport {
            get {
                return ResourceManager.GetString("txtSettingIdentityImport", resourceCulture);
            }
        }
        
        public static string txtSettingLEDs {
            get {
                return ResourceManager.GetString("txtSettingLEDs", resourceCulture);
            }
        }
        
        public static string txtSettingRestoreIcons {
            get {
                return ResourceManager.GetString("txtSettingRestoreIcons", resourceCulture);
            }
        }
        
        public static string txtSettingsQL {
            get {
                return ResourceManager.GetString("txtSettingsQL", resourceCulture);
            }
        }
        
        public static string txtSettingsToolTip {
            get {
                return ResourceManager.GetString("txtSettingsToolTip", resourceCulture);
            }
        }
        
        public static string txtSettingWSLO {
            get {
                return ResourceManager.GetString("txtSettingWSLO", resourceCulture);
            }
        }
        
        public static string txtShortcutDisable {
            get {
                return ResourceManager.GetString("txtShortcutDisable", resourceCulture);
            }
        }
        
        public static string txtShutdown {
            get {
                return ResourceManager.GetString("txtShutdown", resourceCulture);
            }
        }
        
        public static string txtSkip {
            get {
                return ResourceManager.GetString("txtSkip", resourceCulture);
            }
        }
        
        public static string txtSkypeID {
            get {
                return ResourceManager.GetString("txtSkypeID", resourceCulture);
            }
        }
        
        public static string txtSlideTheSameFinger {
            get {
                return ResourceManager.GetString("txtSlideTheSameFinger", resourceCulture);
            }
        }
        
        public static string txtSlideTheSelectedFinger {
            get {
                return ResourceManager.GetString("txtSlideTheSelectedFinger", resourceCulture);
            }
        }
        
        public static string txtSoftwareUpdates {
            get {
                return ResourceManager.GetString("txtSoftwareUpdates", resourceCulture);
            }
        }
        
        public static string txtSoftwareUpdatesHint {
            get {
                return ResourceManager.GetString("txtSoftwareUpdatesHint", resourceCulture);
            }
        }
        
        public static string txtStore {
            get {
                return ResourceManager.GetString("txtStore", resourceCulture);
            }
        }
        
        public static string txtStoreTitle {
            get {
                return ResourceManager.GetString("txtStoreTitle", resourceCulture);
            }
        }
        
        public static string txtSwipeHint {
            get {
                return ResourceManager.GetString("txtSwipeHint", resourceCulture);
            }
        }
        
        public static string txtTest {
            get {
                return ResourceManager.GetString("txtTest", resourceCulture);
            }
        }
        
        public static string txtThreeBadSwipesVideo {
            get {
                return ResourceManager.GetString("txtThreeBadSwipesVideo", resourceCulture);
            }
        }
        
        public static string txtToolTipFUS {
            get {
                return ResourceManager.GetString("txtToolTipFUS", resourceCulture);
            }
        }
        
        public static string txtToolTipKeepSafe {
            get {
                return ResourceManager.GetString("txtToolTipKeepSafe", resourceCulture);
            }
        }
        
        public static string txtToolTipLED {
            get {
                return ResourceManager.GetString("txtToolTipLED", resourceCulture);
            }
        }
        
        public static string txtToolTipQL {
            get {
                return ResourceManager.GetString("txtToolTipQL", resourceCulture);
            }
        }
        
        public static string txtToolTipRestore {
            get {
                return ResourceManager.GetString("txtToolTipRestore", resourceCulture);
            }
        }
        
        public static string txtToolTipWLO {
            get {
                return ResourceManager.GetString("txtToolTipWLO", resourceCulture);
            }
        }
        
        public static string txtTrialExpired {
            get {
                return ResourceManager.GetString("txtTrialExpired", resourceCulture);
            }
        }
        
        public static string txtSyraRiaAPIInitializationFailed {
            get {
                return ResourceManager.GetString("txtSyraRiaAPIInitializationFailed", resourceCulture);
            }
        }
        
        public static string txtTypeAPassPhrase {
            get {
                return ResourceManager.GetString("txtTypeAPassPhrase", resourceCulture);
            }
        }
        
        public static string txtTypeName {
            get {
                return ResourceManager.GetString("txtTypeName", resourceCulture);
            }
        }
        
        public static string txtTypePassPhrase {
            get {
                return ResourceManager.GetString("txtTypePassPhrase", resourceCulture);
            }
        }
        
        public static string txtTypePassword {
            get {
                return ResourceManager.GetString("txtTypePassword", resourceCulture);
            }
        }
        
        public static string txtTypePasteURL {
            get {
                return ResourceManager.GetString("txtTypePasteURL", resourceCulture);
            }
        }
        
        public static string txtUpdateChecking {
            get {
                return ResourceManager.GetString("txtUpdateChecking", resourceCulture);
            }
        }
        
        public static string txtUpdateFailedConnect {
            get {
                return ResourceManager.GetString("txtUpdateFailedConnect", resourceCulture);
            }
        }
        
        public static string txtUpdateFailedDeleteFile {
            get {
                return ResourceManager.GetString("txtUpdateFailedDeleteFile", resourceCulture);
            }
        }
        
        public static string txtUpdateFailedDiskSpace {
            get {
                return ResourceManager.GetString("txtUpdateFailedDiskSpace", resourceCulture);
            }
        }
        
        public static string txtUpdateFailedDownload {
            get {
                return ResourceManager.GetString("txtUpdateFailedDownload", resourceCulture);
            }
        }
        
        public static string txtUpdateFailedFile {
            get {
                return ResourceManager.GetString("txtUpdateFailedFile", resourceCulture);
            }
        }
        
        public static string txtUpdateFailedFileCorrupt {
            get {
                return ResourceManager.GetString("txtUpdateFailedFileCorrupt", resourceCulture);
            }
        }
        
        public static string txtUpdateFailedGeneric {
            get {
                return ResourceManager.GetString("txtUpdateFailedGeneric", resourceCulture);
            }
        }
        
        public static string txtUpdateFailedRunFile {
            get {
                return ResourceManager.GetString("txtUpdateFailedRunFile", resourceCulture);
            }
        }
        
        public static string txtUpdateFailedWriteFile {
            get {
                return ResourceManager.GetString("txtUpdateFailedWriteFile", resourceCulture);
            }
        }
        
        public static string txtUpdateIcon {
            get {
                return ResourceManager.GetString("txtUpdateIcon", resourceCulture);
            }
        }
        
        public static string txtUpdateProfile {
            get {
                return ResourceManager.GetString("txtUpdateProfile", resourceCulture);
            }
        }
        
        public static string txtUpdateProgressText {
            get {
                return ResourceManager.GetString("txtUpdateProgressText", resourceCulture);
            }
        }
        
        public static string txtUpdates {
            get {
                return ResourceManager.GetString("txtUpdates", resourceCulture);
            }
        }
        
        public static string txtUpdatesInstalledSuccessfully {
            get {
                return ResourceManager.GetString("txtUpdatesInstalledSuccessfully", resourceCulture);
            }
        }
        
        public static string txtUserDetailsTitle {
            get {
                return ResourceManager.GetString("txtUserDetailsTitle", resourceCulture);
            }
        }
        
        public static string txtUsername {
            get {
                return ResourceManager.GetString("txtUsername", resourceCulture);
            }
        }
        
        public static string txtUserNameError {
            get {
                return ResourceManager.GetString("txtUserNameError", resourceCulture);
            }
        }
        
        public static string txtVerifyPassword {
            get {
                return ResourceManager.GetString("txtVerifyPassword", resourceCulture);
            }
        }
        
        public static string txtVersion {
            get {
                return ResourceManager.GetString("txtVersion", resourceCulture);
            }
        }
        
        public static string txtVIP {
            get {
                return ResourceManager.GetString("txtVIP", resourceCulture);
            }
        }
        
        public static string txtVIPLearnMore {
            get {
                return ResourceManager.GetString("txtVIPLearnMore", resourceCulture);
            }
        }
        
        public static string txtVIPLink {
            get {
                return ResourceManager.GetString("txtVIPLink", resourceCulture);
            }
        }
        
        public static string txtWarning {
            get {
                return ResourceManager.GetString("txtWarning", resourceCulture);
            }
        }
        
        public static string txtWarningMsg0 {
            get {
                return ResourceManager.GetString("txtWarningMsg0", resourceCulture);
            }
        }
        
        public static string txtWarningMsg1 {
            get {
                return ResourceManager.GetString("txtWarningMsg1", resourceCulture);
            }
        }
        
        public static string txtWarningMsg2 {
            get {
                return ResourceManager.GetString("txtWarningMsg2", resourceCulture);
            }
        }
        
        public static string txtWarningMsg3 {
            get {
                return ResourceManager.GetString("txtWarningMsg3", resourceCulture);
            }
        }
        
        public static string txtWebNameError {
            get {
                return ResourceManager.GetString("txtWebNameError", resourceCulture);
            }
        }
        
        public static string txtWebsite {
            get {
                return ResourceManager.GetString("txtWebsite", resourceCulture);
            }
        }
        
        public static string txtYes {
            get {
                return ResourceManager.GetString("txtYes", resourceCulture);
            }
        }
    }
}
