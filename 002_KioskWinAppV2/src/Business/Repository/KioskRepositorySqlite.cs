using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Business.Core;
using Business.Models;
using Business.Models.Dto;
using Dapper;
using Microsoft.Data.Sqlite;

namespace Business.Repository
{
    /// <summary>
    /// The kiosk's local copy of the school data (SQLite, the file AppSettingLocal.ConnectionString
    /// names; schema in CreateDbSqlFile_local.sql): the synced data sets, the card and password
    /// look-ups, and the movements recorded here until they are sent.
    /// </summary>
    public class KioskRepositorySqlite
    {
        static KioskRepositorySqlite()
        {
            // Picks the native SQLite provider once, before any connection is opened.
            SQLitePCL.Batteries_V2.Init();
        }

        /// <summary>
        /// The program writes the path with backslashes; SQLite takes them literally, so they are
        /// turned into this system's separator here.
        /// </summary>
        private static SqliteConnection Open()
        {
            var builder = new SqliteConnectionStringBuilder(AppSettingLocal.ConnectionString);
            // For example, Data\kiosk.db becomes Data/kiosk.db where the separator is '/'; on
            // Windows it is unchanged.
            builder.DataSource = builder.DataSource.Replace('\\', Path.DirectorySeparatorChar);
            var connection = new SqliteConnection(builder.ConnectionString);
            connection.Open();
            return connection;
        }

        public bool DatabaseExists()
        {
            var dataSource = new SqliteConnectionStringBuilder(AppSettingLocal.ConnectionString).DataSource;
            // Same separator rule as Open, so both look at the same file.
            return File.Exists(dataSource.Replace('\\', Path.DirectorySeparatorChar));
        }

        public void CreateDatabase(string sqlScript)
        {
            // The whole script, several statements included, goes in one Execute.
            using (var connection = Open())
                connection.Execute(sqlScript);
        }

        public IEnumerable<Client> GetClientList()
        {
            // Results are turned into a list before the connection is disposed.
            using (var connection = Open())
                return connection.Query<Client>("SELECT * FROM Clients").ToList();
        }

        public IEnumerable<Client> FindByClientType(string clientType)
        {
            using (var connection = Open())
                return connection.Query<Client>("SELECT * FROM Clients WHERE ClientType = @clientType", new { clientType }).ToList();
        }

        public async Task<List<AppReport>> GetSyncReport()
        {
            using (var connection = Open())
                return (await connection.QueryAsync<AppReport>("SELECT * FROM AppReports")).ToList();
        }

        public AppReport FindSyncReport(string reportName)
        {
            using (var connection = Open())
                return connection.QueryFirstOrDefault<AppReport>("SELECT * FROM AppReports WHERE ReportName = @reportName", new { reportName });
        }

        /// <summary>
        /// Returns the number of rows changed; 0 when no report has that name.
        /// </summary>
        public int UpdateSyncReportTime(AppReport report)
        {
            using (var connection = Open())
                return connection.Execute("UPDATE AppReports SET UpdateTime = @UpdateTime WHERE ReportName = @ReportName", report);
        }

        public int InsertSyncReportTime(AppReport report)
        {
            using (var connection = Open())
                return connection.Execute("INSERT INTO AppReports (ReportName, UpdateTime) VALUES (@ReportName, @UpdateTime)", report);
        }

        /// <summary>
        /// A data set from the server replaces the table's rows in one transaction.
        /// </summary>
        private static bool ReplaceAll<T>(string table, string columns, IEnumerable<T> rows)
        {
            // For example, "Id, ClassroomName" gives INSERT INTO Classrooms (Id, ClassroomName)
            // VALUES (@Id, @ClassroomName); each @name is read from the row property of that name.
            var names = columns.Split(',').Select(c => c.Trim()).ToList();
            var insert = $"INSERT INTO {table} ({string.Join(", ", names)}) VALUES ({string.Join(", ", names.Select(n => "@" + n))})";
            using (var connection = Open())
            using (var transaction = connection.BeginTransaction())
            {
                // The delete and the inserts share one transaction, so an exception before Commit
                // leaves the old rows in place. An empty list leaves the table empty.
                connection.Execute($"DELETE FROM {table}", transaction: transaction);
                // Dapper runs the insert once for each row.
                connection.Execute(insert, rows, transaction);
                transaction.Commit();
                // Always true when it returns; failures come out as exceptions.
                return true;
            }
        }

        public bool SyncAnnouncmentLocal(List<SyncStudentDto> data) =>
            ReplaceAll("StudentParents", "StudentParentId, StudentId, StudentFullName, StudentImageUrl, StudentSoundUrl, ClassroomId, ParentId, ParentFullName, ParentImageUrl, CardNumber, Password", data);

