using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace KioskWinAppV2.Utils
{
    /// <summary>
    /// Resim sıkıştırma utility sınıfı
    /// </summary>
    public class ImageCompressor
    {
        /// <summary>
        /// Resmi sıkıştırarak kaydet
        /// </summary>
        /// <param name="originalImage">Orijinal resim</param>
        /// <param name="settings">Sıkıştırma ayarları</param>
        /// <returns>Sıkıştırılmış resim byte array'i</returns>
        public static byte[] CompressImage(Image originalImage, CompressionSettings settings = null)
        {
            // A null settings argument means the defaults: quality 75, at most 1920x1080, aspect
            // ratio kept.
            if (settings == null)
                settings = new CompressionSettings();

            // Orijinal resmi kopyalayarak yeni bitmap oluştur
            using (Bitmap originalCopy = CreateImageCopy(originalImage))
            {
                // The copy is scaled down and painted onto a white 32bpp canvas before encoding,
                // so the caller's image is only read, never changed or disposed.
                using (Bitmap compressedBitmap = ResizeImage(originalCopy, settings))
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        // JPEG encoder parametreleri
                        EncoderParameters encoderParams = new EncoderParameters(1);
                        // Quality is passed as an int, so the encoder gets a 32-bit value. The
                        // settings comment gives its range as 0 to 100.
                        encoderParams.Param[0] = new EncoderParameter(Encoder.Quality, settings.Quality);

                        // JPEG encoder'ı al
                        ImageCodecInfo jpegEncoder = GetEncoderInfo("image/jpeg");
                        // FirstOrDefault returns null when GDI+ has no encoder registered for the
                        // MIME type. The failure is raised before anything is written.
                        if (jpegEncoder == null)
                        {
                            throw new InvalidOperationException("JPEG codec bulunamadı.");
                        }

                        // Compressed bitmap'i MemoryStream'e kaydet
                        compressedBitmap.Save(ms, jpegEncoder, encoderParams);
                        // ToArray returns a standalone copy, so the result stays valid after the
                        // stream is disposed.
                        return ms.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Resmi sıkıştırıp dosyaya kaydet
        /// </summary>
        /// <param name="originalImage">Orijinal resim</param>
        /// <param name="outputPath">Çıkış dosya yolu</param>
        /// <param name="settings">Sıkıştırma ayarları</param>
        public static void CompressAndSave(Image originalImage, string outputPath, CompressionSettings settings = null)
        {
            try
            {
                byte[] compressedData = CompressImage(originalImage, settings);
                File.WriteAllBytes(outputPath, compressedData);
            }
            catch (Exception ex)
            {
                // Hata durumunda orijinal resmi kaydet
                originalImage.Save(outputPath);
                throw; // Hatayı yukarı fırlat
            }
        }

        /// <summary>
        /// Resmin bağımsız bir kopyasını oluştur
        /// </summary>
        /// <param name="sourceImage">Kaynak resim</param>
        /// <returns>Kopyalanmış bitmap</returns>
        private static Bitmap CreateImageCopy(Image sourceImage)
        {
            try
            {
                // Resmin aynı boyutlarında yeni bir bitmap oluştur
                Bitmap copiedImage = new Bitmap(sourceImage.Width, sourceImage.Height, PixelFormat.Format32bppArgb);
                
                using (Graphics g = Graphics.FromImage(copiedImage))
                {
                    // Arkaplanı beyaz yap
                    g.Clear(Color.White);
                    
                    // Orijinal resmi çiz
                    g.DrawImage(sourceImage, 0, 0, sourceImage.Width, sourceImage.Height);
                }
                
                return copiedImage;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Resmi verilen boyutlara göre yeniden boyutlandır
        /// </summary>
        /// <param name="originalImage">Orijinal resim</param>
        /// <param name="settings">Sıkıştırma ayarları</param>
        /// <returns>Yeniden boyutlandırılmış bitmap</returns>
        private static Bitmap ResizeImage(Image originalImage, CompressionSettings settings)
        {
            int originalWidth = originalImage.Width;
            int originalHeight = originalImage.Height;

            // Yeni boyutları hesapla (aspect ratio korunarak)
            var (newWidth, newHeight) = CalculateNewDimensions(
                originalWidth, 
                originalHeight, 
                settings.MaxWidth, 
                settings.MaxHeight, 
                settings.MaintainAspectRatio);

            // Yeni bitmap oluştur
            try
            {
                // Size comes from CalculateNewDimensions, so an image already within the limits is
                // redrawn at its own size, not enlarged.
                Bitmap resizedBitmap = new Bitmap(newWidth, newHeight, PixelFormat.Format32bppArgb);
                
                using (Graphics g = Graphics.FromImage(resizedBitmap))
                {
                    // High quality resize için ayarlar
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                    
                    // Beyaz arkaplan (JPEG şeffaflığı desteklemediği için)
                    g.Clear(Color.White);
                    
                    // Resmi yeniden boyutlandır ve çiz
                    g.DrawImage(originalImage, 0, 0, newWidth, newHeight);
                }

                return resizedBitmap;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Yeni boyutları hesapla (aspect ratio korunarak)
        /// </summary>
        /// <param name="originalWidth">Orijinal genişlik</param>
        /// <param name="originalHeight">Orijinal yükseklik</param>
        /// <param name="maxWidth">Maksimum genişlik</param>
        /// <param name="maxHeight">Maksimum yükseklik</param>
        /// <param name="maintainAspectRatio">Aspect ratio korunsun mu?</param>
        /// <returns>Yeni boyutlar</returns>
        private static (int width, int height) CalculateNewDimensions(int originalWidth, int originalHeight, int maxWidth, int maxHeight, bool maintainAspectRatio)
        {
            int newWidth = originalWidth;
            int newHeight = originalHeight;

            // Without aspect ratio each side is clamped on its own. A 4000x3000 source becomes
            // 1920x1080, and the picture is stretched.
            if (!maintainAspectRatio)
            {
                // Aspect ratio korunmayacaksa sadece max boyutlara göre sınırla
                return (Math.Min(maxWidth, originalWidth), Math.Min(maxHeight, originalHeight));
            }

            // Aspect ratio hesapla
            double aspectRatio = (double)originalWidth / originalHeight;

            // Genişlik kontrolü
            if (originalWidth > maxWidth)
            {
                newWidth = maxWidth;
                // The cast truncates, so the computed side can come out one pixel short.
                newHeight = (int)(newWidth / aspectRatio);
            }

            // Yükseklik kontrolü
            if (newHeight > maxHeight)
            {
                newHeight = maxHeight;
                newWidth = (int)(newHeight * aspectRatio);
            }

            return (newWidth, newHeight);
        }

        /// <summary>
        /// Codec bilgisini al
        /// </summary>
        /// <param name="mimeType">MIME type</param>
        /// <returns>Codec info</returns>
        private static ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            // The match is exact and case-sensitive against the codec's MimeType string.
            return ImageCodecInfo.GetImageEncoders().FirstOrDefault(codec => codec.MimeType == mimeType);
        }

        /// <summary>
        /// Sıkıştırma ayarları
        /// </summary>
        public class CompressionSettings
        {
            /// <summary>
            /// JPEG kalite değeri (0-100, varsayılan: 75)
            /// </summary>
            public int Quality { get; set; } = 75;

            /// <summary>
            /// Maksimum genişlik (piksel cinsinden, varsayılan: 1920)
            /// </summary>
            public int MaxWidth { get; set; } = 1920;

            /// <summary>
            /// Maksimum yükseklik (piksel cinsinden, varsayılan: 1080)
            /// </summary>
            public int MaxHeight { get; set; } = 1080;

            /// <summary>
            /// Aspect ratio'yu koru (varsayılan: true)
            /// </summary>
            public bool MaintainAspectRatio { get; set; } = true;
        }
    }
}
