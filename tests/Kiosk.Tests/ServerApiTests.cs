using Business.Models;
using Business.Models.Dto;
using Business.Repository;
using KioskWinAppV2.Core;
using KioskWinAppV2.Managers;
using KioskWinAppV2.Services;
using Newtonsoft.Json;
using Xunit;

namespace Kiosk.Tests
{
    /// <summary>
    /// Tests sharing this collection do not run in parallel, so they can share one server and the
    /// global settings.
    /// </summary>
    [Collection("server")]
    public class ServerApiTests
    {
        private readonly KioskServerFixture _server;

        public ServerApiTests(KioskServerFixture server)
        {
            _server = server;
            // xUnit builds a new instance per test, so every test starts from a reset server.
            _server.Reset();
        }

        private static async Task<Client> LogIn()
        {
            var result = await new ClientApiService().Login("kiosk", "1234");
            Assert.True(result.Success, result.Message);
            // Later calls take their token from this global client, so the login result is stored
            // there.
            GlobalSetting.AppSettings.Client = JsonConvert.DeserializeObject<Client>(result.Payload.ToString());
            return GlobalSetting.AppSettings.Client;
        }

        [Fact]
        public async Task Login_gives_a_token_for_the_right_password_and_a_refusal_otherwise()
        {
            var wrong = await new ClientApiService().Login("kiosk", "0000");
            Assert.False(wrong.Success);
            Assert.False(string.IsNullOrEmpty(wrong.Message));

            var client = await LogIn();
            Assert.False(string.IsNullOrEmpty(client.Token));
            Assert.Equal(("OKUL1", "kiosk"), (client.SchoolCode, client.UserName));
        }

        [Fact]
        public async Task A_known_card_returns_the_student_and_is_recorded_and_an_unknown_card_is_refused()
        {
            await LogIn();
            var manager = new ClientManager();
            // The image path contains a hyphen itself, and the server must still record the whole
            // file name.
            var result = await manager.SendAnonsWithCardnumber("00A1B2C3-o-OKUL1-Kart-C:\\Temp\\Anons\\1a-2b.jpg");
            Assert.True(result.Success, result.Message);
            var answer = JsonConvert.DeserializeObject<ResponseDataDto>(result.Payload.ToString());
            var movement = Assert.Single(answer.SuccessList).StudentMovement;
            Assert.Equal(("Ali Veli", "3-A", "Ayşe Veli"), (movement.StudentFullName, movement.ClassroomName, movement.ParentFullName));
            Assert.StartsWith(_server.BaseUrl + "/files/", movement.StudentImageUrl);
            Assert.Contains(answer.GuidId, _server.Get("/operator/movements"));
            Assert.Contains("1a-2b.jpg", _server.Get("/operator/movements"));

            // With an empty image path, the refusal must still name the card.
            var unknown = await manager.SendAnonsWithCardnumber("0BADCAFE-o-OKUL1-Kart-");
            Assert.False(unknown.Success);
            Assert.Contains("0BADCAFE", unknown.Message);
        }

        [Fact]
        public async Task Calls_without_the_token_are_refused()
        {
            // A token the server never issued must make an authorised call fail.
            GlobalSetting.AppSettings.Client = new Client { Token = "not-issued" };
            var result = await new ClientApiService().GetClientList();
            Assert.False(result.Success);
        }

        [Fact]
        public async Task A_sync_pass_of_a_data_set_lands_in_the_local_database()
        {
            await LogIn();
            var manager = new ClientManager();
            // The local database has to exist before a sync pass can write to it.
            Assert.True(manager.CreateDatabase());
            var result = await manager.SyncAnnouncemetData();
            Assert.True(result.Success, result.Message);
            // The student is found by a password entry, so that data set reaches the local lookup
            // too.
            var found = await new KioskRepositorySqlite().FindCardNumberManagerV2("8765", "Şifre");
            Assert.Equal("Zeynep Kaya", Assert.IsType<AnnouncemetStudentData>(found.Payload).StudentNameSurname);
        }
    }
}
