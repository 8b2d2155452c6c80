// Stand-in for TrueAPIAdapter, the managed adapter of the native identity service (outside this
// tree) that 010's TrueAPI calls. The service keeps, for the process, the user's shortcuts with
// their website accounts (copies are handed in and out), the finger macros and the identity
// properties. Its outside ends are not rebuilt: whether the user on the sensor is verified is set
// by the caller of the stand-in (a test or the example), no OTP credential is held, and there is
// no registration server, so a registration is never submitted.
using System.Collections.Generic;
using System.Linq;

namespace TrueAPIAdapter
{
    public enum TA_Identity_Property
    {
        PROPERTY_TYPE_USERNAME,
        PROPERTY_TYPE_EMAILID,
        PROPERTY_TYPE_COUNTRY,
        PROPERTY_TYPE_ZIP,
        PROPERTY_TYPE_NOTIFY,
        PROPERTY_TYPE_MACHINEID,
        PROPERTY_TYPE_CUSTOMERID,
        PROPERTY_TYPE_CID,
        PROPERTY_TYPE_OTP,
        PROPERTY_TYPE_VP_IDENTITY
    }

    public enum TS_OTP_TYPE
    {
        TS_OTPTYPE_NONE
    }

    /// <summary>A website account.</summary>
    public class TA_Webcard
    {
        public int ID;
        public string Username, Password;
    }

    public class TA_Shortcut
    {
        public string UniqueID, Uri, Title, ThumbnailPath, ThumbnailFileName;
        public int Kind, AuthenticationDisplay, DefaultWebcard = -1;
        public bool AuthenticationSuppressed, VIPSuppressed, AuthenticationBypassed;
        public List<TA_Webcard> Webcards = new List<TA_Webcard>();

        public TA_Shortcut Copy()
        {
            TA_Shortcut copy = (TA_Shortcut)MemberwiseClone();
            copy.Webcards = Webcards.Select(w => new TA_Webcard { ID = w.ID, Username = w.Username, Password = w.Password }).ToList();
            return copy;
        }
    }

    /// <summary>A shortcut (by its URI) put on a finger, logging on with a webcard.</summary>
    public class TA_Macro
    {
        public int Finger, Webcard;
        public string Uri;
    }

    public static class TrueAPIService
    {
        private static readonly Dictionary<string, TA_Shortcut> s_Shortcuts = new Dictionary<string, TA_Shortcut>();
        private static readonly List<TA_Macro> s_Macros = new List<TA_Macro>();
        private static readonly Dictionary<TA_Identity_Property, string> s_Identity = new Dictionary<TA_Identity_Property, string>();
        private static int s_LastWebcardID;

        /// <summary>Whether the user on the sensor is verified; set by the caller of the stand-in.</summary>
        public static bool UserVerified;

        public static TS_OTP_TYPE OTPType { get { return TS_OTP_TYPE.TS_OTPTYPE_NONE; } }

        public static List<TA_Shortcut> GetShortcuts()
        {
            return s_Shortcuts.Values.Select(s => s.Copy()).ToList();
        }

        public static void SetShortcut(TA_Shortcut shortcut)
        {
            s_Shortcuts[shortcut.UniqueID] = shortcut.Copy();
        }

        public static bool DeleteShortcut(string uniqueID)
        {
            return s_Shortcuts.Remove(uniqueID);
        }

        public static int NewWebcardID()
        {
            return ++s_LastWebcardID;
        }

        public static List<TA_Macro> GetMacros()
        {
            return s_Macros.Select(m => new TA_Macro { Finger = m.Finger, Uri = m.Uri, Webcard = m.Webcard }).ToList();
        }

        public static void CreateMacro(int finger, string uri, int webcard)
        {
            if (!s_Macros.Any(m => m.Finger == finger && m.Uri == uri))
                s_Macros.Add(new TA_Macro { Finger = finger, Uri = uri, Webcard = webcard });
        }

        public static void DeleteMacro(int finger, string uri)
        {
            s_Macros.RemoveAll(m => m.Finger == finger && m.Uri == uri);
        }

        public static void UpdateMacro(string uri, int webcard)
        {
            foreach (TA_Macro macro in s_Macros.Where(m => m.Uri == uri))
                macro.Webcard = webcard;
        }

        public static string GetIdentityProperty(TA_Identity_Property property)
        {
            string value;
            return s_Identity.TryGetValue(property, out value) ? value : string.Empty;
        }

        public static void SetIdentityProperty(TA_Identity_Property property, string value)
        {
            s_Identity[property] = value;
        }

        public static bool Authenticate()
        {
            return UserVerified;
        }

        public static bool SubmitRegistration()
        {
            return false;
        }
    }
}
