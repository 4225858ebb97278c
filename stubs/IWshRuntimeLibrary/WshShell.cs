// Stand-in for IWshRuntimeLibrary, the Windows Script Host object model (WshShellClass), used for
// shell shortcuts. A shortcut here is a small text file at the .lnk path holding its target path.
using System;
using System.IO;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string FullName { get; }
        string TargetPath { get; set; }
        void Save();
    }

    public class WshShellClass
    {
        public object CreateShortcut(string pathLink)
        {
            return new WshShortcut(pathLink);
        }

        private class WshShortcut : IWshShortcut
        {
            public WshShortcut(string fullName)
            {
                FullName = fullName;
                if (File.Exists(fullName))
                    TargetPath = File.ReadAllText(fullName).Trim();
            }

            public string FullName { get; private set; }

            public string TargetPath { get; set; }

            public void Save()
            {
                File.WriteAllText(FullName, TargetPath ?? "");
            }
        }
    }
}
