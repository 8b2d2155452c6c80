/*
 * Runs the website-logon program end to end and plays the user against it. The one-time setup
 * writes a site list under a temporary home, points TBA_HOME at that home, turns the feature on,
 * sets the master password, and starts the program's entry point on its own thread. Each test
 * holds saved profiles in BioLayer and opens a window that the manager must register before a page
 * is shown. The test then writes to the page, or to the bar the program inserts in a frame. Every
 * page access goes through the program form's Invoke, so it runs on the program's UI thread.
 * Teardown quits the window and resets the profiles and logon status, so no test sees another's
 * state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BioLayerAdapter;
using IEWebSiteLogon;
using IEWebSiteLogon.UI;
using Microsoft.Win32;
using mshtml;
using NUnit.Framework;
using SHDocVw;

namespace SyraRia.Tests.WebSiteLogon
{
    /// <summary>
    /// The website logon as the program runs it: its start watches the stand-in browser's windows;
    /// each test opens a page in a new window and plays the user there.
    /// </summary>
    [TestFixture]
    public class WebSiteLogonTests
    {
        /// <summary>
        /// One form with a text field "user", a password field "pass" and a submit button as its
        /// third input. Tests look the fields up by name, and the new-site test clicks INPUT index
        /// 2, which is this button.
        /// </summary>
        private const string LoginPage = "<form><input type=\"text\" name=\"user\"><input type=\"password\" name=\"pass\"><input type=\"submit\" value=\"Sign in\"></form>";
        /// <summary>
        /// The current test's window, set by Open. Every test must call Open, because CloseWindow
        /// calls Quit on this field.
        /// </summary>
        private InternetExplorerClass m_ie;

        [OneTimeSetUp]
        public void StartProgram()
        {
            // The site list the installer puts under TBA_HOME; the program reads it once.
            string strHome = Path.Combine(Path.GetTempPath(), "wlotests") + "/";
            // The folder must exist first, because File.WriteAllText creates no directories.
            Directory.CreateDirectory(strHome + "websitelogon@syraria.com/chrome/content");
            // One entry for listed.test: the user field is found by id "who", the password by name
            // "secret" at index 0, and the submit control by id "go".
            // SiteListedInConfigIsFilledByItsFields builds its page from exactly these elements.
            File.WriteAllText(strHome + "websitelogon@syraria.com/chrome/content/config.json", "/* fields by id and name */ {\"WebsiteList\": [{\"Domain\": \"listed.test\", \"URL\": \"/signin$\"," +
                " \"Username\": {\"Type\": \"ID\", \"Content\": {\"Value\": \"who\"}}, \"Password\": {\"Type\": \"Name\", \"Content\": {\"Value\": \"secret\", \"Index\": 0}}," +
                " \"Submit\": {\"Type\": \"ID\", \"Content\": {\"Value\": \"go\"}}}]}");
            // Written before the program starts below, since the program reads this value at its
            // start. Creating a key under HKLM needs write rights there.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\RenviNia\SyraRia"))
                key.SetValue("TBA_HOME", strHome);
            BioLayer.APPControl.IsWLOEnabled = 1;
            // PassCheck must type this same value to pass the check; the wrong-password test types
            // something else.
            BioLayer.Password = "master";
            // Invoke is called with null arguments, so the entry point must take no parameters.
            // Making the thread a background thread keeps it from holding the test process open.
            Thread ui = new Thread(() => typeof(IEWLOForm).Assembly.EntryPoint.Invoke(null, null)) { IsBackground = true };
            // Windows Forms and the COM browser objects need STA, and the apartment can only be
            // set before Start.
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            // Ui depends on IEWLOForm.Instance, so nothing may call it before the form exists.
            Until(() => Application.OpenForms.OfType<IEWLOForm>().Any());
        }

        [TearDown]
        public void CloseWindow()
        {
            // A new WLOStatus clears the flags that single tests set, such as IdentityEnrolled and
            // SensorConnected.
            Ui(() => m_ie.Quit());
            BioLayer.WebProfiles.Clear();
            BioLayer.WLO = new WLOStatus();
        }

        private static void Ui(Action action)
        {
            // Control.Invoke blocks until the action has run on the form's thread and rethrows its
            // exceptions here.
            IEWLOForm.Instance.Invoke(action);
        }

        private static T Read<T>(Func<T> read)
        {
            T value = default(T);
            // The lambda assigns the captured local; because Invoke waits, the value is set before
            // the return.
            Ui(() => value = read());
            return value;
        }

        private static void Until(Func<bool> condition)
        {
            // The condition is checked before the clock, so one that is already true returns at
            // once with no sleep. Otherwise it polls every 100 ms and fails the test once 10 s
            // have passed.
            for (DateTime end = DateTime.Now.AddSeconds(10); !condition(); Thread.Sleep(100))
                Assert.Less(DateTime.Now, end, "timed out");
        }

        private static void Hold(string strDomain, string strAccount, string strPassword)
        {
            BioLayer.WebProfiles[strDomain] = new List<WEBProfile> { new WEBProfile(strAccount, strPassword, "", "http://" + strDomain + "/", OTPSTATUSType.OTPSTATUSType_Error, "") };
        }

        /// <summary>Opens a browser window, and shows the page there once the program watches it.</summary>
        private HTMLDocumentClass Open(string strUrl, string strHtml)
        {
            m_ie = new InternetExplorerClass();
            // Waits until the manager tracks this window before showing the page. Otherwise the
            // page could load while nothing watches it.
            Until(() => Read(() => WebSiteLogonMgr._ieExplorerStatck.ContainsKey(m_ie)));
            Ui(() => m_ie.Show(strUrl, strHtml));
            return (HTMLDocumentClass)m_ie.Document;
        }

        /// <summary>The document of the bar or dialog the program put into the page, once it holds the element.</summary>
        private static IHTMLDocument3 Frame(HTMLDocumentClass page, string strElementId)
        {
            IHTMLDocument3 frame = null;
            // The null-conditionals keep polling while the frame or its document is missing. The
            // frame is assigned inside the read, so the method returns the document in which the
            // element was last found.
            Until(() => Read(() => (frame = (page.getElementById(HtmlUIBase.HTML_ID_FRAME) as IHTMLFrameBase2)?.contentWindow.document as IHTMLDocument3)?.getElementById(strElementId) != null));
            return frame;
        }

        private static HTMLElementClass Element(HTMLDocumentClass page, string strName)
        {
            return (HTMLElementClass)page.getElementsByName(strName)[0];
        }

        /// <summary>The user types the password in the logon bar and clicks Login.</summary>
        private static void PassCheck(HTMLDocumentClass page, string strPassword)
        {
            // Waits until the bar's password field exists before typing in it.
            IHTMLDocument3 bar = Frame(page, LoginHtmlBar.HTML_ID_PASSWORD);
            Ui(() =>
            {
                ((IHTMLInputElement)bar.getElementById(LoginHtmlBar.HTML_ID_PASSWORD)).value = strPassword;
                // The click comes after the value is set, so Login reads the typed password.
                bar.getElementById(LoginHtmlBar.HTML_ID_BUTTON_LOGIN).click();
            });
        }

        [Test]
        public void SavedProfileIsFilledInAndSubmittedAfterTheCheck()
        {
            Hold("shop.test", "alice", "pa55");
            HTMLDocumentClass page = Open("http://www.shop.test/login", LoginPage);
            PassCheck(page, "master");
            HTMLElementClass form = (HTMLElementClass)page.forms[0];
            // Waits for exactly one submission of the form, then checks what was filled in.
            Until(() => Read(() => form.Submits) == 1);
            Assert.AreEqual("alice", Element(page, "user").value);
            Assert.AreEqual("pa55", Element(page, "pass").value);
        }

        [Test]
        public void LoginFormAfterASearchFormIsFilledIn()
        {
            Hold("shop.test", "alice", "pa55");
            HTMLDocumentClass page = Open("http://www.shop.test/login", "<form><input type=\"text\" name=\"q\"><input type=\"submit\" value=\"Search\"></form>" + LoginPage);
            PassCheck(page, "master");
            // The search form is forms[0], so the login form is the second one. The last assert
            // shows the search form was never submitted.
            HTMLElementClass form = (HTMLElementClass)page.forms[1];
            Until(() => Read(() => form.Submits) == 1);
            Assert.AreEqual("alice", Element(page, "user").value);
            Assert.AreEqual("pa55", Element(page, "pass").value);
            Assert.AreEqual(0, ((HTMLElementClass)page.forms[0]).Submits);
        }

        [Test]
        public void WrongPasswordIsRefusedAndNothingIsFilledIn()
        {
            Hold("shop.test", "alice", "pa55");
            HTMLDocumentClass page = Open("http://www.shop.test/login", LoginPage);
            PassCheck(page, "guess");
            IHTMLDocument3 bar = Frame(page, LoginHtmlBar.HTML_ID_DESCRIPTION);
            // The user field stays empty after the refusal, so no fill-in happened.
            Until(() => Read(() => bar.getElementById(LoginHtmlBar.HTML_ID_DESCRIPTION).innerText) == IEWebSiteLogon.Properties.Resources.IDS_INCORRECT_PASSWORD);
            Assert.AreEqual("", Element(page, "user").value);
        }

        [Test]
        public void NewSiteCredentialsAreSavedFromTheOffer()
        {
            // No profile is held for new.test; only the enrolled-identity flag is set.
            BioLayer.WLO.IdentityEnrolled = true;
            HTMLDocumentClass page = Open("http://new.test/login", LoginPage);
            // A fixed pause before the user acts, since there is nothing on the page to poll for.
            Thread.Sleep(1500);
            Ui(() =>
            {
                Element(page, "user").value = "bob";
                Element(page, "pass").value = "s3cret";
                page.getElementsByTagName("INPUT")[2].click();
            });
            IHTMLDocument3 bar = Frame(page, RegisterHtmlBar.HTML_ID_BUTTON_SAVE);
            Ui(() => bar.getElementById(RegisterHtmlBar.HTML_ID_BUTTON_SAVE).click());
            // Read right after the Save click, with no polling. Single also fails if zero or
            // several profiles were saved.
            WEBProfile saved = BioLayer.WebProfiles["new.test"].Single();
            Assert.AreEqual("bob", saved.Account);
            Assert.AreEqual("s3cret", saved.Password);
        }

        [Test]
        public void SiteListedInConfigIsFilledByItsFields()
        {
            Hold("listed.test", "carol", "c4rol");
            HTMLDocumentClass page = Open("http://www.listed.test/signin", "<div><input id=\"who\"><input type=\"password\" name=\"secret\"><span id=\"go\">Go</span></div>");
            PassCheck(page, "master");
            // The submit control is a span, so the test counts clicks on it instead of form
            // submissions.
            Until(() => Read(() => ((HTMLElementClass)page.getElementById("go")).Clicks) == 1);
            Assert.AreEqual("carol", ((HTMLElementClass)page.getElementById("who")).value);
            Assert.AreEqual("c4rol", Element(page, "secret").value);
        }

        [Test]
        public void OneTimePasswordIsPutIntoItsField()
        {
            // No PassCheck follows. With these flags and an OTP set, the page is filled and
            // submitted without the bar.
            BioLayer.WLO.SensorConnected = BioLayer.WLO.CurrentUserEnrolled = true;
            BioLayer.VIPOTP = "924312";
            Hold("bank.test", "dave", "d4ve");
            HTMLDocumentClass page = Open("http://bank.test/otp", "<form><input type=\"text\" name=\"otp1\"><input type=\"submit\"></form>");
            Until(() => Read(() => ((HTMLElementClass)page.forms[0]).Submits) == 1);
            Assert.AreEqual("924312", Element(page, "otp1").value);
        }

        [Test]
        public void PageWithoutLoginFormIsLeftAlone()
        {
            Hold("plain.test", "erin", "3rin");
            HTMLDocumentClass page = Open("http://plain.test/", "<p>Welcome</p><form><input type=\"text\" name=\"q\"><input type=\"submit\"></form>");
            Thread.Sleep(1500);
            // After the pause there is no inserted frame and no submission. A text field and a
            // submit button alone do not make a login form.
            Assert.IsNull(Read(() => page.getElementById(HtmlUIBase.HTML_ID_FRAME)));
            Assert.AreEqual(0, ((HTMLElementClass)page.forms[0]).Submits);
        }
    }
}
