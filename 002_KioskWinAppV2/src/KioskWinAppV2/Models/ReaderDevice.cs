using System;
using System.Collections.Generic;

namespace KioskWinAppV2.Models
{
    /// <summary>
    /// One attached reader; string fields such as BaglantiSekli and OkuyucuTipi are compared by
    /// text, so their exact spelling matters.
    /// </summary>
    public class ReaderDevice
    {
        public int Id { get; set; }
        /// <summary>
        /// The key the server and the reader editor use for this device.
        /// </summary>
        public Guid? GuidId { get; set; }
        public int ClientId { get; set; }

        /// <summary>
        /// Cihaz Tanımı
        /// </summary>
        public string CihazTanimi { get; set; }

        /// <summary>
        /// Otomatik, Anonsla Yönlendirme
        /// </summary>
        public string KapiCalismaSekli { get; set; }

        /// <summary>
        /// Zkteco, MTI vb
        /// </summary>
        public string CihazModel { get; set; }

        /// <summary>
        /// QRTouch, ZK vb...
        /// </summary>
        public string CihazVersion { get; set; }

        /// <summary>
        /// CihazId
        /// </summary>
        public string CihazId { get; set; }

        /// <summary>
        /// NETWORK, COM, HID
        /// </summary>
        public string BaglantiSekli { get; set; }

        /// <summary>
        /// COM1 vb..
        /// </summary>
        public string BaglantiPort { get; set; }

        /// <summary>
        /// Com Portlu Okuyucuların Baud rate i
        /// </summary>
        public int Baudrate { get; set; }

        /// <summary>
        /// Okuyucu Bağlantı Ip Adresi
        /// </summary>
        public string BaglantiIp { get; set; }

        /// <summary>
        /// Okuyucu Bağlantı Ip Port Numarası
        /// </summary>
        public int BaglantiIpPort { get; set; }

        /// <summary>
        /// Okuyucu Bağlantı Time out süresi
        /// </summary>
        public int BaglantiTimeOut { get; set; }

        /// <summary>
        /// Okuyucu Aktif Mi?
        /// </summary>
        public bool Aktif { get; set; }

        /// <summary>
        /// Okuyucu Silinmiş Mi?
        /// </summary>
        public bool Silinmis { get; set; }

        /// <summary>
        /// Bu Okuyucuda Kart Gösterildiğinv anons açık mı?
        /// </summary>
        public bool AnonsAktif { get; set; }

        /// <summary>
        /// Bu Okuyucuda Kart Gösterildiğinde Kapı Açılacak mı?
        /// </summary>
        public bool KapiAcmaAktif { get; set; }

        /// <summary>
        /// Relay hold time in milliseconds; zero when not set.
        /// </summary>
        public int RoleTimeMs { get; set; }

        /// <summary>
        /// Otomatik Kart Gösterildiğinde Zamn Kontrol Yapılsın mı?
        /// </summary>
        public bool ZamanKontrolAktif { get; set; }

        /// <summary>
        /// Tetik Cihaz Id Kart Okutuğunda Bu cihaz üstünden kontrol yap
        /// </summary>
        public int? TetikCihazId { get; set; }

        /// <summary>
        /// Stored as free text; no enum constrains the value here.
        /// </summary>
        public string GecisYetkiTuru { get; set; }

        /// <summary>
        /// Cihaz Tipi, EnDeviceType enum dan gelir
        /// </summary>
        public string OkuyucuTipi { get; set; }

        public bool RoleVarMi { get; set; }
        public string BaglantiSifresi { get; set; }

        /// <summary>
        /// Not initialised, so this is null unless the JSON or caller supplies it; check before
        /// iterating.
        /// </summary>
        public List<ReaderDeviceDoorTime> ReaderDeviceDoorTimes { get; set; }

        /// <summary>
        /// Defaults use local time at construction; deserialisation overwrites them when the key is
        /// present.
        /// </summary>
        public DateTime KayitTarihi { get; set; } = DateTime.Now;
        public DateTime? GuncellemeTarihi { get; set; } = DateTime.Now;

        /// <summary>
        /// Defaults to true, so a device loaded from JSON without this key still beeps.
        /// </summary>
        public bool BipActive { get; set; } = true;
        public bool OkuyucuUzerindeRoleSuresiniBeklet { get; set; }
        public bool OpenDoorAsync { get; set; }
    }
    /// <summary>
    /// One open-time window for a reader; StartTime and EndTime are times of day with no date part.
    /// </summary>
    public class ReaderDeviceDoorTime
    {
        public int Id { get; set; }

        /// <summary>
        /// Hafta Günü, Tüm Zamanlarda Açık ise = Tümü
        /// </summary>
        public string DayName { get; set; }

        /// <summary>
        /// Hafta Başlangıç Zamanı
        /// </summary>
        public TimeSpan StartTime { get; set; }

        /// <summary>
        /// Hafta Bitiş Zamanı
        /// </summary>
        public TimeSpan EndTime { get; set; }

        /// <summary>
        /// Cihaz Numarası
        /// </summary>
        public int ReaderDeviceId { get; set; }

        /// <summary>
        /// Geçici Oarala Olarak Açılacaksa bitiş süresi
        /// </summary>
        public DateTime? EndDate { get; set; }

        /// <summary>
        /// Yetkinin Aktifliği
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Yetki Adı
        /// </summary>
        public string GroupName { get; set; } = "Tümü";
    }
}
