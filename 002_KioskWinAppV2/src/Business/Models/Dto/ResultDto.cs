namespace Business.Models.Dto
{
    /// <summary>
    /// Generic method result; callers check Success before reading ReturnData, which is untyped and
    /// must be cast.
    /// </summary>
    public class ResultDto
    {
        /// <summary>
        /// Ulaşılan Metod başarılı mı?
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// Başarılı İşlem Mesajı
        /// </summary>
        public string SuccessMessage { get; set; }

        /// <summary>
        /// Hata Yakalandı ise gönderilecek mesaj
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Geriye Dönen Veri
        /// </summary>
        public object ReturnData { get; set; }

        /// <summary>
        /// Geriye Dönen Veri Kümesi
        /// </summary>
        public System.Collections.Generic.ICollection<object> ReturnDataList { get; set; }
    }
}
