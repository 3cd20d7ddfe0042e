/*
 * Lists QR and card reader kinds, numbered from 1, with display names.
 */
using System.ComponentModel.DataAnnotations;

namespace KioskWinApp.Models
{
    public enum EnDeviceType
    {
        [Display(Name = "QR Okuyucu")]
        QROkuyucu = 1,

        [Display(Name = "Kart Okuyucu")]
        KartOkuyucu = 2
    }
}
