using System.Windows.Forms;
using KioskWinAppV2.Core;

namespace KioskWinAppV2.Models
{
    /// <summary>
    /// Describes this desktop for the server; Type and Version are filled in automatically.
    /// </summary>
    public class ClientModel
    {
        /// <summary>
        /// Kiosk Kullanıcı adı
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Bağlı Olduğu Okulun Kodu
        /// </summary>
        public string SchoolCode { get; set; }

        /// <summary>
        /// Bağlı Olduğu Okulun İsmi
        /// </summary>
        public string SchoolFullName { get; set; }

        /// <summary>
        /// Kiosk Ekran Adı
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Bilgisayarın adı
        /// </summary>
        public string DesktopName { get; set; }

        public string Type { get; set; } = ConstStatickVariable.DesktopKioskType;

        /// <summary>
        /// Read from the assembly at construction, so it always reports the running build rather
        /// than a stored value.
        /// </summary>
        public string Version { get; set; } = Application.ProductVersion;
    }
}
