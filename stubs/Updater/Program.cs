// Stand-in for Updater.exe, the maker's updater (an outside program that can't be had here). The
// kiosk starts it from its own folder to restart itself (SettingForm's restart button, a newer
// Sync-Kiosk.NewUpdate in SyncForm) and names it as its auto-start target. It downloads nothing:
// it ends the kiosk that runs from its folder, if one does, and starts KioskWinAppV2.exe from that
// folder again.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Updater
{
    internal static class Program
    {
        private static void Main()
        {
            // The kiosk starts it by a path with '\\' (found under Mono with MONO_IOMAP=all), which
            // is no separator to Mono's own path calls.
            var folder = Path.GetDirectoryName(typeof(Program).Assembly.Location.Replace('\\', Path.DirectorySeparatorChar));
            var kiosk = Path.Combine(folder, "KioskWinAppV2.exe");
            foreach (var process in Process.GetProcesses().Where(p => RunsFrom(p, kiosk)))
            {
                process.Kill();
                process.WaitForExit();
            }
            Process.Start(new ProcessStartInfo(kiosk) { UseShellExecute = false, WorkingDirectory = folder });
        }

        /// <summary>
        /// Under Mono the kiosk's process is mono's, with the kiosk's assembly mapped into it; on
        /// Windows it is the kiosk's own.
        /// </summary>
        private static bool RunsFrom(Process process, string kiosk)
        {
            try
            {
                var maps = "/proc/" + process.Id + "/maps";
                return File.Exists(maps)
                    ? File.ReadAllLines(maps).Any(line => line.EndsWith(" " + kiosk))
                    : string.Equals(process.MainModule.FileName, kiosk, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false; // gone meanwhile, or not ours to read
            }
        }
    }
}