        public bool SyncClassroomLocal(List<Classroom> data) =>
            ReplaceAll("Classrooms", "Id, ClassroomName", data);

        public bool SyncAppSettingLocal(List<AppSetting> data) =>
            ReplaceAll("AppSettings", "Id, Name, Value", data);

        public bool SyncAnnouncementTimeIntervalLocal(List<ClassroomAnnouncementTimeInterval> data) =>
            ReplaceAll("ClassroomAnnouncementTimeIntervals", "Id, ClassroomId, StartTime, EndTime", data);

        public bool SyncClientLocal(List<Client> data) =>
            ReplaceAll("Clients", "Id, ClientType, ClassroomIds, LocationDescription, DisplayName, SettingJson, UserName, SchoolCode, SchoolFullName", data);

        public bool SyncPersonnelLocal(List<Personnel> data) =>
            ReplaceAll("Personnels", "Id, FullName, ImageUrl, PersonnelType, CardNumber, Password", data);

        public bool SyncStudentAnnouncementClassLocal(List<StudentAnnouncementClass> data) =>
            ReplaceAll("StudentAnnouncementClasses", "Id, StudentId, ClassroomId", data);

        public async Task<IEnumerable<StudentMovement>> StudentMovementsNotSenkron()
        {
            using (var connection = Open())
                return (await connection.QueryAsync<StudentMovement>("SELECT * FROM StudentMovements WHERE Transferred = 0")).ToList();
        }

        public async Task<bool> StudentMovementsSendedUpdate(List<int> ids)
        {
            using (var connection = Open())
                return await connection.ExecuteAsync("UPDATE StudentMovements SET Transferred = 1 WHERE Id IN @ids", new { ids }) == ids.Count;
        }

        public async Task<IEnumerable<StudentMovementResponse>> StudentMovementResponsesNotSenkron()
        {
            using (var connection = Open())
                return (await connection.QueryAsync<StudentMovementResponse>("SELECT * FROM StudentMovementResponses WHERE Transferred = 0")).ToList();
        }

        public async Task<bool> StudentMovementResponsesSendedUpdate(List<int> ids)
        {
            using (var connection = Open())
                return await connection.ExecuteAsync("UPDATE StudentMovementResponses SET Transferred = 1 WHERE Id IN @ids", new { ids }) == ids.Count;
        }

        /// <summary>
        /// GuidId is stored as the Guid's text form (see DapperConfig), so guidId has to be in that
        /// form to match.
        /// </summary>
        public StudentMovement FindStudentMovements(string guidId)
        {
            using (var connection = Open())
                return connection.QueryFirstOrDefault<StudentMovement>("SELECT * FROM StudentMovements WHERE GuidId = @guidId", new { guidId });
        }

        /// <summary>
        /// The Guid goes through GuidHandler as text, the same way GuidId was written.
        /// </summary>
        public int UpdateStudentMovementWebcamUrl(Guid guidId, string url)
        {
            using (var connection = Open())
                return connection.Execute("UPDATE StudentMovements SET WebcamImageUrl = @url WHERE GuidId = @guidId", new { guidId, url });
        }

