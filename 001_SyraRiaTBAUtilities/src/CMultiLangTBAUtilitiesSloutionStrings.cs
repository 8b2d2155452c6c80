/*
 * Supplies UI strings looked up by numeric ID through Mui, and the UI culture name chosen from a
 * language ID kept in the registry. The public static string fields are filled by Mui.GetString
 * when the type is initialized. SetStrings calls Mui.Load and then re-reads three of them, leaving
 * the rest with their initial values.
 */
using System;
using System.Reflection;
using System.Resources;
using Microsoft.Win32;
using NLog;
namespace SyraRia.TBAUtilities
{
    class CMultiLangTBAUtilitiesSloutionStrings
    {
        private static NLog.Logger m_objlogger = null;
        internal static void SetStrings()
        {
            try
            {
                m_objlogger = NLog.LogManager.GetLogger("SyraRia.TBAUtilities.log");
                ResourceManager resourceManager = new ResourceManager("SyraRia.TBAUtilities.SyraRia.TBAUtilities",
                      Assembly.GetExecutingAssembly());
                // A constructor never returns null, so this block runs whenever the
                // ResourceManager constructor does not throw. Any exception, from here or from
                // Mui, is swallowed and the fields keep their earlier values.
                if (resourceManager != null)
                {
                    Mui.Load();
                    m_TSTBA_CIDLG_ActiveEnrollDisabled = Mui.GetString(514);
                    m_TSTBA_CIDLG_DomainAccountlogonworkgroup = Mui.GetString(105);
                    m_TSTBA_CIDLG_Welcome = Mui.GetString(108);
                }
            }
            catch (Exception )
            {
            }
        }

        internal static string GetUILanguage()
        {
            int MultilanguageValue = GetMultilanguageValue();
            string UILanguage = "";
            // Maps the registry value to a culture name: 1034 gives es-ES and 1031 gives de-DE.
            // Anything else, including 1033 or 0, falls back to en-US.
            switch(MultilanguageValue)
            {
	            case 1031:
	                UILanguage="de-DE";
	                break;
	            case 1034:
	                UILanguage="es-ES";
	                break;
	            default:
	                UILanguage="en-US";
	                break;		
            }
            return UILanguage;		
        }
        private static int GetMultilanguageValue()
        {
             CRegistryServices objreg = null;
            		objreg = new CRegistryServices();
		    // ReadRegistry must assign its out argument, so this 1033 is replaced by whatever that
		    // call returns.
		    string LanguageID = "1033";
		    objreg.ReadRegistry(
		    (int)(int)RegistryRootKeys.HKLM,
		    "Software\\SyraRia", 
		    "LanguageID", 
		    out LanguageID);
		    // A null string converts to 0, which GetUILanguage maps to en-US. A non-numeric string
		    // throws FormatException, which reaches the caller of GetUILanguage.
		    return Convert.ToInt32(LanguageID);
        }
		/// <summary>
		/// Static initializers run at type initialization, so these lookups happen before the
		/// Mui.Load call made inside SetStrings.
		/// </summary>
		public static string m_TSTBA_CIDLG_ActiveEnrollDisabled = Mui.GetString(514);
		public static string m_TSTBA_CIDLG_DomainAccountlogonworkgroup = Mui.GetString(105);
		public static string m_TSTBA_CIDLG_Welcome = Mui.GetString(108);

		//###############
		//for usage gui hint
		public static string m_TSTBA_CIDLG_Help = "This is Vista CP Help";
		public static string m_TSTBA_CIDLG_Type_Help = Mui.GetString(104);

		//###############
		public static string m_TSTBA_CSDLG_AdminLogonOnly = Mui.GetString(106); 
		public static string m_TSTBA_CSDLG_Type_AdminLogonOnly = Mui.GetString(107);
    }//#end of class
}//#end of namespace
