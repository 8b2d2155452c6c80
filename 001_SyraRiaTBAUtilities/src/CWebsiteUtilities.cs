/*
 * Reduces a website string to a short host form: it strips a leading http or https scheme (written
 * with forward or back slashes) and cuts at the first forward or back slash. Strings ending in
 * ".exe" are returned unchanged. GetShortAddressOfWebsite does the same, except that addresses
 * matched by ProcessSpecialWebsites keep a fixed host-plus-path form. Both methods trace their
 * result through a static logger shared by all instances.
 */
using System;

namespace SyraRia.TBAUtilities
{
    public class CWebsiteUtilities
    {
        static private NLog.Logger m_objlogger = null;

        public CWebsiteUtilities()
        {
            try
            {
                m_objlogger = NLog.LogManager.GetLogger("SyraRia.TBAUtilities.log");
            }
            catch(Exception )
            {
                m_objlogger = null;
            }
        }

        public string GetFirstPartOfWebsite(string strWebsiteUrl)
        {
            string strDest = strWebsiteUrl;
            int iWorkerVar = 0;

            // The ".exe" test ignores case.
            if (!strWebsiteUrl.ToLower().EndsWith(".exe"))
            {

                if ((strDest.StartsWith("http://")) || (strDest.StartsWith("https://")))
                {
                    iWorkerVar = strDest.IndexOf(@"//");
                    if (iWorkerVar > -1)
                    {
                        strDest = strDest.Remove(0, iWorkerVar + 2);
                    }
                }
                else if ((strDest.StartsWith(@"http:\\")) || (strDest.StartsWith(@"https:\\")))
                {
                    // The first backslash is at index 5 for "http:" and 6 for "https:"; adding 2
                    // removes both backslashes.
                    iWorkerVar = strDest.IndexOf(@"\");
                    if (iWorkerVar > -1)
                    {
                        strDest = strDest.Remove(0, iWorkerVar + 2);
                    }
                }

                // The string is cut at the first '/' and then at the first '\', so "host/a\b"
                // becomes "host".
                iWorkerVar = strDest.IndexOf('/');
                if (iWorkerVar > -1)
                {
                    strDest = strDest.Remove(iWorkerVar);
                }

                iWorkerVar = strDest.IndexOf('\\');
                if (iWorkerVar > -1)
                {
                    strDest = strDest.Remove(iWorkerVar);
                }
            }

            if (m_objlogger != null)
            {
                m_objlogger.Trace("Dest: " + strDest);

            }

            return strDest;
        }

        public string GetShortAddressOfWebsite(string strWebsiteUrl)
        {
            string strDest = strWebsiteUrl;
            int iWorkerVar = 0;

            if (!strWebsiteUrl.ToLower().EndsWith(".exe"))
            {
                if ((strDest.StartsWith("http://")) || (strDest.StartsWith("https://")))
                {
                    iWorkerVar = strDest.IndexOf(@"//");
                    if (iWorkerVar > -1)
                    {
                        strDest = strDest.Remove(0, iWorkerVar + 2);
                    }
                }
                else if ((strDest.StartsWith(@"http:\\")) || (strDest.StartsWith(@"https:\\")))
                {
                    iWorkerVar = strDest.IndexOf(@"\");
                    if (iWorkerVar > -1)
                    {
                        strDest = strDest.Remove(0, iWorkerVar + 2);
                    }
                }

                string processedStr = "";
                // The special case is checked before any truncation, so the path part it needs is
                // still present.
                if (ProcessSpecialWebsites(strDest, out processedStr))
                {
                    strDest = processedStr;
                }
                else
                {
                    iWorkerVar = strDest.IndexOf('/');
                    if (iWorkerVar > -1)
                    {
                        strDest = strDest.Remove(iWorkerVar);
                    }

                    iWorkerVar = strDest.IndexOf('\\');
                    if (iWorkerVar > -1)
                    {
                        strDest = strDest.Remove(iWorkerVar);
                    }
                }
            }

            if (m_objlogger != null)
            {
                m_objlogger.Trace("Dest: " + strDest);

            }

            return strDest;
        }

        bool ProcessSpecialWebsites(string strWebsiteUrl, out string strDest)
        {
            bool bret = false;
            strDest = "";

            if (strWebsiteUrl.ToLower().Contains(@"www.google.com/accounts"))
            {
                strDest = @"www.google.com/accounts";
                bret = true;
            }
            else if (strWebsiteUrl.ToLower().Contains(@"www.google.com\accounts"))
            {
                strDest = @"www.google.com/accounts";
                bret = true;
            }

            return bret;
        }

    }
}
