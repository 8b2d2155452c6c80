/*
 * Reads a JSON list of known login sites from a file whose folder comes from a registry value
 * under the local machine hive, and finds the site entry that matches a page URL.
 * LoadConfigWhiteList must run before GetWebsiteObjectByURL, which returns null while nothing is
 * loaded. The file is read at most once per instance: block comments are stripped, the rest is
 * deserialized into _rootObject, and later calls reuse that result. A URL matches an entry when
 * its host equals or is a subdomain of the entry's domain and the entry's URL regex matches the
 * full URL string.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace IEWebSiteLogon
{
    class ConfigMgr
    {
        /// <summary>
        /// Deserialized configuration; stays null if the path is missing, the file is absent or
        /// empty after comment removal, or deserialization yields nothing.
        /// </summary>
        private ConfigRootObject _rootObject;
        /// <summary>
        /// Set on the first load attempt, whether it succeeds or not, so a failed load is never
        /// retried by this instance.
        /// </summary>
        private bool _isWhiteListLoaded;

        public bool LoadConfigWhiteList()
        {
            if (_isWhiteListLoaded)
            {
                return _rootObject != null;
            }

            // Marked before any file access, so the early returns below also count as the one load
            // attempt.
            _isWhiteListLoaded = true;

            string configPath =  GetConfigWhiteListPath();

            if (String.IsNullOrEmpty(configPath))
            {
                return false;
            }

            if (File.Exists(configPath) == false)
            {
                return false;
            }

            FileStream fs = new FileStream(configPath, FileMode.Open, FileAccess.Read, FileShare.Read);
            StreamReader sr = new StreamReader(fs);

            String szFileContent = sr.ReadToEnd();

            /*remove comments*/
            Regex reg = new Regex(@"\/\*[\w\W\r\n]*?\*\/");
            szFileContent = reg.Replace(szFileContent, "");

            if (!String.IsNullOrEmpty(szFileContent))
            {
                DataContractJsonSerializer serlizer = new DataContractJsonSerializer(typeof(ConfigRootObject));

                MemoryStream sucStream = new MemoryStream(Encoding.UTF8.GetBytes(szFileContent));
                _rootObject = serlizer.ReadObject(sucStream) as ConfigRootObject;
                sucStream.Close();
            }

            return (_rootObject != null);
        }

        /// <summary>
        /// Entries are checked in list order and the first one passing both the domain and the URL
        /// regex test wins. A URL that Uri cannot parse throws here.
        /// </summary>
        public WebsiteObject GetWebsiteObjectByURL(string url)
        {
            if (_rootObject != null)
            {
                Uri uirUrl = new Uri(url);

                foreach (WebsiteObject website in _rootObject.WebsiteList)
                {
                    if (HostMatchesDomain(uirUrl.Host, website.Domain))
                    {
                        // The URL pattern is not anchored by this code, so it matches anywhere in
                        // the URL unless the pattern itself uses ^ or $.
                        Regex r = new Regex(website.URL);
                        if (r.IsMatch(url))
                        {
                            return website;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// A leading dot in the domain is ignored, and suffix matches need a dot boundary:
        /// ".example.com" accepts "example.com" and "login.example.com" but not "badexample.com".
        /// </summary>
        private static bool HostMatchesDomain(string host, string domain)
        {
            if (String.IsNullOrEmpty(host) || String.IsNullOrEmpty(domain))
            {
                return false;
            }

            string bareDomain = domain.Trim().TrimStart('.');
            if (bareDomain.Length == 0)
            {
                return false;
            }

            return String.Equals(host, bareDomain, StringComparison.OrdinalIgnoreCase)
                || host.EndsWith("." + bareDomain, StringComparison.OrdinalIgnoreCase);
        }

        private string GetConfigWhiteListPath()
        {
            try
            {
                // Any exception, including a missing key or value, ends in the catch and yields an
                // empty path. The fixed relative path is appended straight onto the registry
                // value, so that value must end with a separator.
                RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"Software\RenviNia\SyraRia");
                string szHomePath = regKey.GetValue("TBA_HOME").ToString();
                if (!String.IsNullOrEmpty(szHomePath))
                {
                    szHomePath += @"websitelogon@syraria.com\chrome\content\config.json";
                    return szHomePath;
                }
            }
            catch (Exception)
            {
            }

            return string.Empty;
        }
    }
}
