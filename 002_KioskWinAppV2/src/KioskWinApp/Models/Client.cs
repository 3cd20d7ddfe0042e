/*
 * Describes a kiosk client record with location, display name, settings JSON, user name and
 * password, and flags for mapping, password requirement and ban.
 */
namespace KioskWinApp.Models
{
    public class Client
    {
        public int Id { get; set; }
        public string ClientType { get; set; }
        public string ClassroomIds { get; set; }
        public string LocationDescription { get; set; }
        public string DisplayName { get; set; }
        public string SettingJson { get; set; }

        public string UserName { get; set; }
        public string Password { get; set; }

        public bool IsMapped { get; set; }
        public bool IsPasswordRequired { get; set; }
        public bool IsBanned { get; set; }
    }
}
