using System.Collections.Generic;

namespace Business.Models.Dto
{
    /// <summary>
    /// The answer of every server call and of the local look-ups.
    /// </summary>
    public class ResultDtoV2
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public object Payload { get; set; }
    }

    /// <summary>
    /// The answer to a card: the students announced, those that were not, or a personnel member.
    /// </summary>
    public class ResponseDataDto
    {
        public SuccessList[] SuccessList { get; set; }
        public SuccessList[] UnSuccessList { get; set; }
        public Personnel Personnel { get; set; }
        public string GuidId { get; set; }
    }

    public class SuccessList
    {
        public ReceivedAnnouncement StudentMovement { get; set; }
        public List<string> ClientUserName { get; set; } = new List<string>();
    }

    /// <summary>
    /// A recorded movement and the classroom clients (user names) to tell of it.
    /// </summary>
    public class StudentAnnouncementDto
    {
        public StudentMovement StudentMovement { get; set; } = new StudentMovement();
        public List<string> ClientUserName { get; set; } = new List<string>();
    }

    public class PersonnelDto
    {
        public string FullName { get; set; }
        public string ImageUrl { get; set; }
        public string PersonnelType { get; set; }
    }
}
