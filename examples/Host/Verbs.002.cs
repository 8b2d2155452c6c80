// Verbs for 002: the authentication module (CAuthenticationFactory -> IAuthenticationModule) as its
// native host calls it. The finger lying on the sensor stand-in is named on the command line; the
// Windows account check reads SYRARIA_ACCOUNTS (see README).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Windows.Threading;
using AuthenTec.DotNetClientLib;
using Microsoft.Win32;
using SyraRia.AUTH;
using SyraRia.OAE;
using SyraRia.OAE.Domain;
using SyraRia.TBAUtilities;

namespace Host
{
    public static partial class Verbs
    {
        private const string AuthKey = "0123456789abcdef", AuthIV = "01234567";

        private static CAuthenticationModule Auth()
        {
            return (CAuthenticationModule)new CAuthenticationFactory().GetInstance();
        }

        /// <summary>The host's key and IV undo the module's encryption of what it hands back.</summary>
        private static string Plain(byte[] data)
        {
            byte[] plain;
            return data != null && new CAesEncrypt().DecryptByteFromByte(data, AuthKey, AuthIV, out plain) ? Encoding.Unicode.GetString(plain) : "-";
        }

        /// <summary>
        /// Enrolls PERSON's FINGER for the session user, with PASSWORD, into the sensor's store, as
        /// enrollment does for this sensor (custom id 1); then PLACED's finger lies on the sensor.
        /// </summary>
        private static void EnrollAndPlace(string person, string placed, int finger, string password)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\RenviNia\SyraRia"))
                key.SetValue("CustomId", 1, RegistryValueKind.DWord);
            COAE oae = COAE.GetInstance();
            oae.Initialize();
            FingerTemplate template = null;
            OAEEventHandler handler = e => { if (e.EventType == eOAEEventType.OAE_Event_EnrollmentSuccessful) template = ((OAEEnrollmentEvent)e).FingerTemplate; };
            oae.OAEUpdates += handler;
            IAFSSClient.PlaceFinger(person, (eFingerIndex)finger);
            oae.StartEnrollTransaction((eFingerType)finger, Environment.UserName, Environment.UserDomainName, password, new List<FingerTemplate>());
            Stopwatch watch = Stopwatch.StartNew();
            while ((template == null || oae.IsTransactionInProgress()) && watch.ElapsedMilliseconds < 10000)
            {
                DispatcherFrame frame = new DispatcherFrame();
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(f => ((DispatcherFrame)f).Continue = false), frame);
                Dispatcher.PushFrame(frame);
                Thread.Sleep(20);
            }
            oae.OAEUpdates -= handler;
            IAFSSClient.PlaceFinger(placed, (eFingerIndex)finger);
        }

        /// <summary>The host gives up SECONDS after the transaction started, as it does when the user walks away.</summary>
        private static void AbortAfter(double seconds)
        {
            new Thread(() =>
            {
                while (!CAbstractAuthenticationManager.InProgress)
                    Thread.Sleep(50);
                Thread.Sleep(TimeSpan.FromSeconds(seconds));
                Console.WriteLine("Abort: " + Auth().Abort());
            }) { IsBackground = true }.Start();
        }

        /// <summary>identify-winlogon ENROLLED PLACED FINGER PASSWORD: ENROLLED's finger is enrolled, PLACED's lies on the sensor</summary>
        public static int identify_winlogon(string[] a)
        {
            EnrollAndPlace(a[0], a[1], int.Parse(a[2]), a[3]);
            Auth().IdentificationUpdate += (code, user, domain, password) => Console.WriteLine("IdentificationUpdate: " + code + " " + Plain(domain) + "\\" + Plain(user) + " " + Plain(password));
            AbortAfter(8);
            Console.WriteLine("IdentifyUserForWinLogon: " + Auth().IdentifyUserForWinLogon(AuthKey, AuthIV));
            return 0;
        }

        /// <summary>identify-touch-control ENROLLED PLACED FINGER PASSWORD</summary>
        public static int identify_touch_control(string[] a)
        {
            EnrollAndPlace(a[0], a[1], int.Parse(a[2]), a[3]);
            Auth().IdentificationUpdateForTouchControl += (code, finger, user, domain, password) => Console.WriteLine("IdentificationUpdateForTouchControl: " + code + " finger " + finger + " " + Plain(domain) + "\\" + Plain(user) + " " + Plain(password));
            AbortAfter(8);
            Console.WriteLine("IdentifyUserForTouchControl: " + Auth().IdentifyUserForTouchControl(AuthKey, AuthIV));
            return 0;
        }

        /// <summary>abort: a touch control identify with no finger on the sensor, aborted after a second</summary>
        public static int abort(string[] a)
        {
            Auth().IdentificationUpdateForTouchControl += (code, finger, user, domain, password) => Console.WriteLine("IdentificationUpdateForTouchControl: " + code + " finger " + finger);
            AbortAfter(1);
            Console.WriteLine("IdentifyUserForTouchControl: " + Auth().IdentifyUserForTouchControl(AuthKey, AuthIV));
            return 0;
        }

        /// <summary>verify-fpr USER DOMAIN</summary>
        public static int verify_fpr(string[] a)
        {
            Auth().VerificationUpdateForFPR += code => Console.WriteLine("VerificationUpdateForFPR: " + code);
            Console.WriteLine("VerifyUserForFPR: " + Auth().VerifyUserForFPR(a[0], a[1]));
            return 0;
        }

        /// <summary>verify-lock USER DOMAIN</summary>
        public static int verify_lock(string[] a)
        {
            Auth().VerificationUpdateForLock += code => Console.WriteLine("VerificationUpdateForLock: " + code);
            Console.WriteLine("VerifyUserForLock: " + Auth().VerifyUserForLock(a[0], a[1]));
            return 0;
        }

        /// <summary>verify-weblogon USER DOMAIN LOGINVERIFICATION(true|false) TYPE</summary>
        public static int verify_weblogon(string[] a)
        {
            Auth().VerificationUpdateForWebLogon += (code, autoLogin) => Console.WriteLine("VerificationUpdateForWebLogon: " + code + " " + autoLogin);
            Console.WriteLine("VerifyUserForWebLogon: " + Auth().VerifyUserForWebLogon(a[0], a[1], bool.Parse(a[2]), int.Parse(a[3])));
            return 0;
        }

        /// <summary>verify-tapi: the session user, as the telephony host asks</summary>
        public static int verify_tapi(string[] a)
        {
            Auth().IdentificationUpdateForTAPI += (code, user, domain, password) => Console.WriteLine("IdentificationUpdateForTAPI: " + code);
            Console.WriteLine("IdentifyUserForTAPI: " + Auth().IdentifyUserForTAPI(AuthKey, AuthIV));
            return 0;
        }

        /// <summary>autologon-info [clear]</summary>
        public static int autologon_info(string[] a)
        {
            string name, domain, password;
            if (a.Length > 0)
                Console.WriteLine("ClearAutoLogonUserInfo: " + Auth().ClearAutoLogonUserInfo());
            Console.WriteLine("GetAutoLogonUserInfo: " + Auth().GetAutoLogonUserInfo(out name, out domain, out password) + " " + domain + "\\" + name + " " + password);
            return 0;
        }

        /// <summary>sensor-status: connection, properties and the single sign-on state of the sensor</summary>
        public static int sensor_status(string[] a)
        {
            int security, init, id, flash, corrupt, pba, sso;
            string name, domain, password;
            Console.WriteLine("IsSensorConnected: " + Auth().IsSensorConnected());
            Console.WriteLine("GetSensorAllProperty: " + Auth().GetSensorAllProperty(out security, out init, out id, out flash, out corrupt) + " security " + security + " init " + init + " id 0x" + id.ToString("x") + " flash " + flash + " corrupt " + corrupt);
            Console.WriteLine("GetSSOStatus: " + Auth().GetSSOStatus(out pba, out sso, out name, out domain, out password) + " pba " + pba + " sso " + sso + " " + domain + "\\" + name);
            return 0;
        }
    }
}
