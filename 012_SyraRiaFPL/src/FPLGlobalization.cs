/*
 * Holds four UI strings fetched by numeric ID from Mui and maps a language ID stored in the
 * registry to a culture name.
 */
using System;
using System.Text;
using SyraRia.TBAUtilities;

namespace SyraRia.FPL
{
    class FPLGlobalization
    {
        public static string m_TSFPL_CFPLM_EU = Mui.GetString(514);
        public static string m_TSFPL_CFPLM_UNA = Mui.GetString(476);

        public static string m_TSFPL_CLM_SUIT_UAUD = Mui.GetString(505);
        public static string m_TSFPL_CLM_SUIT_UAUV = Mui.GetString(506);

        /// <summary>
        /// Re-reads the four strings into the static fields; if a lookup throws, the fields not yet
        /// reached keep their earlier values.
        /// </summary>
        public static void SetStrings()
        {
            try
            {
                m_TSFPL_CFPLM_EU = Mui.GetString(514);
                m_TSFPL_CFPLM_UNA = Mui.GetString(476);

                m_TSFPL_CLM_SUIT_UAUD = Mui.GetString(505);
                m_TSFPL_CLM_SUIT_UAUV = Mui.GetString(506);
            }
            catch (Exception Exp)
            {

            }
        }

        public static string GetUICulture()
        {
            int localeID;
            // Registry.GetValue returns the 0x409 default when the value is missing and null when
            // the key is missing, and ?? maps that null to 0x409 (1033) as well; a value that is
            // not an integer makes the cast throw.
            localeID = (int)(Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\Software\\SyraRia", "LanguageID", 0x409) ?? 0x409);
            string cultString = "";

            switch (localeID)
            {
                case 1031:
                    cultString = "de-DE"; break;
                case 1034:
                    cultString = "es-ES"; break;
                case 1036:
                    cultString = "fr-FR"; break;
                // Any ID other than 1031, 1034 or 1036, including 1033, yields en-US.
                default:
                    cultString = "en-US"; break;
            }
            return cultString;
        }
    }
}
