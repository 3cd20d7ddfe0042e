using KioskWinApp.Static;
using System;
using System.IO;
namespace KioskWinApp.Helpers
{
    /// <summary>
    /// Daily text logs; all writers share one lock so lines from different threads are not
    /// interleaved.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// The date folder is worked out on every use, so a kiosk running past midnight writes
        /// into the new day's folder. ToShortDateString follows the current culture; a format
        /// containing slashes creates nested folders.
        /// </summary>
        public static string logYolu => AppVariable.AppPath + "\\Logs\\Kiosk\\" + DateTime.Now.ToShortDateString() + "\\";

        private static readonly object logLock = new object();

        /// <summary>
        /// Log dosyasının çevrileceği klasörü kontroel ediyoruz
        /// </summary>
        private static void LogKlasoruKontrol()
        {
            // Checked on every write so a log folder deleted while running is recreated.
            if (!Directory.Exists(Log.logYolu))
            {
                Directory.CreateDirectory(Log.logYolu);
            }
        }
        /// <summary>
        /// Hata Logu Düşüyoruz
        /// </summary>
        /// <param name="mesaj"></param>
        public static void HataLoguYaz(string mesaj, string method = "", string uuid = "")
        {
            // Runs outside the lock; CreateDirectory tolerates an existing folder, so concurrent
            // calls are harmless.
            LogKlasoruKontrol();
            lock (logLock) // Log işlemi için threadsafe
            {
                // AppendText creates the file if missing; an IO failure here propagates to the
                // caller.
                using (StreamWriter sw = File.AppendText(logYolu + "LogError.txt"))
                {
                    if (!string.IsNullOrWhiteSpace(method))
                    {
                        // When uuid is empty the line still contains its separator, keeping column
                        // positions stable.
                        sw.WriteLine($"{DateTime.Now.ToString()} : {uuid} : {method} -> {mesaj}");
                    }
                    else
                    {
                        sw.WriteLine($"{DateTime.Now.ToString()} : {uuid} : {mesaj}");
                    }
                    // Redundant with the using block, which also disposes the writer.
                    sw.Close();
                }
            }
        }
        /// <summary>
        /// Çalışma Logu
        /// </summary>
        /// <param name="mesaj"></param>
        public static void CalismaLogu(string mesaj, string method = "", string uuid = "")
        {
            LogKlasoruKontrol();
            lock (logLock) // Log işlemi için threadsafe
            {
                using (StreamWriter sw = File.AppendText(logYolu + "LogCalisma.txt"))
                {
                    if (!string.IsNullOrWhiteSpace(method))
                    {
                        sw.WriteLine($"{DateTime.Now.ToString()} : {uuid} : {method} -> {mesaj}");
                    }
                    else
                    {
                        sw.WriteLine($"{DateTime.Now.ToString()} : {uuid} : {mesaj}");
                    }
                    sw.Close();
                }
            }
        }

        /// <summary>
        /// Event Logu
        /// </summary>
        /// <param name="mesaj"></param>
        public static void EventLogu(string mesaj, string method = "", string uuid = "")
        {
            LogKlasoruKontrol();
            lock (logLock) // Log işlemi için threadsafe
            {
                using (StreamWriter sw = File.AppendText(logYolu + "Event.txt"))
                {
                    if (!string.IsNullOrWhiteSpace(method))
                    {
                        sw.WriteLine($"{DateTime.Now.ToString()} : {uuid} : {method} -> {mesaj}");
                    }
                    else
                    {
                        sw.WriteLine($"{DateTime.Now.ToString()} : {uuid} : {mesaj}");
                    }
                    sw.Close();
                }
            }
        }

        /// <summary>
        /// Kart Okutuldu
        /// </summary>
        /// <param name="mesaj"></param>
        /// <param name="method"></param>
        public static void KartOkutulduLogu(string mesaj, string method = "")
        {
            LogKlasoruKontrol();
            lock (logLock) // Log işlemi için threadsafe
            {
                // Card-read lines carry no uuid column, unlike the other three logs.
                using (StreamWriter sw = File.AppendText(logYolu + "KartOkutma.txt"))
                {
                    if (!string.IsNullOrWhiteSpace(method))
                    {
                        sw.WriteLine($"{DateTime.Now.ToString()} : {method} -> {mesaj}");
                    }
                    else
                    {
                        sw.WriteLine($"{DateTime.Now.ToString()} : {mesaj}");
                    }
                    sw.Close();
                }
            }
        }
    }

}
