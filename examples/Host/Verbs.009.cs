// 009 ProfileManagement: the version-3 profile backup, as the native host calls it.
using System;
using BioLayerAdapter;
using ProfileManagement;

namespace Host
{
    public static partial class Verbs
    {
        /// <summary>export-tsd FILE PASSPHRASE [NICKNAME]: the current user's profile; a nickname is first given to the biometric service's vCard.</summary>
        public static int export_tsd(string[] args)
        {
            if (args.Length > 2)
                new BioLayer().SetvCard(new vCard(args[2], "", "", "", "", "", ""));
            UserProfileStatus eStatus = CProfileManagement.GetInstance().ExportUserProfile(args[1], args[0]);
            Console.WriteLine(eStatus);
            return (int)eStatus;
        }

        /// <summary>import-tsd FILE PASSPHRASE [FLAGS]: FLAGS are PM_FLAGS names joined by commas, or their number.</summary>
        public static int import_tsd(string[] args)
        {
            int iEffective;
            int iFlags = args.Length > 2 ? (int)Enum.Parse(typeof(PM_FLAGS), args[2]) : 0;
            UserProfileStatus eStatus = CProfileManagement.GetInstance().ImportUserProfile(args[1], args[0], iFlags, out iEffective);
            vCard card = new vCard();
            new BioLayer().GetvCard(ref card);
            Console.WriteLine(eStatus + " effective: " + (PM_FLAGS)iEffective + " vCard nickname: " + card.Nickname);
            return (int)eStatus;
        }
    }
}
