/*
 * Carries one announcement about a parent's movement for a student, with the people, the
 * classroom, image and sound URLs, and the processing, forwarded and announcement times.
 */
using System;

namespace Business.Models
{
    public class ReceivedAnnouncement
    {
        public int Id { get; set; }

        public int StudentId { get; set; }

        public int ParentId { get; set; }

        public string ParentType { get; set; }

        public int ClassroomId { get; set; }

        public string StudentImageUrl { get; set; }

        public string StudentSoundUrl { get; set; }

        /// <summary>
        /// Veli Fotoğrafı
        /// </summary>
        public string ParentImageUrl { get; set; }

        /// <summary>
        /// Veli Okula Geliyor, Okuldan Ayrılıyor Durumu
        /// </summary>
        public string MovementType { get; set; }

        public string ParentFullName { get; set; }

        public string StudentFullName { get; set; }

        public string ClassroomName { get; set; }

        /// <summary>
        /// Not nullable, so an instance whose value was never assigned holds DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime ProcessDate { get; set; }

        /// <summary>
        /// Görüldü Bilgisi
        /// </summary>
        public DateTime? ForverdedDate { get; set; }

        /// <summary>
        /// Nullable like ForverdedDate, so it can stay null until a value is set, unlike
        /// ProcessDate.
        /// </summary>
        public DateTime? AnnouncementDate { get; set; }
    }
}
