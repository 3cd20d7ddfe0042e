using System.Collections.Generic;

namespace KioskWinApp.Models
{
    /// <summary>
    /// Settings persisted as settings.json by GlobalSettings; property names are the JSON keys, so
    /// renaming one drops the saved value on next load.
    /// </summary>
    public class AppSetting
    {
        public AppSetting()
        {
            // Start with an empty list so a fresh instance never has a null device list.
            Devices = new List<OkuyucuCihaz>();
        }

        public bool IsTopmostApp { get; set; }

        /// <summary>
        /// Ses Çalsın Mı?
        /// </summary>
        public bool PlaySound { get; set; }

        /// <summary>
        /// Bekleme Anonsu Logosu Pozisyonu
        /// </summary>
        public string WaitLogoPosition { get; set; }

        /// <summary>
        /// Bekleme Anonsu Logosu Boyutu
        /// </summary>
        public string WaitLogoSize { get; set; }

        /// <summary>
        /// Bekleme Anonsu Yazısı
        /// </summary>
        public string WaitCommandText { get; set; }

        /// <summary>
        /// Bekleme Anonsu Yazısı Pozisyonu
        /// </summary>
        public string WaitCommandPosition { get; set; }

        /// <summary>
        /// Bekleme Anonsu Yazısı Font Boyutu
        /// </summary>
        public string WaitCommandFontSize { get; set; }

        /// <summary>
        /// Pixel sizes for the online list; zero is the default when the JSON file lacks the key.
        /// </summary>
        public int OnlineListHeight { get; set; }

        public int OnlineListColumnWidth { get; set; }

        /// <summary>
        /// Cihazlar
        /// </summary>
        public List<OkuyucuCihaz> Devices { get; set; }
    }
}
