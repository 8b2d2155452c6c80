// Stand-in for the Windows Script Host object model (IWshRuntimeLibrary): a shortcut file is kept
// as "key=value" lines (TargetPath, IconLocation) instead of the shell's binary .lnk format.
using System.Collections.Generic;
using System.IO;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string FullName { get; }
        string TargetPath { get; set; }
        string IconLocation { get; set; }
        void Save();
    }

    public interface WshShell
    {
        object CreateShortcut(string PathLink);
    }

    public class WshShellClass : WshShell
    {
        public virtual object CreateShortcut(string PathLink)
        {
            // No extension check here, unlike the Windows Script Host, which rejects a path not
            // ending in .lnk or .url.
            return new WshShortcut(PathLink);
        }

        private class WshShortcut : IWshShortcut
        {
            public WshShortcut(string path)
            {
                FullName = path;
                // A new shortcut keeps TargetPath and IconLocation null here, where the real
                // object gives empty strings.
                if (!File.Exists(path))
                    return;
                Dictionary<string, string> values = new Dictionary<string, string>();
                foreach (string line in File.ReadAllLines(path))
                {
                    int i = line.IndexOf('=');
                    if (i > 0)
                        values[line.Substring(0, i)] = line.Substring(i + 1);
                }
                string value;
                TargetPath = values.TryGetValue("TargetPath", out value) ? value : "";
                IconLocation = values.TryGetValue("IconLocation", out value) ? value : "";
            }

            public string FullName { get; private set; }
            public string TargetPath { get; set; }
            public string IconLocation { get; set; }

            public void Save()
            {
                File.WriteAllLines(FullName, new[] { "TargetPath=" + TargetPath, "IconLocation=" + IconLocation });
            }
        }
    }
}
