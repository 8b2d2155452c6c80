using System;
using System.Collections.Generic;
using System.Linq;
using SyraRia.Controls.Hand;
using TrueAPIAdapter;

namespace SyraRia.Data
{
    /// <summary>
    /// The program's API to the identity service (TrueAPIAdapter): the macros that put shortcuts on
    /// fingers (keyed by the shortcut's URI string), the user's verification, the identity and
    /// registration properties, and which websites are the same.
    /// </summary>
    public class TrueAPI
    {
        public static TS_OTP_TYPE OTPType { get { return TrueAPIService.OTPType; } }

        public IEnumerable<KeyValuePair<string, FingerType>> Macros
        {
            get { return TrueAPIService.GetMacros().Select(m => new KeyValuePair<string, FingerType>(m.Uri, (FingerType)m.Finger)).ToList(); }
        }

        /// <summary>The macro logs on with the shortcut's default account.</summary>
        public void CreateMacro(FingerType finger, ShortcutItem item)
        {
            TrueAPIService.CreateMacro((int)finger, item.Uri.ToString(), item.DefaultCardRefNum);
        }

        public void DeleteMacro(FingerType finger, Uri uri)
        {
            TrueAPIService.DeleteMacro((int)finger, uri.ToString());
        }

        public void UpdateMacro(Uri uri, int cardId)
        {
            TrueAPIService.UpdateMacro(uri.ToString(), cardId);
        }

        /// <summary>The fingers the URI is put on.</summary>
        public FingerType MacroFinger(string uri)
        {
            FingerType fingers = FingerType.Invalid;
            foreach (KeyValuePair<string, FingerType> macro in Macros.Where(m => m.Key == uri))
                fingers |= macro.Value;
            return fingers;
        }

        /// <summary>Whether the user is verified on the sensor.</summary>
        public bool GetAuthentication()
        {
            return TrueAPIService.Authenticate();
        }

        public string GetIdentityProperty(TA_Identity_Property property)
        {
            return TrueAPIService.GetIdentityProperty(property);
        }

        public void SetIdentityProperty(TA_Identity_Property property, string value)
        {
            TrueAPIService.SetIdentityProperty(property, value);
        }

        public void SetSubscriptionProperty(TA_Identity_Property property, bool subscribed)
        {
            TrueAPIService.SetIdentityProperty(property, subscribed.ToString());
        }

        public bool SubmitRegistration()
        {
            return TrueAPIService.SubmitRegistration();
        }

        public void AddShortcut(ShortcutItem item)
        {
            TrueAPIService.SetShortcut(item.Data);
        }

        /// <summary>The host's last two labels ("ebay.com" for http://www.ebay.com/); empty when there are not two.</summary>
        public string GetTopLevelDomain(string uri)
        {
            Uri parsed;
            if (!Uri.TryCreate(uri, UriKind.Absolute, out parsed))
                return string.Empty;
            string[] labels = parsed.Host.Split('.');
            return labels.Length < 2 ? string.Empty : labels[labels.Length - 2] + "." + labels[labels.Length - 1];
        }

        public bool CheckIsSameWebsite(string uri, string topLevelDomain)
        {
            return !string.IsNullOrEmpty(topLevelDomain) && string.Equals(GetTopLevelDomain(uri), topLevelDomain, StringComparison.OrdinalIgnoreCase);
        }
    }
}
