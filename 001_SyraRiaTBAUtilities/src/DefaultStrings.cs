/*
 * Holds a fixed table of English interface text keyed by integer ids. The text covers fingerprint
 * enrollment and swipe feedback, password display, file locking, identity import and export,
 * launch panels, LED settings, trial status and software updates. Creating a DefaultStrings builds
 * the table as a public array of StringPair entries. Each entry is made by the two-argument
 * constructor, which copies an id and a text into public fields. No lookup, sorting or validation
 * appears here, so finding a text by id means scanning stringPairs and comparing each stringId.
 * There is no other state and no required call order beyond creating an instance before reading
 * its field.
 */
using System;
using System.Windows.Automation;

namespace SyraRia.TBAUtilities
{
/// <summary>
/// Sealed, so the table cannot be extended by subclassing; its members are the stringPairs field
/// and the nested StringPair type. No constructor is declared, so the implicit parameterless one
/// runs the field initializer. That means the array and every StringPair in it are built anew for
/// each DefaultStrings instance. Two instances therefore hold separate arrays, and overwriting an
/// entry in one leaves the other as it was.
/// </summary>
public sealed class DefaultStrings
{
	/// <summary>
	/// Entries keep the order written here, which is not numeric: 465 comes first, 736 last, and
	/// 108 follows 105. Ids also skip values such as 607 and 623, so an id cannot serve as an index
	/// into the array. The field is public and not readonly, so callers can replace the array or
	/// overwrite single slots. Entries 105 and 439 embed newline escapes, and 610 embeds quotation
	/// marks. Some texts end mid-sentence, such as 432 ending in "for", and 711 ending in a space
	/// before 712 begins with "day(s)". Entries 708 and 717 share the text "Updates".
	/// </summary>
	public DefaultStrings.StringPair[] stringPairs = 
      new DefaultStrings.StringPair[] 
      {
		new DefaultStrings.StringPair(465, "Unlocking file"),
		new DefaultStrings.StringPair(223, "Following item(s) cannot be locked"),
		new DefaultStrings.StringPair(224, "Following item(s) cannot be unlocked"),
		new DefaultStrings.StringPair(428, "The selected file(s) cannot be unlocked because they have been moved or deleted. Press Ok to remove these files from the database"),
		new DefaultStrings.StringPair(506, "You are not authorized to view"),
		new DefaultStrings.StringPair(505, "You are not authorized to unlock"),
	    new DefaultStrings.StringPair(514, "You must open SyraRia and enroll to enable this feature."),
		new DefaultStrings.StringPair(476, "User is not authenticated"),
		new DefaultStrings.StringPair(663, "Following item(s) has been moved or deleted. The icon(s) will be deleted."),
		new DefaultStrings.StringPair(109, "You have disabled Fingerprint Logon."),
		new DefaultStrings.StringPair(105, "Machine is on workgroup. You can't login \n through domain account."),
		new DefaultStrings.StringPair(108, "Welcome"),
		new DefaultStrings.StringPair(104, "Help Information"),
		new DefaultStrings.StringPair(106, "Non-Administrator users must swipe their finger to log on."),
		new DefaultStrings.StringPair(107, "Warning!"),
		new DefaultStrings.StringPair(454, "SyraRia can help you remember your website log on information."),
		new DefaultStrings.StringPair(276, "Log on to your account and then swipe your finger to store this information. Next time you want to log on; simply swipe your finger!"),
		new DefaultStrings.StringPair(227, "Friendly name already exists"),
		new DefaultStrings.StringPair(280, "Logging on to…"),
		new DefaultStrings.StringPair(664, "Select QuickLaunch Account"),
		new DefaultStrings.StringPair(665, "You have more than one user account for this website. Select one as your QuickLaunch account."),
		new DefaultStrings.StringPair(689, "Select User Account"),
	    new DefaultStrings.StringPair(517, "Your account is locked out. Please contact your network administrator"),
               
		new DefaultStrings.StringPair(238, "I want to sign in using my Windows Password."),
		new DefaultStrings.StringPair(216, "Fingerprint is not enrolled."),
		new DefaultStrings.StringPair(547, "Good swipe, verifying your identity."),
		new DefaultStrings.StringPair(548, "Finger swipe was too fast. Try swiping with a speed of about 1 second."),
		new DefaultStrings.StringPair(416, "Swipe was too short. Please swipe again."),
		new DefaultStrings.StringPair(549, "Finger swipe was too slow. Try swiping with a speed of about 1 second."),
		new DefaultStrings.StringPair(550, "Finger swipe is too soft. Please swipe again."),
		new DefaultStrings.StringPair(374, "Sensor seems to be dirty. Please clean it."),
		new DefaultStrings.StringPair(551, "Finger swipe was too far right. Move your finger to the left, ensuring that it is aligned with the center of the reader."),
		new DefaultStrings.StringPair(552, "Finger swipe was too far left. Move your finger to the right, ensuring that it is aligned with the center of the reader."),
		

		// ChangePwd
		new DefaultStrings.StringPair(530, "Your password is modified, please use password to login!"),
	  	new DefaultStrings.StringPair(475, "User identity not verified."),
		new DefaultStrings.StringPair(408, "Swipe now to view your windows password."),
		new DefaultStrings.StringPair(321, "Press Hide Password to continue."),
		new DefaultStrings.StringPair(529, "Your password is modified, please contact your administrator!"),
		new DefaultStrings.StringPair(528, "Your password is"),
		new DefaultStrings.StringPair(492, "Warning: Your password will be displayed in clear text."),
		new DefaultStrings.StringPair(429, "The sensor is unplugged. Connect your sensor and try again."),
		new DefaultStrings.StringPair(399, "User identity not verified. Swipe finger again."),
		new DefaultStrings.StringPair(401, "Swipe finger to save your log on information."),
		new DefaultStrings.StringPair(400, "Swipe finger to reveal your password in plain text."),
		new DefaultStrings.StringPair(415, "Swipe was too fast. Please swipe again."),
		new DefaultStrings.StringPair(417, "Swipe was too slow. Please swipe again."),
		new DefaultStrings.StringPair(204, "Finger swipe was too far right."),
		new DefaultStrings.StringPair(203, "Finger swipe was too far left."),
		new DefaultStrings.StringPair(219, "Fingerprint sensor not found"),
		new DefaultStrings.StringPair(407, "Swipe now to verify your identity."),
		new DefaultStrings.StringPair(403, "Swipe is too soft. Please swipe again."),
		new DefaultStrings.StringPair(342, "Reveal Password"),
		new DefaultStrings.StringPair(236, "Hide Password"),
		new DefaultStrings.StringPair(430, "The sensor is used by another application."),
		new DefaultStrings.StringPair(431, "The SyraRia application is locked."),
		new DefaultStrings.StringPair(432, "The SyraRia application is locked. Application will remain locked for"),
		new DefaultStrings.StringPair(356, "seconds."),
		new DefaultStrings.StringPair(202, "Finger already enrolled. Please swipe again."),
		
		new DefaultStrings.StringPair(553, "Good swipe, verifying user's identity..."),
		new DefaultStrings.StringPair(554, "Please Try Again."),
		new DefaultStrings.StringPair(555, "Try swiping with a slower swipe speed."),
		new DefaultStrings.StringPair(556, "The Machine must be on domain to log in"),
		new DefaultStrings.StringPair(557, "Enter your new windows password"),
		new DefaultStrings.StringPair(558, "Password field is empty"),
		new DefaultStrings.StringPair(305, "Password"),
		
		new DefaultStrings.StringPair(313, "Please enter correct password."),
		
		new DefaultStrings.StringPair(301, "OK"),
		new DefaultStrings.StringPair(158, "Cancel"),
		new DefaultStrings.StringPair(606, "Swipe finger to print your password in plain text."),
		new DefaultStrings.StringPair(472, "User"),
		new DefaultStrings.StringPair(180, "Domain"),
		new DefaultStrings.StringPair(214, "FingerCount"),
		new DefaultStrings.StringPair(215, "FingerIndex"),
		new DefaultStrings.StringPair(199, "File Name"),
		new DefaultStrings.StringPair(200, "File Path"),
		new DefaultStrings.StringPair(226, "Friendly Name"),
		new DefaultStrings.StringPair(494, "website Name"),
		new DefaultStrings.StringPair(477, "User Name"),
		new DefaultStrings.StringPair(137, "Address"),
		new DefaultStrings.StringPair(240, "Identity could not be imported."),
		new DefaultStrings.StringPair(509, "You can not import another user's profile."),
		new DefaultStrings.StringPair(521, "Your identity has been successfully imported"),
		new DefaultStrings.StringPair(738, "Your identity file contains your website log on information. Fingerprint enrollment was not imported."),
		new DefaultStrings.StringPair(520, "Your identity has been successfully imported, but duplicated fingerprint is not imported."),
		new DefaultStrings.StringPair(326, "Profile could not be exported."),
		
		new DefaultStrings.StringPair(519, "Your identity has been successfully exported."),
		new DefaultStrings.StringPair(737, "Your identity file contains your website log on information. Fingerprint enrollment was not exported."),
		new DefaultStrings.StringPair(312, "Please enroll yourself before exporting profile."),
		new DefaultStrings.StringPair(455, "SyraRia login screen will be visible after you restart your system."),
		new DefaultStrings.StringPair(169, "Default login screen will be visible after you restart your system."),
		new DefaultStrings.StringPair(439, "This action will delete your website log on information and your locked files will be unaccessable. Before deleting your last fingerprint we recommend the following:\n  1. Export your user identity.\n  2. Print website log on information for future use.\n  3. Unlock all locked files. "),
		new DefaultStrings.StringPair(174, "Deleting all fingerprint template will unlock all previously locked files making them accessable to other users. All users' registered web sites will be discarded. Before deleting all templates: 1. Export all users identity. 2. Backup website log on information."),
		new DefaultStrings.StringPair(175, "Deleting user's fingerprint template will unlock all previously locked files making them accessable to other users.This user's registered web sites will be discarded. Before deleting all templates: 1. Export this user's identity. 2. Backup website log on information."),
		new DefaultStrings.StringPair(489, "Warning: Your user identity is not compatible with this upgrade, delete your identity and continue?"),
		new DefaultStrings.StringPair(491, "Warning: You must upgrade your mediaPlay to V10 at least, or some functions will be limited!"),

        new DefaultStrings.StringPair(515, "You must select a finger and complete enrollment before using SyraRia."),
		new DefaultStrings.StringPair(523, "Your identity was successfully created. We recommend enrolling another finger."),
		new DefaultStrings.StringPair(522, "Your identity was not saved. Please try again."),
		new DefaultStrings.StringPair(443, "This is the same passphrase you chose when you exported your identity."),
		new DefaultStrings.StringPair(488, "Warning! Your imported identity will overwrite website log on information and user settings."),

		new DefaultStrings.StringPair(306, "Password mismatc"),
		new DefaultStrings.StringPair(490, "Warning: You must set your Windows password before starting the enrollment process."),
		new DefaultStrings.StringPair(418, "Swipe finger over the sensor to begin enrollment"),
      new DefaultStrings.StringPair(419, "Swipe!"),
	  new DefaultStrings.StringPair(361, "Select a finger!"),
	  new DefaultStrings.StringPair(503, "Yes"),
	  new DefaultStrings.StringPair(395, "Successful!"),
		
		new DefaultStrings.StringPair(645, "Successful enrollment!"), 
	  new DefaultStrings.StringPair(242, "Image captured!"),
	  new DefaultStrings.StringPair(363, "Select another finger or press Go to start using SyraRia!"),
	  new DefaultStrings.StringPair(186, "Enrollment Failure!"),
	  new DefaultStrings.StringPair(151, "Back"),

	  
	  new DefaultStrings.StringPair(460, "Try Again!"),
	  new DefaultStrings.StringPair(315, "Successful. Swipe again!"),
	  new DefaultStrings.StringPair(372, "Sensor not connected.Please connect sensor and try again"),
	  new DefaultStrings.StringPair(413, "Swipe was too far left. Please swipe again."),
	  new DefaultStrings.StringPair(414, "Swipe was too far right. Please swipe again."),
	  
	  new DefaultStrings.StringPair(375, "Sensor was dirty. Please swipe again."),

	  new DefaultStrings.StringPair(154, "Bad swipe. Please swipe again."),
 
        //screen saver
	  new DefaultStrings.StringPair(353, "Screen saver settings control panel"),
      
      //print
	  new DefaultStrings.StringPair(531, "Your usernames and passwords will be printed in plain text and visible to anyone who views this document!"),
      
      //help and misc
	  new DefaultStrings.StringPair(232, "Have you found your fingerprint sensor?"), 
      //locked folder
	  new DefaultStrings.StringPair(566, "Select a folder to Lock:"),
      
      //advanced settings for the user
	  new DefaultStrings.StringPair(560, "Administration"),

	  new DefaultStrings.StringPair(254, "Left Index"),
	  new DefaultStrings.StringPair(255, "Left Middle"),
	  new DefaultStrings.StringPair(256, "Left Pinkie"),
	  new DefaultStrings.StringPair(257, "Left Ring"),
	  new DefaultStrings.StringPair(258, "Left Thumb"),
	  new DefaultStrings.StringPair(343, "Right Index"),
	  new DefaultStrings.StringPair(344, "Right Middle"),
	  new DefaultStrings.StringPair(345, "Right Pinkie"),
	  new DefaultStrings.StringPair(346, "Right Ring"),
	  new DefaultStrings.StringPair(347, "Right Thumb"),

	  new DefaultStrings.StringPair(601, "Import your SyraRia identity for use on this computer."),
	  new DefaultStrings.StringPair(602, "Export your SyraRia identity to another computer or create a backup copy. We recommend exporting your identity periodically so your backup copy stays updated."),
	  new DefaultStrings.StringPair(130, "About RenviNia SyraRia"),
      // Icon labels
	  new DefaultStrings.StringPair(603, "Help"),

      // Launch panel instructions
      new DefaultStrings.StringPair(604, "Selsect a finger!"),

      // Overlay arrow instructions
      new DefaultStrings.StringPair(605, "Right click to delete enrolled finger!"),

      // Add panel instructions
      new DefaultStrings.StringPair(608, "Drag icons to any enrolled finger, then swipe to launch."),

      // BrowserFavorites panel instructions
      new DefaultStrings.StringPair(609, "Type the name of the website"),

      // Website panel instructions
      new DefaultStrings.StringPair(610, "Type or paste the URL. Example http://www.google.com.Click the \"Import\" button."),
      
      // Online Store panel instructions
      new DefaultStrings.StringPair(611, "Online Store"),
      new DefaultStrings.StringPair(612, "Swipe to launch the online store or select a featured product."),
      
      // Software panel instructions
      new DefaultStrings.StringPair(613, "Software Applications"),
      new DefaultStrings.StringPair(614, "Add your favorite websites or applications and click \"Import\"."),

      // Add panel categories
      new DefaultStrings.StringPair(615, "Websites"),
      new DefaultStrings.StringPair(616, "Select Launch Items"),
      new DefaultStrings.StringPair(617, "Import"),

      // ImportData page title
      new DefaultStrings.StringPair(618, "Add :: Software Applications"),

      // ImportData page labels
      new DefaultStrings.StringPair(619, "Browse your favorites"),
      new DefaultStrings.StringPair(620, "Browse your applicaton"),

      // Button tips
      new DefaultStrings.StringPair(621, "Select check box and click the 'Import' button to import sites you have registered for website Log On."),
      new DefaultStrings.StringPair(622, "Click on the 'Browse' button to navingate to software installed on your computer."),
      new DefaultStrings.StringPair(624, "Click here to import"),
      
      // Import Task page title
      new DefaultStrings.StringPair(625, "Add Launch Items"),
      
      // Import Task page labels
      new DefaultStrings.StringPair(626, "LaunchList"),
      new DefaultStrings.StringPair(627, "Add :: Website"),
      new DefaultStrings.StringPair(628, "website Log On Sites"),
      new DefaultStrings.StringPair(629, "Add :: Browser Favorites"),
		new DefaultStrings.StringPair(630, "Browse"),

      // DataImporter
      new DefaultStrings.StringPair(631, "Type or paste the URL"),
      new DefaultStrings.StringPair(632, "Type name"),
      
      // FingerIconTaskBase
      new DefaultStrings.StringPair(633, "You must register websites using website log on before you can import websites"),
      new DefaultStrings.StringPair(634, "Import Successful"),
      new DefaultStrings.StringPair(635, "Import Failed"),
      new DefaultStrings.StringPair(636, "Expand bottom panel and drag icons to fingers to create Launches."),
      new DefaultStrings.StringPair(637, "Invalid website or client application."),

      // LED settings page labels
      new DefaultStrings.StringPair(638, "Personalize LED Settings"),
      new DefaultStrings.StringPair(639, "Enable"),
      new DefaultStrings.StringPair(640, "Use Default"),
      new DefaultStrings.StringPair(641, "Use My Color"),

      new DefaultStrings.StringPair(642, "What you love at your fingertips :)"),
      new DefaultStrings.StringPair(643, "Enter Your Windows Password"),
      new DefaultStrings.StringPair(690, "Create Your Windows Password"),
      //QuickLaunch page labels
      new DefaultStrings.StringPair(644, "Help and About"),
      new DefaultStrings.StringPair(651, "Drag the circle to select your color"),
      new DefaultStrings.StringPair(653, "Add ::"),
      //quicklaunchpage
      new DefaultStrings.StringPair(654, "Browser Favorites"),
      new DefaultStrings.StringPair(655, "Software Application"),
      new DefaultStrings.StringPair(656, "Files"),
      new DefaultStrings.StringPair(657, "Folders"),
      new DefaultStrings.StringPair(658, "My PC"),
      new DefaultStrings.StringPair(696, "Calculator"),
      //addquicklaunchpage
      new DefaultStrings.StringPair(662, "SyraRia Starter does not include QuickLaunch."),
      new DefaultStrings.StringPair(666, "LED Control"),
      new DefaultStrings.StringPair(667, "Add your favorite websites or applications."),
      new DefaultStrings.StringPair(668, "Successful"),
      new DefaultStrings.StringPair(669, "Failed"),
      new DefaultStrings.StringPair(670, "QuickLaunch Account"),
      new DefaultStrings.StringPair(691, "Action"),
      new DefaultStrings.StringPair(692, "When QuickLaunch Action is attached to your finger, only one QuickLaunch item can exist on this finger and it will remove other items."),
	  new DefaultStrings.StringPair(695, "Continue"),
      
      new DefaultStrings.StringPair(725, "Lock"),
      new DefaultStrings.StringPair(726, "Log Off"),
      new DefaultStrings.StringPair(727, "Shut Down"),
      new DefaultStrings.StringPair(728, "Restart"),
      new DefaultStrings.StringPair(729, "Sleep"),
      new DefaultStrings.StringPair(730, "Hibernate"),
      new DefaultStrings.StringPair(731, "Control Panel"),
        
      new DefaultStrings.StringPair(672, "No updates available."),
      new DefaultStrings.StringPair(673, "Failed to connect with the update server."),
      new DefaultStrings.StringPair(676, "Failed to download update."),
      new DefaultStrings.StringPair(678, "Failed to install update."),
      new DefaultStrings.StringPair(681, "Not enough free disk space to install update components."),
      new DefaultStrings.StringPair(687, "Checking for updates..."),

		new DefaultStrings.StringPair(693, "An empty folder cannot be locked"),

		new DefaultStrings.StringPair(697, "SyraRia Touch Controls"),
		new DefaultStrings.StringPair(700, "Open In Explorer"),
		new DefaultStrings.StringPair(701, "Open the folder for the selected file"),
		new DefaultStrings.StringPair(702, "Press Ctrl-Alt-Del to show password input dialog"),
      new DefaultStrings.StringPair(703, "Press Ctrl-F10-Del to show password input dialog"),
		new DefaultStrings.StringPair(704, "Starter Version"),
		new DefaultStrings.StringPair(705, "Premium Trial Version"),
		new DefaultStrings.StringPair(706, "Premium Version"),
		new DefaultStrings.StringPair(707, "RenviNia SyraRia Starter"),
		new DefaultStrings.StringPair(708, "Updates"),
		new DefaultStrings.StringPair(709, "Purchase Upgrade"),
		new DefaultStrings.StringPair(710, "Your evaluation days has expired."),
		new DefaultStrings.StringPair(711, "You have "),
		new DefaultStrings.StringPair(712, "day(s) remaining to use your SyraRia Premium Trial."),
		new DefaultStrings.StringPair(713, "Select the desired update and click Install"),
		new DefaultStrings.StringPair(714, "App Store"),
		new DefaultStrings.StringPair(715, ":: RenviNia SyraRia Software Updates"),
		new DefaultStrings.StringPair(717, "Updates"),
		new DefaultStrings.StringPair(716, "Updated software is available for your device"),
		new DefaultStrings.StringPair(718, "Download Progress"),
		new DefaultStrings.StringPair(719, "Software Updates"),
		new DefaultStrings.StringPair(722, "Your SyraRia Premium Trial has expired. SyraRia Starter is limited to windows log on, enrolling and deleting fingers, unlocking your files, printing your registered website log on information, and exporting your identity."),
		new DefaultStrings.StringPair(723, "Enter your serial number and click Next to activate SyraRia Premium, or click Next to upgrade."),
		new DefaultStrings.StringPair(724, "Invalid Serial Number"),
		new DefaultStrings.StringPair(732, "Next"),
		new DefaultStrings.StringPair(736, "Your passphrase must contain at least 4 characters"),
			
      };

/// <summary>
/// Nested inside DefaultStrings, so outside code names it DefaultStrings.StringPair, as the array
/// initializer does. It is a class, so each slot of stringPairs holds a reference. Copying the
/// array copies references only, and a change made to an entry through one reference shows through
/// every other. Equals is not overridden, so two pairs with the same id and text still compare
/// unequal under default reference equality.
/// </summary>
public sealed class StringPair
{
	/// <summary>
	/// Numeric key for the text, stored exactly as passed. No check holds it to a range or to
	/// uniqueness, so a negative, zero or repeated value is accepted and nothing here stops two
	/// entries sharing an id. Finding a text by id means comparing each entry's stringId in array
	/// order. For example, a lookup of 301 walks past the earlier entries until it reaches the one
	/// holding "OK".
	/// </summary>
	public int stringId;
	/// <summary>
	/// English text paired with the id. It may contain embedded newline escapes, as entry 105 does,
	/// or only part of a sentence, so code that displays it directly shows exactly these
	/// characters. A null passed to the constructor is kept as null.
	/// </summary>
	public string stringText;
	/// <summary>
	/// The only constructor, used for every entry of stringPairs. Since no parameterless
	/// constructor is declared, each StringPair needs both values when it is created. Example: new
	/// DefaultStrings.StringPair(301, "OK") yields stringId 301 and stringText "OK".
	/// </summary>
	public StringPair(int stringId_, string stringText_)
	{
		// Plain assignment with no validation. Because the field is public and not readonly, the
		// id can still be changed by any holder of the entry after construction.
		stringId = stringId_;
		// Stores the string reference passed in. Strings are immutable in .NET, so sharing that
		// reference cannot change the characters, but the field itself remains public and can be
		// reassigned later.
		stringText = stringText_;
	}
}

}
}
