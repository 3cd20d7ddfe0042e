using Business.Core;
using Business.Models;
using Business.Models.Dto;
using Business.Repository;
using KioskWinAppV2.Core;
using KioskWinAppV2.Managers;
using KioskWinAppV2.Models;
using Xunit;

namespace Kiosk.Tests
{
    public class LocalDatabaseTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own directory and
        /// database.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "kiosk-db-" + Guid.NewGuid().ToString("N"));
        private readonly KioskRepositorySqlite _repository = new KioskRepositorySqlite();

        public LocalDatabaseTests()
        {
            // Dapper is configured before any repository call.
            DapperConfig.Configure();
            Directory.CreateDirectory(_dir);
            // The program writes the path with a backslash, as here.
            AppSettingLocal.ConnectionString = "Data Source=" + _dir + "\\SolveRen.db;";
            GlobalSetting.AppSettings = new SettingVariables { EnabledDatabase = true };
            _repository.CreateDatabase(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CreateDbSqlFile_local.sql")));
            _repository.SyncClassroomLocal(new List<Classroom> { new Classroom { Id = 7, ClassroomName = "3-A" }, new Classroom { Id = 8, ClassroomName = "4-B" } });
            _repository.SyncClientLocal(new List<Client>
            {
                new Client { Id = 1, UserName = "sinif3a", ClientType = ConstStatickVariable.ClientTypeSinif, ClassroomIds = "7" },
                new Client { Id = 2, UserName = "sinif4b", ClientType = ConstStatickVariable.ClientTypeSinif, ClassroomIds = "2,8" },
                new Client { Id = 3, UserName = "kiosk", ClientType = "Kiosk" },
            });
            _repository.SyncAnnouncmentLocal(new List<SyncStudentDto>
            {
                new SyncStudentDto { StudentParentId = 11, StudentId = 5, StudentFullName = "Ali Veli", ClassroomId = 7, ParentFullName = "Ayşe Veli", CardNumber = "00A1B2C3", Password = "4321" },
            });
            // Ali Veli sits in classroom 7 (3-A), which reaches sinif3a. This row adds classroom
            // 8, which reaches sinif4b through its "2,8". The movement test relies on both clients
            // being found.
            _repository.SyncStudentAnnouncementClassLocal(new List<StudentAnnouncementClass> { new StudentAnnouncementClass { Id = 1, StudentId = 5, ClassroomId = 8 } });
            _repository.SyncPersonnelLocal(new List<Personnel> { new Personnel { Id = 1, FullName = "Mehmet Hoca", PersonnelType = "Öğretmen", CardNumber = "FF0011AA" } });
        }

        public void Dispose()
        {
            // Pooled connections can keep the database file open, so they are cleared before the
            // directory is deleted.
            Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void Synced_data_sets_read_back_and_a_new_set_replaces_the_old()
        {
            Assert.True(_repository.DatabaseExists());
            // Only the class clients come back; the "kiosk" client has another type.
            Assert.Equal(new[] { "sinif3a", "sinif4b" }, _repository.FindByClientType(ConstStatickVariable.ClientTypeSinif).Select(c => c.UserName).OrderBy(n => n));
            // A new sync replaces the whole client set, leaving only "yeni".
            _repository.SyncClientLocal(new List<Client> { new Client { Id = 9, UserName = "yeni", ClientType = "Kiosk" } });
            Assert.Equal("yeni", Assert.Single(_repository.GetClientList()).UserName);
        }

        [Fact]
        public async Task Cards_and_passwords_find_the_student_or_the_personnel()
        {
            var manager = new ClientManager();
            var byCard = await manager.KartVeyaSifreSistemdeVarMi("00A1B2C3", "Kart");
            Assert.Equal("Student", byCard.DataType);
            var student = Assert.IsType<AnnouncemetStudentData>(byCard.Payload);
            Assert.Equal(("Ali Veli", "3-A", "Ayşe Veli", 11), (student.StudentNameSurname, student.ClassroomName, student.ParentNameSurname, student.StudentParentId));

            Assert.Equal(11, ((AnnouncemetStudentData)(await manager.KartVeyaSifreSistemdeVarMi("4321", "Şifre")).Payload).StudentParentId);
            // The read type picks which value is matched: the password 4321 given as a card finds
            // nothing.
            Assert.Null((await manager.KartVeyaSifreSistemdeVarMi("4321", "Kart")).Payload);
            // An unknown card gives a null payload, not an exception.
            Assert.Null((await manager.KartVeyaSifreSistemdeVarMi("DEADBEEF", "Kart")).Payload);

            // A card with no student behind it is looked up among the personnel.
            var personnel = await manager.KartVeyaSifreSistemdeVarMi("FF0011AA", "Kart");
            Assert.Equal("Personnel", personnel.DataType);
            Assert.Equal("Mehmet Hoca", Assert.IsType<Personnel>(personnel.Payload).FullName);
        }

        [Fact]
        public async Task A_recorded_movement_waits_unsent_until_it_is_marked_sent()
        {
            var manager = new ClientManager();
            var found = await manager.KartVeyaSifreSistemdeVarMi("00A1B2C3", "Kart");
            var result = await manager.AnonsVeyaGecisBilgileriniVeritabaninaEkle(found, "Kart", "00A1B2C3", "photo-guid", null);

            Assert.True(result.Success);
            var dto = Assert.IsType<StudentAnnouncementDto>(result.Payload);
            // Both class clients are named: sinif3a through the student's classroom and sinif4b
            // through the announcement class.
            Assert.Equal(new[] { "sinif3a", "sinif4b" }, dto.ClientUserName.OrderBy(n => n));
            Assert.Equal("Ali Veli", dto.StudentMovement.StudentFullName);

            var unsent = Assert.Single(await _repository.StudentMovementsNotSenkron());
            Assert.Equal(dto.StudentMovement.GuidId, unsent.GuidId);
            Assert.Equal(("Kart", "00A1B2C3", "photo-guid"), (unsent.ReadType, unsent.CardNo, unsent.ImageGuidId));
            Assert.Equal(unsent.Id, _repository.FindStudentMovements(unsent.GuidId.ToString()).Id);

            // Marking the movement as sent by its Id empties the unsent list.
            Assert.True(await _repository.StudentMovementsSendedUpdate(new List<int> { unsent.Id }));
            Assert.Empty(await _repository.StudentMovementsNotSenkron());
        }

        [Fact]
        public async Task The_sync_report_time_is_inserted_then_updated()
        {
            var manager = new ClientManager();
            var first = new DateTime(2026, 1, 2, 3, 4, 5);
            // The same report name twice leaves one row holding the later time.
            manager.UpdateSyncReportTime(new AppReport { ReportName = "Sync-Clients", UpdateTime = first });
            manager.UpdateSyncReportTime(new AppReport { ReportName = "Sync-Clients", UpdateTime = first.AddHours(1) });
            var report = Assert.Single(await manager.GetSyncReportLocal());
            Assert.Equal(first.AddHours(1), report.UpdateTime);
        }

        [Fact]
        public void Settings_survive_a_save_and_load_and_a_plain_file_is_not_taken()
        {
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.json");
            try
            {
                GlobalSetting.AppSettings = new SettingVariables { PlaySound = false, SocketLocalKioskUrl = "http://127.0.0.1:5099", Client = new Client { SchoolCode = "S1" } };
                GlobalSetting.AppSettings.Devices.Add(new ReaderDevice { Id = 4, GuidId = Guid.NewGuid(), BaglantiIp = "127.0.0.1" });
                GlobalSetting.SaveSettings();
                // The school code must not appear in the file's text, yet it must come back after
                // loading.
                Assert.DoesNotContain("S1", File.ReadAllText(path));

                GlobalSetting.AppSettings = new SettingVariables();
                GlobalSetting.LoadSettings();
                Assert.True(GlobalSetting.AppSettings.IsLoadAppSettingFile);
                Assert.False(GlobalSetting.AppSettings.PlaySound);
                Assert.Equal(("http://127.0.0.1:5099", "S1", "127.0.0.1"), (GlobalSetting.AppSettings.SocketLocalKioskUrl, GlobalSetting.AppSettings.Client.SchoolCode, GlobalSetting.AppSettings.Devices.Single().BaglantiIp));

                // A plain JSON file is not taken as settings: IsLoadAppSettingFile stays false.
                File.WriteAllText(path, "{\"PlaySound\":false}");
                GlobalSetting.AppSettings = new SettingVariables();
                GlobalSetting.LoadSettings();
                Assert.False(GlobalSetting.AppSettings.IsLoadAppSettingFile);
            }
            finally
            {
                // Deleted even when an assert fails, so other tests do not load this file.
                File.Delete(path);
            }
        }
    }
}
