using System;
using System.Collections.Generic;

namespace Business.Models
{
    /// <summary>
    /// The time a data set last changed (from check-sync) or was last taken in (local).
    /// </summary>
    public class AppReport
    {
        public string ReportName { get; set; }
        public DateTime? UpdateTime { get; set; }
    }

    /// <summary>
    /// One card read or password entry at the kiosk. The name and image members are filled from
    /// the student and parent data when the movement is announced to the classroom clients.
    /// </summary>
    public class StudentMovement
    {
        public int Id { get; set; }
        public Guid GuidId { get; set; } = Guid.NewGuid();
        public int StudentParentId { get; set; }
        public int ClassroomId { get; set; }
        public string MovementType { get; set; }
        public bool IsAnnouncement { get; set; }
        public string ReadType { get; set; }
        public string CardNo { get; set; }
        public string ImageGuidId { get; set; }
        public string WebcamImageUrl { get; set; }
        public bool Transferred { get; set; }
        public DateTime ProcessDate { get; set; } = DateTime.Now;
        public string StudentFullName { get; set; }
        public string ParentFullName { get; set; }
        public string ClassroomName { get; set; }
        public string StudentImageUrl { get; set; }
        public string ParentImageUrl { get; set; }
        public string StudentSoundUrl { get; set; }
        public byte[] FotoFileData { get; set; }
        public string FotoFileDataString { get; set; }
    }

    /// <summary>
    /// A classroom client that was told of a movement.
    /// </summary>
    public class StudentMovementResponse
    {
        public int Id { get; set; }
        public int StudentMovementId { get; set; }
        public int ClientId { get; set; }
        public Guid GuidId { get; set; }
        public bool Transferred { get; set; }
    }

    /// <summary>
    /// A student with one parent, as the local database finds them by card number or password.
    /// </summary>
    public class AnnouncemetStudentData
    {
        public int StudentParentId { get; set; }
        public int ClassroomId { get; set; }
        public string StudentNameSurname { get; set; }
        public string ClassroomName { get; set; }
        public string ParentNameSurname { get; set; }
        public string StudentSoundUrl { get; set; }
        public string StudentImageUrl { get; set; }
        public string ParentImageUrl { get; set; }
    }

    /// <summary>
    /// What a card number or password belongs to: DataType "Student" (Payload an
    /// AnnouncemetStudentData) or "Personnel" (Payload a Personnel); a null Payload means nobody.
    /// </summary>
    public class ReadedData
    {
        public string DataType { get; set; }
        public object Payload { get; set; }
    }

    public class Personnel
    {
        public int Id { get; set; }
        public string FullName { get; set; }
        public string ImageUrl { get; set; }
        public string PersonnelType { get; set; }
        public string CardNumber { get; set; }
        public string Password { get; set; }
    }

    public class Classroom
    {
        public int Id { get; set; }
        public string ClassroomName { get; set; }
    }

    public class AppSetting
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// When a classroom takes announcements.
    /// </summary>
    public class ClassroomAnnouncementTimeInterval
    {
        public int Id { get; set; }
        public int ClassroomId { get; set; }
        public TimeSpan StartTime { get; set; }
        public TimeSpan EndTime { get; set; }
    }

    /// <summary>
    /// A further classroom that a student's announcements go to.
    /// </summary>
    public class StudentAnnouncementClass
    {
        public int Id { get; set; }
        public int StudentId { get; set; }
        public int ClassroomId { get; set; }
    }

    public class AppParameter
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// One student-parent pair with its card number and password, as Sync-AnnouncemetData sends it.
    /// </summary>
    public class SyncStudentDto
    {
        public int StudentParentId { get; set; }
        public int StudentId { get; set; }
        public string StudentFullName { get; set; }
        public string StudentImageUrl { get; set; }
        public string StudentSoundUrl { get; set; }
        public int ClassroomId { get; set; }
        public int ParentId { get; set; }
        public string ParentFullName { get; set; }
        public string ParentImageUrl { get; set; }
        public string CardNumber { get; set; }
        public string Password { get; set; }
    }
}
