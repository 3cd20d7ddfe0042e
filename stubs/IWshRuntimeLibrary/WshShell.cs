// Stand-in for the Windows Script Host COM library (IWshRuntimeLibrary), which is not on this
// machine. A shortcut it saves is a small text file (target, icon, description) at the shortcut's
// path, written only where that folder exists.
using System;
using System.IO;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string Description { get; set; }
        string IconLocation { get; set; }
        string TargetPath { get; set; }
        void Save();
    }

    public class WshSpecialFolders
    {
        public object Item(ref object index) =>
            Environment.GetFolderPath((Environment.SpecialFolder)Enum.Parse(typeof(Environment.SpecialFolder), index.ToString(), true));
    }

    public class WshShell
    {
        public WshSpecialFolders SpecialFolders { get; } = new WshSpecialFolders();

        public object CreateShortcut(string pathLink) => new Shortcut(pathLink);

        private class Shortcut : IWshShortcut
        {
            private readonly string _path;
            public Shortcut(string path) { _path = path; }
            public string Description { get; set; }
            public string IconLocation { get; set; }
            public string TargetPath { get; set; }

            public void Save()
            {
                var path = _path.Replace('\\', Path.DirectorySeparatorChar);
                if (Directory.Exists(Path.GetDirectoryName(path)))
                    File.WriteAllText(path, $"TargetPath={TargetPath}\nIconLocation={IconLocation}\nDescription={Description}\n");
            }
        }
    }
}
