/*
 * Holds a kiosk client's record: location, display name, settings JSON, user name, token and
 * refresh token, plus school code and name.
 */
namespace Business.Models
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
        public string Token { get; set; }
        public string RefreshToken { get; set; }

        /// <summary>
        /// Both school fields default to an empty string, so a new instance never has null here.
        /// </summary>
        public string SchoolCode { get; set; } = "";
        public string SchoolFullName { get; set; } = "";
    }
}
