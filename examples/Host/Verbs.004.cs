// Verbs for 004's COM entry: CEDSFactory -> IEnrollmentDatastore, as the native host calls it.
using System;
using System.Collections;
using SyraRia.EDS;

namespace Host
{
    public static partial class Verbs
    {
        private static IEnrollmentDatastore Eds()
        {
            return new CEDSFactory().GetInstance();
        }

        /// <summary>eds-get-user NAME DOMAIN: gets (or makes) the user.</summary>
        public static int eds_get_user(string[] args)
        {
            EDSUser user;
            int ret = Eds().GetUser(args[0], args[1], out user);
            Console.WriteLine("GetUser: " + ret + (user == null ? "" : " " + user.Domain + "\\" + user.Name + " password=" + (user.Password == "" ? "no" : "yes") + " theme=" + user.Theme + " fingers=" + user.FingerCount));
            return ret == 1 ? 0 : 1;
        }

        /// <summary>eds-commit-user NAME DOMAIN PASSWORD THEME: sets the password and the theme setting, then commits.</summary>
        public static int eds_commit_user(string[] args)
        {
            IEnrollmentDatastore eds = Eds();
            EDSUser user;
            if (eds.GetUser(args[0], args[1], out user) != 1)
            {
                Console.WriteLine("GetUser: 0");
                return 1;
            }
            user.Password = args[2];
            user.Theme = args[3];
            int ret = eds.Commit();
            Console.WriteLine("Commit: " + ret);
            return ret == 1 ? 0 : 1;
        }

        /// <summary>eds-list-users: every stored user, with fingers and logon status.</summary>
        public static int eds_list_users(string[] args)
        {
            EDSUserCollection users;
            ArrayList list;
            bool needSave;
            if (Eds().GetAllUsersInfo(out users) != 1 || users.GetAllEDSUser(out list, out needSave) != 1)
            {
                Console.WriteLine("no users");
                return 1;
            }
            foreach (EDSUser user in list)
            {
                Console.WriteLine(user.Domain + "\\" + user.Name + " fingers=" + user.FingerCount + " winlogon=" + user.WinLogOnStatus);
            }
            return 0;
        }

        /// <summary>eds-get-theme NAME DOMAIN</summary>
        public static int eds_get_theme(string[] args)
        {
            string tile, theme;
            int touchIndex;
            bool ok = Eds().GetAdministrationPanelData(args[0], args[1], out tile, out theme, out touchIndex);
            Console.WriteLine("theme: " + theme);
            return ok ? 0 : 1;
        }
    }
}
