// Verbs for 003 and 005: back up the session user's profile to a file and restore it, and list a
// user's quick-launch icons.
using System;
using System.Collections.Generic;
using SyraRia.Icons;
using SyraRia.ProfileManagement;

namespace Host
{
    public static partial class Verbs
    {
        /// <summary>export-profile FILE PASSPHRASE</summary>
        public static int export_profile(string[] args)
        {
            bool bResult = CProfileManagement.GetInstance().ExportUserProfile(args[1], args[0]);
            Console.WriteLine("ExportUserProfile: " + bResult);
            return bResult ? 0 : 1;
        }

        /// <summary>import-profile FILE PASSPHRASE</summary>
        public static int import_profile(string[] args)
        {
            int iResult = CProfileManagement.GetInstance().ImportUserProfile(args[1], args[0]);
            Console.WriteLine("ImportUserProfile: " + iResult);
            return iResult == 0 ? 1 : 0;
        }

        /// <summary>list-ql-icons USER DOMAIN [Website|Application|CustomOEM|Action]</summary>
        public static int list_ql_icons(string[] args)
        {
            eQLIconDataBaseType eType = (eQLIconDataBaseType)Enum.Parse(typeof(eQLIconDataBaseType), "QLIcon_DataBase_" + (args.Length > 2 ? args[2] : "Website"));
            List<QLIcon> lstIcons;
            bool bResult = QuickLaunchModule.GetInstance().GetQLIconForUser(args[0], args[1], eType, out lstIcons);
            foreach (QLIcon objIcon in lstIcons)
            {
                Console.WriteLine(objIcon.QLIconTip + "\t" + objIcon.QLIconLaunchPath);
            }
            return bResult ? 0 : 1;
        }
    }
}