        /// <summary>
        /// A card read looks at card numbers, anything else ("Şifre") at passwords; students and
        /// parents first, then personnel.
        /// </summary>
        public async Task<ReadedData> FindCardNumberManagerV2(string cardNumberOrPassword, string readType)
        {
            // Any readType other than "Kart" searches passwords. The column name comes only from
            // these two literals; the value goes in as a parameter.
            var column = readType == "Kart" ? "CardNumber" : "Password";
            using (var connection = Open())
            {
                var student = await connection.QueryFirstOrDefaultAsync<AnnouncemetStudentData>(
                    $@"SELECT s.StudentParentId, s.ClassroomId, s.StudentFullName AS StudentNameSurname, c.ClassroomName,
                              s.ParentFullName AS ParentNameSurname, s.StudentSoundUrl, s.StudentImageUrl, s.ParentImageUrl
                       FROM StudentParents s LEFT JOIN Classrooms c ON c.Id = s.ClassroomId
                       WHERE s.{column} = @value", new { value = cardNumberOrPassword });
                // A student match wins even when personnel has the same card number or password.
                if (student != null)
                    return new ReadedData { DataType = "Student", Payload = student };
                var personnel = await connection.QueryFirstOrDefaultAsync<Personnel>(
                    $"SELECT * FROM Personnels WHERE {column} = @value", new { value = cardNumberOrPassword });
                // With no match this is a ReadedData with null DataType and Payload, not null
                // itself.
                return new ReadedData { DataType = personnel == null ? null : "Personnel", Payload = personnel };
            }
        }

        /// <summary>
        /// Payload is the Personnel, or a StudentAnnouncementDto with the student's names and the
        /// classroom clients to tell; Success is false when nobody has that card or password.
        /// </summary>
        public async Task<ResultDtoV2> FindCardNumberManager(string cardNumber, string readType)
        {
            var found = await FindCardNumberManagerV2(cardNumber, readType);
            if (found.Payload == null)
                return new ResultDtoV2 { Success = false, Message = cardNumber + " bulunamadı" };
            if (found.Payload is AnnouncemetStudentData student)
            {
                using (var connection = Open())
                {
                    // The movement is built from StudentParents only; nothing is recorded here.
                    var dto = new StudentAnnouncementDto { StudentMovement = Movement(connection, student.StudentParentId) };
                    dto.ClientUserName = Recipients(connection, student.StudentParentId);
                    return new ResultDtoV2 { Success = true, Payload = dto };
                }
            }
            return new ResultDtoV2 { Success = true, Payload = found.Payload };
        }

        /// <summary>
        /// Records the movement and answers a StudentAnnouncementDto: the movement with the
        /// student's names and images, and the user names of the classroom clients of the
        /// student's classroom and of its further announcement classes.
        /// </summary>
        public async Task<ResultDtoV2> AddStudentAnnouncementV2(int studentParentId, string movementType, bool isAnnouncement, string readType, string cardNo, string description, string imageGuidId)
        {
            using (var connection = Open())
            {
                // Starts from the student's row, so names, classroom and images are filled before
                // the read details are added.
                var movement = Movement(connection, studentParentId);
                if (movement == null)
                    return new ResultDtoV2 { Success = false, Message = "Öğrenci bulunamadı" };
                movement.MovementType = movementType;
                movement.IsAnnouncement = isAnnouncement;
                movement.ReadType = readType;
                movement.CardNo = cardNo;
                movement.ImageGuidId = imageGuidId;
                // The insert and last_insert_rowid() run on the same connection, so the id is this
                // row's.
                movement.Id = await connection.ExecuteScalarAsync<int>(
                    @"INSERT INTO StudentMovements (GuidId, StudentParentId, ClassroomId, MovementType, IsAnnouncement, ReadType, CardNo, ImageGuidId, Transferred, ProcessDate)
                      VALUES (@GuidId, @StudentParentId, @ClassroomId, @MovementType, @IsAnnouncement, @ReadType, @CardNo, @ImageGuidId, 0, @ProcessDate);
                      SELECT last_insert_rowid();", movement);
                var dto = new StudentAnnouncementDto { StudentMovement = movement, ClientUserName = Recipients(connection, studentParentId) };
                return new ResultDtoV2 { Success = true, Message = "İşlem başarılı", Payload = dto };
            }
        }

        private static StudentMovement Movement(SqliteConnection connection, int studentParentId)
        {
            return connection.QueryFirstOrDefault<StudentMovement>(
                @"SELECT s.StudentParentId, s.ClassroomId, s.StudentFullName, s.ParentFullName, c.ClassroomName,
                         s.StudentImageUrl, s.ParentImageUrl, s.StudentSoundUrl
                  FROM StudentParents s LEFT JOIN Classrooms c ON c.Id = s.ClassroomId
                  WHERE s.StudentParentId = @studentParentId", new { studentParentId });
        }

        /// <summary>
        /// Classroom ids are compared as text against the comma list in Clients.ClassroomIds. For
        /// example, "3, 12" matches classroom 12 but not 1 or 2. UNION drops repeated classrooms.
        /// </summary>
        private static List<string> Recipients(SqliteConnection connection, int studentParentId)
        {
            var classroomIds = connection.Query<int>(
                @"SELECT ClassroomId FROM StudentParents WHERE StudentParentId = @studentParentId
                  UNION SELECT a.ClassroomId FROM StudentAnnouncementClasses a
                  JOIN StudentParents s ON s.StudentId = a.StudentId WHERE s.StudentParentId = @studentParentId",
                new { studentParentId }).Select(id => id.ToString()).ToList();
            // Every client with a list is loaded and the filter runs in memory.
            return connection.Query<Client>("SELECT * FROM Clients WHERE ClassroomIds IS NOT NULL")
                .Where(c => c.ClassroomIds.Split(',').Any(id => classroomIds.Contains(id.Trim())))
                .Select(c => c.UserName).ToList();
        }
    }
}
